/*
 * Completes once a score update reaches a threshold read from the challenge data. It shows no
 * progress, and its description changes wording depending on round.
 */
using System.Collections.Generic;

public class ChallengeScoreXFloorY : Challenge
{
	public ChallengeScoreXFloorY(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict)
	{
		// The value is unboxed as long before narrowing to int, because a direct int cast of a
		// boxed long throws.
		this.additionnalIntParameter = (int)(long)challengeDict["intParameter"];
	}
	
    public override void SubscribeToEvent(bool subscribe)
    {
        if (subscribe)
        {
            GameEventManager.OnScoreChanged += EventOccured;
        }
        else
        {
            GameEventManager.OnScoreChanged -= EventOccured;
        }
    }

    public void EventOccured(long score)
    {
        // The int threshold is widened to long for the comparison, so a threshold of 50000 is met
        // by any score of 50000 or more.
        if (score >= additionnalIntParameter)
        {
            OnValidOccurence();
        }
    }

    /************************************************************************/
    /* Localized description                                                */
    /************************************************************************/
    public override string GetDescription()
    {
        // When round is 0 the description gets the one-round ending, preceded by a space. Any
        // other round gets the particular-round ending instead.
        if (this.round == 0)
        {
            return this.GetCharacterNameForSprite() + string.Format(Localization.instance.Get("challenge_scoreXfloorY"), Helper.GetSpacedScore(additionnalIntParameter)) + " " + Localization.instance.Get("challenge_in_one_round_ending");
        }

        return this.GetCharacterNameForSprite() + string.Format(Localization.instance.Get("challenge_scoreXfloorY"), Helper.GetSpacedScore(additionnalIntParameter)) + GetInParticularRoundEnding();
    }

    /// <summary>
    /// Reaching the score is a single check rather than a count, so no progress is reported.
    /// </summary>
    public override bool HasProgress()
    {
        return false;
    }
}
