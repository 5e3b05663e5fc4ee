/*
 * Counts front-and-back hits made by pawns that are not enemies. Each OnHitFrontAndBack event with
 * a non-enemy instigator is reported to the base class as one valid occurrence.
 */
using System.Collections.Generic;
public class ChallengeHitFrontAndBack : Challenge
{
    public ChallengeHitFrontAndBack(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict)
    {
    }

    public override void SubscribeToEvent(bool subscribe)
    {
        if (subscribe)
        {
            GameEventManager.OnHitFrontAndBack += this.EventOccured;
        }
        else
        {
            GameEventManager.OnHitFrontAndBack -= this.EventOccured;
        }
    }

    public void EventOccured(Pawn instigator)
    {
        // Hits made by enemies are ignored. instigator is dereferenced here, so a null instigator
        // would throw.
        if (!instigator.isEnemy)
        {
            this.OnValidOccurence();
        }
    }

    public override string GetDescription()
    {
        // The description is filled with additionnalIntParameter, followed by the particular-round
        // ending.
        return this.GetCharacterNameForSprite() + string.Format(Localization.instance.Get("challenge_hit_front_and_back"), this.additionnalIntParameter.ToString()) + this.GetInParticularRoundEnding();
    }

    public override bool HasProgress()
    {
        return true;
    }
}
