// Stands in for the Unity engine: the UI components and the pointer events the scripts use.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Text : Behaviour { public string text { get; set; } = ""; }
    public class Image : Behaviour { public Sprite sprite { get; set; } }
    public class Button : Behaviour { public bool interactable { get; set; } = true; }
    public class Slider : Behaviour { public float value { get; set; } }
}

namespace UnityEngine
{
    public class Sprite : Object { }
}

namespace UnityEngine.EventSystems
{
    /// <summary>Made by the host that plays the event system's part.</summary>
    public class PointerEventData
    {
        public Vector2 position { get; set; }
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
}
