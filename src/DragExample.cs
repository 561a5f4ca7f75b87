using UnityEngine;

public class DragExample : MonoBehaviour
{
    public float x;
    public float y;
    public float minX;
    public float maxX;
    public float minY;
    public float maxY;
    public float speedY;

    //when the script is enable it will add the function "OnDrag" to the delegate
    void OnEnable()
    {
        EasyGesture.onDrag += OnDrag;
    }
    //delete the function OnDrag in the delegate
    void OnDisable()
    {
        EasyGesture.onDrag -= OnDrag;
    }

    //function to call on drag detected
    void OnDrag(EasyGesture.Gesture type, float speed)
    {
        switch (type)
        {
            case EasyGesture.Gesture.DragDownUp:
                // speedY drives both axes, scaled by frame time per drag callback.
                y -= (speedY * Time.deltaTime);                
                break;
            case EasyGesture.Gesture.DragUpDown:
                y += (speedY * Time.deltaTime);
                break;
            case EasyGesture.Gesture.DragRightLeft:
                x -= (speedY * Time.deltaTime);
                break;
            case EasyGesture.Gesture.DragLeftRight:
                x += (speedY * Time.deltaTime);
                break;
        }
        x = Mathf.Clamp(x, minX, maxX);
        y = Mathf.Clamp(y, minY, maxY);
    }
}
