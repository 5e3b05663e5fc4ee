/*
 * Draws a value as a horizontal bar that can go past its maximum by stacking layers. The value
 * divided by maxValue, as integers, gives a layer index: even layers draw in barPanel and odd ones
 * in doubleBarPanel. Each panel's visible width is set through its clipRange. Init must run first,
 * because Update does nothing until initialized is set. UpdateValue records a target and prepares
 * the effect panels at once, then Update eases currentValue toward destValue over transTime
 * seconds. In rise mode the effect panel jumps to the target and the main bars follow; otherwise
 * the main bars drop at once and the effect panel trails down.
 */
using UnityEngine;

public class HUDBar : MonoBehaviour
{
	
	/// <summary>
	/// Bar width, in sprite scale units, when the maximum equals defaultMaxValue; Init scales it in
	/// proportion to the real maximum.
	/// </summary>
	public float defaultWidth;
	private float defaultMaxValue;
	public UISprite bgSprite;
	public UISprite fillSprite;
	public UISprite doubleFillSprite;
	public UISprite effectFillSprite;
	public UISprite fakeEffectFillSprite;
	
	public UIPanel barPanel;
	public UIPanel doubleBarPanel;
	public UIPanel effectBarPanel;
	public UIPanel fakeEffectBarPanel;
	
	/// <summary>
	/// -1 means no target yet; UpdateValue clamps every value to at least 0.01, so its first call
	/// never matches this and never returns early.
	/// </summary>
	float destValue = -1;
	float startValue = -1;
	
	/// <summary>
	/// Exactly one of these is true after Init; it decides which direction gets the delayed effect
	/// animation.
	/// </summary>
	bool effectOnRise;
	bool effectOnDesc;
	
	float width;
	float maxValue;
	
	public bool initialized;
	public bool immediateUpdateWhenNewValue = true;
	
	float currentValue;
	/// <summary>
	/// Real time at which the current animation ends; Update derives the remaining fraction of
	/// transTime from it.
	/// </summary>
	float counter;
	/// <summary>
	/// Animation length in seconds. The effect branches add tempBeforeTransIfTopSprite on top as a
	/// hold, during which Update sees a percentage above 1 and returns without moving.
	/// </summary>
	float transTime = 0.4f;
	float tempBeforeTransIfTopSprite = 0.4f;
	
	
	void Start ()
	{
		
	}
	
	/// <summary>
	/// Width scales linearly: defaultWidth 100, defaultMaxValue 50 and initMaxValue 75 give a width
	/// of 150, and 50 is returned as the extra width.
	/// </summary>
	public float Init (float initMaxValue, float initValue, float _defaultMaxValue, bool effectTypeRise)
	{
		defaultMaxValue = _defaultMaxValue;
		maxValue = initMaxValue;
		width = defaultWidth * initMaxValue / defaultMaxValue;
		
		effectOnRise = effectTypeRise;
		effectOnDesc = !effectTypeRise;
					
		if(maxValue != defaultMaxValue)
		{
			bgSprite.gameObject.transform.localScale = new Vector3(width, bgSprite.gameObject.transform.localScale.y, 0);
			fillSprite.gameObject.transform.localScale = new Vector3(width, fillSprite.gameObject.transform.localScale.y, 0);
			doubleFillSprite.gameObject.transform.localScale = new Vector3(width, doubleFillSprite.gameObject.transform.localScale.y, 0);
			effectFillSprite.gameObject.transform.localScale = new Vector3(width, effectFillSprite.gameObject.transform.localScale.y, 0);
			fakeEffectFillSprite.gameObject.transform.localScale = new Vector3(width, effectFillSprite.gameObject.transform.localScale.y, 0);
		}
				
		NGUITools.SetActive(fakeEffectBarPanel.gameObject, false);
		NGUITools.SetActive(doubleBarPanel.gameObject, false);
				
		// Starts just under full. The Update call made inside UpdateValue does nothing yet,
		// because initialized is still false.
		currentValue = initMaxValue - 0.01f;
		UpdateValue(initValue);
		// With counter at now, the next Update computes a percentage at or below zero and
		// completes the move in one step instead of animating it.
		counter = Time.realtimeSinceStartup;
				
		barPanel.widgetsAreStatic = true;
		doubleBarPanel.widgetsAreStatic = true;
		effectBarPanel.widgetsAreStatic = true;
		fakeEffectBarPanel.widgetsAreStatic = true;
		
		// In descending mode the effect panel stays hidden until a decrease shows it again.
		if(!effectOnRise)
		{
			NGUITools.SetActive(effectBarPanel.gameObject, false);				
		}
		
		initialized = true;
		
		return width - defaultWidth;
	}
	
