/*
 * Completes when the combo streak reaches a threshold read from the challenge data, and reports no
 * partial progress.
 */
using System.Collections.Generic;

public class ChallengeCombo : Challenge
{
	public ChallengeCombo(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict)
	{
		// The boxed value is unboxed as long first, because casting a boxed long straight to int
		// throws InvalidCastException.
		this.additionnalIntParameter = (int)(long)challengeDict["intParameter"];
	}
	
    public override void SubscribeToEvent(bool subscribe)
    {
        if (subscribe)
        {
            GameEventManager.OnComboStreakChanged += EventOccured;
        }
        else
        {
            GameEventManager.OnComboStreakChanged -= EventOccured;
        }
    }

    public void EventOccured(int comboValue)
    {
        // Every streak change at or above the threshold fires again; with a threshold of 10,
        // streaks of 10, 11 and 12 each call OnValidOccurence.
        if (comboValue >= additionnalIntParameter)
        {
            OnValidOccurence();
        }
    }

    /************************************************************************/
    /* Localized description                                                */
    /************************************************************************/
    public override string GetDescription()
    {
        return this.GetCharacterNameForSprite() + string.Format(Localization.instance.Get("challenge_combo"), this.additionnalIntParameter.ToString()) + GetInParticularRoundEnding();
    }

    /// <summary>
    /// The threshold is a single value to reach, not a running count, so no progress is shown.
    /// </summary>
    public override bool HasProgress()
    {
        return false;
    }
}
