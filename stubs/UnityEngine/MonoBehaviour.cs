// Stands in for the Unity engine: scripts, coroutines, Invoke and the frame loop that runs them.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public MonoBehaviour() { Engine.behaviours.Add(this); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            Engine.coroutines.Add(c);
            c.Step();
            return c;
        }

        /// <summary>Stops that very enumerator only; a fresh one stops nothing.</summary>
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in Engine.coroutines.Where(c => c.routine == routine)) c.done = true;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (var c in Engine.coroutines.Where(c => c.owner == this)) c.done = true;
        }

        public void Invoke(string methodName, float time) =>
            Engine.invokes.Add((this, methodName, Time.time + time));

        public static void print(object message) => Debug.Log(message);
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        int resumeFrame;
        float resumeTime, resumeRealTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

        internal bool Due => !done && Engine.frameCount >= resumeFrame && Time.time >= resumeTime - Engine.Epsilon
            && Time.realTime >= resumeRealTime - Engine.Epsilon;

        internal void Step()
        {
            if (!owner || !owner.gameObject.activeInHierarchy) { done = true; return; }
            if (!routine.MoveNext()) { done = true; return; }
            resumeFrame = Engine.frameCount + 1;
            resumeTime = routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
            resumeRealTime = routine.Current is WaitForSecondsRealtime r ? Time.realTime + r.seconds : 0;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A wait in real time, which goes on while timeScale is 0.</summary>
    public sealed class WaitForSecondsRealtime
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
    }

    /// <summary>The host's part of the engine: plays frames and starts a test from a clean engine.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static int frameCount;
        /// <summary>Frames of float seconds do not add up exactly; a wait this close to its end is due.</summary>
        internal const float Epsilon = 1e-4f;

        /// <summary>Plays one frame of deltaSeconds real time: Start, FixedUpdate, Update, the navigation agents,
        /// the coroutines and Invokes that are due, then the destroys.</summary>
        public static void Frame(float deltaSeconds = 0.02f)
        {
            frameCount++;
            Time.Advance(deltaSeconds);
            behaviours.RemoveAll(b => b.destroyed);
            var live = behaviours.Where(b => b.isActiveAndEnabled).ToList();
            foreach (var b in live.Where(b => !b.started && b.isActiveAndEnabled)) { b.started = true; b.Call("Start"); }
            if (Time.timeScale > 0)
                foreach (var b in live.Where(b => b.isActiveAndEnabled)) b.Call("FixedUpdate");
            foreach (var b in live.Where(b => b.isActiveAndEnabled)) b.Call("Update");
            foreach (var agent in objects.ToList().Select(o => o.GetComponent<NavMeshAgent>()).Where(a => a != null && a.isActiveAndEnabled))
                agent.Move(Time.deltaTime);
            foreach (var c in coroutines.Where(c => c.Due).ToList()) c.Step();
            coroutines.RemoveAll(c => c.done);
            foreach (var inv in invokes.Where(i => i.due <= Time.time + Epsilon).ToList())
            {
                invokes.Remove(inv);
                var m = Behaviour.Find(inv.owner.GetType(), inv.method);
                if (inv.owner && m != null) inv.owner.Run(m, null);
            }
            foreach (var o in pendingDestroy.ToList()) o.OnDestroyed();
            pendingDestroy.Clear();
            Input.EndFrame();
        }

        /// <summary>Plays frames of step seconds until that much real time has passed.</summary>
        public static void Play(float seconds, float step = 0.02f)
        {
            for (float t = 0; t < seconds - 1e-4f; t += step) Frame(step);
        }

        /// <summary>Forgets every object, coroutine, input, saved pref and setting, as a new run would.</summary>
        public static void Reset()
        {
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear();
            frameCount = 0;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.DeleteAll();
            Application.loadedLevelName = null;
            Screen.width = 1920; Screen.height = 1080; Screen.dpi = 0;
            SystemInfo.supportsImageEffects = true;
        }
    }
}