	/// <summary>
	/// Returns each panel to its base depth (bar -0.2, double -0.4, effect -0.1), clips all three
	/// to 0.01 and sets both current and target to 0.01.
	/// </summary>
	private void ResetBars()
	{
		currentValue = 0.01f;
		destValue = 0.01f;
						
		barPanel.transform.localPosition = new Vector3(barPanel.transform.localPosition.x, barPanel.transform.localPosition.y, -0.2f);	
		doubleBarPanel.transform.localPosition = new Vector3(doubleBarPanel.transform.localPosition.x, doubleBarPanel.transform.localPosition.y, -0.4f);	
		effectBarPanel.transform.localPosition = new Vector3(effectBarPanel.transform.localPosition.x, effectBarPanel.transform.localPosition.y, -0.1f);			
				
		Vector4 bgClipRange = barPanel.clipRange;
		float finalRange = 0.01f;
		
		barPanel.clipRange = new Vector4(bgClipRange.x, bgClipRange.y, finalRange, bgClipRange.w);
		doubleBarPanel.clipRange = new Vector4(bgClipRange.x, bgClipRange.y, finalRange, bgClipRange.w);
		effectBarPanel.clipRange = new Vector4(bgClipRange.x, bgClipRange.y, finalRange, bgClipRange.w);
				
		NGUITools.SetActive(fakeEffectBarPanel.gameObject, false);
	}

