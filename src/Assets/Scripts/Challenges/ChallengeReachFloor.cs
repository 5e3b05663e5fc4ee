/*
 * Completes when the current game reaches a round threshold read from the challenge data. The
 * check runs once at subscribe time, for a game already at or past the threshold, and again on
 * each game win, where a round one below the threshold already passes. Both checks need a current
 * MenuGame in the Running state.
 */
using System.Collections.Generic;
public class ChallengeReachFloor : Challenge
{
    public ChallengeReachFloor(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict)
    {
        // The value is boxed as a long in the data, so it is unboxed to long before narrowing.
        this.additionnalIntParameter = (int) (long) (challengeDict["intParameter"]);
    }

    public override void SubscribeToEvent(bool subscribe)
    {
        if (subscribe)
        {
            GameEventManager.OnGameWin += this.EventOccured;
            MenuGame currentMenuGame = MenuManager.getInstance().currentMenuGame;
            // With a threshold of 5, subscribing while the game is at round 5 or later and Running
            // completes the challenge at once.
            if (currentMenuGame != null && currentMenuGame.round >= this.additionnalIntParameter && currentMenuGame.state == MenuGame.EMenuGameState.Running)
            {
                this.OnValidOccurence();
            }
        }
        else
        {
            GameEventManager.OnGameWin -= this.EventOccured;
        }
    }

    public void EventOccured()
    {
        MenuGame currentMenuGame = MenuManager.getInstance().currentMenuGame;
        // With a threshold of 5, a win while round is 4 passes here, whereas the check made on
        // subscribe needs round 5.
        if (currentMenuGame != null && currentMenuGame.round >= this.additionnalIntParameter - 1 && currentMenuGame.state == MenuGame.EMenuGameState.Running)
        {
            this.OnValidOccurence();
        }
    }

    public override string GetDescription()
    {
        return this.GetCharacterNameForSprite() + string.Format(this.GetLoc("challenge_reach_floor"), this.additionnalIntParameter.ToString()) + this.GetInParticularRoundEnding();
    }

    public override bool HasProgress()
    {
        return false;
    }
}
