// Stand-in for NGUI's UISpriteAnimation: plays the frames "<namePrefix>NN" on its UISprite; with no atlas
// to list the frames, it counts up 01..frameCount at framesPerSecond.
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	public string namePrefix = "";
	public int framesPerSecond = 30;
	public int frameCount = 1;
	public bool loop = true;

	int mIndex = 0;
	float mDelta = 0f;

	void Update()
	{
		if (framesPerSecond <= 0 || frameCount <= 0)
		{
			return;
		}
		mDelta += Time.deltaTime;
		float rate = 1f / framesPerSecond;
		while (mDelta >= rate)
		{
			mDelta -= rate;
			if (mIndex + 1 < frameCount)
			{
				mIndex++;
			}
			else if (loop)
			{
				mIndex = 0;
			}
			ShowFrame();
		}
	}

	void ShowFrame()
	{
		UISprite sprite = GetComponent<UISprite>();
		if (sprite != null && !string.IsNullOrEmpty(namePrefix))
		{
			sprite.spriteName = namePrefix + (mIndex + 1).ToString("00");
		}
	}

	public void Reset()
	{
		mIndex = 0;
		mDelta = 0f;
		ShowFrame();
	}
}
