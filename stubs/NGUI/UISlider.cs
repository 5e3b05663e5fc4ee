// Stand-in for NGUI's UISlider: keeps a 0..1 value; a change raises onValueChange and sends
// functionName (with the value) to eventReceiver.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	public delegate void OnValueChange(float val);

	public string functionName = "OnSliderChange";
	public OnValueChange onValueChange;

	// Object that gets functionName on a change; none unless set.
	public GameObject eventReceiver { get; set; }

	float mValue = 1f;

	public float sliderValue
	{
		get { return mValue; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (val == mValue)
			{
				return;
			}
			mValue = val;
			if (onValueChange != null)
			{
				onValueChange(val);
			}
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			{
				eventReceiver.SendMessage(functionName, val, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
