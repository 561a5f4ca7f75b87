/*
 * Turns touch drags into first-person look rotation for the FPS transform. It is a serializable
 * plain class, so its owner must call Controller each frame to read touches, and may call
 * CompleteRotation to ease FPS toward the stored angles. A touch is adopted only if it begins
 * while MovementAreaTouch is set. That finger's moves then add to clamped yaw in rotationX and
 * pitch in rotationY, and lifting or cancelling it releases the finger.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

[System.Serializable]
public class TouchCameraControl
{
    public Transform FPS;
    public Transform PlayerCam;

    public enum ControllerActive{ACTIVE,DEACTIVE}
    public ControllerActive controllerActive;

    //Rotation Temp Variable
    public float rotationX, rotationY, rotationXPre, rotationYPre;
    public bool invertX, invertY;
    public Vector3 temp;


    //Drag
    public Text txt;
    float currentDragSpeed, preDragSpeed;
    public float dragIncreament;
    //Slide
    public float DPI;
    public float sensitivityX = 15F;
    public float sensitivityY = 15F;
    public float Sensitivity = 1.5F;
    public float minimumX = -360F;
    public float maximumX = 360F;
    public float minimumY = -60F;
    public float maximumY = 60F;
    public float sensitivityAll = 15f;
    public float RotateCoef = 0.5f;
    //LooK Down Or Up
    public float originalRotationY;
    public float originalRotationX;
    private float preTouchPoseY;
    private Vector2 inputSlide;

    public bool MovementAreaTouch;
    /// <summary>
    /// -1 means no finger is tracked; it goes back to -1 when the tracked touch ends or is
    /// cancelled.
    /// </summary>
    int FingerId = -1;
    public RectTransform panel;


    //Time counter
    int counter;

    public void Controller ()
    {
        if (controllerActive == ControllerActive.ACTIVE)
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
                // The first touch to begin consumes the flag, so only one finger is adopted each
                // time MovementAreaTouch is set.
                if (MovementAreaTouch)
                {
                    FingerId = Input.GetTouch(i).fingerId;
                    MovementAreaTouch = false;
                    // Scaling example with deltaPosition.x 20, smoothDeltaTime 0.02, sensitivityX
                    // 15, Sensitivity 1.5 and DPI 1: Xslide is 20*0.02*0.225 = 0.09, and rotationX
                    // grows by 0.09*0.5 = 0.045 degrees. A larger DPI gives a smaller turn.
                    inputSlide = Input.GetTouch(i).deltaPosition * Time.smoothDeltaTime;
                    float Xslide = inputSlide.x * ((sensitivityX*Sensitivity*0.01f) / DPI);
                    float Yslide = inputSlide.y * ((sensitivityY*Sensitivity*0.01f) / DPI);
                    rotationY += Yslide * RotateCoef;
                    rotationX += Xslide * RotateCoef;
                    // Pitch is limited to minimumY..maximumY (±60 by default) and yaw to
                    // minimumX..maximumX (±360 by default).
                    rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);
                    rotationX = Mathf.Clamp(rotationX, minimumX, maximumX);
                }
            }
            else if (Input.GetTouch(i).phase == TouchPhase.Moved)
            {
                if (FingerId == Input.GetTouch(i).fingerId)
                {
                    inputSlide = Input.GetTouch(i).deltaPosition * Time.smoothDeltaTime;
                    float Xslide = inputSlide.x * ((sensitivityX*Sensitivity*0.01f) / DPI);
                    float Yslide = inputSlide.y * ((sensitivityY*Sensitivity*0.01f) / DPI);
                    rotationY += Yslide * RotateCoef;
                    rotationX += Xslide * RotateCoef;
                    rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);
                    rotationX = Mathf.Clamp(rotationX, minimumX, maximumX);
                    // Each call covers 10% of the remaining angle. rotationY is negated because a
                    // positive Euler x tilts downward in Unity, so an upward drag raises the view.
                    FPS.rotation = Quaternion.Slerp(FPS.rotation, Quaternion.Euler(-rotationY, rotationX, 0), 0.1f);
                }
            }
            else if (Input.GetTouch(i).phase == TouchPhase.Stationary)
            {
                if (FingerId == Input.GetTouch(i).fingerId)
                {
                    inputSlide = Vector2.zero;
                }
            }
            else if (Input.GetTouch(i).phase == TouchPhase.Ended || Input.GetTouch(i).phase == TouchPhase.Canceled)
            {
                if (FingerId == Input.GetTouch(i).fingerId)
                {
                    inputSlide = Vector2.zero;
                    FingerId = -1;
                }
            }
        }
    }
    

    public void CompleteRotation()
    {
        FPS.rotation = Quaternion.Slerp(FPS.rotation, Quaternion.Euler(-rotationY, rotationX, 0), 0.1f);
    }
}
