/*
 * Counts air hits landed by a player-side Pawn on a Pawn of the required type. OnTargetHit
 * delivers every hit, and EventOccured filters it down. It keeps only hits whose instigator is not
 * an enemy and whose animation trigger is flagged as an air trigger in the GameParameters table.
 * The result is reported through OnValidOccurence.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChallengeAirHit : Challenge
{
	public ChallengeAirHit(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict)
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

        // The trigger name is needed to look up the trigger's info, and both Hitables must carry a
        // Pawn for the side and type checks below; a hit missing any of these is ignored.
        if (animationEventInfo != null && animationEventInfo.triggerName != null && (instigatorPawn != null) && (targetPawn != null))
        {
            // Only hits dealt by the non-enemy side count.
            if (instigatorPawn.isEnemy == false)
            {
                // The isAir flag comes from the shared GameParameters trigger table, not from the
                // hit itself.
                TriggerInfo triggerInfo = GameParameters.GetInstance().GetTriggerInfo(animationEventInfo.triggerName);

                if (triggerInfo.isAir)
                {
                    // "enemy" accepts any target type; otherwise the target's pawnType must match
                    // exactly.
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
        // The sentence takes the required count and the enemy name, localized for that count,
        // followed by the one-round and particular-round endings.
        return this.GetCharacterNameForSprite() + string.Format(GetLoc("challenge_airHit"), this.totalOccurences.ToString(), GetLocEnemy(this.additionnalParameter, this.totalOccurences)) + GetInOneRoundEnding() + GetInParticularRoundEnding();
    }
}
