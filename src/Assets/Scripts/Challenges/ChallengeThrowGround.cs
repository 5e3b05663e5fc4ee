/*
 * Counts ground throws of enemy pawns. Each OnThrowGround event for an enemy whose pawnType
 * matches the challenge parameter, or for any enemy when the parameter is "enemy", is reported as
 * one valid occurrence. Throws of pawns that are not enemies are ignored.
 */
using System;
using System.Collections.Generic;
public class ChallengeThrowGround : Challenge
{
    public ChallengeThrowGround(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict)
    {
    }

    public override void SubscribeToEvent(bool subscribe)
    {
        if (subscribe)
        {
            GameEventManager.OnThrowGround += this.EventOccured;
        }
        else
        {
            GameEventManager.OnThrowGround -= this.EventOccured;
        }
    }

    public void EventOccured(Pawn pawn)
    {
        if (pawn.isEnemy)
        {
            // The wildcard is tested first, so pawnType is compared only when a specific enemy
            // type is required.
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
        // GetLocEnemy receives the enemy parameter and totalOccurences, and its result fills the
        // second placeholder after the count.
        return this.GetCharacterNameForSprite() + string.Format(this.GetLoc("challenge_throw_ground"), this.totalOccurences.ToString(), this.GetLocEnemy(this.additionnalParameter, this.totalOccurences)) + this.GetInOneRoundEnding() + this.GetInParticularRoundEnding();
    }
}
