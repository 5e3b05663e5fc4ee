/*
 * Counts booster uses. Each ChallengeBoosterUse event whose parameter matches the challenge's
 * booster name is reported as a valid occurrence, and the parameter "booster" matches every
 * booster.
 */
using System;
using System.Collections.Generic;
public class ChallengeUseBooster : Challenge
{
    public ChallengeUseBooster(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict)
    {
    }

    public override void SubscribeToEvent(bool subscribe)
    {
        if (subscribe)
        {
            GameEventManager.ChallengeBoosterUse += this.EventOccured;
        }
        else
        {
            GameEventManager.ChallengeBoosterUse -= this.EventOccured;
        }
    }

    public void EventOccured(string parameter)
    {
        // The wildcard is tested first, so the event parameter is not compared in that case.
        // Otherwise a null event parameter makes CompareTo return nonzero instead of throwing.
        if (this.additionnalParameter.CompareTo("booster") == 0)
        {
            this.OnValidOccurence();
        }
        else if (this.additionnalParameter.CompareTo(parameter) == 0)
        {
            this.OnValidOccurence();
        }
    }

    public override string GetDescription()
    {
        // GetLocBooster receives the booster parameter and totalOccurences, and its result fills
        // the second placeholder after the count.
        return this.GetCharacterNameForSprite() + string.Format(this.GetLoc("challenge_booster"), this.totalOccurences.ToString(), this.GetLocBooster(this.additionnalParameter, this.totalOccurences)) + this.GetInOneRoundEnding() + this.GetInParticularRoundEnding();
    }
}
