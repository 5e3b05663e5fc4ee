// Stand-in for NGUI's UIDraggablePanel: a scroll view. Press/Drag move the panel (its clipping area stays
// in place); on release the content is pulled back within the clipping area and onDragFinished is raised.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
	public delegate void OnDragFinished();

	public OnDragFinished onDragFinished;

	bool mPressed;

	UIPanel panel
	{
		get { return GetComponent<UIPanel>(); }
	}

	public void Press(bool pressed)
	{
		mPressed = pressed;
		if (!pressed)
		{
			RestrictWithinBounds(false);
			if (onDragFinished != null)
			{
				onDragFinished();
			}
		}
	}

	public void Drag(Vector2 delta)
	{
		if (mPressed)
		{
			MoveRelative(new Vector3(delta.x, delta.y, 0f));
		}
	}

	// Moves the panel's content by offset, keeping its clipping area in place.
	public void MoveRelative(Vector3 offset)
	{
		transform.localPosition += offset;
		UIPanel p = panel;
		if (p != null)
		{
			Vector4 cr = p.clipRange;
			cr.x -= offset.x;
			cr.y -= offset.y;
			p.clipRange = cr;
		}
	}

	// Pulls the content back inside the clipping area (at once, or with a SpringPanel); false if it was inside.
	public bool RestrictWithinBounds(bool instant)
	{
		UIPanel p = panel;
		if (p == null || p.clipRange.z <= 0f || p.clipRange.w <= 0f)
		{
			return false;
		}
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform);
		Vector4 cr = p.clipRange;
		float halfW = Mathf.Max(cr.z * 0.5f - p.clipSoftness.x, 0f);
		float halfH = Mathf.Max(cr.w * 0.5f - p.clipSoftness.y, 0f);
		Vector3 offset = new Vector3(
			ConstrainOffset(b.min.x, b.max.x, cr.x - halfW, cr.x + halfW),
			ConstrainOffset(b.min.y, b.max.y, cr.y - halfH, cr.y + halfH),
			0f);
		if (offset.sqrMagnitude <= 0.0001f)
		{
			return false;
		}
		if (instant)
		{
			MoveRelative(offset);
		}
		else
		{
			SpringPanel.Begin(gameObject, transform.localPosition + offset, 13f);
		}
		return true;
	}

	// Offset that brings [min,max] inside [areaMin,areaMax] (or covering it, when the content is larger).
	static float ConstrainOffset(float min, float max, float areaMin, float areaMax)
	{
		if (max - min > areaMax - areaMin)
		{
			if (min > areaMin) return areaMin - min;
			if (max < areaMax) return areaMax - max;
		}
		else
		{
			if (min < areaMin) return areaMin - min;
			if (max > areaMax) return areaMax - max;
		}
		return 0f;
	}
}
