/*
 * Replaces the parent pawn's visible mesh with a tornado animation between two named animation
 * triggers. PlayAnim hides the pawn's SkinnedMeshRenderer and StopAnim shows it again, so the stop
 * call in Start also restores the mesh. Besides the stop trigger, the end of the attack animation
 * or leaving the Attack state stops it, guarded so that only a running effect is stopped.
 */
using UnityEngine;

public class ElectricThunderAnimatedSprite : SfxAnimatedSprite
{
	public enum AnimType {
		Electric,
		None
	};
	
	public static string sfxTriggerName = "ElectricThunderStart";
	public static string sfxTriggerNameStop = "ElectricThunderStop";
	
	private static string[] animNames = {
		"tornado",
		""
	};
	
	/// <summary>
	/// offset is added to the camera-facing mesh position each time the effect starts; scale is
	/// applied once in Start.
	/// </summary>
	public Vector3 offset = Vector3.zero;
	public Vector3 scale = Vector3.one;
	
	public AnimType currentAnim {get; set;}
	private PawnPlayer pawnPlayer {get; set;}
	private Renderer pawnRenderer {get; set;}
	
	// Use this for initialization
	public override void Start ()
	{
		base.Start ();
		
		pawnPlayer = transform.parent.gameObject.GetComponent<PawnPlayer>();
		pawnRenderer = transform.parent.gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
		
		StopAnim ();
		
		transform.localScale = scale;
		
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
		if (pawnRenderer)
		{
			pawnRenderer.enabled = false;
		}
		
		// Mirroring follows the pawn's facing at the moment of playing and is not updated
		// afterwards.
		mirrorOrientation = pawn.shouldFlipFacingDirection;
		
		PlayAnim(animNames[(int)animType]);
		currentAnim = animType;
	}
	
	public override void StopAnim()
	{
		if (pawnRenderer)
		{
			pawnRenderer.enabled = true;
		}
		
		base.StopAnim();
		currentAnim = AnimType.None;
	}
	
	void OnAnimSfxEvent(GameObject gameObject, AnimationEventInfo aei) 
	{
		// Do nothing if it is not the triggering object, or the trigger should only happen in a specific state
		if (gameObject == transform.parent.gameObject) 
		{
			if (aei.triggerName.Equals (sfxTriggerName))
			{
				transform.position = Helper.FindMeshOffsetToCameraPosition(pawn, offset);
				PlayAnim(AnimType.Electric);
			}
			else if (aei.triggerName.Equals (sfxTriggerNameStop))
			{
				StopAnim();
			}
		}
	}

	void OnAttackAnimEnd(Pawn pawn_)
	{
		if (pawnPlayer == pawn_ && currentAnim != AnimType.None) 
		{
			StopAnim();
		}
	}

	void OnPawnStateChange(Pawn pawn_, Pawn.PawnState oldState, Pawn.PawnState newState)
	{
		// Only transitions out of Attack stop it; other state changes while it plays are ignored.
		if (pawnPlayer == pawn_ && currentAnim != AnimType.None && oldState == Pawn.PawnState.Attack)
		{
			StopAnim();
		}
	}
}
