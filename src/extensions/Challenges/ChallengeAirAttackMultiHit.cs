/*
 * Counts an occurrence whenever an air-attack hit event reports a count at least equal to the
 * configured "intParameter". With 3, counts of 2 are ignored, and counts of 3 or more each report
 * one occurrence.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeAirAttackMultiHit : Challenge
{
	public	ChallengeAirAttackMultiHit(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict)
	{
		additionnalIntParameter = (int)(System.Int64)challengeDict["intParameter"];
	}
	
	public override void SubscribeToEvent(bool subscribe)
	{
		if (subscribe == true)
		{
			// Removal works with a fresh delegate because delegates to the same method and target
			// compare equal.
			GameEventManager.OnAirAttackHit += new GameEventManager.IntEvent(OnAirAttackHit);
		}
		else
		{
			GameEventManager.OnAirAttackHit -= new GameEventManager.IntEvent(OnAirAttackHit);
		}
	}
	
	public void OnAirAttackHit (int count)
	{
		if (count >= additionnalIntParameter)
		{
			OnValidOccurence();
		}
	}
	
	public override string GetDescription()
	{
		// The description shows the required count and the enemy word localized for that count.
		return GetCharacterNameForSprite()+System.String.Format(Localization.instance.Get("challenge_air_attack_multi_hit"), additionnalIntParameter.ToString(), GetLocEnemy("enemy", additionnalIntParameter))+GetInParticularRoundEnding();
	}
	
	public override bool HasProgress()
	{
		return true;
	}
}
