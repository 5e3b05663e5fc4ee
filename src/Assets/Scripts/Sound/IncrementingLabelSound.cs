/*
 * Plays a menu tick sound as the IncrementingLabel on the same object counts, throttled so a sound
 * fires only once the shown value has moved by delayBetweenTwoSounds since the last sound.
 * soundType picks which SoundManager menu event fires. The component subscribes to the label's
 * change event in Start and unsubscribes in OnDestroy.
 */
using UnityEngine;

[AddComponentMenu("Arena/Audio/Incrementing Label Sound")]
public class IncrementingLabelSound : MonoBehaviour
{
	public enum EIncrementingLabelType
	{
		ScoreBase,
		ScoreTotal,
		ScoreCoins,
		ScorePaddos
	};

	
	//public
	public EIncrementingLabelType soundType;
	/// <summary>
	/// This is compared against a change in label value, not time: with 10 and a label counting up
	/// by one from 0, sounds fire at 0, 10 and 20.
	/// </summary>
	public int delayBetweenTwoSounds = 10;
	//private
	private IncrementingLabel linkedLabek;
	/// <summary>
	/// Starts far below ordinary label values, so the first change passes the check unless the
	/// label sits within delayBetweenTwoSounds of -100000.
	/// </summary>
	private long lastValue = -100000;
	
	// Use this for initialization
	void Start ()
	{
		linkedLabek = GetComponent<IncrementingLabel>();
		if (linkedLabek)
		{
			linkedLabek.labelDidChange += OnLabelDidChange;
		}
		else
		{
			Debug.LogWarning("Missing IncrementingLabel component for use with IncrementingLabelSound");
		}
	}
	
	void OnDestroy()
	{
		if (linkedLabek)
		{
			linkedLabek.labelDidChange -= OnLabelDidChange;
		}
	}
	
	void OnLabelDidChange()
	{		
		if(Mathf.Abs(linkedLabek.GetCurrentValue() - lastValue) >= delayBetweenTwoSounds)
		{
			// This is recorded even when no SoundManager exists, so the throttle keeps stepping.
			lastValue = linkedLabek.GetCurrentValue();
			if (SoundManager.Instance)
			{
				if (soundType == EIncrementingLabelType.ScoreBase)
				{
					SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.ScoreIncrement);
				}
				else if (soundType == EIncrementingLabelType.ScoreCoins)
				{
					SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.CoinsIncrement);
				}
				else if (soundType == EIncrementingLabelType.ScorePaddos)
				{
					SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.WinPaddos);
				}
				else if (soundType == EIncrementingLabelType.ScoreTotal)
				{
					SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.ScoreTotalIncrement);
				}
			}
		}
	}
}
