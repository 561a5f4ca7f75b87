/*
 * Maps a scrollbar value from 0..1 onto the named axis as -1..1; for example, 0.75 becomes 0.5.
 */
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public class InputAxisScrollbar : MonoBehaviour
    {
        public string axis;

        void Update()
        {
        }

        public void HandleInput(float value)
        {
            CrossPlatformInputManager.SetAxis(axis, (value * 2f) - 1f);
        }
    }
}
