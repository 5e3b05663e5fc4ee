using UnityEngine;

// Image button that can be switched off: while the component is disabled its target sprite no longer follows presses.
public class UIImageButtonDisabled : MonoBehaviour
{
	public UISprite target;
	public string normalSprite = "";
	public string pressedSprite = "";

	void OnEnable()
	{
		SetSprite(normalSprite);
	}

	void OnPress(bool pressed)
	{
		if (enabled)
		{
			SetSprite(pressed ? pressedSprite : normalSprite);
		}
	}

	void SetSprite(string spriteName)
	{
		if (target != null && !string.IsNullOrEmpty(spriteName))
		{
			target.spriteName = spriteName;
		}
	}
}
