/*
 * Plays a one-shot clip on this object's audio source when a reported value hits a threshold.
 * Clips pair with thresholds by index, so any extra thresholds play nothing.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Arena/Audio/Threshold Event")]
public class AudioThresholdEvent : MonoBehaviour {

	public int[] thresholdLevels;
	public AudioClip[] audioClips;
	public bool UseLastClipForHigherValues;
	
	// Use this for initialization
	void Start () {
		if (thresholdLevels.Length != audioClips.Length)
		{
			Debug.LogWarning("There should be the same number of thresholdLevels and audioClips!!!");
		}
	}
	
	public void EventForValue(int eventValue)
	{
		for (int i = 0; i < thresholdLevels.Length; i++)
		{
			if (eventValue == thresholdLevels[i])
			{
				if (i < audioClips.Length)
				{
					audio.PlayOneShot(audioClips[i]);
				}
				
				break;
			}
			else if (UseLastClipForHigherValues && (i == thresholdLevels.Length - 1) && (eventValue > thresholdLevels[i]))
			{
				if (i < audioClips.Length)
				{
					audio.PlayOneShot(audioClips[i]);
				}
			}
		}
	}
}
