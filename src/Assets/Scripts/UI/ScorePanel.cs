/*
 * Plays the end-of-game score breakdown as a chain of row animations. Begin reads ScoreManager,
 * the current MenuGame and the VictoryScreen. It gives each ScoreObject and the coin label their
 * start and end values, removes the rows that do not apply, and starts only the base row.
 * OnStepFinished is the single end-of-animation handler. Each case unsubscribes from the row that
 * finished, advances currentStep and subscribes to the next row: base, perfect, rescue if kept,
 * total together with high score, coins, then ended. OnTap either skips every row to its end or,
 * once ended, hands over to the VictoryScreen.
 */
using UnityEngine;

public class ScorePanel : MonoBehaviour
{
	enum EScorePanelStep
	{
		baseScore,
		perfectBonus,
	    rescueScore,
		totalScore,
		coins,
		ended
	}
	
    public ScoreObject baseScore;
    public ScoreObject perfectBonus;
    public ScoreObject gameTotalScore;
    public ScoreObject highScore;
    public IncrementingLabel coins;
    public UISprite newHighScoreBg;
    public GameObject iconPerfect;

    public UILabel rescueBonusLabel;
    public ScoreObject rescueScore;

    public TapHandSprite tapHandSprite;

    /// <summary>
    /// Names the row whose end event OnStepFinished is currently subscribed to. OnTap relies on it
    /// to detach the right handler.
    /// </summary>
    private EScorePanelStep currentStep;

    void OnEnable()
    {
    }

    // Use this for initialization
    void Start()
    {
        //Init color to white transparent
        this.newHighScoreBg.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
    }

