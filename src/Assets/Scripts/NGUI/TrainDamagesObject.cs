/*
 * Shows a pulsing, shaking damage number. SetValue fades the label in, updates the text and
 * restarts a scale pulse whose start size grows with the value; -1 fades the label out. Update
 * moves the object away from its rest spot by random steps that grow with the value, tracking the
 * offset in xShake and yShake. When the value is 0 it undoes that offset in one step.
 */
using System;
using UnityEngine;

public class TrainDamagesObject : MonoBehaviour
{
	public UILabel damagesLabel;

	int currentValue = -1;
	bool invisible = true;

	UITweener tweener;

	float scaleDuration = 0.1f;
	float fadeDuration = 0.2f;

	float xShake;
	float yShake;

	public int currentComboStreak
	{
		get;
		set;
	}

	public bool debugScore;

	void OnEnable()
	{
		damagesLabel.alpha = 0;
		currentValue = 0;
		invisible = true;
		currentComboStreak = 0;
	}

	public void ResetValues()
	{
		SetValue(-1);
		currentComboStreak = 0;
	}

	public void SetValue(int newValue)
	{
		if (invisible)
		{
			Color currColor = damagesLabel.color;
			TweenColor.Begin(damagesLabel.gameObject, fadeDuration, new Color(currColor.r, currColor.g, currColor.b, 1.0f));
		}

		// Negative values never change the text, and only -1 fades the label out.
		if (newValue != currentValue && newValue >= 0)
		{
			damagesLabel.text = newValue.ToString();
			if(newValue >= 0)
			{
				// Example: 25 starts at scale 1.5 + 0.5 = 2.0 and, being over 20, tweens to 1.1 in
				// 0.1 s. 10 starts at 1.7 and settles at 1.0.
				float initialPulseScale = 1.5f + newValue / 50.0f;
				gameObject.transform.localScale = new Vector3(initialPulseScale, initialPulseScale, 1.0f);

				if (tweener != null)
					tweener.enabled = false;

				float extraPulseScale = 0;
				if (newValue > 20)
					extraPulseScale = 0.1f;

				tweener = TweenScale.Begin(gameObject, scaleDuration, new Vector3(extraPulseScale + 1.0f, extraPulseScale + 1.0f, 1.0f));
			}
			currentValue = newValue;
		}
		else if (newValue == -1)
		{
			Color currColor = damagesLabel.color;
			TweenColor.Begin(damagesLabel.gameObject, fadeDuration, new Color(currColor.r, currColor.g, currColor.b, 0.0f));
		}
	}

	// Update is called once per frame
	void Update()
	{
		if (currentValue > 0 && !debugScore)
		{
			// Integer Random.Range excludes the max, so a value of 30 gives scale 5 and steps
			// drawn from -5..4.
			int scale = 2 + (currentValue / 10);

			int xIncrement = UnityEngine.Random.Range(-scale, scale);
			int yIncrement = UnityEngine.Random.Range(-scale, scale);

			// When a step would push the total offset past 10, a step heading further out is
			// reversed.
			if (Mathf.Abs(xIncrement + xShake) > 10)
			{
				if ((xShake > 0 && xIncrement > 0) || (xShake < 0 && xIncrement < 0))
				{
					xIncrement = -xIncrement;
				}
			}

			if (Mathf.Abs(yIncrement + yShake) > 10)
			{
				if ((yShake > 0 && yIncrement > 0) || (yShake < 0 && yIncrement < 0))
				{
					yIncrement = -yIncrement;
				}
			}

			// Integer division adds (20 + value/2) / 10 in the step's own direction: at value 30,
			// a step of 2 becomes 5 and -2 becomes -5.
			if (xIncrement != 0)
				xIncrement += Mathf.Abs(xIncrement) * (20 + (currentValue / 2)) / (10 * xIncrement);
			if (yIncrement != 0)
				yIncrement += Mathf.Abs(yIncrement) * (20 + (currentValue / 2)) / (10 * yIncrement);

			Vector3 currPos = gameObject.transform.localPosition;

			gameObject.transform.localPosition = new Vector3(currPos.x + xIncrement, currPos.y + yIncrement, 0);
			xShake += xIncrement;
			yShake += yIncrement;
		}
		else if (xShake != 0 || yShake != 0)
		{
			// Once the value is 0 or debugScore is on, this removes the whole accumulated offset
			// at once.
			Vector3 currPos = gameObject.transform.localPosition;
			gameObject.transform.localPosition = new Vector3(currPos.x - xShake, currPos.y - yShake, 0);
			xShake = 0;
			yShake = 0;
		}
	}


}
