/*
 * Counts each defeated-enemy event whose string parameter matches the challenge's target, and
 * builds the localized description for it. SubscribeToEvent adds or removes the handler on
 * GameEventManager.ChallengeDeadEnemy, so it should be called with false once for every earlier
 * call with true.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeDefeat : Challenge 
{
	public ChallengeDefeat(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict)
    {
    }

    public override void SubscribeToEvent(bool subscribe)
    {
        if (subscribe)
        {
            GameEventManager.ChallengeDeadEnemy += EventOccured;
        }
        else
        {
            GameEventManager.ChallengeDeadEnemy -= EventOccured;
        }
    }

    public void EventOccured(string parameter)
    {
        // The value "enemy" makes every defeat count; any other value must equal the event's
        // parameter exactly, so a defeat of type "boss" counts only when the parameter is "boss".
        if (additionnalParameter.CompareTo("enemy") == 0)
        {
            OnValidOccurence();
        }
        else if (additionnalParameter.CompareTo(parameter) == 0)
        {
            OnValidOccurence();
        }
    }

    /************************************************************************/
    /* Localized description                                                */
    /************************************************************************/
    public override string GetDescription()
    {
        return this.GetCharacterNameForSprite() + string.Format(GetLoc("challenge_defeat"), this.totalOccurences.ToString(), GetLocEnemy(this.additionnalParameter, this.totalOccurences)) + GetInOneRoundEnding() + GetInParticularRoundEnding();
    }
}
