/*
 * Counts dodges made by air attack. While subscribed, every GameEventManager.OnDodgeByAirAttack
 * event is reported to the base class as one valid occurrence, with no filtering.
 */
using System.Collections.Generic;
public class ChallengeDodgeByAirAttack : Challenge
{
    public ChallengeDodgeByAirAttack(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict)
    {
    }

    /// <summary>
    /// Subscribing twice would add the handler twice, so each event would then be reported twice.
    /// </summary>
    public override void SubscribeToEvent(bool subscribe)
    {
        if (subscribe)
        {
            GameEventManager.OnDodgeByAirAttack += this.EventOccured;
        }
        else
        {
            GameEventManager.OnDodgeByAirAttack -= this.EventOccured;
        }
    }

    public void EventOccured()
    {
        this.OnValidOccurence();
    }

    public override string GetDescription()
    {
        // Only the particular-round ending is appended here; the count is filled in from
        // totalOccurences.
        return this.GetCharacterNameForSprite() + string.Format(Localization.instance.Get("challenge_dodge_by_air_attack"), this.totalOccurences.ToString()) + this.GetInParticularRoundEnding();
    }

    public override bool HasProgress()
    {
        return true;
    }
}
