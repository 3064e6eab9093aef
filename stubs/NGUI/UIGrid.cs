// Stand-in for the NGUI toolkit's UIGrid and UITable: Reposition lays the active children out in cells (maxPerLine
// to a row) / in rows.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool sorted = false;

	void Start() { Reposition(); }

	public void Reposition()
	{
		int x = 0, y = 0;
		foreach (Transform t in UITable.Children(transform, sorted))
		{
			t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, t.localPosition.z);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
	}
}

public class UITable : MonoBehaviour
{
	public bool sorted = false;

	void Start() { Reposition(); }

	// Stacks the children top-down; a row is as tall as the largest widget in it (a widget's size is its scale).
	public void Reposition()
	{
		float y = 0f;
		foreach (Transform t in Children(transform, sorted))
		{
			float h = 0f;
			foreach (UIWidget w in t.GetComponentsInChildren<UIWidget>())
				if (w.transform.localScale.y > h) h = w.transform.localScale.y;
			t.localPosition = new Vector3(0f, y, t.localPosition.z);
			y -= h;
		}
	}

	// The active children, by name if sorted.
	internal static List<Transform> Children(Transform parent, bool sorted)
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < parent.childCount; ++i)
		{
			Transform t = parent.GetChild(i);
			if (t.gameObject.activeSelf) list.Add(t);
		}
		if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		return list;
	}
}
