/*
 * Reports an occurrence each time the super move multiplier changes to a positive value while the
 * variety attack count is at least "intParameter". With a parameter of 4, the pair (2, 4) counts,
 * while (0, 5) and (3, 3) do not.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeVarietyForSuper : Challenge
{
	public	ChallengeVarietyForSuper(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict)
	{
		additionnalIntParameter = (int)(System.Int64)challengeDict["intParameter"];
	}
	
	public override void SubscribeToEvent(bool subscribe)
	{
		if (subscribe == true)
		{
			GameEventManager.OnSuperMoveMultiplierChanged +=   new GameEventManager.IntIntEvent(OnSuperMoveMultiplierChanged);
		}
		else
		{
			GameEventManager.OnSuperMoveMultiplierChanged -=   new GameEventManager.IntIntEvent(OnSuperMoveMultiplierChanged);
		}
	}
	
	public void OnSuperMoveMultiplierChanged(int superMoveMultiplier, int varietyAttackCount)
	{
		// Both conditions are checked on every change. A multiplier of zero never counts, whatever
		// the variety count.
		if (superMoveMultiplier > 0 && varietyAttackCount >= additionnalIntParameter)
		{
			OnValidOccurence();
		}
	}
	
	public override string GetDescription()
	{
		return GetCharacterNameForSprite()+System.String.Format(Localization.instance.Get("challenge_variety_for_super"),additionnalIntParameter.ToString())+GetInParticularRoundEnding();
	}
	
	public override bool HasProgress()
	{
		return false;
	}
}
