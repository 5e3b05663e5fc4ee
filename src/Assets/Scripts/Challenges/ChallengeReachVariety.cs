/*
 * Completes when the number of distinct attack moves used reaches a required value, reported
 * through the moves-used event.
 */
using System.Collections.Generic;
public class ChallengeReachVariety : Challenge
{
    public ChallengeReachVariety(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict)
    {
        this.additionnalIntParameter = (int) (long) (challengeDict["intParameter"]);
    }

    public override void SubscribeToEvent(bool subscribe)
    {
        if (subscribe)
        {
            GameEventManager.OnAttackMovesUsedChanged += this.EventOccured;
        }
        else
        {
            GameEventManager.OnAttackMovesUsedChanged -= this.EventOccured;
        }
    }

    /// <summary>
    /// The reported variety is compared directly against the stored parameter.
    /// </summary>
    public void EventOccured(int variety)
    {
        if (variety >= this.additionnalIntParameter)
        {
            this.OnValidOccurence();
        }
    }

    public override string GetDescription()
    {
        // The description treats the parameter as an index into the "variety" score list and shows
        // that entry, so the parameter must be a valid index into the list.
        List<int> list = GameParameters.GetInstance().scoreDicitonary["variety"];
        int variety = list[this.additionnalIntParameter];
        return this.GetCharacterNameForSprite() + string.Format(Localization.instance.Get("challenge_reach_variety"), variety.ToString()) + this.GetInParticularRoundEnding();
    }

    public override bool HasProgress()
    {
        return false;
    }
}
