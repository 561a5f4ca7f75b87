// Stands in for the Unity engine: animator, audio, rendering, camera and navigation components.
// Audio and rendering are devices: these keep the state they are given and play or draw nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    /// <summary>Keeps its parameters; a trigger stays set, as no state machine consumes it here.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();

        /// <summary>FNV-1a over the name's UTF-8 bytes: the same number on every run.</summary>
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (byte b in Encoding.UTF8.GetBytes(name)) h = (h ^ b) * 16777619;
            return unchecked((int)h);
        }

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id) => parameters[id] = true;
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) => parameters[id] = value;
        public void SetInteger(int id, int value) => parameters[id] = value;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => parameters.TryGetValue(id, out object v) && v is bool b && b;
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => parameters.TryGetValue(id, out object v) && v is int i ? i : 0;
    }

    public class AudioClip : Object { }
    public class AudioListener : Behaviour { }
    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public class Renderer : Component
    {
        /// <summary>Whether any camera draws it; the host sets it.</summary>
        public bool isVisible { get; set; }
    }

    public class Shader : Object
    {
        public bool isSupported { get; set; } = true;
    }

    public class Material : Object
    {
        public Material(Shader shader) { }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        /// <summary>The enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main => Engine.objects.Where(o => o.activeInHierarchy && o.tag == "MainCamera")
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        /// <summary>From the camera's position through the screen point, with the vertical field of view.</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float half = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) / (Screen.height / 2f);
            var local = new Vector3((pos.x - Screen.width / 2f) * half, (pos.y - Screen.height / 2f) * half, 1);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public class NavMeshPath { }

    /// <summary>Moves its transform straight toward the destination at speed, each frame after Update.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed { get; set; } = 3.5f;
        public bool autoBraking { get; set; } = true;
        public float stoppingDistance { get; set; }
        public bool pathPending => false;
        public bool hasPath { get; private set; }
        public Vector3 velocity { get; private set; }
        Vector3 destination;

        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, destination) : 0;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = true;
            return true;
        }

        internal void Move(float dt)
        {
            if (!hasPath) return;
            Vector3 to = destination - transform.position;
            float left = to.magnitude - stoppingDistance;
            if (left <= 1e-4f) { hasPath = false; velocity = Vector3.zero; return; }
            float step = Math.Min(speed * dt, left);
            velocity = dt > 0 ? to.normalized * (step / dt) : Vector3.zero;
            transform.position += to.normalized * step;
        }
    }
}
