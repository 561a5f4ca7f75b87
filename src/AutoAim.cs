using UnityEngine;

/// <summary>
/// The targets the player can aim at. Each enemy knows its index here, so a dead one's slot is
/// emptied and the others keep theirs.
/// </summary>
public class AutoAim : MonoBehaviour {

    public Transform[] aims;

    public void removeAim(int index)
    {
        aims[index] = null;
    }
}
