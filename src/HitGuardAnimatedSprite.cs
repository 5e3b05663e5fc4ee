/*
 * Plays a guard spark at the pawn's bn_VertabraeBottom bone whenever that pawn is the target of a
 * counter hit.
 */
using UnityEngine;

public class HitGuardAnimatedSprite : SfxAnimatedSprite
{
	public enum AnimType {
		HitGuard,
		None
	};
	
	/// <summary>
	/// Indexed by AnimType, so entry order must match the enum.
	/// </summary>
	private static string[] animNames = {
		"hitguard",
		""
	};
	
	public AnimType currentAnim {get; set;}

	// Use this for initialization
	public override void Start ()
	{
		base.Start ();
		StopAnim ();
		
		GameEventManager.OnTargetCounterHit += OnTargetCounterHit;
	}
	
	void OnDestroy() {
		GameEventManager.OnTargetCounterHit -= OnTargetCounterHit;
	}
	
	public void OnTargetCounterHit(Hitable instigator, Hitable target)
	{
		// Checks the target only; counter hits this pawn deals are ignored.
		if (target.gameObject == pawn.gameObject)
		{
			PlayAnim(AnimType.HitGuard);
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
