// Stand-in for UnityEngine.GameObject, Component, Behaviour and SendMessageOptions: hierarchy, activation, component lookup, messages; placeholder objects for the host's scene loader.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's game object model. Each GameObject keeps its Transform first in its
    /// component list and registers itself with EngineLoop. It works out activeInHierarchy by
    /// walking up through the parents. Component lookup, searches of children and parents, and
    /// message delivery by method name all read that list and the Transform tree. Component
    /// forwards its own lookup and message calls to the object that owns it.
    /// </summary>
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool activeSelf_ = true, prefab, dying;
        internal int sceneId = EngineLoop.sceneId;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            foreach (var t in components) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }
        internal GameObject(string name, bool rect)
        {
            this.name = name;
            Attach(rect ? new RectTransform() : new Transform());
            EngineLoop.roots.Add(this);
        }

        public Transform transform => (Transform)comps[0];
        public GameObject gameObject => this;
        /// <summary>
        /// This stub accepts any string as a tag. Unity throws when a tag that is not defined in
        /// the project's tag list is assigned.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool CompareTag(string t) => tag == t;

        /// <summary>A blank stand-in made by the host's scene loader: missing components and children asked of it are added.</summary>
        public bool IsPlaceholder { get; set; }
        /// <summary>A prefab asset: never active, not part of a scene. Set it before adding components.</summary>
        public bool IsPrefab
        {
            get => prefab;
            set { bool was = activeInHierarchy; prefab = value; EngineLoop.ActiveChanged(this, was); }
        }

        public bool activeSelf => activeSelf_;
        public bool activeInHierarchy
        {
            get
            {
                if (dead) return false;
                for (Transform t = transform; t != null; t = t.par) if (!t.go.activeSelf_ || t.go.prefab) return false;
                return true;
            }
        }
        public void SetActive(bool value)
        {
            if (activeSelf_ == value || dead) return;
            bool was = activeInHierarchy;
            activeSelf_ = value;
            EngineLoop.ActiveChanged(this, was);
        }

        internal void Attach(Component c) { c.go = this; comps.Add(c); c.Attached(); }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type t)
        {
            if (t.IsAbstract || !typeof(Component).IsAssignableFrom(t)) { Debug.LogError("AddComponent: cannot add " + t.Name); return null; }
            if (t == typeof(Transform)) return transform;
            if (t == typeof(RectTransform)) return ((Transform)comps[0]).ToRect();
            foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var q in new[] { r.m_Type0, r.m_Type1 })
                    if (q != null && Find(q) == null) AddComponent(q);
            var c = (Component)Activator.CreateInstance(t, true);
            Attach(c);
            if (c is MonoBehaviour mb) EngineLoop.Enable(mb);
            return c;
        }

        Component Find(Type t) { foreach (var c in comps) if (t.IsInstanceOfType(c)) return c; return null; }
        Component Blank(Type t) => IsPlaceholder && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface ? AddComponent(t) : null;

        public T GetComponent<T>() { foreach (var c in comps) if (c is T x) return x; return (T)(object)Blank(typeof(T)); }
        public Component GetComponent(Type type) => Find(type) ?? Blank(type);
        public Component GetComponent(string type) { foreach (var c in comps) if (c.GetType().Name == type || c.GetType().FullName == type) return c; return null; }
        public T[] GetComponents<T>() { var l = new List<T>(); foreach (var c in comps) if (c is T x) l.Add(x); return l.ToArray(); }
        public Component[] GetComponents(Type type) { var l = new List<Component>(); foreach (var c in comps) if (type.IsInstanceOfType(c)) l.Add(c); return l.ToArray(); }

        void Collect<T>(List<T> l, bool inactive, bool first)
        {
            if (!inactive && !activeInHierarchy) return;
            foreach (var c in comps) if (c is T x) { l.Add(x); if (first) return; }
            foreach (var k in transform.kids) { if (first && l.Count > 0) return; k.go.Collect(l, inactive, first); }
        }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var l = new List<T>(1);
            Collect(l, includeInactive, true);
            return l.Count > 0 ? l[0] : (T)(object)Blank(typeof(T));
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) { var l = new List<T>(); Collect(l, includeInactive, false); return l.ToArray(); }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.par)
                if (t.go.activeInHierarchy) foreach (var c in t.go.comps) if (c is T x) return x;
            return default;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            if (!Broadcast(methodName, parameter) && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        bool Broadcast(string m, object v)
        {
            bool any = Deliver(m, v);
            foreach (var k in transform.kids.ToArray()) any |= k.go.Broadcast(m, v);
            return any;
        }
        internal bool Deliver(string m, object v)
        {
            if (!activeInHierarchy) return false;
            bool any = false;
            foreach (var c in comps.ToArray())
            {
                if (!(c is MonoBehaviour mb) || c.dead) continue;
                MethodInfo best = null;
                foreach (var mi in Msgs.Named(c.GetType(), m))
                {
                    var ps = mi.GetParameters();
                    if (ps.Length == 1 && (v == null || ps[0].ParameterType.IsInstanceOfType(v))) { best = mi; break; }
                    if (ps.Length == 0 && best == null) best = mi;
                }
                if (best == null) continue;
                any = true;
                EngineLoop.Call(best, mb, best.GetParameters().Length == 0 ? null : new[] { v });
            }
            return any;
        }

        public static GameObject Find(string name)
        {
            bool path = name.Contains('/');
            string first = path ? name.TrimStart('/').Split('/')[0] : name;
            foreach (var g in EngineLoop.AllObjects())
                if (g.name == first && g.activeInHierarchy && (!path || g.transform.par == null))
                {
                    if (!path) return g;
                    var t = g.transform.Find(name.TrimStart('/').Substring(first.Length).TrimStart('/'));
                    if (t != null && t.go.activeInHierarchy) return t.go;
                }
            return null;
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        /// <summary>
        /// This stub gives null for a tag that matches nothing. Unity also gives null for a defined
        /// tag that no active object has, but it throws for a tag that is not defined at all.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) { foreach (var g in EngineLoop.AllObjects()) if (g.tag == tag && g.activeInHierarchy) return g; return null; }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal virtual void Attached() { }
        internal virtual void Removed() { }

        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string tag) => go.tag == tag;

        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public Component GetComponent(string type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public Component[] GetComponents(Type type) => go.GetComponents(type);
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();

        public void SendMessage(string methodName) => go.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);
        public void BroadcastMessage(string methodName) => go.BroadcastMessage(methodName);
        public void BroadcastMessage(string methodName, object parameter) => go.BroadcastMessage(methodName, parameter);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => go.BroadcastMessage(methodName, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => go.BroadcastMessage(methodName, parameter, options);
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (this is MonoBehaviour mb && !dead) { if (value) EngineLoop.Enable(mb); else EngineLoop.Disable(mb, false); }
            }
        }
        public bool isActiveAndEnabled => m_enabled && go != null && go.activeInHierarchy;
    }
}
