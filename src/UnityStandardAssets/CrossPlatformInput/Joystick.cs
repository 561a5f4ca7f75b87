/*
 * An on-screen thumbstick. Dragging moves the knob away from its start position, within
 * MovementRange, and writes the pixel offset to the Player component on player. It also feeds
 * normalised virtual axes through CrossPlatformInputManager. Releasing snaps the knob back and
 * zeroes both the axes and the Player offsets. Axes are registered when the component starts or is
 * enabled and removed when it is disabled, and only those selected by axesToUse are used.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityStandardAssets.CrossPlatformInput
{
    public class Joystick : MonoBehaviour,IPointerDownHandler, IPointerUpHandler, IDragHandler
    {
        public Transform player;
        public enum AxisOption
        {
            Both,
            OnlyHorizontal,
            OnlyVertical
        }
        public int MovementRange = 100;
        public AxisOption axesToUse = AxisOption.Both;
        public string horizontalAxisName = "Horizontal";
        public string verticalAxisName = "Vertical";

        /// <summary>
        /// Knob rest position in screen space, captured in Start; drag offsets and axis values are
        /// both measured from it.
        /// </summary>
        public Vector3 m_StartPos;
        private bool m_UseX;
        private bool m_UseY;
        private CrossPlatformInputManager.VirtualAxis m_HorizontalVirtualAxis;
        private CrossPlatformInputManager.VirtualAxis m_VerticalVirtualAxis;

        private void Start()
        {
            m_StartPos = transform.position;
            CreateVirtualAxes();
        }
        private int deltaX;
        private int deltaY;
        Vector3 newPos = new Vector3();
        private void OnEnable()
        {
            CreateVirtualAxes();
        }


        /// <summary>
        /// After the sign flips, the horizontal axis is (value.x - start.x) / MovementRange and the
        /// vertical axis is (value.y - start.y) / MovementRange. A clamped knob therefore gives
        /// values in -1..1; for example, 50 pixels right with a range of 100 gives 0.5.
        /// </summary>
        private void UpdateVirtualAxes(Vector3 value)
        {
            var delta = m_StartPos - value;
            delta.y = -delta.y;
            delta /= MovementRange;
            if (m_UseX)
            {
                m_HorizontalVirtualAxis.Update(-delta.x);
            }

            if (m_UseY)
            {
                m_VerticalVirtualAxis.Update(delta.y);
            }
        }


        private void CreateVirtualAxes()
        {
            // set axes to use
            m_UseX = (axesToUse == AxisOption.Both || axesToUse == AxisOption.OnlyHorizontal);
            m_UseY = (axesToUse == AxisOption.Both || axesToUse == AxisOption.OnlyVertical);

            // create new axes based on axes to use
            if (m_UseX)
            {
                m_HorizontalVirtualAxis = new CrossPlatformInputManager.VirtualAxis(horizontalAxisName);
                CrossPlatformInputManager.RegisterVirtualAxis(m_HorizontalVirtualAxis);
            }
            if (m_UseY)
            {
                m_VerticalVirtualAxis = new CrossPlatformInputManager.VirtualAxis(verticalAxisName);
                CrossPlatformInputManager.RegisterVirtualAxis(m_VerticalVirtualAxis);
            }
        }

        public void OnDrag(PointerEventData data)
        {
            newPos = Vector3.zero;

            if(m_UseX)
            {
                // Offsets are truncated to whole pixels and then clamped; a drag 150 pixels left
                // with a range of 100 becomes -100.
                int delta = (int)(data.position.x - m_StartPos.x);
                delta = Mathf.Clamp(delta, -MovementRange, MovementRange);
                newPos.x = delta;
                player.GetComponent<Player>().deltaX = delta;
            }

            if (m_UseY)
            {
                int delta = (int)(data.position.y - m_StartPos.y);
                delta = Mathf.Clamp(delta, -MovementRange, MovementRange);
                newPos.y = delta;
                player.GetComponent<Player>().deltaY = delta;
            }
            // z stays at the start value because newPos.z is always zero.
            transform.position = new Vector3(m_StartPos.x + newPos.x, m_StartPos.y + newPos.y, m_StartPos.z + newPos.z);
            UpdateVirtualAxes(transform.position);
        }


        public void OnPointerUp(PointerEventData data)
        {
            // Clears the offsets handed to Player and its onceUp flag, then recentres the knob and
            // zeroes the axes.
            player.GetComponent<Player>().deltaY = 0;
            player.GetComponent<Player>().deltaX = 0;
            player.GetComponent<Player>().onceUp = false;
            transform.position = m_StartPos;
            UpdateVirtualAxes(m_StartPos);
        }


        public void OnPointerDown(PointerEventData data)
        { }

        private void OnDisable()
        {
            // remove the joysticks from the cross platform input
            if (m_UseX)
            {
                m_HorizontalVirtualAxis.Remove();
            }
            if (m_UseY)
            {
                m_VerticalVirtualAxis.Remove();
            }
        }
    }
}
