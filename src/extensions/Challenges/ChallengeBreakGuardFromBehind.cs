/*
 * Reports an occurrence each time a guarded target is hit from behind by a non-enemy Pawn. The
 * description shows totalOccurences with the enemy word localized for that number.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeBreakGuardFromBehind : Challenge
{
	public	ChallengeBreakGuardFromBehind(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict)
	{
	}
	
	public override void SubscribeToEvent(bool subscribe)
	{
		if (subscribe == true)
		{
			GameEventManager.OnHitGuardedFromBack += new GameEventManager.HitablePairEvent(HitGuardedFromBack);
		}
		else
		{
			GameEventManager.OnHitGuardedFromBack -= new GameEventManager.HitablePairEvent(HitGuardedFromBack);
		}
	}
	
	public void HitGuardedFromBack (Hitable instigator, Hitable target)
	{
		// Unity's implicit bool check is false both for null and for destroyed objects.
		if (instigator)
		{
			Pawn instiPawn = instigator.GetComponent<Pawn>();
			// The instigator must carry a Pawn that is not an enemy. Hits by enemies or by objects
			// without a Pawn are ignored.
			if (instiPawn && (instiPawn.isEnemy == false))
			{
				OnValidOccurence();
			}
		}
	}
	
	public override string GetDescription()
	{
		return GetCharacterNameForSprite()+System.String.Format(Localization.instance.Get("challenge_break_guard_from_behind"), totalOccurences.ToString(), GetLocEnemy("enemy", totalOccurences))+GetInParticularRoundEnding();
	}
	
	public override bool HasProgress()
	{
		return true;
	}
}
