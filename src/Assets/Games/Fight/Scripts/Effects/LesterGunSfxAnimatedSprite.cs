/*
 * Drives the gun sprite and sounds for the parent PawnPlayer. An idle clip starts when a charge
 * with trigger name LesterGun begins, or on a LesterGunIdle sfx event. A LesterGunShot event plays
 * the shot clip and its sound and stops the idle loop sound. Charge end and attack-animation end
 * hide the sprite, and currentAnim tells those handlers whether the idle sound is running.
 */
using UnityEngine;

public class LesterGunSfxAnimatedSprite : SfxAnimatedSprite 
{ 
	public static string sfxTriggerName = "LesterGunShot";
	public static string sfxTriggerNameIdle = "LesterGunIdle";

    /// <summary>
    /// Order must match AnimType: Idle is 0 and Shot is 1. None maps to the empty name, which base
    /// PlayAnim ignores.
    /// </summary>
    private static string[] animNames = new string[] 
	{ 
		"idle", 
		"shot",
		"" 
	}; 

	public enum AnimType
	{
		Idle,
		Shot,
		None
	}

	public PawnPlayer pawnPlayer
	{
		get;
		set;
	}

	public LesterGunSfxAnimatedSprite.AnimType currentAnim
	{
		get;
		set;
	}

	public string lastLocatorName
	{
		get;
		set;
	}

	public Vector3 offsetFromAttachement = Vector3.zero;

	public override void Start()
	{
		base.Start();
		pawnPlayer = transform.parent.gameObject.GetComponent<PawnPlayer>();
		currentAnim = LesterGunSfxAnimatedSprite.AnimType.None;
		StopAnim();
		GameEventManager.OnAnimSfxEvent += OnAnimSfxEvent;
		GameEventManager.OnAttackChargeStart += OnAttackChargeStart;
		GameEventManager.OnAttackChargeEnd += OnAttackChargeEnd;
		GameEventManager.OnAttackAnimEnd += OnAttackAnimEnd;
	}

	private void OnDestroy()
	{
		GameEventManager.OnAnimSfxEvent -= OnAnimSfxEvent;
		GameEventManager.OnAttackChargeStart -= OnAttackChargeStart;
		GameEventManager.OnAttackChargeEnd -= OnAttackChargeEnd;
		GameEventManager.OnAttackAnimEnd -= OnAttackAnimEnd;
	}

	public void PlayAnim(LesterGunSfxAnimatedSprite.AnimType animType)
	{
		PlayAnim(animNames[(int)animType]);
		currentAnim = animType;
	}

	public override void StopAnim () { base.StopAnim(); currentAnim = LesterGunSfxAnimatedSprite.AnimType.None;}

	private void PlayAnimAtLocator(LesterGunSfxAnimatedSprite.AnimType type, string locator)
	{
		// Position and mirroring are set before playing, because base PlayAnim reads
		// mirrorOrientation to set the scale sign.
		transform.position = Helper.FindPawnSfxPosition(pawn, locator, offsetFromAttachement);
		mirrorOrientation = pawn.shouldFlipFacingDirection;
		PlayAnim(type);
	}

	private void OnAnimSfxEvent(GameObject gameObject, AnimationEventInfo aei)
	{
		if(gameObject == transform.parent.gameObject)
		{
			if(aei.triggerName.Equals(sfxTriggerName))
			{
				PlayAnimAtLocator(LesterGunSfxAnimatedSprite.AnimType.Shot, aei.locatorName);
				SoundManager.StopSound(SoundManager.SoundEvent.LesterGunIdle);
				SoundManager.TriggerSound(SoundManager.SoundEvent.LesterGunShot);
			}
			else if(aei.triggerName.Equals(sfxTriggerNameIdle))
			{
				PlayAnimAtLocator(LesterGunSfxAnimatedSprite.AnimType.Idle, aei.locatorName);
				SoundManager.TriggerSound(SoundManager.SoundEvent.LesterGunIdle);
			}
		}
	}

	public void OnAttackChargeStart(Pawn pawn ,AnimationEventInfo animationEventInfo)
	{
		// Only charges whose trigger name is LesterGun start the idle clip.
		if(pawn == pawnPlayer && string.Equals(animationEventInfo.triggerName, "LesterGun"))
		{
			lastLocatorName = animationEventInfo.locatorName;
			PlayAnimAtLocator(LesterGunSfxAnimatedSprite.AnimType.Idle, lastLocatorName);
			SoundManager.TriggerSound(SoundManager.SoundEvent.LesterGunIdle);
		}
	}

	public void OnAttackChargeEnd(Pawn pawn)
	{
		// renderer.enabled serves as the "showing" flag, so a charge end with nothing visible does
		// nothing.
		if(pawn == pawnPlayer && renderer.enabled)
		{
			if(currentAnim == LesterGunSfxAnimatedSprite.AnimType.Idle)
			{
				SoundManager.StopSound(SoundManager.SoundEvent.LesterGunIdle);
			}
			StopAnim();
		}
	}

	public void OnAttackAnimEnd(Pawn pawn_)
	{
		// A shot clip is left to finish on its own; only an idle clip is cut when the attack
		// animation ends.
		if(pawnPlayer == pawn_ && currentAnim == LesterGunSfxAnimatedSprite.AnimType.Idle)
		{
			SoundManager.StopSound(SoundManager.SoundEvent.LesterGunIdle);
			StopAnim();
		}
	}
}
