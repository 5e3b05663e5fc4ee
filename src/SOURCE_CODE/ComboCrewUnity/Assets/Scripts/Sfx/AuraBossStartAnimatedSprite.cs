/*
 * Plays a one-off aura when an animation event named "AuraBossStart" fires on the parent object,
 * placed at the pawn's mesh position and mirrored to its facing. It subscribes in Start and
 * unsubscribes in OnDestroy.
 */
using UnityEngine;

public class AuraBossStartAnimatedSprite : SfxAnimatedSprite {

	public enum AnimType {Aura, None};
	private static string[] animNames = new string[]{"aura", string.Empty};

	public AnimType currentAnim {get;set;}

	public override void Start() {
		base.Start();
		transform.localPosition = Vector3.zero;
		// The sprite stays stopped until the trigger event arrives.
		StopAnim();
		GameEventManager.OnAnimSfxEvent += OnAnimSfxEvent;
	}

	void OnDestroy() {
		GameEventManager.OnAnimSfxEvent -= OnAnimSfxEvent;
	}

	void OnAnimSfxEvent( GameObject gameObject, AnimationEventInfo aei) {
		if(gameObject == this.transform.parent.gameObject) {
			if(aei.triggerName.Equals("AuraBossStart")) {
				// Position and mirroring are recomputed on every trigger, so they follow where the
				// pawn is and which way it faces at that moment.
				transform.position = Helper.FindMeshOffsetToCameraPosition(pawn, Vector3.zero);
				mirrorOrientation = pawn.shouldFlipFacingDirection;
				PlayAnim(AnimType.Aura);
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
