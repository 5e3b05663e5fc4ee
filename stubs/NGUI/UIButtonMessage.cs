// Stand-in for NGUI's UIButtonMessage: a click sent to its object sends functionName, with its own object as
// argument, to target.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public string functionName;

	GameObject mTarget;

	// Receiver of the message; its own object unless set.
	public GameObject target
	{
		get { return (mTarget != null) ? mTarget : gameObject; }
		set { mTarget = value; }
	}

	void OnClick()
	{
		if (enabled && !string.IsNullOrEmpty(functionName))
		{
			target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
}
