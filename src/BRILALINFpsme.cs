/*
 * Forwards per-frame input handling to a serialized TouchCameraControl and exposes methods that
 * switch it on or off and adjust its rotation fields. Start sets its DPI and copies the
 * PC-controls flag from a Player on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

	public class BRILALINFpsme : MonoBehaviour {

	public	bool Active = false;
	
		[SerializeField]
		public TouchCameraControl touchCameraControl = new TouchCameraControl();

		public bool isPCControllers=false;

	  	void Start ()
		{
			// Screen.dpi reads 0 when the platform cannot report it, so the fallback keeps DPI
			// nonzero; e.g. 160 dpi gives 1.6.
			touchCameraControl.DPI = Screen.dpi/100f;
			if (touchCameraControl.DPI == 0)
				touchCameraControl.DPI = 1.6f;

			isPCControllers=GetComponent<Player> ().isPCControllers;
		}
	
	  	void Update ()
		{
			touchCameraControl.Controller();
		}

		public void ActiveFPS()
		{

			touchCameraControl.controllerActive = TouchCameraControl.ControllerActive.ACTIVE;
			touchCameraControl.MovementAreaTouch = true;
			

		
		}
		public void DeactiveFPS()
		{
			touchCameraControl.controllerActive = TouchCameraControl.ControllerActive.DEACTIVE;
			touchCameraControl.MovementAreaTouch = false;


		}

		public void IncreamentY(float value)
		{
			touchCameraControl.rotationY+=value;
		}
		public void SetFpsY()
		{
			touchCameraControl.rotationX = transform.eulerAngles.y;


		}

		public void BackToZero()
		{

			touchCameraControl.rotationY = 0;
		}
	}
