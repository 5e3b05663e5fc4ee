/*
 * Makes a button stay in its pressed colour once selected: Select turns off the button and its
 * sound, offset, scale and message components, and Unselect tweens back to the saved colour and
 * turns them on again. Start, OnClick and Select each run the setup first if mInitDone is false.
 */
using UnityEngine;

public class UIButtonSelected : UIButton
{
	private Color normalColor;
	public UIButtonSelected ()
	{
	}

	private void Start ()
	{
		if (!mInitDone) {
			InitButtonSelected ();
		}
	}

	private void InitButtonSelected ()
	{
		mStarted = true;
		Init ();
		// Keeps the colour as it is after Init, so Unselect has a colour to tween back to.
		normalColor = mColor;
	}
	
	private void Update ()
	{

	}

	private void SetButtonEnabled (bool value)
	{
		base.enabled = value;
		UIButtonSound buttonSound = base.GetComponent<UIButtonSound> ();
		buttonSound.enabled = value;
		UIButtonOffset buttonOffset = base.GetComponent<UIButtonOffset> ();
		buttonOffset.enabled = value;
		UIButtonScale buttonScale = base.GetComponent<UIButtonScale> ();
		buttonScale.enabled = value;
		
		UIButtonMessage buttonMessage = base.GetComponent<UIButtonMessage> ();
		buttonMessage.enabled = value;
	}

	public void OnClick ()
	{
		if (base.enabled) {
			if (!mInitDone) {
				InitButtonSelected ();
			}
			mColor = pressed;
			TweenColor.Begin (tweenTarget, duration, mColor);
		}
	}

	public void Select ()
	{
		if (!mInitDone) {
			InitButtonSelected ();
		}
		// With this component disabled, OnClick fails its base.enabled check and does nothing
		// until Unselect runs.
		SetButtonEnabled (false);
	}
	
	public void Unselect ()
	{
		mColor = normalColor;
		TweenColor.Begin (tweenTarget, duration, mColor);
		SetButtonEnabled (true);
	}
}