	public void UpdateValue (float newValue)
	{
		// Exact multiples of maxValue are pulled down by 0.01 so a full layer keeps its own index:
		// with maxValue 100, the value 100 becomes 99.99 (index 0) rather than an empty index 1.
		if(newValue%maxValue == 0)
		{
			newValue -= 0.01f;
		}
		
		if(newValue <= 0)
		{
			newValue = 0.01f;
		}

		
		// Repeating the current target is ignored, so a running animation is not restarted.
		if(newValue == destValue)
		{
			return;
		}
		else if(immediateUpdateWhenNewValue)
		{
			// The running animation is finished at once and the new one starts where it landed.
			// Without this flag, startValue is only refreshed when the bar is at rest, and a
			// change mid-animation keeps the old start.
			UpdateWithoutDelay();
			
			startValue = currentValue;
		}
		else if(destValue == currentValue)
		{
			startValue = currentValue;
		}
		
		destValue = newValue;

		// The animation ends transTime seconds from now; the effect branches below push the end
		// later to add a hold.
		counter = Time.realtimeSinceStartup + transTime;
		
		if(destValue > currentValue && effectOnRise)
		{
			counter += tempBeforeTransIfTopSprite;
			
			// Layer indices use integer division: with maxValue 100, the value 150 is layer 1 and
			// 90 is layer 0, so a rise from 90 to 150 crosses a layer and shows the fake effect
			// panel.
			if(((int)destValue/(int)maxValue) > ((int)currentValue/(int)maxValue))
			{	
				NGUITools.SetActive(fakeEffectBarPanel.gameObject, true);	
				
				int barIndex = (int)currentValue/(int)maxValue;
				
				float zPosition = 0;
				
				// The fake panel goes at the current layer panel's z plus 0.1 (barPanel for even
				// layers, doubleBarPanel for odd ones), and the effect panel 0.2 lower than that.
				if(barIndex%2 == 0)
				{
					zPosition = barPanel.transform.localPosition.z + 0.1f;
				}
				else
				{
					zPosition = doubleBarPanel.transform.localPosition.z + 0.1f;
				}

				fakeEffectBarPanel.transform.localPosition = new Vector3(fakeEffectBarPanel.transform.localPosition.x, fakeEffectBarPanel.transform.localPosition.y, zPosition);	
				effectBarPanel.transform.localPosition = new Vector3(effectBarPanel.transform.localPosition.x, effectBarPanel.transform.localPosition.y, zPosition - 0.2f);	
			}
		
			Vector4 bgClipRange = barPanel.clipRange;
			// Fill width is the part of the value inside its layer: width 200, maxValue 100 and
			// destValue 150 give 200*50/100 = 100, and the clip width is set to twice that, 200.
			float finalRange = ( (width) * (destValue- ((int)destValue/(int)maxValue)*maxValue)/(maxValue) );
			
			effectBarPanel.clipRange = new Vector4(bgClipRange.x, bgClipRange.y, finalRange*2, bgClipRange.w);
		}
		else if(destValue < currentValue && effectOnDesc)
		{
			counter += tempBeforeTransIfTopSprite;
			
			NGUITools.SetActive(effectBarPanel.gameObject, true);
			
			// The effect's depth follows the layer being left: odd layers use barPanel's z, even
			// layers above zero use doubleBarPanel's z, and layer 0 uses a fixed 0.1.
			int currentBarIndex = (int)currentValue/(int)maxValue;
			
			float zPosition = 0;
			
			if(currentBarIndex%2 == 0)
			{				
				if(currentBarIndex > 0)
				{
					zPosition = doubleBarPanel.transform.localPosition.z + 0.1f;
				}
				else
				{
					zPosition = 0.1f;
				}
			}
			else
			{
				zPosition = barPanel.transform.localPosition.z + 0.1f;
			}
			
			effectBarPanel.transform.localPosition = new Vector3(effectBarPanel.transform.localPosition.x, effectBarPanel.transform.localPosition.y, zPosition - 0.2f);	
				
			if(((int)destValue/(int)maxValue) < ((int)currentValue/(int)maxValue))
			{	
				NGUITools.SetActive(fakeEffectBarPanel.gameObject, true);	
					
				fakeEffectBarPanel.transform.localPosition = new Vector3(fakeEffectBarPanel.transform.localPosition.x, fakeEffectBarPanel.transform.localPosition.y, zPosition);				
			}
						
			Vector4 barClipRange = barPanel.clipRange;
			float finalRange = ( (width) * (destValue- ((int)destValue/(int)maxValue)*maxValue)/(maxValue) );
			// The main bars are cut to the target at once while the effect panel keeps the old
			// value's width, so Update only has to shrink the effect panel.
			float finalRangeEffect = ( (width) * (currentValue- ((int)currentValue/(int)maxValue)*maxValue)/(maxValue) );
			
			// Any target above maxValue is clipped in doubleBarPanel whatever its layer; a target
			// within the first layer goes to barPanel and hides doubleBarPanel.
			if(destValue > maxValue)
			{
				doubleBarPanel.clipRange = new Vector4(barClipRange.x, barClipRange.y, finalRange*2, barClipRange.w);
			}
			else
			{
				barPanel.clipRange = new Vector4(barClipRange.x, barClipRange.y, finalRange*2, barClipRange.w);
				NGUITools.SetActive(doubleBarPanel.gameObject, false);
			}
			
			effectBarPanel.clipRange = new Vector4(barClipRange.x, barClipRange.y, finalRangeEffect*2, barClipRange.w);
		}
		
	}
	
	/// <summary>
	/// Moving the end time to now makes the following Update see a percentage of 0 and jump to
	/// destValue, subject to its usual early returns.
	/// </summary>
	public void UpdateWithoutDelay()
	{
		counter = Time.realtimeSinceStartup;
		Update();
	}
	