    public void Begin()
    {
        MenuGame currentMenuGame = MenuManager.getInstance().currentMenuGame;
        this.currentStep = EScorePanelStep.baseScore;

        // Begin expects a VictoryScreen in the scene; its best score and refillScore feed the rows
        // below.
        VictoryScreen victoryScreen = (VictoryScreen)FindObjectOfType(typeof(VictoryScreen));

        //Normal scores
        long basePoints = ScoreManager.GetInstance().score;
        long perfectPoints = ScoreManager.GetInstance().perfectFlowBonus;

        //notify score changed
        GameEventManager.ScoreChanged(basePoints + perfectPoints);

        //If game hasn't been played on Perfect flow, remove UI elements
        if (perfectPoints == 0)
        {
            // Without a perfect-flow bonus, the perfect icon is removed. The perfect row itself
            // stays and shows "-" below.
            NGUITools.Destroy(this.iconPerfect);
        }

        //Finish here the score for non-endless mode
        long secondaryFlowBonus = currentMenuGame.score - (basePoints + perfectPoints); 

        //BestScore
        long bestScore = victoryScreen.currentBestScore;

        //Rescue Bonus Points
        long bonusRescuePoints = 0;
        // A negative refillScore means there is no rescue row, while zero still shows one. For
        // example, with refill 300 and best 5000, the rescue row counts from 0 to 300 and the best
        // score is compared as 4700.
        if (victoryScreen.refillScore >= 0)
        {
            bonusRescuePoints = victoryScreen.refillScore;
            this.rescueScore.Init(0, bonusRescuePoints);
            //Remove points from the bestScore as we are going to display score + rescue separately
            bestScore = bestScore - bonusRescuePoints;
        }
        else
        {
            // The rescueScore field is not cleared here. The later rescueScore != null checks rely
            // on Unity reporting a destroyed component as null.
            NGUITools.Destroy(this.rescueScore.gameObject);
        }

        //We destroy the ScoreObject in the case we want to display the victory screen after a battle (not solo)
        bool destroyHighScore = false;
        // In the Relay, Won and Lost states, the high-score row is destroyed and its field is
        // nulled. From here on, destroyHighScore marks the after-battle case, which also decides
        // whether the rescue bonus label is shown.
        if (currentMenuGame.state == MenuGame.EMenuGameState.Relay ||
            currentMenuGame.state == MenuGame.EMenuGameState.Won ||
            currentMenuGame.state == MenuGame.EMenuGameState.Lost)
        {
            if (this.highScore != null)
            {
                NGUITools.Destroy(this.highScore.gameObject);
                this.highScore = null;
                destroyHighScore = true;
            }
        }

        // Both rows count up from 0 to their own point totals.
        this.baseScore.Init(0, basePoints);
        this.perfectBonus.Init(0, perfectPoints);

        if (perfectPoints == 0)
        {
            // With no perfect points, the row shows "-", and doNotCount is set on its label so it
            // does not count up.
            this.perfectBonus.scoreLabel.GetComponent<UILabel>().text = "-";
            this.perfectBonus.scoreLabel.GetComponent<IncrementingLabel>().doNotCount = true;
        }

        //For co-op or bonus rounds (game mode)
        if (currentMenuGame.mode == MenuGame.EMenuGameMode.Multi)
        {
            // In Multi mode the round row counts from 0 to base + perfect + rescue, and the
            // high-score row shows the running game score. For example, a menu score of 10000 with
            // base 2000 and perfect 500 gives secondaryFlowBonus 7500; with rescue 300, the
            // high-score row counts from 7500 to 10300.
            this.gameTotalScore.Init(0, basePoints + perfectPoints + bonusRescuePoints);
            this.gameTotalScore.descriptionLabel.text = Localization.instance.Get("victory_score_multi_round_score");

            if (!destroyHighScore)
            {
                long newScore = secondaryFlowBonus + basePoints + perfectPoints + bonusRescuePoints;
                this.highScore.Init(secondaryFlowBonus, newScore);
                this.highScore.descriptionLabel.text = Localization.instance.Get("victory_score_multi_game_score");
                // The threshold is the best score. The badge callback is attached only when the
                // new game score will actually exceed it.
                this.highScore.scoreLabel.highlightThreshold = bestScore;

                //Notify over threshold new HighScore
                if (newScore > bestScore)
                {
                    this.highScore.scoreLabel.labelDidPassThreshold += NewHighScoreThreshold;
                }
            }
        }
        //SoloMode or Experiment
        else if (currentMenuGame.mode == MenuGame.EMenuGameMode.Solo)
        {
            //For solo only, init high score
            long totalScore = secondaryFlowBonus + basePoints + perfectPoints;
            // In Solo mode the total row counts from secondaryFlowBonus to the full total, while
            // the high-score row stays fixed at bestScore from start to end.
            this.gameTotalScore.Init(secondaryFlowBonus, totalScore);
            this.gameTotalScore.descriptionLabel.text = Localization.instance.Get("victory_score_total_score");

            this.highScore.Init(bestScore, bestScore);
            this.highScore.descriptionLabel.text = Localization.instance.Get("victory_score_high_score");

            //Notify high score
            if (totalScore > bestScore)
            {
                // Only when the total beats the best are the two labels linked, and NewHighScore
                // waits for the linked-label event.
                this.gameTotalScore.scoreLabel.LinkWithIncrementingLabel(this.highScore.scoreLabel);
                this.gameTotalScore.scoreLabel.labelDidIncrementLinkedLabel += NewHighScore;
            }
        }

        //Without a battle, hide the rescue bonus label
        if (!destroyHighScore)
        {
            // The label is hidden outside battles. After a battle it gets the formatted coin text
            // and alpha 0, fades in at the total step, and is forced visible by OnTap.
            NGUITools.SetActive(this.rescueBonusLabel.gameObject, false);
        }
        else
        {
            this.rescueBonusLabel.text = string.Format(Localization.instance.Get("victory_score_rescue_bonus"), Tweakables.rescueBonusCoins.ToString());
            this.rescueBonusLabel.alpha = 0.0f;
        }

        int addedCoins = ScoreManager.GetInstance().earnedCoins;
        // Coins count from 0 to earnedCoins and play last in the chain.
        this.coins.Init(0, addedCoins, string.Empty);

        // Only the base row is started here; every later row is started from OnStepFinished.
        this.baseScore.ScoreObjectDidEndAnimation += OnStepFinished;
        this.baseScore.Begin();
    }

    public void NewHighScore()
    {
        // A one-shot handler: it renames the high-score row and fades in the badge, which Start
        // left at alpha 0.
        this.gameTotalScore.scoreLabel.labelDidIncrementLinkedLabel -= NewHighScore;
        this.highScore.ChangeDescriptionText(Localization.instance.Get("victory_score_new_high_score"));

        //Show badge sprite
        TweenColor.Begin(this.newHighScoreBg.gameObject, 0.1f, new Color(1.0f, 1.0f, 1.0f, 1.0f));
    }

    public void NewHighScoreThreshold()
    {
        // The same one-shot badge reveal, used on the Multi path through the threshold event.
        this.highScore.scoreLabel.labelDidPassThreshold -= NewHighScoreThreshold;

        //Show badge sprite
        TweenColor.Begin(this.newHighScoreBg.gameObject, 0.1f, new Color(1.0f, 1.0f, 1.0f, 1.0f));
    }

