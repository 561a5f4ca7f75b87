// Replaces Standard Assets' CrossPlatformInputManager: named virtual axes that input controls publish.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, VirtualAxis> axes = new Dictionary<string, VirtualAxis>();

        public static void RegisterVirtualAxis(VirtualAxis axis)
        {
            // A second axis of the same name replaces the first in this stub, where Standard
            // Assets logs an error and keeps the first.
            axes[axis.name] = axis;
        }

        /// <summary>Sets a named axis, registering it when nothing has.</summary>
        public static void SetAxis(string name, float value)
        {
            if (!axes.ContainsKey(name))
            {
                RegisterVirtualAxis(new VirtualAxis(name));
            }
            axes[name].Update(value);
        }

        /// <summary>The axis' value, 0 when no axis of that name is registered.</summary>
        public static float GetAxis(string name)
        {
            VirtualAxis axis;
            return axes.TryGetValue(name, out axis) ? axis.value : 0;
        }

        public class VirtualAxis
        {
            public string name { get; private set; }
            float current;

            public VirtualAxis(string name)
            {
                this.name = name;
            }

            public float value
            {
                get { return current; }
            }

            public void Update(float value)
            {
                current = value;
            }

            public void Remove()
            {
                VirtualAxis registered;
                if (axes.TryGetValue(name, out registered) && registered == this)
                {
                    axes.Remove(name);
                }
            }
        }
    }
}
