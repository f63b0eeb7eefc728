// Stand-in for UnityEngine.SceneManagement (scenes the host registers), UnityEngine.Resources (registered prefabs, JSON assets from src/Resources) and PlayerPrefs (a JSON file).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// No load method here takes a LoadSceneMode, so every load replaces the current scene as
    /// Single does; Unity's LoadScene and LoadSceneAsync also accept Additive.
    /// </summary>
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal int handle;
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        /// <summary>
        /// Only the scene loaded last counts as loaded here, unlike Unity, where every scene that
        /// is still open, including additively loaded ones, reports isLoaded.
        /// </summary>
        public bool isLoaded => handle == EngineLoop.sceneId;
        public bool IsValid() => name != null;
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public override bool Equals(object o) => o is Scene s && s.handle == handle;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly List<(int index, AsyncOperation op)> pending = new List<(int, AsyncOperation)>();
        /// <summary>
        /// Until a registered scene has been loaded, the active scene has no name, so IsValid is
        /// false and buildIndex is -1; in a running Unity player the active scene is always valid.
        /// </summary>
        static Scene active = new Scene { buildIndex = -1 };

        /// <summary>Host: adds a scene in build order (its index is the order); the action builds its objects.</summary>
        public static void Register(string name, Action build)
        {
            int i = scenes.FindIndex(s => s.name == name);
            if (i >= 0) scenes[i] = (name, build); else scenes.Add((name, build));
        }
        public static void ClearRegistrations() => scenes.Clear();
        public static int sceneCountInBuildSettings => scenes.Count;
        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName) => Queue(scenes.FindIndex(s => s.name == sceneName), sceneName, null);
        public static void LoadScene(int sceneBuildIndex) => Queue(sceneBuildIndex, "#" + sceneBuildIndex, null);
        public static AsyncOperation LoadSceneAsync(string sceneName) => Queue(scenes.FindIndex(s => s.name == sceneName), sceneName, new AsyncOperation());
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Queue(sceneBuildIndex, "#" + sceneBuildIndex, new AsyncOperation());

        static AsyncOperation Queue(int index, string what, AsyncOperation op)
        {
            if (index < 0 || index >= scenes.Count)
            {
                Debug.LogError("Scene '" + what + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            // Outside a frame, a synchronous load finishes at once, before this call returns;
            // Unity's LoadScene never completes during the call but in the following frame.
            if (op == null && !EngineLoop.InFrame) Load(index); else pending.Add((index, op));
            return op;
        }

        internal static void EndOfFrame()
        {
            foreach (var p in pending.ToArray())
            {
                if (p.op != null && p.op.progress < 0.9f) { p.op.progress = 0.9f; continue; }
                if (p.op != null && !p.op.allowSceneActivation) continue;
                pending.Remove(p);
                Load(p.index);
                if (p.op != null) { p.op.progress = 1f; p.op.isDone = true; }
            }
        }

        internal static void Clear() { pending.Clear(); active = new Scene { handle = EngineLoop.sceneId, buildIndex = -1 }; }

        static void Load(int index)
        {
            foreach (var g in EngineLoop.roots.ToArray()) if (g.sceneId != -1 && !g.prefab && (g.hideFlags & HideFlags.DontSave) != HideFlags.DontSave) EngineLoop.DestroyNow(g);
            EngineLoop.sceneId++;
            active = new Scene { handle = EngineLoop.sceneId, name = scenes[index].name, buildIndex = index };
            EngineLoop.levelLoad = EngineLoop.time;
            EngineLoop.suspend++;
            try { scenes[index].build?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { EngineLoop.suspend--; }
            foreach (var g in EngineLoop.roots.ToArray()) if (g.sceneId == active.handle) EngineLoop.Activate(g);
        }
    }
}

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> registry = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static string root;

        /// <summary>Directory holding the JSON assets (default: the nearest "src/Resources" above the program or the current directory).</summary>
        public static string RootPath { get => root ??= FindRoot(); set => root = value; }
        /// <summary>Host: answers loads that find nothing (path, asked type), e.g. with a blank placeholder.</summary>
        public static Func<string, Type, Object> Missing;

        /// <summary>Host: registers an asset (a prefab GameObject becomes a prefab asset) under a Resources path.</summary>
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject g && !g.prefab) g.IsPrefab = true;
            registry[Norm(path)] = asset;
        }
        internal static bool IsRegistered(Object o) => registry.ContainsValue(o);
        internal static void ClearCache(bool all) { cache.Clear(); if (all) registry.Clear(); }

        static string Norm(string p) => p.Replace('\\', '/').Trim('/');

        static string FindRoot()
        {
            foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    string p = Path.Combine(d.FullName, "src", "Resources");
                    if (Directory.Exists(p)) return p;
                }
            return Path.Combine(AppContext.BaseDirectory, "Resources");
        }

        public static Object Load(string path) => Load(path, null);
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type systemTypeInstance)
        {
            Type t = systemTypeInstance;
            string key = Norm(path);
            if (registry.TryGetValue(key, out var a) && Fit(a, t) is Object r) return r;
            if (cache.TryGetValue(key, out var c) && c && Fit(c, t) is Object rc) return rc;
            Object o = null;
            string file = Path.Combine(RootPath, key + ".json");
            if (File.Exists(file))
            {
                try
                {
                    using var doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
                    o = Make(doc.RootElement, t, Path.GetFileName(key));
                }
                catch (Exception e) { Debug.LogException(e); }
            }
            if (o != null) { cache[key] = o; return o; }
            // Where Unity's Resources.Load returns null for a path it cannot find, this stub asks
            // the host's Missing callback, which may return a placeholder; it returns null only
            // when no callback is set.
            return Missing?.Invoke(path, t ?? typeof(Object));
        }

        static Object Fit(Object a, Type t) =>
            t == null || t.IsInstanceOfType(a) ? a : a is GameObject g && typeof(Component).IsAssignableFrom(t) ? g.GetComponent(t) : null;

        static Object Make(JsonElement e, Type t, string name)
        {
            if (t == null || t.IsAbstract || t == typeof(ScriptableObject))
            {
                string tn = e.ValueKind == JsonValueKind.Object && e.TryGetProperty("$type", out var tp) ? tp.GetString() : name.Replace(" ", "");
                Type found = FindType(tn);
                if (found != null && (t == null || t.IsAssignableFrom(found))) t = found;
                if (t == null || t.IsAbstract) return null;
            }
            Object o;
            if (typeof(ScriptableObject).IsAssignableFrom(t)) o = ScriptableObject.Create(t);
            else if (t.GetConstructor(Type.EmptyTypes) != null && !typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject)) o = (Object)Activator.CreateInstance(t);
            else return null;
            Json.Fill(o, e, 0);
            o.name = name;
            (o as ScriptableObject)?.Wake();
            return o;
        }

        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static Type FindType(string n)
        {
            if (string.IsNullOrEmpty(n)) return null;
            if (types.TryGetValue(n, out var t)) return t;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] all;
                try { all = asm.GetTypes(); } catch (ReflectionTypeLoadException x) { all = x.Types; }
                foreach (var c in all) if (c != null && (c.Name == n || c.FullName == n) && typeof(Object).IsAssignableFrom(c)) return types[n] = c;
            }
            return types[n] = null;
        }

        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            var l = EngineLoop.FindAll(type, true, false);
            foreach (var g in EngineLoop.roots) if (g.prefab) foreach (var x in g.GetComponentsInChildren<Component>(true)) if (type.IsInstanceOfType(x)) l.Add(x);
            foreach (var o in registry.Values) if (type.IsInstanceOfType(o) && !l.Contains(o)) l.Add(o);
            foreach (var o in cache.Values) if (type.IsInstanceOfType(o) && !l.Contains(o)) l.Add(o);
            var a = typeof(Object).IsAssignableFrom(type) ? (Object[])Array.CreateInstance(type, l.Count) : new Object[l.Count];
            l.CopyTo(a);
            return a;
        }
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => (T[])FindObjectsOfTypeAll(typeof(T));

        /// <summary>
        /// Nothing is unloaded here and the operation is already done; in Unity it frees
        /// unreferenced assets over the following frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1f };
        /// <summary>
        /// The body is empty, unlike Unity's UnloadAsset, which frees the asset's loaded data from
        /// memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
    }

    internal static class Json
    {
        static readonly Dictionary<Type, Dictionary<string, MemberInfo>> members = new Dictionary<Type, Dictionary<string, MemberInfo>>();

        static Dictionary<string, MemberInfo> Members(Type t)
        {
            if (members.TryGetValue(t, out var d)) return d;
            d = new Dictionary<string, MemberInfo>(StringComparer.OrdinalIgnoreCase);
            for (Type x = t; x != null && x != typeof(ScriptableObject) && x != typeof(MonoBehaviour) && x != typeof(Object) && x != typeof(object) && x != typeof(ValueType); x = x.BaseType)
            {
                foreach (var f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !d.ContainsKey(f.Name)) d[f.Name] = f;
                if (t.IsValueType)
                    foreach (var p in x.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                        if (p.CanWrite && p.GetIndexParameters().Length == 0 && !d.ContainsKey(p.Name)) d[p.Name] = p;
            }
            return members[t] = d;
        }

        internal static void Fill(object o, JsonElement e, int depth)
        {
            if (e.ValueKind != JsonValueKind.Object) return;
            var d = Members(o.GetType());
            foreach (var p in e.EnumerateObject())
            {
                if (!d.TryGetValue(p.Name, out var m)) continue;
                try
                {
                    if (m is FieldInfo f) f.SetValue(o, Value(p.Value, f.FieldType, depth + 1));
                    else ((PropertyInfo)m).SetValue(o, Value(p.Value, ((PropertyInfo)m).PropertyType, depth + 1));
                }
                catch (Exception x) { Debug.LogWarning("JSON field " + o.GetType().Name + "." + p.Name + ": " + x.Message); }
            }
        }

        internal static object Value(JsonElement e, Type t, int depth)
        {
            var k = e.ValueKind;
            if (k == JsonValueKind.Null || k == JsonValueKind.Undefined) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return k == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (t.IsEnum) return k == JsonValueKind.String ? Enum.Parse(t, e.GetString(), true) : Enum.ToObject(t, e.GetInt64());
            if (t == typeof(bool)) return k == JsonValueKind.True || (k == JsonValueKind.Number && e.GetDouble() != 0) || (k == JsonValueKind.String && bool.TryParse(e.GetString(), out var b) && b);
            if (t.IsPrimitive || t == typeof(decimal))
            {
                object n = k == JsonValueKind.String ? double.Parse(e.GetString(), CultureInfo.InvariantCulture) : e.TryGetInt64(out long l) ? l : (object)e.GetDouble();
                return Convert.ChangeType(n, t, CultureInfo.InvariantCulture);
            }
            if (t.IsArray)
            {
                var et = t.GetElementType();
                var a = Array.CreateInstance(et, k == JsonValueKind.Array ? e.GetArrayLength() : 0);
                int i = 0;
                if (k == JsonValueKind.Array) foreach (var x in e.EnumerateArray()) a.SetValue(Value(x, et, depth + 1), i++);
                return a;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(t);
                if (k == JsonValueKind.Array) foreach (var x in e.EnumerateArray()) l.Add(Value(x, t.GetGenericArguments()[0], depth + 1));
                return l;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (k == JsonValueKind.String) return Resources.Load(e.GetString(), t);
                if (k == JsonValueKind.Object && typeof(ScriptableObject).IsAssignableFrom(t) && !t.IsAbstract)
                {
                    var s = ScriptableObject.Create(t);
                    Fill(s, e, depth);
                    s.Wake();
                    return s;
                }
                return null;
            }
            if (depth > 20) return null;
            object o = t.IsValueType ? Activator.CreateInstance(t) : Activator.CreateInstance(t, true);
            Fill(o, e, depth);
            return o;
        }
    }

    public static class PlayerPrefs
    {
        static string path = "playerprefs.json";
        static Dictionary<string, object> data;

        /// <summary>The file the prefs are kept in (default playerprefs.json in the current directory); setting it reloads lazily from the new file.</summary>
        public static string FilePath { get => path; set { path = value; data = null; } }
        /// <summary>Host: every stored key with its int, float or string value.</summary>
        public static IReadOnlyDictionary<string, object> All => D;

        static Dictionary<string, object> D
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, object>();
                try
                {
                    if (File.Exists(path))
                    {
                        using var doc = JsonDocument.Parse(File.ReadAllText(path));
                        foreach (var p in doc.RootElement.EnumerateObject())
                        {
                            string raw = p.Value.GetRawText();
                            data[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString()
                                : raw.IndexOfAny(new[] { '.', 'e', 'E' }) >= 0 ? (object)(float)p.Value.GetDouble() : (int)p.Value.GetInt64();
                        }
                    }
                }
                catch (Exception e) { Debug.LogWarning("PlayerPrefs: cannot read " + path + ": " + e.Message); }
                return data;
            }
        }

        static void Set(string key, object v)
        {
            if (D.TryGetValue(key, out var old) && Equals(old, v)) return;
            data[key] = v;
            // Each change is written to the file at once, whereas Unity keeps PlayerPrefs changes
            // in memory until Save is called or the application quits.
            Save();
        }
        static T Get<T>(string key, T def) => D.TryGetValue(key, out var v) && v is T t ? t : def;

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key) => Get(key, 0);
        public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public static float GetFloat(string key) => Get(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Get(key, defaultValue);
        public static string GetString(string key) => Get(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, defaultValue);
        public static bool HasKey(string key) => D.ContainsKey(key);
        public static void DeleteKey(string key) { if (D.Remove(key)) Save(); }
        public static void DeleteAll() { D.Clear(); Save(); }

        static readonly JsonSerializerOptions Opts = new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static void Save()
        {
            var sb = new StringBuilder("{");
            bool first = true;
            foreach (var kv in D)
            {
                sb.Append(first ? "\n  " : ",\n  ").Append(JsonSerializer.Serialize(kv.Key, Opts)).Append(": ");
                first = false;
                if (kv.Value is string s) sb.Append(JsonSerializer.Serialize(s, Opts));
                else if (kv.Value is int i) sb.Append(i.ToString(CultureInfo.InvariantCulture));
                else
                {
                    float f = (float)kv.Value;
                    string r = float.IsFinite(f) ? f.ToString("R", CultureInfo.InvariantCulture) : "0";
                    sb.Append(r.IndexOfAny(new[] { '.', 'E' }) >= 0 ? r : r + ".0");
                }
            }
            sb.Append("\n}\n");
            try
            {
                string dir = Path.GetDirectoryName(Path.GetFullPath(path));
                if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
                File.WriteAllText(path, sb.ToString());
            }
            catch (Exception e) { Debug.LogWarning("PlayerPrefs: cannot write " + path + ": " + e.Message); }
        }
    }
}
