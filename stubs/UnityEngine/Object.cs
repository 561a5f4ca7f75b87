// Stands in for the Unity engine: objects, game objects, components and behaviours.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideAndDontSave = 61 }

    public class Object
    {
        internal bool destroyed;
        string objectName;
        public virtual string name { get => objectName; set => objectName = value; }
        public HideFlags hideFlags { get; set; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Gives just the name, unlike Unity, whose ToString appends the type in parentheses.
        /// </summary>
        public override string ToString() => name;

        /// <summary>Destroyed at the end of the frame, as the engine does.</summary>
        public static void Destroy(Object obj) { if (obj) Engine.pendingDestroy.Add(obj); }
        public static void DestroyImmediate(Object obj) { if (obj) obj.OnDestroyed(); }
        internal virtual void OnDestroyed() { destroyed = true; }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;
        public string tag { get; set; } = "Untagged";
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value == active) return;
            bool wasInHierarchy = activeInHierarchy;
            var before = wasInHierarchy ? SubtreeBehaviours().Where(b => b.isActiveAndEnabled).ToList() : null;
            active = value;
            if (wasInHierarchy && !activeInHierarchy)
            {
                foreach (var b in before) b.Call("OnDisable");
                foreach (var b in SubtreeBehaviours().OfType<MonoBehaviour>()) b.StopAllCoroutines();
            }
            else if (!wasInHierarchy && activeInHierarchy)
            {
                foreach (var b in SubtreeBehaviours().ToList()) b.Wake();
            }
        }

        internal IEnumerable<Behaviour> SubtreeBehaviours()
        {
            foreach (var c in components.ToList()) if (c is Behaviour b) yield return b;
            foreach (var child in transform.children.ToList())
                foreach (var b in child.gameObject.SubtreeBehaviours()) yield return b;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            c.gameObject = this;
            components.Add(c);
            if (c is Behaviour b && activeInHierarchy) b.Wake();
            return c;
        }

        public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();

        public void SendMessage(string methodName) => SendMessage(methodName, null);
        /// <summary>Calls the method of that name on each MonoBehaviour of this object, private ones too, and starts it
        /// as a coroutine when it returns IEnumerator.</summary>
        public void SendMessage(string methodName, object value)
        {
            // Messages go to every MonoBehaviour whatever the object's active state, unlike Unity,
            // which sends no messages to inactive objects.
            foreach (var b in components.OfType<MonoBehaviour>().ToList())
            {
                MethodInfo m = Behaviour.Find(b.GetType(), methodName);
                // A name that no script has is skipped silently, unlike Unity, whose default
                // SendMessage options log an error when no receiver is found.
                if (m == null) continue;
                b.Run(m, m.GetParameters().Length == 0 ? null : new[] { value });
            }
        }

        internal override void OnDestroyed()
        {
            if (destroyed) return;
            // Only OnDisable is sent on destruction, here and in Component, and never OnDestroy,
            // which Unity calls on destroyed scripts.
            foreach (var b in SubtreeBehaviours().Where(b => b.isActiveAndEnabled).ToList()) b.Call("OnDisable");
            foreach (var child in transform.children.ToList()) child.gameObject.OnDestroyed();
            foreach (var c in components) c.destroyed = true;
            transform.SetParent(null);
            destroyed = true;
            Engine.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal override void OnDestroyed()
        {
            if (this is Behaviour b && b.isActiveAndEnabled) b.Call("OnDisable");
            destroyed = true;
            gameObject.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        internal bool awoken, started;
        internal bool isActiveAndEnabled => isEnabled && !destroyed && gameObject.activeInHierarchy;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (value == isEnabled) return;
                isEnabled = value;
                if (gameObject.activeInHierarchy && awoken) Call(value ? "OnEnable" : "OnDisable");
            }
        }

        internal void Wake()
        {
            if (!awoken) { awoken = true; Call("Awake"); }
            if (isActiveAndEnabled) Call("OnEnable");
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            MethodInfo m = null;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name);
            return methods[(type, name)] = m;
        }

        /// <summary>Calls an engine message such as Start or Update when this script has it.</summary>
        internal void Call(string message)
        {
            MethodInfo m = Find(GetType(), message);
            if (m != null && m.GetParameters().Length == 0) Run(m, null);
        }

        /// <summary>Runs a script's method by reflection, starting it as a coroutine when it returns IEnumerator.</summary>
        internal void Run(MethodInfo m, object[] args)
        {
            object result;
            try { result = m.Invoke(this, args); }
            catch (TargetInvocationException e)
            {
                // The script's own exception goes on to the caller, so a failing message fails the
                // test, unlike Unity, which logs it and goes on with the frame.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            if (result is System.Collections.IEnumerator routine && this is MonoBehaviour mb) mb.StartCoroutine(routine);
        }
    }
}
