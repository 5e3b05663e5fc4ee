// Stand-in for NGUI's UIImageButton: swaps its target sprite between normal, hover and pressed names;
// isEnabled follows (and sets) its collider.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite = "";
	public string hoverSprite = "";
	public string pressedSprite = "";

	bool mIsEnabled = true;

	public bool isEnabled
	{
		get
		{
			Collider col = collider;
			return (col != null) ? col.enabled : mIsEnabled;
		}
		set
		{
			mIsEnabled = value;
			Collider col = collider;
			if (col != null)
			{
				col.enabled = value;
			}
			SetSprite(normalSprite);
		}
	}

	void OnEnable()
	{
		SetSprite(normalSprite);
	}

	void OnHover(bool isOver)
	{
		if (isEnabled) SetSprite(isOver ? hoverSprite : normalSprite);
	}

	void OnPress(bool pressed)
	{
		if (isEnabled) SetSprite(pressed ? pressedSprite : normalSprite);
	}

	void SetSprite(string spriteName)
	{
		if (target != null && !string.IsNullOrEmpty(spriteName))
		{
			target.spriteName = spriteName;
		}
	}
}
