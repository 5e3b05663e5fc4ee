/*
 * Completes once the coins earned, as read from ScoreManager, reach a threshold read from the
 * challenge data. The coin-reward event only triggers a new check of the running total, and its
 * pawn and amount arguments are ignored. didEventOccured is set on subscribe and cleared on
 * unsubscribe, and the progress methods report zero while it is false.
 */
using System.Collections.Generic;
public class ChallengeGainNCoins : Challenge
{
    public ChallengeGainNCoins(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict)
    {
        // The dictionary holds the number boxed as a long, so it must be unboxed to long before
        // narrowing to int; a direct int cast would throw InvalidCastException.
        this.additionnalIntParameter = (int) (long) (challengeDict["intParameter"]);
    }

    public override void SubscribeToEvent(bool subscribe)
    {
        if (subscribe)
        {
            GameEventManager.OnCoinsReward += this.EventOccured;
            this.didEventOccured = true;
        }
        else
        {
            GameEventManager.OnCoinsReward -= this.EventOccured;
            this.didEventOccured = false;
        }
    }

    public void EventOccured(Pawn pawn, int coinAmount)
    {
        // Compares the cumulative total, not coinAmount. For example, with a threshold of 500,
        // earnedCoins of 510 passes whatever amount was just awarded.
        if (ScoreManager.GetInstance().earnedCoins >= this.additionnalIntParameter)
        {
            this.OnValidOccurence();
        }
    }

    public override string GetDescription()
    {
        return this.GetCharacterNameForSprite() + string.Format(this.GetLoc("challenge_gainNcoins"), this.additionnalIntParameter.ToString()) + this.GetInOneRoundEnding() + this.GetInParticularRoundEnding();
    }

    public override string GetProgress()
    {
        if (this.didEventOccured)
        {
            return ScoreManager.GetInstance().earnedCoins.ToString() + "/" + this.additionnalIntParameter.ToString();
        }
        return "0/" + this.additionnalIntParameter.ToString();
    }

    public override int GetInitialProgress()
    {
        return 0;
    }

    public override int GetFinalProgress()
    {
        if (this.didEventOccured)
        {
            // Clamped to the threshold. With a threshold of 500, 620 coins earned gives 500, and
            // 320 gives 320.
            if (ScoreManager.GetInstance().earnedCoins >= this.additionnalIntParameter)
            {
                return this.additionnalIntParameter;
            }
            return ScoreManager.GetInstance().earnedCoins;
        }
        return 0;
    }

    public override int GetMaxProgress()
    {
        return this.additionnalIntParameter;
    }

    /// <summary>
    /// True only while subscribed; it is set on subscribe, not when a reward arrives.
    /// </summary>
    private bool didEventOccured;
}
