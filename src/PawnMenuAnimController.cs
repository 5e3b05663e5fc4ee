/*
 * Drives a menu pawn's animations. When a clip ends it switches to idle, and after 1.5 seconds of
 * idle it replays the state that just finished, looping it with pauses until PlayIdle records Idle
 * as the state. Hit and throw animation events go to the owning menu scene. The animation event
 * list comes from the menu manager in frontend or game-over states, and from the pawn manager
 * otherwise.
 */
using UnityEngine;
using System.Collections.Generic;

public class PawnMenuAnimController : PawnAnimControllerBase
{
	private const float IDLE_TIME = 1.5f;
	private float idleTimer = 0.0f;
	private Pawn.PawnState currentState;
	
	public MenuScene menuScene;

	protected override void LoadAnimations()
	{
		AddAllCharacterAnims(true);
	}


	// Override
	protected override List<string> meshAnimEvents()
	{
		if(MenuManager.getInstance().IsInFrontend(MenuManager.getInstance().menuState)) {
			return MenuManager.getInstance().meshAnimEvents;
		}

		if(MenuManager.getInstance().menuState == MenuManager.EMenuState.GameOverScene) {
			return MenuManager.getInstance().meshAnimEvents;
		}

		return PawnManager.GetInstance().meshAnimEvents;

	}


	// fs call this when the animation finished
	// Attack --> Idle
	public override void OnAnimEndNextAnim()
	{
		idleTimer = 0.0f;
		// Read before PlayIdleAnim so that Update replays the state the pawn was in when the clip
		// finished.
		currentState = pawnModel.pawnState;
		
		PlayIdleAnim();
		GameEventManager.AnimationEnded(this);
	}

	
	protected override void Update(){
		base.Update();
		if (pawnModel.pawnState == Pawn.PawnState.Idle && currentState != Pawn.PawnState.Idle)
		{
			idleTimer += Time.deltaTime;
			if (idleTimer >= IDLE_TIME)
			{
				PlayAnim(currentState);
				idleTimer = 0.0f;
			}
		}
		
	}

	public void PlayIdle()
	{
		currentState = Pawn.PawnState.Idle;

		PlayIdleAnim();
	}

	public override void OnAnimEventHit(AnimationEventInfo animationEventInfo) {

		if(menuScene != null) {
			menuScene.promptHit(animationEventInfo);
		}
	}
	
	public override void OnAnimEventThrow(AnimationEventInfo animationEventInfo) {
		if(menuScene != null) {
			menuScene.promptHit(animationEventInfo);
		}
		base.OnAnimEventThrow(animationEventInfo);
	}
	
}
