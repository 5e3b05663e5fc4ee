/*
 * Reports a valid occurrence each time a super move reaches the WaitingInput state while
 * ScoreManager's superMoveMultiplier is at least the threshold read from the challenge data. Other
 * state changes are ignored, and this class keeps no count of its own.
 */
using System.Collections.Generic;
public class ChallengeTriggerSuperMultiX : Challenge
{
    public ChallengeTriggerSuperMultiX(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict)
    {
        // The value is boxed as a long in the data, hence the cast through long.
        this.additionnalIntParameter = (int) (long) (challengeDict["intParameter"]);
    }

    public override void SubscribeToEvent(bool subscribe)
    {
        if (subscribe)
        {
            GameEventManager.OnSuperMoveStateChange += this.OnSuperMoveStateChange;
        }
        else
        {
            GameEventManager.OnSuperMoveStateChange -= this.OnSuperMoveStateChange;
        }
    }

    public void OnSuperMoveStateChange(FightManager.SuperMoveState state)
    {
        // With a threshold of 3, a multiplier of 4 at WaitingInput passes and a multiplier of 2
        // does not. Each entry into WaitingInput is checked separately.
        if (state == FightManager.SuperMoveState.WaitingInput && ScoreManager.GetInstance().superMoveMultiplier >= this.additionnalIntParameter)
        {
            this.OnValidOccurence();
        }
    }

    public override string GetDescription()
    {
        // When more than one occurrence is required, the text names both the multiplier and the
        // count and adds the one-round ending; a single occurrence uses the shorter text without
        // it.
        if (this.totalOccurences > 1)
        {
            return this.GetCharacterNameForSprite() + string.Format(this.GetLoc("challenge_trigger_super_muli_x_several_occurrences"), this.additionnalIntParameter.ToString(), this.totalOccurences.ToString()) + this.GetInOneRoundEnding() + this.GetInParticularRoundEnding();
        }
        return this.GetCharacterNameForSprite() + string.Format(this.GetLoc("challenge_trigger_super_muli_x_one_time"), this.additionnalIntParameter.ToString()) + this.GetInParticularRoundEnding();
    }
}
