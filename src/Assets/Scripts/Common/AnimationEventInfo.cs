/*
 * Holds the data of one timed animation event as a ScriptableObject, and Copy lets an existing
 * instance take over another event's values without a new asset being created.
 */
using UnityEngine;

/// <summary>
/// One event of an animation clip (hit, throw, SFX, sound...), read from animationEventSettings.
/// </summary>
public class AnimationEventInfo : ScriptableObject
{
	public string clipName;
	public string eventName;
	public float time;
	public string locatorName;
	public string locatorNameBack;
	public string triggerName;
	public int damage;
	public SoundManager.SoundEvent sound;
	public float soundWoosh;
	public int cameraShakeIndex;

	/// <summary>
	/// Assigns all ten fields from other, which must not be null or the first read throws.
	/// </summary>
	public void Copy(AnimationEventInfo other)
	{
		clipName = other.clipName;
		eventName = other.eventName;
		time = other.time;
		locatorName = other.locatorName;
		locatorNameBack = other.locatorNameBack;
		triggerName = other.triggerName;
		damage = other.damage;
		sound = other.sound;
		soundWoosh = other.soundWoosh;
		cameraShakeIndex = other.cameraShakeIndex;
	}
}
