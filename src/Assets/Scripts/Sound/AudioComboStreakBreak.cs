/*
 * Plays this object's audio source when a combo streak of at least comboStreakThreshold ends. It
 * listens to GameEventManager's streak event from Start until it is destroyed.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Arena/Audio/Combo Streak Break Event")]
public class AudioComboStreakBreak : MonoBehaviour {
	
	int previousCombosStreak{get;set;}
	// Use this for initialization
	void Start () {
	
		previousCombosStreak = 0;

		GameEventManager.OnComboStreakChanged += OnComboStreakChanged;
	}
	
	void OnDestroy()
	{
		GameEventManager.OnComboStreakChanged -= OnComboStreakChanged;
	}
	
	void OnComboStreakChanged(int comboStreak)
	{
		// With a threshold of 10, a streak going from 12 to 0 plays the sound, while one going
		// from 5 to 0 does not.
		if (previousCombosStreak >= comboStreakThreshold && comboStreak == 0)
		{
			SoundManager.PlaySoundOnAudioSource(audio);
			
		}
		previousCombosStreak = comboStreak;
	}
	
	public int comboStreakThreshold = 10;
}
