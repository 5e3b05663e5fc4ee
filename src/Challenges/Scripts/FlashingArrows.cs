/*
 * Cycles four arrow sprites in a trailing wave. A frame counter steps every 0.1 s of real time and
 * resets to 0 every 1.5 s, and each arrow shows the frame one behind the arrow before it.
 */
using UnityEngine;

public class FlashingArrows : MonoBehaviour
{
	public UISprite arrow1;
	public UISprite arrow2;
	public UISprite arrow3;
	public UISprite arrow4;
	
	private float counter;
	private float resetCounter;
	
	private int		currentFrame;
	private float	fps = 0.1f;
	private float	delay = 1.5f;
	
	void Start()
	{
		counter = Time.realtimeSinceStartup;
		resetCounter = Time.realtimeSinceStartup;
	}

	void Update()
	{
		// The counters advance by fixed steps instead of jumping to the current time, which keeps
		// the cadence; realtimeSinceStartup is unaffected by Time.timeScale.
		if (Time.realtimeSinceStartup - counter > fps)
		{
			counter += fps;
			currentFrame++;
		
			if (Time.realtimeSinceStartup - resetCounter > delay)
			{
				currentFrame = 0;
				resetCounter += delay;
			}
		
			UpdateFrames();
		}
	}
	
	private void		UpdateFrames()
	{
		string name = GetImageName(currentFrame);
		if (name != null)
		{
			arrow1.spriteName = name;
		}
		// Steps outside 1 to 4 return null and leave the sprite unchanged. For example, at frame 2
		// arrow1 gets "Arrow03", arrow2 gets "Arrow04", and arrows 3 and 4 keep their names.
		name = GetImageName(currentFrame - 1);
		if (name != null)
		{
			arrow2.spriteName = name;
		}
		name = GetImageName(currentFrame - 2);
		if (name != null)
		{
			arrow3.spriteName = name;
		}
		name = GetImageName(currentFrame - 3);
		if (name != null)
		{
			arrow4.spriteName = name;
		}
	}
	
	private string	GetImageName(int step)
	{
		switch (step)
		{
		case 4:
			return "Arrow01";
		
		case 1:
			return "Arrow04";
		
		case 2:
			return "Arrow03";
		
		case 3:
			return "Arrow02";
		
		default:
			return null;
		}
	}
}
