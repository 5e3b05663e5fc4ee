/*
 * Counts player hits on enemies whose animation trigger has a juggle effect, optionally limited to
 * one enemy type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class ChallengeJuggle : Challenge
{
    public ChallengeJuggle(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict)
    {
    }

    public override void SubscribeToEvent(bool subscribe)
    {
        if (subscribe)
        {
            GameEventManager.OnTargetHit += this.EventOccured;
        }
        else
        {
            GameEventManager.OnTargetHit -= this.EventOccured;
        }
    }

    public void EventOccured(Hitable instigator, Hitable target, bool lastTriggerInSequence, bool isCharged, AnimationEventInfo animationEventInfo, int damage)
    {
        Pawn instigatorPawn = instigator.GetComponent<Pawn>();
        Pawn pawn = target.GetComponent<Pawn>();
        // The null checks on animationEventInfo and its trigger name come before the lookup, so
        // hits without trigger data are skipped rather than looked up.
        if (animationEventInfo != null && animationEventInfo.triggerName != null && instigatorPawn && pawn && !instigatorPawn.isEnemy && pawn.isEnemy && GameParameters.GetInstance().GetTriggerInfo(animationEventInfo.triggerName).HasJuggleEffect())
        {
            // "enemy" accepts any enemy type; any other value must equal the enemy's pawnType
            // exactly.
            if (this.additionnalParameter.CompareTo("enemy") == 0)
            {
                this.OnValidOccurence();
            }
            else if (this.additionnalParameter.CompareTo(pawn.pawnType) == 0)
            {
                this.OnValidOccurence();
            }
        }
    }

    public override string GetDescription()
    {
        // The localized text is filled with the required count and an enemy name made plural to
        // match it.
        return this.GetCharacterNameForSprite() + string.Format(this.GetLoc("challenge_juggle"), this.totalOccurences.ToString(), this.GetLocEnemy(this.additionnalParameter, this.totalOccurences)) + this.GetInOneRoundEnding() + this.GetInParticularRoundEnding();
    }
}
