using UnityEngine;

/// <summary>
/// The player's camera, placed at the third-person or the first-person view point.
/// </summary>
public class MainCamera : MonoBehaviour {

    public Transform thirdPersonView;
    public Transform firstPersonView;
    public bool isFirstPerson;

    public void SwitchToFirstPerson()
    {
        isFirstPerson = !isFirstPerson;
        Transform view = isFirstPerson ? firstPersonView : thirdPersonView;
        transform.position = view.position;
        transform.rotation = view.rotation;
    }
}
