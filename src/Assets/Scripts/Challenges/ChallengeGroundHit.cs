/*
 * Counts hits that a player-side pawn lands on a pawn lying on the ground, optionally limited to
 * one enemy type.
 */
using System;
using System.Collections.Generic;
public class ChallengeGroundHit : Challenge
{
    public ChallengeGroundHit(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict)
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
        // The target's enemy flag is not checked here, only that the target is in the IdleGround
        // state and the attacker is not an enemy.
        if (instigatorPawn && pawn && !instigatorPawn.isEnemy && pawn.pawnState == Pawn.PawnState.IdleGround)
        {
            // "enemy" accepts any target type; any other value must equal the target's pawnType.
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
        return this.GetCharacterNameForSprite() + string.Format(this.GetLoc("challenge_groundHit"), this.totalOccurences.ToString(), this.GetLocEnemy(this.additionnalParameter, this.totalOccurences)) + this.GetInOneRoundEnding() + this.GetInParticularRoundEnding();
    }
}
