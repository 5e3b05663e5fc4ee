/*
 * Reports an occurrence when a super move ends and two conditions hold: no enemy with HP is left
 * on the floor, and the fight's current wave equals the number of waves in the round.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeEndRoundSuperMove : Challenge
{
	public	ChallengeEndRoundSuperMove(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict)
	{
	}
	
	public override void SubscribeToEvent(bool subscribe)
	{
		if (subscribe == true)
		{
			GameEventManager.OnSuperMoveStateChange += new GameEventManager.SuperMoveStateEvent(OnSuperMoveStateChange);
		}
		else
		{
			GameEventManager.OnSuperMoveStateChange -= new GameEventManager.SuperMoveStateEvent(OnSuperMoveStateChange);
		}
	}

	public void OnSuperMoveStateChange(FightManager.SuperMoveState state)
	{
		// Only the transition to Off is checked. Other super move states are ignored.
		if (state == FightManager.SuperMoveState.Off)
		{
			if (PawnManager.GetInstance().IsEnemyWithHpOnFloor() == false)
			{
				RoundInfo roundInfo = PawnManager.GetInstance().currentRoundInfo;
				// For a round with 3 entries in waveInfoList, only currentWave 3 passes.
				if (FightManager.GetInstance().currentWave == roundInfo.waveInfoList.Count)
				{
					OnValidOccurence();
				}
			}
		}
	}
	
	public override string GetDescription()
	{
		return GetCharacterNameForSprite()+System.String.Format(Localization.instance.Get("challenge_end_round_super_move"))+GetInParticularRoundEnding();
	}
	
	public override bool HasProgress()
	{
		return false;
	}
}
