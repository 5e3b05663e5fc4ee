/*
 * Counts counter hits that an enemy Pawn suffers from a non-enemy Pawn, filtered by the attacker's
 * type. On GameEventManager.OnTargetCounterHit the roles are arranged so that the target is the
 * player side and the instigator is the enemy. The type filter is therefore applied to the
 * instigator rather than the target.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChallengeCounterXHits : Challenge
{
    public ChallengeCounterXHits(string _challengeName, Dictionary<string, object> challengeDict)
        : base(_challengeName, challengeDict)
    {
    }

    public override void SubscribeToEvent(bool subscribe)
    {
        if (subscribe)
        {
            GameEventManager.OnTargetCounterHit += EventOccured;
        }
        else
        {
            GameEventManager.OnTargetCounterHit -= EventOccured;
        }
    } 

    public void EventOccured(Hitable instigator, Hitable target)
    {
        Pawn instigatorPawn = instigator.GetComponent<Pawn>();
        Pawn targetPawn = target.GetComponent<Pawn>();

        if ((targetPawn != null) && (instigatorPawn != null))
        {
            // Only a counter where the target is non-enemy and the instigator is an enemy
            // qualifies.
            if (!targetPawn.isEnemy && instigatorPawn.isEnemy)
            {
                bool isValidOccurence = false;
                // "enemy" matches any instigator type; otherwise the instigator's pawnType must
                // match exactly.
                if (additionnalParameter.CompareTo("enemy") == 0)
                {
                    isValidOccurence = true;
                }
                else if (additionnalParameter.CompareTo(instigatorPawn.pawnType) == 0)
                {
                    isValidOccurence = true;
                }

                if (isValidOccurence)
                {
                    OnValidOccurence();
                }
            }
        }
    }

    /************************************************************************/
    /* Localized description                                                */
    /************************************************************************/
    public override string GetDescription()
    {
        // Passes -1 to GetLocEnemy instead of the occurrence count that the other challenges pass.
        return this.GetCharacterNameForSprite() + string.Format(GetLoc("challenge_counterXhits"), this.totalOccurences.ToString(), GetLocEnemy(this.additionnalParameter, -1)) + GetInOneRoundEnding() + GetInParticularRoundEnding();
    }
}
