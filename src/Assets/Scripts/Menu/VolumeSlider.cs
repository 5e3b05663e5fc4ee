/*
 * Keeps a slider in sync with the sound or music volume that audioType selects. It reads the value
 * on Awake and again on each volume change event while enabled.
 */
using UnityEngine;

public class VolumeSlider : MonoBehaviour {
	
	#region public members
	public VolumeSetter.AudioType audioType;
	#endregion
	#region MonoBehaviour
	void Awake () {
		UpdateValue();
	}
	
	void UpdateValue () {
		UISlider slider = gameObject.GetComponentInChildren<UISlider>();
		// Without a SoundManager the slider shows full volume; an audioType other than Sound or
		// Music leaves the slider unchanged.
		if(SoundManager.Instance) {
			if(audioType==VolumeSetter.AudioType.Sound) {
				slider.sliderValue = SoundManager.Instance.volumeSound;
			} else if(audioType==VolumeSetter.AudioType.Music) {
				slider.sliderValue = SoundManager.Instance.volumeMusic;
			}
		} else {
			slider.sliderValue=1.0f;
		}
	}
	
	void OnEnable () {
		GameEventManager.OnAudioVolumeChange+=HandleGameEventManagerOnAudioVolumeChange;
	}
	
	/// <summary>
	/// The event arguments are ignored: any volume change rereads the value for this slider's own
	/// audioType.
	/// </summary>
	void HandleGameEventManagerOnAudioVolumeChange (VolumeSetter.AudioType audioType, float volumeRatio)
	{
		UpdateValue();
	}
	
	void OnDisable () {
		GameEventManager.OnAudioVolumeChange-=HandleGameEventManagerOnAudioVolumeChange;
	}
	#endregion
}
