// Replaces the EasyGesture package: the drag event. The package's host (the example or a test) raises a drag.
public static class EasyGesture
{
    public enum Gesture { DragDownUp, DragUpDown, DragRightLeft, DragLeftRight }

    public delegate void DragHandler(Gesture type, float speed);

    public static event DragHandler onDrag;

    public static void Drag(Gesture type, float speed)
    {
        if (onDrag != null)
        {
            onDrag(type, speed);
        }
    }
}
