/*
 * Gives a menu button its press and release sounds by adding UIButtonSound components to the same
 * object in Start, with clips chosen by buttonType. Every type gets the shared press clip. The
 * release clip varies by type, and Buy gets no release sound. The created components are kept so
 * that sound-volume events can retune them, and the subscription is dropped on destroy.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
[AddComponentMenu("Arena/Audio/Button Sound")]
public class ButtonSoundArena : MonoBehaviour
{
	/// <summary>
	/// Each value selects the release sound added in Start. Buy has press only.
	/// </summary>
	public enum Type
	{
		Normal,
		Big,
		Pause,
		SuperMove,
        Buy,
        Small,
	};
	
	//Type
	public Type buttonType;
	
	//
	public List<UIButtonSound> buttonSoundList{get;set;}
	
	// Use this for initialization
	void Start ()
	{	
		// The list exists only once Start has run. It is built before the volume subscription, so
		// the handler never meets a null list.
		buttonSoundList = new List<UIButtonSound>();
		
		if (buttonType == Type.Normal)
		{
			AddTriggerSound(UIButtonSound.Trigger.OnPress, SoundManager.Instance.GetAudioClipForMenuEvent(SoundManager.MenuSoundEvent.ButtonPressed));
			AddTriggerSound(UIButtonSound.Trigger.OnClick, SoundManager.Instance.GetAudioClipForMenuEvent(SoundManager.MenuSoundEvent.ButtonReleasedSmall));
		}
		else if (buttonType == Type.Big)
		{
			AddTriggerSound(UIButtonSound.Trigger.OnPress, SoundManager.Instance.GetAudioClipForMenuEvent(SoundManager.MenuSoundEvent.ButtonPressed));
			AddTriggerSound(UIButtonSound.Trigger.OnClick, SoundManager.Instance.GetAudioClipForMenuEvent(SoundManager.MenuSoundEvent.ButtonReleasedBig));
		}
		else if (buttonType == Type.Pause)
		{
			AddTriggerSound(UIButtonSound.Trigger.OnPress, SoundManager.Instance.GetAudioClipForMenuEvent(SoundManager.MenuSoundEvent.ButtonPressed));
			AddTriggerSound(UIButtonSound.Trigger.OnClick, SoundManager.Instance.GetAudioClipForMenuEvent(SoundManager.MenuSoundEvent.Pause));
		}
		else if (buttonType == Type.SuperMove)
		{
			AddTriggerSound(UIButtonSound.Trigger.OnPress, SoundManager.Instance.GetAudioClipForMenuEvent(SoundManager.MenuSoundEvent.ButtonPressed));
			AddTriggerSound(UIButtonSound.Trigger.OnClick, SoundManager.Instance.GetAudioClipForMenuEvent(SoundManager.MenuSoundEvent.SuperMove));
		}
        else if (buttonType == Type.Small)
        {
            AddTriggerSound(UIButtonSound.Trigger.OnPress, SoundManager.Instance.GetAudioClipForMenuEvent(SoundManager.MenuSoundEvent.ButtonPressed));
            AddTriggerSound(UIButtonSound.Trigger.OnClick, SoundManager.Instance.GetAudioClipForMenuEvent(SoundManager.MenuSoundEvent.ButtonReleasedVerySmall));
        }
        else if (buttonType == Type.Buy)
        {
            AddTriggerSound(UIButtonSound.Trigger.OnPress, SoundManager.Instance.GetAudioClipForMenuEvent(SoundManager.MenuSoundEvent.ButtonPressed));
        }

		// Subscribed here, after the components exist, and removed in OnDestroy so a destroyed
		// button is not called back.
		GameEventManager.OnAudioVolumeChange += OnAudioVolumeChange;
	}
	
	void OnDestroy()
	{
		GameEventManager.OnAudioVolumeChange -= OnAudioVolumeChange;
	}
	
	void AddTriggerSound(UIButtonSound.Trigger triggerType, AudioClip audioClip)
	{
		// A missing clip adds no component and only logs a warning, so that trigger stays silent.
		if (audioClip)
		{
			UIButtonSound buttonSoundPress = gameObject.AddComponent<UIButtonSound>();
			buttonSoundPress.trigger = triggerType;
			buttonSoundPress.audioClip = audioClip;
			// Starts from the current sound volume. Later changes arrive through
			// OnAudioVolumeChange.
			buttonSoundPress.volume = SoundManager.Instance.volumeSound;
			
			buttonSoundList.Add(buttonSoundPress);
		}
		else
		{
			Debug.LogWarning("Missing reference to audio clip");
		}
	}
	
	void OnAudioVolumeChange(VolumeSetter.AudioType type, float volumeRatio)
	{
		// Only sound-type changes apply. The ratio is copied as-is to every component created in
		// Start.
		if (type == VolumeSetter.AudioType.Sound)
		{
			foreach (UIButtonSound buttonSound in buttonSoundList)
			{
				buttonSound.volume = volumeRatio;
			}
		}
	}
}
