/*
 * Succeeds when a game is won without the player being counter-hit by an enemy.
 * "additionnalParameter" selects which enemies matter: "enemy" means any enemy, and otherwise it
 * must equal the attacker's pawnType.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeNoCounter : Challenge
{
	private bool countered;
	
	public	ChallengeNoCounter(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict)
	{
	}
	public override void SubscribeToEvent(bool subscribe)
	{
		if (subscribe == true)
		{
			this.ResetVariables();
			// A subscription resets countered, so each attempt starts clean.
			GameEventManager.OnTargetCounterHit +=   new GameEventManager.HitablePairEvent(EventOccured);
			GameEventManager.OnGameWin += new GameEventManager.GameEvent(OnGameWin);
		}
		else
		{
			GameEventManager.OnTargetCounterHit -=   new GameEventManager.HitablePairEvent(EventOccured);
			GameEventManager.OnGameWin -= new GameEventManager.GameEvent(OnGameWin);
		}
	}
	
	protected override void ResetVariables()
	{
		base.ResetVariables();
		countered = false;
	}
	
	private void OnGameWin()
	{
		if (countered == false)
		{
			OnValidOccurence();
		}
	}
	
	public void EventOccured(Hitable instigator, Hitable target)
	{
		// After the first matching counter, later hits are not checked.
		if (countered == false)
		{
			Pawn instiPawn = instigator.GetComponent<Pawn>();
			Pawn targetPawn = target.GetComponent<Pawn>();
			if (targetPawn && instiPawn)
			{
				// Only counters by an enemy Pawn against a non-enemy Pawn count. Hits between two
				// Pawns on the same side are ignored.
				if(targetPawn.isEnemy == false && instiPawn.isEnemy == true)
				{
					// The check is exact and ordinal. "enemy" matches every enemy, and any other
					// value must equal the attacker's pawnType exactly.
					if (additionnalParameter.CompareTo("enemy") == 0)
						countered = true;
					else if (additionnalParameter.CompareTo(instiPawn.pawnType) == 0)
						countered = true;
				}
			}
		}
	}
	
	public override string GetDescription()
	{
		return GetCharacterNameForSprite()+System.String.Format(GetLoc("challenge_no_counter"), GetLocEnemy(additionnalParameter, -1))+GetInParticularRoundEnding();
	}
	
	public override bool HasProgress()
	{
		return false;
	}
}
