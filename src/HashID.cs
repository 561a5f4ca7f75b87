using UnityEngine;

/// <summary>
/// The animator parameter hashes of this object, made from HashStrings.
/// </summary>
public class HashID : MonoBehaviour {

    public string[] HashStrings;
    public int[] HashId;

    void Awake()
    {
        HashId = new int[HashStrings.Length];
        for (int i = 0; i < HashStrings.Length; i++)
        {
            HashId[i] = Animator.StringToHash(HashStrings[i]);
        }
    }
}
