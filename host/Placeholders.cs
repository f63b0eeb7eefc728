// The host's scene loader part: fills every serialized reference left null with a blank placeholder, as Unity's serializer would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Placeholders
{
	/// <summary>Fills the null serialized fields of every game component under root (also inactive ones and prefabs).</summary>
	public static void Fill(GameObject root)
	{
		foreach (var c in root.GetComponentsInChildren<MonoBehaviour>(true))
			if (c.GetType().Assembly == HostGame.Game && !c.gameObject.IsPlaceholder) FillFields(c, c.gameObject, 0);
	}

	static IEnumerable<FieldInfo> Serialized(Type t)
	{
		for (; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if ((f.Attributes & FieldAttributes.NotSerialized) == 0 && !f.IsDefined(typeof(HideInInspector), true) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !typeof(Delegate).IsAssignableFrom(f.FieldType)) yield return f;
	}

	static void FillFields(object o, GameObject owner, int depth)
	{
		foreach (var f in Serialized(o.GetType()))
		{
			object v = f.GetValue(o), n = Value(f.FieldType, v, owner, f.Name, depth);
			if (!ReferenceEquals(n, v)) f.SetValue(o, n);
		}
	}

	static object Value(Type t, object v, GameObject owner, string name, int depth)
	{
		if (typeof(Object).IsAssignableFrom(t)) return v as Object != null ? v : Blank(t, owner, name, depth + 1);
		if (t == typeof(string)) return v ?? "";
		if (t.IsArray)
		{
			var a = (Array)v ?? Array.CreateInstance(t.GetElementType(), 0);
			for (int i = 0; i < a.Length; i++) a.SetValue(Value(t.GetElementType(), a.GetValue(i), owner, name + i, depth), i);
			return a;
		}
		if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
		{
			var l = (IList)v ?? (IList)Activator.CreateInstance(t);
			for (int i = 0; i < l.Count; i++) l[i] = Value(t.GetGenericArguments()[0], l[i], owner, name + i, depth);
			return l;
		}
		if (depth < 4 && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsEnum && !t.IsPrimitive && t.Assembly == HostGame.Game)
		{
			if (v == null && (t.IsAbstract || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null && !t.IsValueType)) return null;
			v ??= Activator.CreateInstance(t, true);
			FillFields(v, owner, depth + 1);
		}
		return v;
	}

	static readonly Dictionary<Type, Type> concrete = new Dictionary<Type, Type>
	{
		{ typeof(Component), typeof(Transform) }, { typeof(Renderer), typeof(MeshRenderer) }, { typeof(Collider), typeof(BoxCollider) },
		{ typeof(Behaviour), typeof(Animation) }, { typeof(UIRect), typeof(UIWidget) }, { typeof(UIBasicSprite), typeof(UISprite) }, { typeof(UITweener), typeof(TweenPosition) },
	};

	/// <summary>A blank object of type t: a child GameObject of owner marked IsPlaceholder (with the component added; game scripts on an inactive child so their lifecycle does not run), or a blank asset.</summary>
	public static Object Blank(Type t, GameObject owner, string name, int depth = 0)
	{
		if (t == typeof(GameObject)) return Child(owner, name);
		if (!typeof(Component).IsAssignableFrom(t))
		{
			var asset = Asset(t, name);
			if (asset is ScriptableObject && t.Assembly == HostGame.Game && depth < 3) FillFields(asset, owner, depth);
			return asset;
		}
		if (concrete.TryGetValue(t, out var c)) t = c;
		if (t.IsAbstract || t.IsInterface) return null;
		var g = Child(owner, name);
		if (typeof(UIRect).IsAssignableFrom(t)) g.transform.parent.gameObject.AddComponent<UIWidget>();
		if (t.Assembly == HostGame.Game) g.SetActive(false);
		var comp = t == typeof(Transform) ? g.transform : g.AddComponent(t);
		if (t.Assembly == HostGame.Game && depth < 3) FillFields(comp, g, depth);
		if (comp is UITweener tw) { tw.SetStartToCurrentValue(); tw.SetEndToCurrentValue(); tw.enabled = false; }
		return comp;
	}

	// Each under its own blank parent below the owner, as widgets sit under their buttons.
	static GameObject Child(GameObject owner, string name)
	{
		var holder = new GameObject(name + "Parent") { IsPlaceholder = true };
		holder.transform.SetParent(owner.transform, false);
		var g = new GameObject(name) { IsPlaceholder = true };
		g.transform.SetParent(holder.transform, false);
		return g;
	}

	/// <summary>A blank asset (material, texture, clip, scriptable object...).</summary>
	public static Object Asset(Type t, string name)
	{
		if (t.IsAbstract) t = t == typeof(Texture) ? typeof(Texture2D) : null;
		if (t == null) return null;
		var o = typeof(ScriptableObject).IsAssignableFrom(t) ? ScriptableObject.CreateInstance(t) : (Object)Activator.CreateInstance(t, true);
		o.name = name;
		return o;
	}
}
