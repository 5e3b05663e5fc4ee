/*
 * Draws the combo multiplier as an "x" followed by up to four digit sprites, pulses the parent's
 * scale on each change, and shakes the parent every frame while the value is positive, undoing the
 * shake once it is not.
 */
using UnityEngine;

public class HUDMultiplier : MonoBehaviour
{

	
	public UISprite charX;
	public UISprite char1;
	public UISprite char2;
	public UISprite char3;
	public UISprite char4;
	float xOffset = 80;
	float scaleDuration = 0.1f;
	
	private UITweener tweener;
	
	private int currentValue = -1;

	private float xShake = 0;
	private float yShake = 0;
	
	void Start ()
	{
		
	}
	
	public void SetValue (int newValue)
	{
		if(newValue != currentValue)
		{
			if(newValue > Tweakables.maxMultiplierValue)
			{
				Debug.Log("Error: multiplier greater than 999.");
				return;
			}
		
			string scoreString = newValue.ToString();
			int length = scoreString.Length;
			// Example: 12 gives offsetX 240, so the x sits at -80, char2 shows "1" at 0 and char1
			// shows "2" at 80; char1 always holds the units digit.
			float offsetX = xOffset*(length+1);
			
			charX.gameObject.transform.localPosition = new Vector3(-offsetX/2 + xOffset/2, 0, 0);
			
			for(int i=0; i<length; i++)
			{
				UISprite currentChar = GetChar(i);
				
				NGUITools.SetActive(currentChar.gameObject, true);
				currentChar.spriteName = "fontCombo_" + scoreString[length-1 - i];
				currentChar.gameObject.transform.localPosition = new Vector3(-offsetX/2 + xOffset/2 + xOffset*(length-i), 0, 0);
			}
			
			// Unused digit slots are hidden.
			for(int i=length; i<4; i++)
			{
				UISprite currentChar = GetChar(i);
				
				NGUITools.SetActive(currentChar.gameObject, false);
			}
		
			if(newValue>0)
			{
				// The parent jumps to at least 1.5x (25 gives 2.0), then tweens back to 1, or to
				// 1.1 above 20.
				float scaleFactor = 1.5f + (float)newValue/50;
				this.transform.parent.localScale = new Vector3(scaleFactor, scaleFactor, 1);
				
				if(this.tweener != null)
				{
					this.tweener.enabled = false;
				}
				
				float sFactor = 0;
				
				if(newValue > 20)
					sFactor = 0.1f;
					
				this.tweener = TweenScale.Begin(this.transform.parent.gameObject, scaleDuration, new Vector3(sFactor+1,sFactor+1,1));
			}
		
			currentValue = newValue;
		}
	}
	
	UISprite GetChar (int i)
	{
		switch(i)
		{
		case 0:
			return char1;
		case 1:
			return char2;
		case 2:
			return char3;
		case 3:
			return char4;
		}
		
		return null;
	}
	
	void Update ()
	{
		if(currentValue>0)
		{
			// The shake range grows with the value, capped at 200: 30 gives intensity 5, so a and
			// b fall in -5..4.
			int currentValueInt = Mathf.Min(currentValue, 200);
			int intensityFactor = (2 + (currentValueInt)/10);
			
			int a = UnityEngine.Random.Range(-intensityFactor, intensityFactor);
			int b = UnityEngine.Random.Range(-intensityFactor, intensityFactor);
			
			// Once the running offset would pass 10, a step that moves further the same way is
			// reversed.
			if(Mathf.Abs(a+xShake) > 10 )
			{
				if((xShake > 0 && a > 0) || (xShake < 0 && a < 0))
				{
					a = -a;
				}
			}
			
			if(Mathf.Abs(b+yShake) > 10 )
			{
				if((yShake > 0 && b > 0) || (yShake < 0 && b < 0))
				{
					b = -b;
				}
			}
			
			
			if(a != 0)
			{	
				// Adds about (20+value/2)/10 in a's direction using integer division: value 30 and
				// a=-3 give 105/-30 = -3, so a becomes -6.
				a += Mathf.Abs(a)*(20+(currentValueInt)/2)/(10*a);
			}
			if(b != 0)
			{
				b += Mathf.Abs(b)*(20+(currentValueInt)/2)/(10*b);
			}
			
			Vector3 pos = transform.parent.localPosition;

			transform.parent.localPosition = new Vector3(pos.x + a, pos.y + b, 0);
			
			xShake += a;
			yShake += b;
		}
		else if(xShake != 0 || yShake != 0)
		{
			Vector3 pos = transform.parent.localPosition;

			// Subtracts the accumulated shake so the parent returns to its starting position.
			transform.parent.localPosition = new Vector3(pos.x - xShake, pos.y - yShake, 0);
			
			xShake = 0;
			yShake = 0;
		}
	}
}
