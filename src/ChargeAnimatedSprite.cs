/*
 * Plays a charge glow on the parent player pawn, with matching sounds: a start clip timed to the
 * full charge duration, then a looping idle clip. GameEventManager charge events drive it. The
 * clip-complete callback moves it from Start to Idle, and end or release events stop the sprite
 * and whichever sound is active.
 */
using UnityEngine;

public class ChargeAnimatedSprite : SfxAnimatedSprite
{
	public enum AnimType {
		Start,
		Idle,
		None
	};
	
	/// <summary>
	/// Order must match AnimType, which is cast to an index here.
	/// </summary>
	private static string[] animNames = {
		"start",
		"idle",
		""
	};
	
	public PawnPlayer pawnPlayer {get; set;}
	
	public AnimType currentAnim {get; set;}

	// Use this for initialization
	public override void Start ()
	{
		base.Start ();
		
		pawnPlayer = transform.parent.gameObject.GetComponent<PawnPlayer>();
		currentAnim = AnimType.None;
		
		// Adjust fps to the duration of the player charge
		string clipName = animNames[((int)AnimType.Start)];
		if (!string.IsNullOrEmpty(clipName)) {
			int clipId = animSprite.GetClipIdByName(clipName);
			tk2dSpriteAnimation anim = animSprite.anim;
			tk2dSpriteAnimationClip clip = anim.clips[clipId];
			// Rescales the start clip so it ends exactly when the charge is full: 10 frames with
			// fullChargeTime 2 gives 5 fps, a 2 second clip.
			clip.fps = clip.frames.Length / pawnPlayer.fullChargeTime;
		}
			
		StopAnim ();
			
		GameEventManager.OnAttackChargeStart += OnAttackChargeStart;
		GameEventManager.OnAttackChargeEnd += OnAttackChargeEnd;
		GameEventManager.OnAttackChargeReleased += OnAttackChargeReleased;
	}

	void OnDestroy() {
		GameEventManager.OnAttackChargeStart -= OnAttackChargeStart;	
		GameEventManager.OnAttackChargeEnd -= OnAttackChargeEnd;
		GameEventManager.OnAttackChargeReleased -= OnAttackChargeReleased;
	}
	
	public void PlayAnim(AnimType animType)
	{
		PlayAnim(animNames[(int)animType]);
		currentAnim = animType;
	}
	
	public override void StopAnim()
	{
		base.StopAnim();
		currentAnim = AnimType.None;
	}
	
	public override void AnimCompleteDelegate(tk2dAnimatedSprite sprite, int clipId)
	{
		// Only the end of the start clip counts; completions while in Idle are ignored, so idle
		// runs until an end or release event.
		if(currentAnim == AnimType.Start) {
			PlayAnim(AnimType.Idle);
			SoundManager.StopSound(SoundManager.SoundEvent.ChargeStart);
			SoundManager.TriggerSound(SoundManager.SoundEvent.ChargeIdle);
		}
	}

	public void OnAttackChargeStart(Pawn pawn, AnimationEventInfo animationEventInfo)
	{
		// Events that carry a trigger name are ignored; only a plain charge start of this player
		// shows the glow.
		if(pawn == pawnPlayer && string.IsNullOrEmpty(animationEventInfo.triggerName))
        {
			string locatorName = null;
			if (string.IsNullOrEmpty(animationEventInfo.locatorName)) {
				// Default attach point when the event names no locator.
				locatorName = "bn_r_Wrist";
			}
			else {
				locatorName = animationEventInfo.locatorName;
			}
			
			transform.position = Helper.FindPawnSfxPosition(pawn, locatorName);
			PlayAnim(AnimType.Start);
			
			SoundManager.TriggerSound(SoundManager.SoundEvent.ChargeStart);
		}
    }
	
	public void OnAttackChargeEnd(Pawn pawn)
	{
		if(pawn == pawnPlayer && renderer.enabled)
		{
			// currentAnim decides which looping sound to stop; the renderer.enabled check makes
			// the whole handler do nothing while hidden.
			if (currentAnim == AnimType.Idle) {
				SoundManager.StopSound(SoundManager.SoundEvent.ChargeIdle);
			}
			else if (currentAnim == AnimType.Start) {
				SoundManager.StopSound(SoundManager.SoundEvent.ChargeStart);
			}
			
			StopAnim();
		}
	}
	
	public void OnAttackChargeReleased(Pawn pawn)
	{
		if(pawn == pawnPlayer && renderer.enabled)
		{
			if (currentAnim == AnimType.Idle) {
				SoundManager.StopSound(SoundManager.SoundEvent.ChargeIdle);
				// Only a release after reaching Idle, that is after a full charge, plays the
				// release sound; an early release just stops the start sound.
				SoundManager.TriggerSound(SoundManager.SoundEvent.ChargeRelease);
			}
			else if (currentAnim == AnimType.Start) {
				SoundManager.StopSound(SoundManager.SoundEvent.ChargeStart);
			}
			
			StopAnim();
		}
	}
}
