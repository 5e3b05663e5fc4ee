/*
 * Scales this object's audio source by the global sound or music volume and shifts its pitch
 * during variable motion. Awake captures the source's starting volume and pitch once and
 * subscribes to GameEventManager events. Every later volume is initialVolume times a ratio, so
 * changes never compound, and pitch returns to its starting value when motion ends or the game
 * restarts. Objects without an audio source subscribe to nothing.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Arena/Audio/Volume Setter")]
public class VolumeSetter : MonoBehaviour {
	public enum AudioType
	{
		Sound,
		Music
	}
	
	public AudioType audioType;
	
	/// <summary>
	/// This is captured once in Awake: with an initialVolume of 0.8 and a volume ratio of 0.5, the
	/// source plays at 0.4.
	/// </summary>
	public float initialVolume{get;set;}
	public float initialPitch{get;set;}
	
	void Awake()
	{
		if (gameObject.audio)
		{
			initialVolume = gameObject.audio.volume;
			initialPitch = gameObject.audio.pitch;
			
			ResetVolume();
			
			GameEventManager.OnAudioVolumeChange += OnAudioVolumeChange;
            GameEventManager.OnVariableMotionStart += OnVariableMotionStart;
            GameEventManager.OnVariableMotionEnd += OnVariableMotionEnd;
            GameEventManager.OnGameRestart += OnGameRestart;
		}
	}

    void OnDestroy()
    {
        if (gameObject.audio)
        {
            GameEventManager.OnAudioVolumeChange -= OnAudioVolumeChange;
            GameEventManager.OnVariableMotionStart -= OnVariableMotionStart;
            GameEventManager.OnVariableMotionEnd -= OnVariableMotionEnd;
            GameEventManager.OnGameRestart -= OnGameRestart;
        }
    }

    void OnGameRestart()
    {
        ResetPitch();
    }
	
	/// <summary>
	/// Events for the other audio type are ignored, so one broadcast serves both sound and music
	/// setters.
	/// </summary>
	void OnAudioVolumeChange(AudioType type, float volumeRatio)
	{
		if (type == audioType)
		{
			gameObject.audio.volume = initialVolume * volumeRatio;
		}
	}
	
	public void ResetVolume()
	{
		if (gameObject.audio)
		{
			// Without a SoundManager, the source falls back to its unscaled starting volume.
			if (SoundManager.Instance)
			{
				if (audioType == AudioType.Sound)
				{
					gameObject.audio.volume = initialVolume * SoundManager.Instance.volumeSound;
				}
				else
				{
					gameObject.audio.volume = initialVolume * SoundManager.Instance.volumeMusic;
				}
			}
			else
			{
				gameObject.audio.volume = initialVolume;
			}			
		}
	}

    public void ResetPitch()
    {
        if (gameObject.audio)
        {
            gameObject.audio.pitch = initialPitch;

        }
    }
    
    void OnVariableMotionStart()
    {
		// Only sound-type sources are pitched, and music keeps its starting pitch through variable
		// motion.
		if (gameObject.audio && audioType == AudioType.Sound)
		{
            gameObject.audio.pitch = Tweakables.speedMotionSoundPitch;
		}
    }

    void OnVariableMotionEnd()
    {
        ResetPitch();
    }
}
