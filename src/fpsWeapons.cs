/*
 * Fires and reloads the current weapon, WeaponList[0], each frame from Update. On mobile,
 * on-screen buttons set fpsFireState and Update acts on it. On PC, the mouse button latches fire
 * and R reloads, but only while Player has FpsEnable set and is not paused. Each shot decrements
 * the clip, updates txtBullet and hands hit detection to Crosshair. boolDelay and FireDelay limit
 * the rate, and isLoadingWeapon blocks firing until WaitForReload refills the clip.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
public class FpsWeapons : MonoBehaviour
{
    public enum FpsFireState { FIRE, RELOAD, EMPTY }
    public FpsFireState fpsFireState;
    Weapons CurrentWeapon;
    [SerializeField]
    public Weapons[] WeaponList;
    [SerializeField]
    public Crosshair crosshair;
    public Transform audioSource;
    /// <summary>
    /// Gates each shot. Only FireDelay sets it back to true, so it must start true for the first
    /// shot to fire.
    /// </summary>
    public bool boolDelay;
    public float delayTime;
    public bool isLoadingWeapon;
    public Text txtBullet;
    public Button aim, Reload;
    public bool isPCControllers;
    public GameObject bullet;
    public Transform bulletPoint;
    public float bulletSpeed;
    bool fire;
    void Start()
    {
        isPCControllers = GetComponent<Player>().isPCControllers;
        CurrentWeapon = WeaponList[0];
        // Hash 0 is the weapon animator trigger set on each shot; hash 1 is the one set on reload.
        CurrentWeapon.HashId[0] = Animator.StringToHash(CurrentWeapon.HashStrings[0]);
        CurrentWeapon.HashId[1] = Animator.StringToHash(CurrentWeapon.HashStrings[1]);
    }
    void Update()
    {
        crosshair.CrosshairHit();
        if (!isPCControllers)
        {
            if (!isLoadingWeapon)
            {
                if (fpsFireState == FpsFireState.FIRE)
                {
                    // With an empty clip, mobile reloads by itself: ReloadPointerDown sets RELOAD,
                    // and the next frame starts the reload.
                    if (CurrentWeapon.bulletperClip > 0)
                    {
                        crosshair.HitEnemy();
                        // One shot per delayTime; at 0.1 this allows at most ten shots a second.
                        if (boolDelay)
                        {
                            CurrentWeapon.Weapon.GetComponent<Animator>().SetTrigger(CurrentWeapon.HashId[0]);
                            audioSource.GetComponent<AudioSource>().PlayOneShot(CurrentWeapon.shootSound, 1);
                            StartCoroutine(FireDelay(delayTime));
                            CurrentWeapon.bulletperClip -= 1;
                            txtBullet.text = CurrentWeapon.bulletperClip.ToString();
                            boolDelay = false;
                        }


                    }
                    else
                    {
                        ReloadPointerDown();
                    }
                }
                else if (fpsFireState == FpsFireState.RELOAD)
                {
                    CurrentWeapon.Weapon.GetComponent<Animator>().SetTrigger(CurrentWeapon.HashId[1]);
                    audioSource.GetComponent<AudioSource>().PlayOneShot(CurrentWeapon.ReloadSound, 1);
                    isLoadingWeapon = true;
                    // Switching to EMPTY makes the reload start only once. The state stays EMPTY
                    // afterwards, so the shoot button has to be pressed again.
                    fpsFireState = FpsFireState.EMPTY;
                    StartCoroutine(WaitForReload());
                }

            }
        }
        else
        {
            if (GetComponent<Player>().FpsEnable && !GetComponent<Player>().isPause && !isLoadingWeapon)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    // fire stays true from mouse press to release, so holding the button keeps
                    // shooting.
                    fire = true;

                }
                if (Input.GetMouseButtonUp(0))
                {
                    fire = false;
                }


                // On PC an empty clip simply stops firing; only R reloads.
                if (fire && CurrentWeapon.bulletperClip > 0)
                {
                    crosshair.HitEnemy();
                    if (boolDelay)
                    {
                        CurrentWeapon.Weapon.GetComponent<Animator>().SetTrigger(CurrentWeapon.HashId[0]);
                        audioSource.GetComponent<AudioSource>().PlayOneShot(CurrentWeapon.shootSound, 1);
                        StartCoroutine(FireDelay(delayTime));
                        CurrentWeapon.bulletperClip -= 1;
                        txtBullet.text = CurrentWeapon.bulletperClip.ToString();
                        boolDelay = false;
                    }


                }
                if (Input.GetKeyDown(KeyCode.R))
                {
                    fire = false;
                    CurrentWeapon.Weapon.GetComponent<Animator>().SetTrigger(CurrentWeapon.HashId[1]);
                    audioSource.GetComponent<AudioSource>().PlayOneShot(CurrentWeapon.ReloadSound, 1);
                    isLoadingWeapon = true;
                    fpsFireState = FpsFireState.EMPTY;
                    StartCoroutine(WaitForReload());
                }
            }
           


        }


    }
    public void ShootPointerDown()
    {
        fpsFireState = FpsFireState.FIRE;
    }
    public void ShootPointerUp()
    {
        fpsFireState = FpsFireState.EMPTY;
    }
    public void ReloadPointerDown()
    {
        // Both buttons stay disabled until WaitForReload re-enables them.
        aim.interactable = false;
        Reload.interactable = false;
        fpsFireState = FpsFireState.RELOAD;
    }
    IEnumerator FireDelay(float time)
    {
        CurrentWeapon.Muzzle.SetActive(true);
        yield return new WaitForSeconds(time);
        CurrentWeapon.Muzzle.SetActive(false);
        boolDelay = true;
    }
    IEnumerator WaitForReload()
    {
        yield return new WaitForSeconds(CurrentWeapon.ReloadTime);
        // Refills to a fixed 99 rounds whatever the weapon, then clears isLoadingWeapon so firing
        // can resume.
        CurrentWeapon.bulletperClip = 99;
        txtBullet.text = CurrentWeapon.bulletperClip.ToString();
        isLoadingWeapon = false;
        aim.interactable = true;
        Reload.interactable = true;
    }
}
