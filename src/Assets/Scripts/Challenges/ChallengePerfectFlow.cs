/*
 * Rewards a win achieved with perfect flow, as given by ScoreManager.perfectFlow, when OnGameWin
 * fires. With the "rescue" parameter, the current MenuGame must also be in the Relay or Won state;
 * otherwise the flag alone decides. Nothing is checked when no MenuGame is current.
 */
using System;
using System.Collections.Generic;
public class ChallengePerfectFlow : Challenge
{
    public ChallengePerfectFlow(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict)
    {
    }

    public override void SubscribeToEvent(bool subscribe)
    {
        if (subscribe)
        {
            GameEventManager.OnGameWin += this.EventOccured;
        }
        else
        {
            GameEventManager.OnGameWin -= this.EventOccured;
        }
    }

    public void EventOccured()
    {
        MenuGame currentMenuGame = MenuManager.getInstance().currentMenuGame;
        if (currentMenuGame != null)
        {
            // Only the rescue variant looks at the menu state; every other parameter value relies
            // on the flag alone.
            if (this.additionnalParameter.CompareTo("rescue") == 0)
            {
                if ((currentMenuGame.state == MenuGame.EMenuGameState.Relay || currentMenuGame.state == MenuGame.EMenuGameState.Won) && ScoreManager.GetInstance().perfectFlow)
                {
                    this.OnValidOccurence();
                }
            }
            else if (ScoreManager.GetInstance().perfectFlow)
            {
                this.OnValidOccurence();
            }
        }
    }

    public override string GetDescription()
    {
        if (this.additionnalParameter.CompareTo("rescue") == 0)
        {
            return this.GetCharacterNameForSprite() + this.GetLoc("challenge_perfect_flow_rescue") + this.GetInParticularRoundEnding();
        }
        // There are three kinds of text. With round 3 outside Solo mode, the round text shows "3".
        // With round 3 in Solo mode, the fixed solo text is used. With a round of 0 or below, the
        // round text is used with that number.
        if (this.round > 0 && this.mode != MenuGame.EMenuGameMode.Solo)
        {
            return this.GetCharacterNameForSprite() + string.Format(this.GetLoc("challenge_perfect_flow_round"), this.round.ToString());
        }
        if (this.round > 0)
        {
            // The solo text has no character-name prefix and no round number.
            return this.GetLoc("challenge_perfect_flow_solo");
        }
        return this.GetCharacterNameForSprite() + string.Format(this.GetLoc("challenge_perfect_flow_round"), this.round.ToString());
    }

    public override bool HasProgress()
    {
        return false;
    }
}
