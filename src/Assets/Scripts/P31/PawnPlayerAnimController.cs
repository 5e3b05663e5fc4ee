/*
 * Player animation controller that handles the charge-pause animation event: the
 * PawnPlayerController decides whether to pause, and a pause marks the attack charged, raises the
 * charge-start event and freezes the animation.
 */
using UnityEngine;

public class PawnPlayerAnimController : PawnAnimController {

    public PawnPlayer pawnPlayer { get; set; }

    protected override void Start()
    {
        base.Start();
        pawnPlayer = GetComponent<PawnPlayer>();
    }

	#region Animation Notifications

	public override void OnAnimNotifChargePause(AnimationEventInfo animationEventInfo) {
		bool pause = false;
		PawnPlayerController pawnPlayerController = GetComponent<PawnPlayerController>();
		pause = pawnPlayerController.ShouldChargePause();
		
		if(pause) {
			pawnPlayerController.isAttackCharged = true;
			
			GameEventManager.AttackChargeStart(pawnModel, animationEventInfo);
			SetAnimationSpeed(0.0f);
		}
		// Raised on every notification, paused or not, with the current charged flag.
		GameEventManager.ChargeAnimTrigger(pawnPlayerController.isAttackCharged);
		Time.timeScale = 1;
	}
	
	#endregion
}
