// Stand-in for NGUI's UIButtonColor: remembers the normal color of its tween target and the pressed color.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public Color pressed = new Color(0.7f, 0.7f, 0.7f, 1f);
	public float duration = 0.2f;

	protected Color mColor = Color.white;
	protected bool mStarted = false;
	protected bool mInitDone = false;

	GameObject mTweenTarget;

	// The object whose widget color changes; its own object unless set.
	public GameObject tweenTarget
	{
		get { return (mTweenTarget != null) ? mTweenTarget : gameObject; }
		set { mTweenTarget = value; }
	}

	protected void Init()
	{
		mInitDone = true;
		UIWidget widget = tweenTarget.GetComponent<UIWidget>();
		mColor = (widget != null) ? widget.color : Color.white;
	}
}
