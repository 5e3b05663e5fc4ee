/*
 * Counts bomb counters for a challenge. While subscribed, every GameEventManager.OnBombCountered
 * event is passed to the base class as one valid occurrence, with no filtering.
 */
using System.Collections.Generic;
public class ChallengeBombCounter : Challenge
{
    public ChallengeBombCounter(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict)
    {
    }

    /// <summary>
    /// The handler is a method group, so unsubscribing removes the same delegate that subscribing
    /// added, and the two calls must be paired.
    /// </summary>
    public override void SubscribeToEvent(bool subscribe)
    {
        if (subscribe)
        {
            GameEventManager.OnBombCountered += this.EventOccured;
        }
        else
        {
            GameEventManager.OnBombCountered -= this.EventOccured;
        }
    }

    public void EventOccured()
    {
        this.OnValidOccurence();
    }

    public override string GetDescription()
    {
        // The localized format gets totalOccurences as its only argument, followed by the
        // one-round and particular-round endings.
        return this.GetCharacterNameForSprite() + string.Format(Localization.instance.Get("challenge_bomb_counter"), this.totalOccurences.ToString()) + this.GetInOneRoundEnding() + this.GetInParticularRoundEnding();
    }

    public override bool HasProgress()
    {
        return true;
    }
}
