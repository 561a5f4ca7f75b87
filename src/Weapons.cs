using UnityEngine;

/// <summary>
/// One entry of FpsWeapons.WeaponList. HashId[0] is fire and HashId[1] reload, made from HashStrings.
/// </summary>
[System.Serializable]
public class Weapons
{
    public GameObject Weapon;
    public GameObject Muzzle;
    public AudioClip shootSound;
    public AudioClip ReloadSound;
    public string[] HashStrings;
    public int[] HashId;
    public int bulletperClip;
    public float ReloadTime;
}
