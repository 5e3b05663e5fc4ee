/*
 * Animates a numeric UILabel from a start value to an end value over incrementationDuration
 * seconds of real time, formatting each step with Helper.GetSpacedScore plus a suffix. Init or
 * GoTo sets the range, Begin starts counting, and Update advances the count each frame until it
 * reaches endValue; SkipToEnd jumps there directly. Along the way it raises events when the text
 * changes, when it crosses highlightThreshold, when it pushes its value onto a linked label, and
 * when counting ends.
 */
using UnityEngine;

public class IncrementingLabel : MonoBehaviour
{
	public float incrementationDuration = 1.5f;
	public delegate void IncrementingLabelEvent();
	public event IncrementingLabelEvent labelDidEndIncrementing;
	public event IncrementingLabelEvent labelDidIncrementLinkedLabel;
	public event IncrementingLabelEvent labelDidChange;
	public event IncrementingLabelEvent labelDidPassThreshold;
	
	public bool exponantial = true;
	private bool isAscending = true;
	
	/// <summary>
	/// -1 turns the threshold event off; otherwise labelDidPassThreshold fires on the step that
	/// moves the value past it in the counting direction.
	/// </summary>
	public long highlightThreshold = -1;
	
	private UILabel label;
	public float startDate;
	public bool isIncrementing;
	private long startValue;
	private long endValue;
	private long currentValue;
	private string suffix;
	
	/// <summary>
	/// Both flags can be true when the two labels held equal values at link time.
	/// </summary>
	private IncrementingLabel linkedILabel;
	private bool linkedLabelIsBelow;
	private bool linkedLabelIsAbove;
	
	public bool doNotCount;

	/// <summary>
	/// Init and SkipToEnd use label without a null check, so the component must be enabled before
	/// they are called.
	/// </summary>
	void OnEnable ()
	{
		label = GetComponent<UILabel>();
	}
	
	void Start ()
	{
	
	}
	
	public long GetCurrentValue ()
	{
		return this.currentValue;
	}
	
	public void SetValue (long newValue)
	{
		// Only rewrites the text and raises labelDidChange; linked labels and the threshold are
		// left alone.
		if(label != null && this.currentValue != newValue) 
		{
			label.text = Helper.GetSpacedScore(newValue) + suffix;
			this.currentValue = newValue;
			
			OnLabelDidChange();
		}
	}
	
	public void Init (long _startValue, long _endValue, string _suffix="")
	{	
		isIncrementing = false;
		
		label.text = Helper.GetSpacedScore(_startValue) + _suffix;
		
		startValue = _startValue;
		endValue = _endValue;
		currentValue = startValue;
		
		// Equal start and end values count as ascending.
		if(endValue<startValue)
		{
			isAscending = false;
		}
		else
		{
			isAscending = true;
		}
		
		suffix = _suffix;
	}
	
	/// <summary>
	/// Restarts counting from the value on display and keeps the current suffix.
	/// </summary>
	public void GoTo (long _newValue)
	{
		Init(this.currentValue, _newValue, suffix);
		Begin();
	}
	
	public void LinkWithIncrementingLabel (IncrementingLabel otherILabel)
	{
		linkedILabel = otherILabel;
		
		// The direction is fixed from the values at link time. A linked label not below this one
		// is pushed up whenever this label passes it; one not above it is pushed down.
		if(linkedILabel.GetCurrentValue() >= this.GetCurrentValue())
			linkedLabelIsAbove = true;
		
		if(linkedILabel.GetCurrentValue() <= this.GetCurrentValue())
			linkedLabelIsBelow = true;
	}

	public void Begin ()
	{
		// With doNotCount set, the text stays as it is and the end event fires at once.
		if(doNotCount)
		{
			if (labelDidEndIncrementing != null)
			{
				labelDidEndIncrementing();
			}
			
			return;
		}
		
		isIncrementing = true;
		startDate = Time.realtimeSinceStartup;
	}
	
