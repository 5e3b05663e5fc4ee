/*
 * Shows a charging energy effect, with a child particle system and a looping sound, between the
 * pawn's two hands during a charge attack. Each instance has a colour type and reacts only to
 * start triggers whose locatorNameBack names that colour, so several instances on one pawn can
 * coexist. The start trigger's locator is stored, and Update re-centres the effect between it and
 * a fixed left-hand locator every frame while Idle shows. A stop trigger, the end of the attack
 * animation or any state change of the pawn ends it.
 */
using UnityEngine;

public class HadokenChargeSfxAnimatedSprite : SfxAnimatedSprite
{
	public enum AnimType {
		Idle,
		None
	};
	public enum Type { 
		Blue,
		Red,
		Purple
	};
	
	public static string sfxTriggerName = "HadokenChargeStart";
	public static string sfxTriggerNameStop = "HadokenChargeStop";
	
	/// <summary>
	/// Indexed by Type; the entries are compared with the start trigger's locatorNameBack.
	/// </summary>
	private static string[] typeNames = {
		"blue",
		"red",
		"purple",
	};
	
	private static string[] animNames = {
		"idle",
		""
	};
	
	public PawnPlayer pawnPlayer {get; set;}
	public AnimType currentAnim {get; set;}
	
	public Type type;
	
	public Vector3 offsetFromAttachement = Vector3.zero;
	
	private string lastLocator {get; set;}
	private string lastLocatorB {get; set;}
	
	private ParticleSystem childParticleSystem {get; set;}

	// Use this for initialization
	public override void Start ()
	{
		base.Start ();
		
		pawnPlayer = transform.parent.gameObject.GetComponent<PawnPlayer>();
		childParticleSystem = gameObject.GetComponentInChildren<ParticleSystem>();
		// This second end point is fixed; only the first one comes from the trigger event.
		lastLocatorB = "LocFX_l_Hand";
		
		currentAnim = AnimType.None;
	
		StopAnim ();
		
		GameEventManager.OnAnimSfxEvent += OnAnimSfxEvent;	
		GameEventManager.OnAttackAnimEnd += OnAttackAnimEnd;
		GameEventManager.OnPawnStateChange += OnPawnStateChange;
	}
	
	void OnDestroy() {
		GameEventManager.OnAnimSfxEvent -= OnAnimSfxEvent;	
		GameEventManager.OnAttackAnimEnd -= OnAttackAnimEnd;
		GameEventManager.OnPawnStateChange -= OnPawnStateChange;
	}
	
	public void PlayAnim(AnimType animType)
	{
		PlayAnim(animNames[(int)animType]);
		currentAnim = animType;
		
		if (childParticleSystem)
		{
			if (mirrorOrientation)
			{
				// Taking Abs before negating ties the sign to mirrorOrientation however often
				// PlayAnim runs, instead of toggling it.
				childParticleSystem.transform.localScale = new Vector3(-Mathf.Abs(childParticleSystem.transform.localScale.x), childParticleSystem.transform.localScale.y, childParticleSystem.transform.localScale.z);
			}
			else
			{
				childParticleSystem.transform.localScale = new Vector3(Mathf.Abs(childParticleSystem.transform.localScale.x), childParticleSystem.transform.localScale.y, childParticleSystem.transform.localScale.z);
			}
			
			childParticleSystem.Play();
		}
		
		SoundManager.TriggerSound(SoundManager.SoundEvent.HadokenCharge);
	}
	
	public override void StopAnim()
	{
		base.StopAnim();
		currentAnim = AnimType.None;
		
		if (childParticleSystem)
		{
			childParticleSystem.Stop();
		}
		
		SoundManager.StopSound(SoundManager.SoundEvent.HadokenCharge);
	}
	
	void PlayAnimAtLocator(AnimType type, string locator)
	{
		lastLocator = locator;
		// mirrorOrientation is set before PlayAnim so that the particle scale in PlayAnim uses
		// this play's facing.
		transform.position = FindPositionBetweenLocator(lastLocator, lastLocatorB, offsetFromAttachement);
		
		mirrorOrientation = pawn.shouldFlipFacingDirection;
		
		PlayAnim(type);
	}
	
	void OnAnimSfxEvent(GameObject gameObject, AnimationEventInfo aei) 
	{
		// Do nothing if it is not the triggering object, or the trigger should only happen in a specific state
		if (gameObject == transform.parent.gameObject) 
		{
			if (aei.triggerName.Equals (sfxTriggerName) && aei.locatorNameBack.Equals (typeNames[(int)type]))
			{
				PlayAnimAtLocator(AnimType.Idle, aei.locatorName);
			}
			else if (aei.triggerName.Equals (sfxTriggerNameStop))
			{
				StopAnim();
			}
		}
	}
	
	public void OnAttackAnimEnd(Pawn pawn_)
	{
		if (pawnPlayer == pawn_ && currentAnim == AnimType.Idle) 
		{
			StopAnim();
		}
	}
	
	public void OnPawnStateChange(Pawn pawn_, Pawn.PawnState oldState, Pawn.PawnState newState)
	{
		// Any state change of this pawn, not just leaving Attack, stops the effect while it is in
		// Idle.
		if (pawnPlayer == pawn_ && currentAnim == AnimType.Idle)
		{
			StopAnim();
		}
	}
	
	public override void Update ()
	{
		if (renderer.enabled && currentAnim == AnimType.Idle)
		{
			transform.position = FindPositionBetweenLocator(lastLocator, lastLocatorB, offsetFromAttachement);
		}
	}
	
	private Vector3 FindPositionBetweenLocator(string locatorA, string locatorB, Vector3 offset)
	{
		Vector3 a = Helper.FindPawnSfxPosition(pawn, locatorA, Vector3.zero);
		Vector3 b = Helper.FindPawnSfxPosition(pawn, locatorB, Vector3.zero);
		// Midpoint of the two locators plus the offset: a=(0,2,0), b=(1,2,0) and offset (0,0.5,0)
		// give (0.5,2.5,0).
		return (a + b) / 2.0f + offset;
	}
}
