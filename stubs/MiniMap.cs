// Replaces the minimap packages: the map's target, its items and markers, and the map canvas.
using UnityEngine;

public class bl_MiniMap : MonoBehaviour
{
    public GameObject m_Target;
}

public class bl_MiniMapItem : MonoBehaviour
{
    public GameObject icon;

    /// <summary>Hides the item's icon on the map.</summary>
    public void HideItem()
    {
        if (icon)
        {
            icon.SetActive(false);
        }
    }
}

public class MapMarker : MonoBehaviour
{
}

public class MapCanvasController : MonoBehaviour
{
    public Transform playerTransform;
}
