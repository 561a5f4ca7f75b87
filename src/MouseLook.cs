/*
 * Each frame, Update turns the object from the mouse axes in one of three modes. TouchFpsPad is
 * separate and runs only when called from elsewhere: it tracks one finger and writes a count of
 * that finger's moves to text.
 */
using UnityEngine;
using UnityEngine.UI;
 
/// <summary>
/// MouseLook rotates the transform based on the mouse delta.
/// Minimum and Maximum values can be used to constrain the possible rotation
/// </summary>
[AddComponentMenu("Camera-Control/Mouse Look")]
public class MouseLook : MonoBehaviour
{
	public enum RotationAxes { MouseXAndY = 0, MouseX = 1, MouseY = 2}
	public RotationAxes axes = RotationAxes.MouseXAndY;
	public float sensitivityX = 15F;
	public float sensitivityY = 15F;
	public float minimumX = -360F;
	public float maximumX = 360F;
	public float minimumY = -60F;
	public float maximumY = 60F;
	/// <summary>
	/// Pitch accumulates here instead of being read back from the transform, because
	/// localEulerAngles reports 0 to 360 and would defeat the clamp between minimumY and maximumY.
	/// </summary>
	float rotationY = 0F;

	public Text text;

	public bool FpsMoveEnable;
	int counter=0;
	public int FingerId;
	void Update ()
	{


		if (axes == RotationAxes.MouseXAndY)
		{
			float rotationX = gameObject.transform.localEulerAngles.y + Input.GetAxis("Mouse X") * sensitivityX;
			
			rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
			rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);
			
			// Pitch is negated so that positive mouse Y tilts the view up; e.g. a rotationY of 30
			// gives an x angle of -30.
			gameObject.transform.localEulerAngles = new Vector3(-rotationY, rotationX, 0);
		}
		else if (axes == RotationAxes.MouseX)
		{
			gameObject.transform.Rotate(0, Input.GetAxis("Mouse X") * sensitivityX, 0);
		}
		else
		{
			rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
			rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);
			
			gameObject.transform.localEulerAngles = new Vector3(-rotationY, gameObject.transform.localEulerAngles.y, 0);
		}

	}
	
	void Start ()
	{

	}

	public void EnableTouch()
	{


		FpsMoveEnable = true;
	}

	public void DisableTouch()
	{
		FpsMoveEnable = false;	

	}


	public void TouchFpsPad()
	{

		for(int i=0;i<Input.touchCount;i++)
		{
               

			if(Input.GetTouch(i).phase == TouchPhase.Began)
			{
				
				  // The latest touch to begin becomes the tracked finger and replaces any earlier
				  // one.
				  FingerId = Input.GetTouch(i).fingerId;


				}



			if(Input.GetTouch(i).phase == TouchPhase.Moved)
			{
				
					if(FingerId == Input.GetTouch(i).fingerId)
					{
						counter++;
					text.text = FingerId +" , "+counter;

					}
				}
				



			if((Input.GetTouch(i).phase == TouchPhase.Ended ||Input.GetTouch(i).phase == TouchPhase.Canceled) && Input.GetTouch(i).fingerId == FingerId)
			    FingerId = 100;

			
			}

	}

}
