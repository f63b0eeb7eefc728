// Stand-in for UnityEngine.Renderer, MeshRenderer, SkinnedMeshRenderer, Material and Shader: materials and properties are kept, nothing drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] mats = new Material[0];

        public bool enabled { get; set; } = true;
        public Material[] sharedMaterials { get => (Material[])mats.Clone(); set => mats = value == null ? new Material[0] : (Material[])value.Clone(); }
        /// <summary>
        /// materials and material hand back the shared materials themselves. Unity makes
        /// per-renderer copies on first access, so edits here reach every renderer that shares a
        /// material.
        /// </summary>
        public Material[] materials { get => sharedMaterials; set => sharedMaterials = value; }
        public Material sharedMaterial
        {
            get => mats.Length > 0 ? mats[0] : null;
            set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; }
        }
        public Material material { get => sharedMaterial; set => sharedMaterial = value; }
        /// <summary>
        /// bounds is a zero-size box at the transform position. Unity gives the world bounds of the
        /// drawn mesh.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);
        /// <summary>
        /// isVisible only checks enabled and active here. Unity reports whether any camera
        /// currently sees the renderer.
        /// </summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy;
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        public static readonly Dictionary<string, object> Globals = new Dictionary<string, object>();

        public static Shader Find(string name)
        {
            if (!found.TryGetValue(name, out var s)) found[name] = s = new Shader { name = name };
            return s;
        }
        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
            return id;
        }
        public static void SetGlobalFloat(string name, float value) => Globals[name] = value;
        public static void SetGlobalVector(string name, Vector4 value) => Globals[name] = value;
        public static void SetGlobalColor(string name, Color value) => Globals[name] = value;
        public static void SetGlobalTexture(string name, Texture value) => Globals[name] = value;
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> p = new Dictionary<string, object>();

        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var kv in source.p) p[kv.Key] = kv.Value;
        }

        public Shader shader { get; set; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        T Get<T>(string n, T d) => p.TryGetValue(n, out var v) && v is T t ? t : d;
        public bool HasProperty(string name) => p.ContainsKey(name) || p.ContainsKey(name + "_ST");
        public void SetFloat(string name, float value) => p[name] = value;
        public float GetFloat(string name) => Get(name, 0f);
        public void SetInt(string name, int value) => p[name] = (float)value;
        public int GetInt(string name) => (int)Get(name, 0f);
        public void SetColor(string name, Color value) => p[name] = (Vector4)value;
        public Color GetColor(string name) => Get(name, Vector4.zero);
        public void SetVector(string name, Vector4 value) => p[name] = value;
        public Vector4 GetVector(string name) => Get(name, Vector4.zero);
        public void SetTexture(string name, Texture value) => p[name] = value;
        public Texture GetTexture(string name) => Get<Texture>(name, null);
        public void SetTextureOffset(string name, Vector2 value) { var v = Get(name + "_ST", new Vector4(1f, 1f, 0f, 0f)); v.z = value.x; v.w = value.y; p[name + "_ST"] = v; }
        public Vector2 GetTextureOffset(string name) { var v = Get(name + "_ST", new Vector4(1f, 1f, 0f, 0f)); return new Vector2(v.z, v.w); }
        public void SetTextureScale(string name, Vector2 value) { var v = Get(name + "_ST", new Vector4(1f, 1f, 0f, 0f)); v.x = value.x; v.y = value.y; p[name + "_ST"] = v; }
        public Vector2 GetTextureScale(string name) => Get(name + "_ST", new Vector4(1f, 1f, 0f, 0f));
    }
}
