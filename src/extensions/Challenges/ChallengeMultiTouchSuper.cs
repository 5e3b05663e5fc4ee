/*
 * Reports an occurrence when touches with index 0 and index 1 both tag targets during the same
 * super move. The mask is cleared whenever a super move starts waiting for input.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeMultiTouchSuper : Challenge
{
	/// <summary>
	/// A bit mask of touch indices that have tagged a target. Bit 0 is index 0 and bit 1 is index
	/// 1.
	/// </summary>
	private int touchIndexUsed;
	
	public	ChallengeMultiTouchSuper(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict)
	{
	}
	
	public override void SubscribeToEvent(bool subscribe)
	{
		if (subscribe == true)
		{
			this.ResetVariables();
			GameEventManager.OnSuperMoveTagged +=   new GameEventManager.HitableTouchEvent(OnSuperMoveTagged);
			GameEventManager.OnSuperMoveStateChange += new GameEventManager.SuperMoveStateEvent(OnSuperMoveStateChange);
		}
		else
		{
			GameEventManager.OnSuperMoveTagged -=   new GameEventManager.HitableTouchEvent(OnSuperMoveTagged);
			GameEventManager.OnSuperMoveStateChange -= new GameEventManager.SuperMoveStateEvent(OnSuperMoveStateChange);
		}
	}
	
	protected override void ResetVariables()
	{
		base.ResetVariables();
		touchIndexUsed = 0;
	}
	
	public void OnSuperMoveStateChange(FightManager.SuperMoveState state)
	{ 
		if (state == FightManager.SuperMoveState.WaitingInput)
			touchIndexUsed = 0;
	}
	
	public void OnSuperMoveTagged(Hitable hitable, TouchInput arTouch)
	{
		// Only indices below 2 set a bit. The & 0x1f keeps the shift count in the 0–31 range.
		if (hitable!=null && arTouch.index < 2)
		{
			touchIndexUsed = touchIndexUsed | (1 << (arTouch.index & 0x1f));
			// The value 3 (binary 11) means both bits are set. Tag order does not matter: index 1
			// then index 0 gives 2, then 3.
			if (touchIndexUsed == 3)
			{
				EventOccured();
			}
		}
	}
	
	public void EventOccured()
	{
		OnValidOccurence();
	}
	
	public override string GetDescription()
	{
		return GetCharacterNameForSprite()+System.String.Format(Localization.instance.Get("challenge_multi_touch_super"))+GetInParticularRoundEnding();
	}
	
	public override bool HasProgress()
	{
		return false;
	}
}
