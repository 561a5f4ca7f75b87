using UnityEngine;

/// <summary>
/// The player's state, read and set by the level, the controls and the enemies. An enemy's hit costs
/// 10 health; at none the player dies and the level ends through Levels.GameOver().
/// </summary>
public class Player : MonoBehaviour {

    public enum PlayerState { IDLE }
    public PlayerState playerState;

    public bool isPCControllers;
    public bool FpsEnable;
    public bool isPause;
    public bool isCutScene;
    public bool playerDie;
    public bool StopJump;
    public bool onceUp;

    public int deltaX;
    public int deltaY;

    public int health = 100;
    public Transform level;
    public GameObject gun;
    public Collider kick, punch;

    public void GetHit()
    {
        health -= 10;
        if (health <= 0 && !playerDie)
        {
            playerDie = true;
            level.GetComponent<Levels>().GameOver();
        }
    }

    public void pickGun()
    {
        gun.SetActive(true);
    }

    public void SwitchToFirstPerson()
    {
        FpsEnable = !FpsEnable;
    }

    public void offFightColi()
    {
        kick.enabled = false;
        punch.enabled = false;
    }
}
