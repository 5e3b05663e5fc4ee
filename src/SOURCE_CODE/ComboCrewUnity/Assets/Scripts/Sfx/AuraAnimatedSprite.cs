/*
 * Plays an aura on this sprite's pawn while that pawn is in a distance-attack anticipation state,
 * driven by pawn state-change events subscribed in Start and removed in OnDestroy.
 */
using UnityEngine;

public class AuraAnimatedSprite : SfxAnimatedSprite {

	public enum AnimType {Aura, None};
	/// <summary>
	/// Indexed by the AnimType value, so the order must match the enum: Aura is 0 and maps to
	/// "aura".
	/// </summary>
	private static string[] animNames = new string[]{"aura", string.Empty};

	public AnimType currentAnim {get;set;}

	public override void Start() {
		base.Start();
		transform.localPosition = Vector3.zero;
		StopAnim();
		GameEventManager.OnPawnStateChange += OnPawnStateChange;
	}

	void OnDestroy() {
		GameEventManager.OnPawnStateChange -= OnPawnStateChange;
	}

	public void OnPawnStateChange(Pawn pawn_, Pawn.PawnState oldState, Pawn.PawnState newState) {
		if(pawn == pawn_) {
			if(Pawn.IsDistanceAttackAnticipationState(newState)) {
				PlayAnim(AnimType.Aura);
			} else if(Pawn.IsDistanceAttackAnticipationState(oldState)) {
				StopAnim();
			}
		}
	}

	public void PlayAnim(AnimType animType) {
		PlayAnim(animNames[(int)animType]);
		currentAnim = animType;
	}

	public override void StopAnim() {
		base.StopAnim();
		currentAnim = AnimType.None;
	}
}
