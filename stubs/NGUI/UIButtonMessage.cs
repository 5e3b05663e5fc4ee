// Stand-in for NGUI's UIButtonMessage: on its trigger (a click, press, release or double click sent to
// its object) it sends functionName, with its own object as argument, to target (or target's children).
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
		OnDoubleClick,
	}

	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren = false;

	GameObject mTarget;

	// Receiver of the message; its own object unless set.
	public GameObject target
	{
		get { return (mTarget != null) ? mTarget : gameObject; }
		set { mTarget = value; }
	}

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick) Send();
	}

	void OnDoubleClick()
	{
		if (enabled && trigger == Trigger.OnDoubleClick) Send();
	}

	void OnPress(bool isPressed)
	{
		if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))) Send();
	}

	void OnHover(bool isOver)
	{
		if (enabled && ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut))) Send();
	}

	void Send()
	{
		if (string.IsNullOrEmpty(functionName))
		{
			return;
		}
		GameObject receiver = target;
		if (includeChildren)
		{
			Transform[] all = receiver.GetComponentsInChildren<Transform>();
			foreach (Transform t in all)
			{
				t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
}
