using UnityEngine;

/// <summary>
/// A partner of the player. rob is set while the partners rob in the CCTV sequences.
/// </summary>
public class Partner : MonoBehaviour {

    public bool rob;
    public int health = 100;

    public void GetHit()
    {
        health -= 10;
    }
}
