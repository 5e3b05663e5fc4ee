// Stand-in for NGUI's NGUIMath: bounds of the widgets below a transform, in that transform's space.
using UnityEngine;

public static class NGUIMath
{
	public static Bounds CalculateRelativeWidgetBounds(Transform root)
	{
		UIWidget[] widgets = root.GetComponentsInChildren<UIWidget>();
		if (widgets.Length == 0)
		{
			return new Bounds(Vector3.zero, Vector3.zero);
		}
		Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
		Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
		foreach (UIWidget w in widgets)
		{
			Vector2 size = w.relativeSize;
			Vector2 offset = PivotOffset(w.pivot);
			float x0 = -offset.x * size.x;
			float y0 = -offset.y * size.y;
			Vector3[] corners = {
				new Vector3(x0, y0, 0f),
				new Vector3(x0 + size.x, y0, 0f),
				new Vector3(x0, y0 + size.y, 0f),
				new Vector3(x0 + size.x, y0 + size.y, 0f),
			};
			foreach (Vector3 corner in corners)
			{
				Vector3 p = root.InverseTransformPoint(w.transform.TransformPoint(corner));
				min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
				max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
			}
		}
		return new Bounds((min + max) * 0.5f, max - min);
	}

	// Where the pivot sits inside the widget's box, as a fraction from its bottom-left corner.
	static Vector2 PivotOffset(UIWidget.Pivot pivot)
	{
		switch (pivot)
		{
			case UIWidget.Pivot.TopLeft: return new Vector2(0f, 1f);
			case UIWidget.Pivot.Top: return new Vector2(0.5f, 1f);
			case UIWidget.Pivot.TopRight: return new Vector2(1f, 1f);
			case UIWidget.Pivot.Left: return new Vector2(0f, 0.5f);
			case UIWidget.Pivot.Right: return new Vector2(1f, 0.5f);
			case UIWidget.Pivot.BottomLeft: return new Vector2(0f, 0f);
			case UIWidget.Pivot.Bottom: return new Vector2(0.5f, 0f);
			case UIWidget.Pivot.BottomRight: return new Vector2(1f, 0f);
		}
		return new Vector2(0.5f, 0.5f);
	}
}