	void Update ()
	{
		// Runs from 1 (or above, during a hold) down to 0 and below as real time passes.
		float percentage = (counter-Time.realtimeSinceStartup)/transTime;
		
		// Above 1 means the hold before moving is still running; equal values leave nothing to
		// animate.
		if(percentage > 1 || currentValue == destValue || !initialized)
		{
			return;
		}
		
		float pathToMake = 0;
		
		// Finished or within 0.01: snap to the target. A percentage of -1 marks completion for the
		// branches below.
		if(percentage <= 0 || Mathf.Abs(currentValue - destValue) < 0.01f)
		{
			percentage = -1;
			pathToMake = destValue;
			counter = 0;
		}
		else
		{
			// Quadratic ease: start 20, target 80 and percentage 0.5 give 80 - 60*0.25 = 65, so
			// the bar moves fast at first and slows toward the target.
			pathToMake = destValue + (startValue-destValue)*percentage*percentage;
		}
		
		if(pathToMake%maxValue == 0)
		{
			pathToMake -= 0.01f;
		}
		
		if(pathToMake <= 0)
		{
			pathToMake = 0.01f;
		}
		
		UIPanel chosenOneToTransform = null;
		UIPanel chosenOneToDisappear = null;
		
		if(effectOnRise) 
		{
			// In rise mode a downward move narrows all three panels to width*percentage²/maxValue,
			// never widening them. When it completes, ResetBars leaves the bar at 0.01.
			if(pathToMake < currentValue)
			{
				Vector4 barClipRange = barPanel.clipRange;
				
				float finalRange = (width)*percentage*percentage/(maxValue);
				
				// Keeps the clip width above zero.
				if(finalRange <= 0)
				{
					finalRange = 0.005f;
				}
				
				barPanel.clipRange = new Vector4(barClipRange.x, barClipRange.y, Mathf.Min(barPanel.clipRange.z, finalRange*2), barClipRange.w);
				doubleBarPanel.clipRange = new Vector4(barClipRange.x, barClipRange.y, Mathf.Min(doubleBarPanel.clipRange.z, finalRange*2), barClipRange.w);
				effectBarPanel.clipRange = new Vector4(barClipRange.x, barClipRange.y, Mathf.Min(effectBarPanel.clipRange.z, finalRange*2), barClipRange.w);
				
				if(percentage <= 0)
				{
					ResetBars();
				}
				else
				{
					currentValue = pathToMake;
				}
					
				return;
			}
						
			int currentBarIndex = (int)currentValue/(int)maxValue;
			int targetBarIndex = (int)pathToMake/(int)maxValue;
							
			// Even layers draw in barPanel and odd ones in doubleBarPanel; when the layer changes,
			// the other panel is set to full width.
			if(targetBarIndex%2 == 0)
			{
				chosenOneToTransform = barPanel;
				chosenOneToDisappear = doubleBarPanel;
			}
			else
			{
				chosenOneToTransform = doubleBarPanel;
				chosenOneToDisappear = barPanel;
			}
			
			if(currentBarIndex != targetBarIndex)
			{
				if(destValue > currentValue)
				{
					NGUITools.SetActive(fakeEffectBarPanel.gameObject, false);
					
					// From layer 2 on, the panel being filled moves 0.4 lower on z each time its
					// turn comes, while the other panel shows a full layer. Entering layer 1 first
					// activates doubleBarPanel.
					if(targetBarIndex >= 2)
					{
						chosenOneToTransform.transform.localPosition = new Vector3(chosenOneToTransform.transform.localPosition.x, chosenOneToTransform.transform.localPosition.y, chosenOneToTransform.transform.localPosition.z - 0.4f);
						
						chosenOneToDisappear.clipRange = new Vector4(chosenOneToDisappear.clipRange.x, chosenOneToDisappear.clipRange.y, 2*width, chosenOneToDisappear.clipRange.w);
					}
					else if(targetBarIndex == 1)
					{
						NGUITools.SetActive(doubleBarPanel.gameObject, true);
						chosenOneToDisappear.clipRange = new Vector4(chosenOneToDisappear.clipRange.x, chosenOneToDisappear.clipRange.y, 2*width, chosenOneToDisappear.clipRange.w);
					}				
				}
				else if(destValue < currentValue)
				{					
					if(targetBarIndex >= 1)
					{
						chosenOneToDisappear.transform.localPosition = new Vector3(chosenOneToDisappear.transform.localPosition.x, chosenOneToDisappear.transform.localPosition.y, chosenOneToDisappear.transform.localPosition.z + 0.4f);
						
						chosenOneToDisappear.clipRange = new Vector4(chosenOneToDisappear.clipRange.x, chosenOneToDisappear.clipRange.y, 2*width, chosenOneToDisappear.clipRange.w);
					}
					else
					{
						NGUITools.SetActive(chosenOneToDisappear.gameObject, false);
					}

					Vector4 barClipRange = barPanel.clipRange;
					float finalRangeEffect =  width*(pathToMake - ((int)pathToMake/(int)maxValue)*maxValue)/(maxValue);
					
					effectBarPanel.clipRange = new Vector4(barClipRange.x, barClipRange.y, finalRangeEffect*2, barClipRange.w);
				}
			}
		}
		else if(effectOnDesc)
		{
			int currentBarIndex = (int)currentValue/(int)maxValue;
			int targetBarIndex = (int)pathToMake/(int)maxValue;
			
			// Rises animate the layer panel itself; drops animate the effect panel, whose old
			// width UpdateValue already set.
			if(destValue > currentValue)
			{
				if(targetBarIndex%2 == 0)
				{
					chosenOneToTransform = barPanel;
					chosenOneToDisappear = doubleBarPanel;
				}
				else
				{
					chosenOneToTransform = doubleBarPanel;
					chosenOneToDisappear = barPanel;
				}
			}
			else
			{
				chosenOneToTransform = effectBarPanel;
			}
			
			if(currentBarIndex != targetBarIndex)
			{
				// Crossing down a layer moves the effect panel 0.2 up on z; crossing up moves it
				// 0.2 down and fills the other panel.
				if(destValue < currentValue)
				{
					NGUITools.SetActive(fakeEffectBarPanel.gameObject, false);
					effectBarPanel.transform.localPosition = new Vector3(effectBarPanel.transform.localPosition.x, effectBarPanel.transform.localPosition.y, effectBarPanel.transform.localPosition.z + 0.2f);
				}
				else
				{
					effectBarPanel.transform.localPosition = new Vector3(effectBarPanel.transform.localPosition.x, effectBarPanel.transform.localPosition.y, effectBarPanel.transform.localPosition.z - 0.2f);
					
					chosenOneToDisappear.clipRange = new Vector4(chosenOneToDisappear.clipRange.x, chosenOneToDisappear.clipRange.y, 2*width, chosenOneToDisappear.clipRange.w);
					NGUITools.SetActive(chosenOneToTransform.gameObject, true);
				}
			}
		}
		
		Vector4 bgClipRange = barPanel.clipRange;
		// The same in-layer remainder formula as UpdateValue, applied to whichever panel is
		// animating this frame.
		float finalRangeTransform =  width*(pathToMake - ((int)pathToMake/(int)maxValue)*maxValue)/(maxValue);
				
		chosenOneToTransform.clipRange = new Vector4(bgClipRange.x, bgClipRange.y, finalRangeTransform*2, bgClipRange.w);

		// When the descending effect finishes, the effect panel is hidden until the next decrease.
		if(percentage <= 0 && !effectOnRise)
		{
			NGUITools.SetActive(effectBarPanel.gameObject, false);
		}
		
		currentValue = pathToMake;
		
	}
}
