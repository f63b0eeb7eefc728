// Stand-in for UnityEngine.Object (fake null after Destroy, Instantiate with Unity's field copying, Destroy, Find*) and HideFlags.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Imitates the identity of UnityEngine.Object: a destroyed object compares equal to null and
    /// tests false, and Destroy only queues the object for EngineLoop. Instantiate clones a whole
    /// GameObject tree and holds back engine activation until the component fields are copied.
    /// References inside the copied tree are mapped to their clones.
    /// </summary>
    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        static int nextId;
        int id = ++nextId;
        string m_name = "";
        internal bool dead;

        public virtual string name { get => m_name; set => m_name = value; }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => id;
        public override int GetHashCode() => id;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && dead;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.dead, bn = b is null || b.dead;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.dead;

        public static Object Instantiate(Object original) => Clone(original, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, position, rotation);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (!(obj is null)) EngineLoop.destroys.Add((obj, Time.time + Math.Max(0f, t))); }
        public static void DestroyImmediate(Object obj) => EngineLoop.DestroyNow(obj);
        /// <summary>
        /// This stub ignores allowDestroyingAssets and destroys the object either way. Unity
        /// refuses to destroy an asset unless this flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => EngineLoop.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.transform.parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            go.sceneId = -1;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) { var l = EngineLoop.FindAll(type, false, true); return l.Count > 0 ? l[0] : null; }
        public static T[] FindObjectsOfType<T>() where T : Object { var l = EngineLoop.FindAll(typeof(T), false, false); var a = new T[l.Count]; for (int i = 0; i < a.Length; i++) a[i] = (T)l[i]; return a; }
        public static Object[] FindObjectsOfType(Type type) => EngineLoop.FindAll(type, false, false).ToArray();

        static Object Clone(Object original, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (src == null)
            {
                Object copy = original is ScriptableObject ? ScriptableObject.CreateInstance(original.GetType()) : (Object)original.MemberwiseClone();
                if (copy is ScriptableObject) CopyFields(original, copy, map, 0); else copy.id = ++nextId;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject root;
            EngineLoop.suspend++;
            try
            {
                root = CloneTree(src, null, map);
                root.name = src.name + "(Clone)";
                if (pos.HasValue) root.transform.position = pos.Value;
                if (rot.HasValue) root.transform.rotation = rot.Value;
                foreach (var kv in new List<KeyValuePair<object, object>>(map)) if (kv.Key is Component c && !(c is Transform)) CopyFields(c, kv.Value, map, 0);
            }
            finally { EngineLoop.suspend--; }
            EngineLoop.Activate(root);
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var g = new GameObject(src.name, src.transform is RectTransform) { tag = src.tag, layer = src.layer, IsPlaceholder = src.IsPlaceholder };
            g.activeSelf_ = src.activeSelf;
            Transform s = src.transform, d = g.transform;
            map[src] = g; map[s] = d;
            if (parent != null) d.SetParentRaw(parent);
            d.lp = s.lp; d.lr = s.lr; d.ls = s.ls;
            if (s is RectTransform sr && d is RectTransform dr) { dr.anchorMin = sr.anchorMin; dr.anchorMax = sr.anchorMax; dr.pivot = sr.pivot; dr.sizeDelta = sr.sizeDelta; }
            for (int i = 1; i < src.comps.Count; i++)
            {
                Component c = src.comps[i];
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)n).m_enabled = b.m_enabled;
                g.Attach(n);
                map[c] = n;
            }
            foreach (Transform k in s.kids.ToArray()) CloneTree(k.go, d, map);
            return g;
        }

        static readonly Dictionary<Type, (FieldInfo f, bool all)[]> fieldCache = new Dictionary<Type, (FieldInfo, bool)[]>();
        static readonly HashSet<Type> core = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Transform), typeof(RectTransform), typeof(GameObject) };

        static (FieldInfo f, bool all)[] Fields(Type t)
        {
            if (fieldCache.TryGetValue(t, out var r)) return r;
            var l = new List<(FieldInfo, bool)>();
            for (Type x = t; x != null && !core.Contains(x) && x != typeof(object) && x != typeof(ValueType); x = x.BaseType)
                foreach (var f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    bool all = x.Assembly == typeof(Object).Assembly;
                    if (all || ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && Serializable(f.FieldType))) l.Add((f, all));
                }
            return fieldCache[t] = l.ToArray();
        }

        internal static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
            return (t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(Object).Assembly) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsAbstract;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (var (f, all) in Fields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map, all, depth + 1));
        }

        static object CopyValue(object v, Dictionary<object, object> map, bool all, int depth)
        {
            if (v == null || v is string || v is Delegate) return v;
            Type t = v.GetType();
            if (v is Object) return map.TryGetValue(v, out var m) ? m : v;
            if (t.IsValueType) return v;
            if (map.TryGetValue(v, out var done)) return done;
            if (depth > 10) return v;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, all, depth + 1), i);
                return na;
            }
            if (t.IsGenericType && (v is IList || v is IDictionary))
            {
                var n = Activator.CreateInstance(t);
                map[v] = n;
                if (v is IDictionary d) foreach (DictionaryEntry e in d) ((IDictionary)n)[e.Key] = CopyValue(e.Value, map, all, depth + 1);
                else foreach (var e in (IList)v) ((IList)n).Add(CopyValue(e, map, all, depth + 1));
                return n;
            }
            if (t.IsGenericType || !(t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(Object).Assembly)) return v;
            object c;
            try { c = Activator.CreateInstance(t, true); } catch (MissingMethodException) { c = RuntimeHelpers.GetUninitializedObject(t); }
            map[v] = c;
            CopyFields(v, c, map, depth);
            return c;
        }
    }
}
