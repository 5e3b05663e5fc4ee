/*
 * Counts charged attacks that a non-enemy Pawn lands on a Pawn of the required type. The attacks
 * come from the same OnTargetHit event that the air-hit challenge uses. Unlike that challenge,
 * this one ignores the animation info and relies only on the isCharged flag. Matching hits are
 * reported through OnValidOccurence.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChallengeChargedAttack : Challenge
{
	public ChallengeChargedAttack(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict)
	{
    }
	
    public override void SubscribeToEvent(bool subscribe)
    {
        if (subscribe)
        {
            GameEventManager.OnTargetHit += EventOccured;
        }
        else
        {
            GameEventManager.OnTargetHit -= EventOccured;
        }
    }

    public void EventOccured(Hitable instigator, Hitable target, bool lastTriggerInSequence, bool isCharged, AnimationEventInfo animationEventInfo, int damage)
    {
        Pawn instigatorPawn = instigator.GetComponent<Pawn>();
        Pawn targetPawn = target.GetComponent<Pawn>();

        // Hits on or from objects without a Pawn are skipped, since side and type come from the
        // Pawn.
        if ((instigatorPawn != null) && (targetPawn != null))
        {
            // The charge state is taken from the event argument rather than from a trigger lookup.
            if (isCharged)
            {
                if (instigatorPawn.isEnemy == false)
                {
                    // "enemy" matches every target; any other value must equal the target's
                    // pawnType.
                    if (additionnalParameter.CompareTo("enemy") == 0)
                    {
                        OnValidOccurence();
                    }
                    else if (additionnalParameter.CompareTo(targetPawn.pawnType) == 0)
                    {
                        OnValidOccurence();
                    }
                }
            }
        }
    } 

    /************************************************************************/
    /* Localized description                                                */
    /************************************************************************/
    public override string GetDescription()
    {
        return this.GetCharacterNameForSprite() + string.Format(GetLoc("challenge_charged_attack"), this.totalOccurences.ToString(), GetLocEnemy(this.additionnalParameter, this.totalOccurences)) + GetInOneRoundEnding() + GetInParticularRoundEnding();
    }
}
