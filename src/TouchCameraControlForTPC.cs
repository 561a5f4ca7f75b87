/*
 * Converts touch drags into third-person yaw for the Gangstar transform and adjusts a vertical aim
 * speed. Like the first-person version, it is a serializable plain class. Its owner calls
 * Controller to accumulate angles and CompleteRotation to apply them, here only as rotation about
 * the vertical axis.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

[System.Serializable]
public class TouchCameraControlForTPC
{
    public Transform FPS;
    public Transform Gangstar;
    public enum ControllerActiveForTPC { ACTIVE, DEACTIVE }
    public ControllerActiveForTPC controllerActiveForTPC;
    public float rotationX, rotationY, rotationXPre, rotationYPre;
    public bool invertX, invertY;
    public Vector3 temp;


    //Drag
    public Text txt;
    public float Y;
    public float sensitivityX = 15F;
    public float sensitivityY = 15F;
    public float minimumX = -360F;
    public float maximumX = 360F;
    public float minimumY = -60F;
    public float maximumY = 60F;
    public float smooth = 2F;
    public bool MovementAreaTouch;
    /// <summary>
    /// Recorded when a touch begins with MovementAreaTouch set. The Moved branch does not compare
    /// against it, so every moving touch turns the view.
    /// </summary>
    int FingerId;
    public RectTransform panel;


    //Time counter
    int counter;
    //AimY
    public float speedY;
    public float speedAddY;
    public float mexYDown;
    public float minYDown;
    public float mexYUp;
    public float minYUp;
    public float AimValueY;
    public void Controller()
    {
        if (controllerActiveForTPC == ControllerActiveForTPC.ACTIVE)
        {
            RotatePlayer();
       }
    }

    public void RotatePlayer()
    {
        for (int i = 0; i < Input.touchCount; ++i)
        {
            if (Input.GetTouch(i).phase == TouchPhase.Began)
            {
                if (MovementAreaTouch)
                {
                    FingerId = Input.GetTouch(i).fingerId;
                    MovementAreaTouch = false;
                }
            }
            else if (Input.GetTouch(i).phase == TouchPhase.Moved)
            {
                // A horizontal drag feeds rotationY (yaw) and a vertical drag feeds rotationX.
                // rotationY is clamped by minimumY..maximumY, so yaw is limited to ±60 degrees by
                // default.
                rotationY += Input.GetTouch(i).deltaPosition.x * sensitivityY * Time.smoothDeltaTime;
                rotationX += Input.GetTouch(i).deltaPosition.y * sensitivityX * Time.smoothDeltaTime;
                rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);
                rotationX = Mathf.Clamp(rotationX, minimumX, maximumX);
            }
            else if (Input.GetTouch(i).phase == TouchPhase.Stationary)
            {

            }
            else if (Input.GetTouch(i).phase == TouchPhase.Ended)
            {
            }
        }
    }
    

    public void CompleteRotation()
    {
        // Each call closes half the remaining gap, and only yaw is applied.
        Gangstar.rotation = Quaternion.Slerp(Gangstar.rotation, Quaternion.Euler(0, (rotationY), 0), 0.5f);
    }
    /// <summary>
    /// AimValueY within ±2 is a dead zone that leaves speedY unchanged. Below -2, speedY rises by
    /// speedAddY within minYDown..mexYDown; above 2, it falls within minYUp..mexYUp. For example,
    /// AimValueY -3 gives -1 &lt; 0, which takes the first branch.
    /// </summary>
    public void AimY()
    {
        if (AimValueY+2f < 0f)
        {
            speedY += speedAddY;
            speedY = Mathf.Clamp(speedY, minYDown, mexYDown);
        }
        else if (AimValueY-2f> 0f)
        {
            speedY -= speedAddY;
            speedY = Mathf.Clamp(speedY, minYUp, mexYUp);
        }
    }
}
