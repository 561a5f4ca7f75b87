/*
 * Writes a fixed message to textText for each touch that begins during a call.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class MSPme {
	public Text textText;

	public  void InGameTouchCtrl()
	{

		foreach (Touch touch in Input.touches) {
			if (touch.phase == TouchPhase.Began) {
				textText.text = "touch Began";
			}
		}


	}
}
