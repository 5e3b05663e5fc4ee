/*
 * Completes once the score of the running game reaches a threshold. The check runs on each score
 * change. It adds the menu game's stored score to the live ScoreManager score, unless the game is
 * in a relay, lost or won state.
 */
using System.Collections.Generic;
public class ChallengeGameTotalScore : Challenge
{
    public ChallengeGameTotalScore(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict)
    {
        // Unboxed as long first because the dictionary stores the number as a long.
        this.additionnalIntParameter = (int) (long) (challengeDict["intParameter"]);
    }

    public override void SubscribeToEvent(bool subscribe)
    {
        if (subscribe)
        {
            GameEventManager.OnScoreChanged += this.EventOccured;
        }
        else
        {
            GameEventManager.OnScoreChanged -= this.EventOccured;
        }
    }

    /// <summary>
    /// The score argument is not read; the total is rebuilt from both managers on each call.
    /// </summary>
    public void EventOccured(long score)
    {
        long totalScore = 0L;
        MenuGame currentMenuGame = MenuManager.getInstance().currentMenuGame;
        // In the Relay, Lost and Won states the total stays 0, so only a threshold of zero or less
        // is met then.
        if (GUIManager.GetInstance() != null && currentMenuGame != null && currentMenuGame.state != MenuGame.EMenuGameState.Relay && currentMenuGame.state != MenuGame.EMenuGameState.Lost && currentMenuGame.state != MenuGame.EMenuGameState.Won)
        {
            totalScore = currentMenuGame.score;
            // On the game-win screen the live score is left out; for example, a menu score of 5000
            // plus a live 1200 gives 6200 otherwise.
            if (GUIManager.GetInstance() != null && GUIManager.GetInstance().menuState != GUIManager.MenuState.GameWin && ScoreManager.GetInstance() != null)
            {
                totalScore += ScoreManager.GetInstance().score;
            }
        }
        if (totalScore >= (long)this.additionnalIntParameter)
        {
            this.OnValidOccurence();
        }
    }

    public override string GetDescription()
    {
        return this.GetCharacterNameForSprite() + string.Format(Localization.instance.Get("challenge_game_total_score"), Helper.GetSpacedScore(this.additionnalIntParameter));
    }

    public override bool HasProgress()
    {
        return false;
    }
}
