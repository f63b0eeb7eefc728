// Stand-in for UnityEngine.Transform, RectTransform and Space: hierarchy with local/world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;
        internal Transform par;
        internal List<Transform> kids = new List<Transform>();

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
        public Vector3 position { get => par == null ? lp : par.TransformPoint(lp); set => lp = par == null ? value : par.InverseTransformPoint(value); }
        public Quaternion rotation { get => par == null ? lr : par.rotation * lr; set => lr = par == null ? value : Quaternion.Inverse(par.rotation) * value; }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => par == null ? ls : Vector3.Scale(par.lossyScale, ls);
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Transform parent { get => par; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t.par != null) t = t.par; return t; } }
        public int childCount => kids.Count;
        public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, par) || dead) return;
            for (var t = p; t != null; t = t.par) if (t == this) { Debug.LogError("Cannot parent a transform to itself or its child."); return; }
            Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
            bool was = go.activeInHierarchy;
            SetParentRaw(p);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                Vector3 s = p == null ? Vector3.one : p.lossyScale;
                ls = new Vector3(Div(ws.x, s.x), Div(ws.y, s.y), Div(ws.z, s.z));
            }
            EngineLoop.ActiveChanged(go, was);
        }

        internal void SetParentRaw(Transform p)
        {
            int scene = root.go.sceneId;
            if (par != null) par.kids.Remove(this); else EngineLoop.roots.Remove(go);
            par = p;
            if (p != null) p.kids.Add(this); else { EngineLoop.roots.Add(go); go.sceneId = scene; }
        }

        internal void World(out Vector3 p, out Quaternion q, out Vector3 s)
        {
            if (par == null) { p = lp; q = lr; s = ls; return; }
            par.World(out p, out q, out s);
            p += q * Vector3.Scale(s, lp);
            q *= lr;
            s = Vector3.Scale(s, ls);
        }

        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = lp + lr * Vector3.Scale(ls, p);
            return par == null ? v : par.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(lr) * ((par == null ? p : par.InverseTransformPoint(p)) - lp);
            return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;

        public void Translate(Vector3 translation) => Translate(translation, Space.Self);
        public void Translate(Vector3 translation, Space relativeTo) => position += relativeTo == Space.World ? translation : TransformDirection(translation);
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z), Space.Self);
        public void Translate(float x, float y, float z, Space relativeTo) => Translate(new Vector3(x, y, z), relativeTo);

        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) lr = lr * q; else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z), Space.Self);
        public void Rotate(float x, float y, float z, Space relativeTo) => Rotate(new Vector3(x, y, z), relativeTo);
        public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);
        public void Rotate(Vector3 axis, float angle, Space relativeTo) =>
            rotation = Quaternion.AngleAxis(angle, relativeTo == Space.Self ? TransformDirection(axis) : axis) * rotation;

        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
        public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
        }

        /// <summary>
        /// Under a placeholder GameObject a missing path part creates a blank child and the search
        /// goes on, so it gives no null there; Unity's Find returns null whenever a part is not
        /// found.
        /// </summary>
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (var part in name.Split('/'))
            {
                Transform f = null;
                foreach (var k in t.kids) if (k.go.name == part) { f = k; break; }
                if (f == null)
                {
                    if (!t.go.IsPlaceholder) return null;
                    f = t.Blank(part);
                }
                t = f;
            }
            return t;
        }
        public Transform FindChild(string name) => Find(name);

        /// <summary>
        /// On a placeholder GameObject an index past the end first adds blank children named after
        /// the current count (with two children, index 3 adds Child2 and Child3), where Unity would
        /// throw; negative or other out-of-range indices throw as in Unity.
        /// </summary>
        public Transform GetChild(int index)
        {
            while (go.IsPlaceholder && index >= kids.Count) Blank("Child" + kids.Count);
            if (index < 0 || index >= kids.Count) throw new UnityException("Transform child out of bounds");
            return kids[index];
        }
        public int GetSiblingIndex() => par == null ? EngineLoop.roots.IndexOf(go) : par.kids.IndexOf(this);
        /// <summary>
        /// Does nothing for a root transform, unlike Unity, which reorders root objects within
        /// their scene.
        /// </summary>
        public void SetSiblingIndex(int index)
        {
            var l = par == null ? null : par.kids;
            if (l == null) return;
            l.Remove(this);
            l.Insert(Math.Max(0, Math.Min(index, l.Count)), this);
        }
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public void SetAsFirstSibling() => SetSiblingIndex(0);

        Transform Blank(string name)
        {
            var g = new GameObject(name, this is RectTransform) { IsPlaceholder = true, layer = go.layer };
            g.transform.SetParent(this, false);
            return g.transform;
        }

        internal RectTransform ToRect()
        {
            if (this is RectTransform r) return r;
            r = new RectTransform { lp = lp, lr = lr, ls = ls, par = par, kids = kids, go = go };
            if (par != null) par.kids[par.kids.IndexOf(this)] = r;
            foreach (var k in kids) k.par = r;
            go.comps[0] = r;
            dead = true;
            return r;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; }

        Vector2 ParentSize() => par is RectTransform p ? p.rect.size : Vector2.zero;
        Vector2 AnchorRef()
        {
            if (!(par is RectTransform p)) return Vector2.zero;
            Rect r = p.rect;
            return new Vector2(r.x + r.width * (anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x), r.y + r.height * (anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y));
        }

        public Rect rect
        {
            get
            {
                Vector2 ps = ParentSize();
                Vector2 s = new Vector2(ps.x * (anchorMax.x - anchorMin.x) + sizeDelta.x, ps.y * (anchorMax.y - anchorMin.y) + sizeDelta.y);
                return new Rect(-pivot.x * s.x, -pivot.y * s.y, s.x, s.y);
            }
        }
        public Vector2 anchoredPosition
        {
            get { Vector2 a = AnchorRef(); return new Vector2(lp.x - a.x, lp.y - a.y); }
            set { Vector2 a = AnchorRef(); lp = new Vector3(value.x + a.x, value.y + a.y, lp.z); }
        }
        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
            set
            {
                Vector2 o = value - offsetMin;
                sizeDelta -= o;
                anchoredPosition += Vector2.Scale(o, Vector2.one - pivot);
            }
        }
        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
            set
            {
                Vector2 o = value - offsetMax;
                sizeDelta += o;
                anchoredPosition += Vector2.Scale(o, pivot);
            }
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
