// Stand-in for NGUI's NGUITools and NGUIMath helpers used by the game.
using System;
using UnityEngine;

public static class NGUITools
{
	public static BoxCollider AddWidgetCollider(GameObject go)
	{
		if (go == null) return null;
		BoxCollider box = go.GetComponent<BoxCollider>();
		if (box == null) { box = go.AddComponent<BoxCollider>(); box.isTrigger = true; }
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(go.transform, go.transform, false, true);
		box.center = b.center;
		box.size = new Vector3(b.size.x, b.size.y, 0f);
		return box;
	}

	/// <summary>
	/// Empty here; NGUI's version tells the widgets under go that their parent changed.
	/// </summary>
	public static void MarkParentAsChanged(GameObject go) { }

	public static void SetActive(GameObject go, bool state) { if (go != null) go.SetActive(state); }
}

public static class NGUIMath
{
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive, bool considerChildren)
	{
		if (content == null || relativeTo == null) return new Bounds(Vector3.zero, Vector3.zero);
		UIWidget[] widgets = considerChildren ? content.GetComponentsInChildren<UIWidget>(considerInactive) : content.GetComponents<UIWidget>();
		bool any = false;
		Vector3 min = Vector3.zero, max = Vector3.zero;
		foreach (UIWidget w in widgets)
		{
			if (!considerInactive && !w.enabled) continue;
			for (int i = 0; i < 4; i++)
			{
				// Corners are placed around the transform as if every widget were centered; NGUI
				// places them by each widget's pivot.
				Vector3 c = relativeTo.InverseTransformPoint(w.transform.TransformPoint(new Vector3(((i & 1) - 0.5f) * w.width, ((i >> 1) - 0.5f) * w.height, 0f)));
				if (!any) { min = max = c; any = true; continue; }
				min = new Vector3(Math.Min(min.x, c.x), Math.Min(min.y, c.y), Math.Min(min.z, c.z));
				max = new Vector3(Math.Max(max.x, c.x), Math.Max(max.y, c.y), Math.Max(max.z, c.z));
			}
		}
		return any ? new Bounds((min + max) * 0.5f, max - min) : new Bounds(Vector3.zero, Vector3.zero);
	}
}
