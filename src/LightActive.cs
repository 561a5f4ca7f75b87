using UnityEngine;

/// <summary>
/// Shows a street light while the gangster (the player, or the car he drives) is near.
/// </summary>
public class LightActive : MonoBehaviour {

    public Transform gangster;

    public float distanceFromGangster;

    public GameObject lightObject;

    void Update () {

        lightObject.SetActive(Vector3.Distance(transform.position, gangster.position) < distanceFromGangster);
    }
}
