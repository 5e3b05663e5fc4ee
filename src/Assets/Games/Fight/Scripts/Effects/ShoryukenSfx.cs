/*
 * Emits a child particle system that tracks a locator on the parent PawnPlayer, from a start sfx
 * event to a stop event in that pawn's animation. Subclasses change which trigger names count by
 * overriding the two getters. Emission also stops when the pawn's attack animation ends or the
 * pawn leaves the Attack state. While it plays, Update moves the effect to the stored locator each
 * frame.
 */
using UnityEngine;

public class ShoryukenSfx : MonoBehaviour {
	public static string sfxTriggerName = "ShoryukenStart";
	public static string sfxTriggerNameStop = "ShoryukenStop";

	public Vector3 offsetFromAttachement = Vector3.zero;

	/// <summary>
	/// Virtual so that subclasses answer to their own trigger names, since the static fields cannot
	/// be overridden.
	/// </summary>
	protected virtual string GetTriggerNameStart()
	{
		return sfxTriggerName;
	}

	protected virtual string GetTriggerNameStop()
	{
		return sfxTriggerNameStop;
	}
	

	private PawnPlayer pawnPlayer
	{
		get;
		set;
	}

	private ParticleSystem childParticleSystem
	{
		get;
		set;
	}

	private string lastLocator
	{
		get;
		set;
	}

	private void Start()
	{
		pawnPlayer = transform.parent.gameObject.GetComponent<PawnPlayer>();
		childParticleSystem = gameObject.GetComponentInChildren<ParticleSystem>();
		

		GameEventManager.OnAnimSfxEvent += OnAnimSfxEvent;
		GameEventManager.OnAttackAnimEnd += OnAttackAnimEnd;
		GameEventManager.OnPawnStateChange += OnPawnStateChange;
	}

	private void OnDestroy()
	{
		GameEventManager.OnAnimSfxEvent -= OnAnimSfxEvent;
		GameEventManager.OnAttackAnimEnd -= OnAttackAnimEnd;
		GameEventManager.OnPawnStateChange -= OnPawnStateChange;
	}

	private void Play(string locatorName)
	{
		// Stored so that Update keeps repositioning at the same locator.
		lastLocator = locatorName;
		transform.position = Helper.FindPawnSfxPosition(pawnPlayer,lastLocator,offsetFromAttachement);
		childParticleSystem.Play();	
	}

	private void Stop()
	{
		childParticleSystem.Stop();
	}

	private void OnAnimSfxEvent(GameObject gameObject, AnimationEventInfo aei)
	{
		if(gameObject == transform.parent.gameObject)
		{
			if(aei.triggerName.Equals(GetTriggerNameStart()))
			{	
				Play(aei.locatorName);
			}
			else if(aei.triggerName.Equals(GetTriggerNameStop()))
			{	
				Stop();
			}
		}
	}

	private void OnAttackAnimEnd(Pawn pawn_)
	{	
		if(pawnPlayer == pawn_)
		{
			Stop();
		}
	}

	private void OnPawnStateChange(Pawn pawn_, Pawn.PawnState oldState, Pawn.PawnState newState)
	{
		if(pawnPlayer == pawn_)
		{
			// Leaving Attack for any other state stops the emission if it is running.
			if(childParticleSystem.isPlaying && oldState == Pawn.PawnState.Attack)
			{
				Stop();
			}
		}
	}

	private void Update()
	{	
		if(childParticleSystem.isPlaying)
		{
			// Keeps the particles on the moving locator, shifted by offsetFromAttachement.
			transform.position = Helper.FindPawnSfxPosition(pawnPlayer,lastLocator,offsetFromAttachement);
		}
	}
}
