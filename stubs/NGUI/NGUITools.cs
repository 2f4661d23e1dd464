// Stands in for the NGUI UI library: NGUITools, helpers that create UI children and colliders.
using UnityEngine;

public static class NGUITools
{
	/// <summary>A new empty child of parent (no parent when null), at the parent's origin with
	/// scale one and the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject("GameObject");
		Attach(go, parent);
		return go;
	}

	/// <summary>A new child of parent named after T, holding a new T.</summary>
	public static T AddChild<T>(GameObject parent) where T : Component
	{
		GameObject go = AddChild(parent);
		go.name = typeof(T).Name;
		return go.AddComponent<T>();
	}

	/// <summary>A new child widget of go, drawn over every widget already under go.</summary>
	public static T AddWidget<T>(GameObject go) where T : UIWidget
	{
		int depth = NextDepth(go);
		T widget = AddChild<T>(go);
		widget.depth = depth;
		return widget;
	}

	/// <summary>
	/// go's BoxCollider (added when there is none), enabled and, when go holds a widget, the size
	/// of the widget.
	/// </summary>
	public static BoxCollider AddWidgetCollider(GameObject go)
	{
		BoxCollider box = go.GetComponent<BoxCollider>();
		if (box == null)
			box = go.AddComponent<BoxCollider>();
		box.enabled = true;
		UIWidget widget = go.GetComponent<UIWidget>();
		if (widget != null)
		{
			box.center = Vector3.zero;
			box.size = new Vector3(widget.width, widget.height, 0f);
		}
		return box;
	}

	static void Attach(GameObject go, GameObject parent)
	{
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
	}

	static int NextDepth(GameObject go)
	{
		int depth = -1;
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true))
		{
			if (w.depth > depth)
				depth = w.depth;
		}
		return depth + 1;
	}
}
