// Stand-in for NGUI's SpringPanel: springs a panel's local position to a target over frames
// (real time), keeping its clipping area in place, then calls onFinished.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	UIPanel mPanel;
	float mLastRealTime;

	void Update()
	{
		float delta = Time.realtimeSinceStartup - mLastRealTime;
		mLastRealTime = Time.realtimeSinceStartup;

		Vector3 before = transform.localPosition;
		Vector3 after = Vector3.Lerp(before, target, 1f - Mathf.Exp(-strength * delta));
		if ((after - target).magnitude < 0.01f)
		{
			after = target;
			enabled = false;
		}
		transform.localPosition = after;

		// Only the panel's clip range follows the move here; NGUI's SpringPanel also refreshes the
		// scroll bars of the draggable panel that drives it.
		Vector3 offset = after - before;
		if (mPanel != null)
		{
			Vector4 cr = mPanel.clipRange;
			cr.x -= offset.x;
			cr.y -= offset.y;
			mPanel.clipRange = cr;
		}

		if (!enabled && onFinished != null)
		{
			onFinished();
		}
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null)
		{
			sp = go.AddComponent<SpringPanel>();
		}
		sp.mPanel = go.GetComponent<UIPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.mLastRealTime = Time.realtimeSinceStartup;
		sp.enabled = true;
		return sp;
	}
}
