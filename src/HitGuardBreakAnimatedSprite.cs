using UnityEngine;

/// <summary>
/// Plays a guard-break animation at the pawn's bn_VertabraeBottom bone when the pawn moves from
/// Guard directly into a state that Pawn.IsReceivingHitState accepts.
/// </summary>
public class HitGuardBreakAnimatedSprite : SfxAnimatedSprite
{
	public enum AnimType {
		HitGuardBreak,
		None
	};
	
	/// <summary>
	/// Order must match the AnimType values used as indexes.
	/// </summary>
	private static string[] animNames = {
		"hitguardbreak",
		""
	};
	
	public AnimType currentAnim {get; set;}

	// Use this for initialization
	public override void Start ()
	{
		base.Start ();
		StopAnim ();
		
		GameEventManager.OnPawnStateChange += OnPawnStateChange;
	}
	
	void OnDestroy() {
		GameEventManager.OnPawnStateChange -= OnPawnStateChange;
	}
	
	public void OnPawnStateChange(Pawn pawn_, Pawn.PawnState oldState, Pawn.PawnState newState)
	{
		// A hit received from any other state, or a guard that ends some other way, does not play
		// it.
		if (pawn == pawn_ && oldState == Pawn.PawnState.Guard && Pawn.IsReceivingHitState(newState))
		{
			PlayAnim(AnimType.HitGuardBreak);
		}
	}
	
	public void PlayAnim(AnimType animType)
	{
		Vector3 position = Helper.FindPawnSfxPosition(pawn, "bn_VertabraeBottom");
		transform.position = position;
		
		PlayAnim(animNames[(int)animType]);
		currentAnim = animType;
	}
	
	public override void StopAnim()
	{
		base.StopAnim();
		currentAnim = AnimType.None;
	}
}