    public void OnStepFinished()
    {
        switch (currentStep)
        {
            // Each case first detaches from the row that just ended, so a repeated event from that
            // row cannot advance the chain twice.
            case EScorePanelStep.baseScore:
                this.baseScore.ScoreObjectDidEndAnimation -= OnStepFinished;

                this.currentStep = EScorePanelStep.perfectBonus;
                this.perfectBonus.ScoreObjectDidEndAnimation += OnStepFinished;
                this.perfectBonus.Begin();
                break;

            case EScorePanelStep.perfectBonus:
                this.perfectBonus.ScoreObjectDidEndAnimation -= OnStepFinished;

                // This check reads as false once the rescue row has been destroyed in Begin, and
                // the chain then goes straight to the total.
                if (this.rescueScore != null)
                {
                    this.currentStep = EScorePanelStep.rescueScore;
                    this.rescueScore.ScoreObjectDidEndAnimation += OnStepFinished;
                    this.rescueScore.Begin();
                }
                else
                {
                    this.currentStep = EScorePanelStep.totalScore;
                    this.gameTotalScore.ScoreObjectDidEndAnimation += OnStepFinished;
                    this.gameTotalScore.Begin();

                    if (this.highScore != null)
                    {
                        // The high-score row is started alongside the total but is not subscribed,
                        // so only the total row's end advances the chain.
                        highScore.Begin();
                    }
                }
                break;

            case EScorePanelStep.rescueScore:
                this.rescueScore.ScoreObjectDidEndAnimation -= OnStepFinished;

                this.currentStep = EScorePanelStep.totalScore;
                this.gameTotalScore.ScoreObjectDidEndAnimation += OnStepFinished;
                this.gameTotalScore.Begin();

                if (this.highScore != null)
                {
                    highScore.Begin();
                }

                break;

            case EScorePanelStep.totalScore:
                this.gameTotalScore.ScoreObjectDidEndAnimation -= OnStepFinished;

                this.currentStep = EScorePanelStep.coins;
                // Coins is an IncrementingLabel, so its labelDidEndIncrementing event is used
                // instead of ScoreObjectDidEndAnimation.
                this.coins.labelDidEndIncrementing += OnStepFinished;
                this.coins.Begin();

                // Fades the after-battle rescue bonus label from alpha 0 to fully visible.
                TweenColor.Begin(this.rescueBonusLabel.gameObject, 0.1f, Color.white);
                break;
            case EScorePanelStep.coins:
                this.coins.labelDidEndIncrementing -= OnStepFinished;

                this.currentStep = EScorePanelStep.ended;
                // The tap hint appears only after its own delay in TapHandSprite.
                this.tapHandSprite.Begin();

                Debug.Log("Score displayed.");
                break;
        }
    }

    public void OnTap()
    {
        // A tap during the animation skips everything; a tap after the end moves on.
        if (this.currentStep == EScorePanelStep.ended)
        {
            Debug.Log("Go to next screen.");
            this.tapHandSprite.Stop();

            VictoryScreen victoryScreen = (VictoryScreen)FindObjectOfType(typeof(VictoryScreen));
            victoryScreen.OnNext();
        }
        else
        {
            // Detaching the current step's handler keeps a late end event from restarting the
            // chain once the panel is marked ended.
            switch (this.currentStep)
            {
                case EScorePanelStep.baseScore:
                    this.baseScore.ScoreObjectDidEndAnimation -= OnStepFinished;
                    break;
                case EScorePanelStep.perfectBonus:
                    this.perfectBonus.ScoreObjectDidEndAnimation -= OnStepFinished;
                    break;
                case EScorePanelStep.rescueScore:
                    this.rescueScore.ScoreObjectDidEndAnimation -= OnStepFinished;
                    break;
                case EScorePanelStep.totalScore:
                    this.gameTotalScore.ScoreObjectDidEndAnimation -= OnStepFinished;
                    break;
                case EScorePanelStep.coins:
                    this.coins.labelDidEndIncrementing -= OnStepFinished;
                    break;
            }

            // These rows may have been destroyed in Begin, so they are skipped when null.
            if (this.highScore != null)
            {
                this.highScore.SkipToEnd();
            }

            if (this.rescueScore != null)
            {
                this.rescueScore.SkipToEnd();
            }

            this.baseScore.SkipToEnd();
            this.perfectBonus.SkipToEnd();
            this.gameTotalScore.SkipToEnd();
            this.coins.SkipToEnd();

            // A running fade tween on the label would otherwise keep overriding the alpha that is
            // forced to 1 below.
            if (this.rescueBonusLabel.gameObject.GetComponent<UITweener>() != null)
            {
                this.rescueBonusLabel.gameObject.GetComponent<UITweener>().enabled = false;
            }
            this.rescueBonusLabel.alpha = 1.0f;

            this.currentStep = EScorePanelStep.ended;
            this.tapHandSprite.Begin();
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}