	public void SkipToEnd ()
	{
		if(doNotCount)
		{
			return;
		}
		
		// Unlike finishing in Update, this path does not raise labelDidEndIncrementing.
		isIncrementing = false;
		
		label.text = Helper.GetSpacedScore(endValue) + suffix;
		
		long oldCurrentValue = currentValue;
		
		if(currentValue != endValue)
		{
			OnLabelDidChange();
		}
		
		currentValue = endValue;
		
		if((linkedLabelIsAbove && endValue > linkedILabel.GetCurrentValue()) || ( linkedLabelIsBelow && endValue < linkedILabel.GetCurrentValue()))
		{
			linkedILabel.SetValue(endValue);
						
			if (labelDidIncrementLinkedLabel != null)
			{
				labelDidIncrementLinkedLabel();
			}
		}
		
		if(highlightThreshold != -1)
		{
			// Fires only if this single jump crosses the threshold, for example when ascending
			// from at or below it to above it.
			if((isAscending && oldCurrentValue <= highlightThreshold && currentValue > highlightThreshold) || (!isAscending && oldCurrentValue >= highlightThreshold && currentValue < highlightThreshold))
			{
				if (labelDidPassThreshold != null)
				{
					labelDidPassThreshold();
				}
			}
		}
	}

	void Update ()
	{
		if(isIncrementing)
		{
			long oldCurrentValue = currentValue;
			
			float percentage = (Time.realtimeSinceStartup-startDate)/incrementationDuration;
			
			if(percentage >= 1)
			{
				label.text = Helper.GetSpacedScore(endValue) + suffix;
				
				if(currentValue != endValue)
				{
					OnLabelDidChange();
				}
				
				currentValue = endValue;
				
				if((linkedLabelIsAbove && endValue > linkedILabel.GetCurrentValue()) || ( linkedLabelIsBelow && endValue < linkedILabel.GetCurrentValue()))
				{
					linkedILabel.SetValue(endValue);
						
					if (labelDidIncrementLinkedLabel != null)
					{
						labelDidIncrementLinkedLabel();
					}
				}
				
				if(highlightThreshold != -1)
				{
					if((isAscending && oldCurrentValue <= highlightThreshold && currentValue > highlightThreshold) || (!isAscending && oldCurrentValue >= highlightThreshold && currentValue < highlightThreshold))
					{
						if (labelDidPassThreshold != null)
						{
							labelDidPassThreshold();
						}
					}
				}
				
				isIncrementing = false;
				
				if (labelDidEndIncrementing != null)
				{
					labelDidEndIncrementing();
				}
			}
			else
			{
				// Ease-out: with start 0, end 1000 and half the duration gone, temp is 0.5 squared
				// = 0.25, so the label shows 750; without exponantial it shows 500.
				float temp = 1-percentage;
				
				if(exponantial)
				{
					temp = temp*temp;
				}
				
				long valueTemp = (long)(startValue + (endValue - startValue)*(1-temp));
				
				// A value past endValue is logged and clamped to endValue.
				if((isAscending && valueTemp > endValue) || (!isAscending && valueTemp < endValue))
				{
					Debug.Log("Error in IncrementingLabel");
					valueTemp = endValue;
				}
				
				label.text = Helper.GetSpacedScore(valueTemp) + suffix;
				
				if(currentValue != valueTemp)
				{
					OnLabelDidChange();
				}
				
				currentValue = valueTemp;
				
				if((linkedLabelIsAbove && valueTemp > linkedILabel.GetCurrentValue()) || ( linkedLabelIsBelow && valueTemp < linkedILabel.GetCurrentValue()))
				{
					linkedILabel.SetValue(valueTemp);
						
					if (labelDidIncrementLinkedLabel != null)
					{
						labelDidIncrementLinkedLabel();
					}
				}
				
				if(highlightThreshold != -1)
				{
					if((isAscending && oldCurrentValue <= highlightThreshold && currentValue > highlightThreshold) || (!isAscending && oldCurrentValue >= highlightThreshold && currentValue < highlightThreshold))
					{
						if (labelDidPassThreshold != null)
						{
							labelDidPassThreshold();
						}
					}
				}
				
				// Reaching endValue before the duration is up also ends counting and raises the
				// end event.
				if(valueTemp == endValue)
				{
					isIncrementing = false;
					
					if (labelDidEndIncrementing != null)
					{
						labelDidEndIncrementing();
					}
				}
			}
		}		
	}
	
	private void OnLabelDidChange ()
	{
		if (labelDidChange != null)
		{
			labelDidChange();
		}
	}
}
