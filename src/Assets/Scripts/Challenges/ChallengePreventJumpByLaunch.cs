/*
 * Counts jumps prevented by a launch. Each GameEventManager.OnPreventJumpByLaunch event is
 * reported to the base class as one valid occurrence, with no filtering.
 */
using System.Collections.Generic;
public class ChallengePreventJumpByLaunch : Challenge
{
    public ChallengePreventJumpByLaunch(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict)
    {
    }

    public override void SubscribeToEvent(bool subscribe)
    {
        if (subscribe)
        {
            GameEventManager.OnPreventJumpByLaunch += this.EventOccured;
        }
        else
        {
            GameEventManager.OnPreventJumpByLaunch -= this.EventOccured;
        }
    }

    public void EventOccured()
    {
        this.OnValidOccurence();
    }

    public override string GetDescription()
    {
        // The format call gets an empty argument array, so a {0} placeholder in the localized text
        // would throw FormatException; doubled braces become single ones.
        return this.GetCharacterNameForSprite() + string.Format(Localization.instance.Get("challenge_prevent_jump_by_launch"), new object[0]) + this.GetInParticularRoundEnding();
    }

    public override bool HasProgress()
    {
        return true;
    }
}
