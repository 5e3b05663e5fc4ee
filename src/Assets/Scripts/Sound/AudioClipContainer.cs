/*
 * Picks one of its inspector-assigned clips at random, returning null when the array is empty.
 */
using UnityEngine;

public class AudioClipContainer : MonoBehaviour {
	public AudioClip[] audioClips;
	
	void Start () {
	
	}
	
	public AudioClip GetAudioClip()
	{
		AudioClip clip = null;
		
		if (audioClips.Length > 0)
		{
			int index = Random.Range(0,audioClips.Length);
			clip = audioClips[index];
		}
		
		return clip;
	}
}
