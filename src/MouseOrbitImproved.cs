using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's orbit camera settings; slide is the pause menu's sensitivity slider.
/// </summary>
public class MouseOrbitImproved : MonoBehaviour {

    public float sensitivity;
    public Slider slide;
}
