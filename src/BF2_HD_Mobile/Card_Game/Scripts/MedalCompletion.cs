/*
 * Animates an end-of-round score tally along a bar split into three equal segments ending at the
 * bronze, silver and gold thresholds, plus a partial fourth segment for scores past gold. Init
 * stores the scores, sets up the medals and doors, and starts a state machine in BeginNextState.
 * Each "going" state runs a timed count that Update draws. Reaching a threshold earns a medal, and
 * the machine then waits for OnMedalAppeared to continue. SkipToEnd jumps straight to the final
 * layout, and End hands control to the MedalPanel.
 */
using UnityEngine;

public class MedalCompletion : MonoBehaviour {

    public MedalCompletionMedalObject bronzeMedal;
    public MedalCompletionMedalObject silverMedal;
    public MedalCompletionMedalObject goldMedal;
    public UIPanel scoreBarPanel;
    public GameObject scoreObject;
    public UILabel scoreLabel;
    public GameObject paddosSprite;

    private MedalCompletionDoors doors;
    private MedalPawn pawn;

    /// <summary>
    /// Seconds left in the current counting step. A negative value means no step is running, and
    /// Update checks this before animating anything.
    /// </summary>
    private float stepTimer = -1.0f;
    /// <summary>
    /// Length of the current step, copied from stepTimer at the end of BeginNextState so Update can
    /// compute progress as elapsed time over duration.
    /// </summary>
    private float stepDuration;

    public enum EMedalCompletionState
    {
        start,
        goingToBronze,
        bronze,
        goingToSilver,
        silver,
        goingToGold,
        gold,
        beyondGold,
        ended
    }
    public EMedalCompletionState state;
    /// <summary>
    /// Minimum change in the displayed score between two ScoreIncrement sounds. With 10, counting 0
    /// to 35 sounds at 0, 10, 20 and 30.
    /// </summary>
    public int delayBetweenTwoSounds = 10;

    private long finalScore;
    private long formerBestScore;

    private int bronzeScore;
    private int silverScore;
    private int goldScore;

    private int startValue;
    private long endValue;
    private int nextThreshold;
    /// <summary>
    /// Starts far below any score so that the first counted frame always plays a sound.
    /// </summary>
    private long lastValue = -100000;

    /// <summary>
    /// Width of one medal segment in panel units. Bronze, silver and gold end at 1, 2 and 3 times
    /// this width.
    /// </summary>
    private float stepWidth = 357.0f;
    private float normalStepDuration = 0.8f;
    /// <summary>
    /// Longer first step, used when the doors start closed and must open during the bronze count.
    /// </summary>
    private float openDoorStepDuration = 1.5f;

    /// <summary>
    /// Set by SkipToEnd so that BeginNextState ignores the call made from the forced Update frame.
    /// </summary>
    private bool didSkipToEnd;

    /// <summary>
    /// Velocity of paddosSprite while it falls. Only y changes under gravity, and Update scales
    /// movement by 600.
    /// </summary>
    private Vector2 paddosCelerity;
    private bool paddosMoving;

    /// <summary>
    /// Keeps the pawn, and prepares it with the effectively played character only when a current
    /// menu game supplies one.
    /// </summary>
    public void Prepare(MedalPawn _pawn)
    {
        Debug.Log("Prepare MedalCompletion");
        MenuGame game = MenuManager.getInstance().currentMenuGame;
        pawn = _pawn;
        if (game != null && !string.IsNullOrEmpty(game.GetEffectivelyPlayedCurrentCharacter()))
        {
            Debug.Log("Prepare pawn for MedalCompletion.");
            pawn.Prepare(game.GetEffectivelyPlayedCurrentCharacter());
        }
    }

    /// <summary>
    /// Medals and doors start in their achieved look when formerBestScore already reached that
    /// threshold. The bar is emptied, the marker is put at the origin, and the first step starts at
    /// once.
    /// </summary>
    public void Init(long _score, long _formerBestScore, int _bronzeScore, int _silverScore, int _goldScore)
    {
        // Makes the deltaTime-driven counting run at normal speed.
        Time.timeScale = 1.0f;
        finalScore = _score;
        formerBestScore = _formerBestScore;
        bronzeScore = _bronzeScore;
        silverScore = _silverScore;
        goldScore = _goldScore;

        doors = GetComponentInChildren<MedalCompletionDoors>();
        doors.Init(formerBestScore >= bronzeScore);

        state = EMedalCompletionState.start;
        bronzeMedal.Init(formerBestScore >= bronzeScore, this);
        silverMedal.Init(formerBestScore >= silverScore, this);
        goldMedal.Init(formerBestScore >= goldScore, this);


        // Collapses the clip width so the bar starts empty, keeping the clip height w.
        scoreBarPanel.clipRange = new Vector4(0.0f, 0.0f, 0.01f, scoreBarPanel.clipRange.w);
        scoreObject.transform.localPosition = Vector3.zero;
        scoreLabel.text = "0";

        // Gold for this round was already won, so the paddos sprite stays invisible.
        if(MenuManager.getInstance().currentMenuGame != null && HiddenRewardsManager.instance.HasPlayerWonGoldMedal(MenuManager.getInstance().currentMenuGame.round))
        {
            paddosSprite.GetComponent<UISprite>().alpha = 0.0f;
        }

        BeginNextState();
    }

    /// <summary>
    /// States alternate between two kinds. When a "going" count ends, the code earns the medal and
    /// waits for OnMedalAppeared, or it ends the sequence. In a medal state, the next count starts
    /// only if the score is strictly above that threshold. Example with bronze 1000, silver 2000
    /// and final 1500: the bar counts 0 to 1000, earns bronze, counts 1000 to 1500, and then ends
    /// because 1500 is below 2000.
    /// </summary>
    private void BeginNextState()
    {
        if (didSkipToEnd)
        {
            return;
        }

        switch (state)
        {
            case EMedalCompletionState.start : 
            {
                state = EMedalCompletionState.goingToBronze;
                if (formerBestScore < bronzeScore)
                {
                    stepTimer = openDoorStepDuration;
                }
                else
                {
                    stepTimer = normalStepDuration;
                }
                startValue = 0;
                // The count stops at the threshold or the final score, whichever is lower. A final
                // score of 1500 with bronze at 1000 counts to 1000 here.
                endValue = (bronzeScore < finalScore ? bronzeScore : finalScore);
                nextThreshold = bronzeScore;
                break;
            }
            case EMedalCompletionState.goingToBronze : 
            {
                // Stops Update's counting until the medal appears or End runs.
                stepTimer = -1.0f;
                if (finalScore >= bronzeScore)
                {
                    state = EMedalCompletionState.bronze;
                    bronzeMedal.EarnMedal();
                    SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.MedalAppearBronze);
                    pawn.Begin();
                }
                else
                {
                    SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.Defeat);
                    End();
                }
                break;
            }
            case EMedalCompletionState.bronze :
            {
                if (finalScore > bronzeScore)
                {
                    state = EMedalCompletionState.goingToSilver;
                    stepTimer = normalStepDuration;
                    startValue = bronzeScore;
                    endValue = (silverScore < finalScore ? silverScore : finalScore);
                    nextThreshold = silverScore;
                }
                else
                {
                    End();
                }
                break;
            }
            case EMedalCompletionState.goingToSilver :
            {
                stepTimer = -1.0f;
                if (finalScore >= silverScore)
                {
                    state = EMedalCompletionState.silver;
                    silverMedal.EarnMedal();
                    SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.MedalAppearSilver);
                }
                else
                {
                    End();
                }
                break;
            }
            case EMedalCompletionState.silver :
            {
                if (finalScore > silverScore)
                {
                    state = EMedalCompletionState.goingToGold;
                    stepTimer = normalStepDuration;
                    startValue = silverScore;
                    endValue = (goldScore < finalScore ? goldScore : finalScore);
                    nextThreshold = goldScore;
                }
                else
                {
                    End();
                }
                break;
            }
            case EMedalCompletionState.goingToGold :
            {
                stepTimer = -1.0f;
                if (finalScore >= goldScore)
                {
                    state = EMedalCompletionState.gold;
                    goldMedal.EarnMedal();
                    SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.MedalAppearGold);

                    MenuGame game = MenuManager.getInstance().currentMenuGame;
                    // The paddos sprite falls only the first time gold is won for this round.
                    // Recording the win here makes Init hide the sprite on later plays.
                    if (! HiddenRewardsManager.instance.HasPlayerWonGoldMedal(game.round))
                    {
                        paddosMoving = true;
                        paddosCelerity = new Vector2(0.5f, 3.0f);
                        HiddenRewardsManager.instance.EarnedGoldMedal(game.round);
                    }
                }
                else
                {
                    End();
                }
                break;
            }
            case EMedalCompletionState.gold : 
            {
                if (finalScore > goldScore)
                {
                    state = EMedalCompletionState.beyondGold;
                    stepTimer = normalStepDuration;
                    startValue = goldScore;
                    // No nextThreshold is set here because Update uses its own formula in the
                    // beyondGold state.
                    endValue = finalScore;
                }
                else
                {
                    End();
                }
                break;
            }
            case EMedalCompletionState.beyondGold :
            {
                End();
                break;
            }
        }
        // When stepTimer is -1, Update skips counting, so this copy only matters for a new step.
        stepDuration = stepTimer;
    }

    private void Start () {
	    
	}
	
	private void Update ()
    {
        if (stepTimer >= 0.0f)
        {
            stepTimer -= Time.deltaTime;
            float frameWeight = (stepDuration - stepTimer) / stepDuration;
            frameWeight = Mathf.Min(1, frameWeight);

            //inertia
            frameWeight = 1 - (1 - frameWeight) * (1 - frameWeight);
            // frameWeight was eased as 1-(1-w)^2, so at half the step time the value is already
            // 75% of the way. Counting 0 to 1000 shows 750 at that point.
            float val = startValue + (endValue - startValue) * frameWeight;
            scoreLabel.text = Helper.GetSpacedScore((long)(val));

            float x = 0.0f;
            if (state != EMedalCompletionState.beyondGold)
            {
                // endValue can stop short of nextThreshold, so the marker can stop inside a
                // segment. Going to silver from 1000 to 1500 with silver at 2000 gives 0.5, so x =
                // 178.5 + 357.
                float completionPercent = (val - startValue) / (float)(nextThreshold - startValue);
                x = stepWidth * completionPercent;
                // The doors follow the bar only when they started closed. From 90% eased progress
                // on, they keep opening if bronze is reached. Otherwise they start the hesitating
                // Close once, and the closing check stops Close from being restarted every frame.
                if (state == EMedalCompletionState.goingToBronze && formerBestScore < bronzeScore && !didSkipToEnd)
                {
                    if (frameWeight < 0.9f)
                    {
                        doors.UpdateWithCompletionPercent(completionPercent);
                    }
                    else
                    {
                        if (finalScore >= bronzeScore)
                        {
                            doors.UpdateWithCompletionPercent(completionPercent);
                        }
                        else if (! doors.closing)
                        {
                            doors.Close();
                        }
                    }
                }
                else if (state == EMedalCompletionState.goingToSilver)
                {
                    x += stepWidth;
                }
                else if (state == EMedalCompletionState.goingToGold)
                {
                    x += 2 * stepWidth;
                }
            }
            else
            {
                // This equals 1 - goldScore/endValue. It gives 0 at gold and 0.5 at twice gold,
                // and it approaches but never reaches 1. With gold 3000 and final 6000, the marker
                // ends at 3.5 segments, 1249.5.
                float beyondGoldCompletionPercent = 1 - (1 / (endValue / (goldScore * 2.0f))) / 2.0f;
                x = 3 * stepWidth + frameWeight * beyondGoldCompletionPercent * stepWidth;
            }

            scoreObject.transform.localPosition = new Vector3(x, 0.0f, 0.0f);
            // NGUI clip ranges are a center and a size, so a width of 2x centered on the origin
            // reveals the bar up to the marker at x.
            scoreBarPanel.clipRange = new Vector4(0.0f, 0.0f, 2.0f * x, scoreBarPanel.clipRange.w);

            if (Mathf.Abs((long)val - lastValue) >= delayBetweenTwoSounds) {
                lastValue = (long)val;
                SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.ScoreIncrement);
            }
            
            // At the end of the step, doors that started closed are set fully open and green when
            // bronze was reached, before the next state begins.
            if (frameWeight >= 1)
            {
                if (state == EMedalCompletionState.goingToBronze && formerBestScore < bronzeScore && finalScore >= bronzeScore)
                {
                    doors.Finish();
                }
                BeginNextState();
            } 
        }

        // Projectile motion: each frame moves by v*dt + g*dt²/2 with gravity -9.81, scaled by 600,
        // and x speed stays 0.5. Movement stops once the sprite is below -2000.
        if (paddosMoving)
        {
            float gravity = -9.81f;
            float timeStep = Time.deltaTime;
            paddosSprite.transform.localPosition = new Vector3(paddosSprite.transform.localPosition.x + 600 * (paddosCelerity.x * timeStep), paddosSprite.transform.localPosition.y + 600 * (paddosCelerity.y * timeStep + gravity * timeStep * timeStep / 2.0f), 0.0f);
            paddosCelerity = new Vector2(paddosCelerity.x, paddosCelerity.y + gravity * timeStep);
            if(paddosSprite.transform.localPosition.y < -2000)
            {
                paddosMoving = false;
            }
        }
    }

    /// <summary>
    /// Resumes the sequence from a medal state into the next count or into End.
    /// </summary>
    public void OnMedalAppeared()
    {
        BeginNextState();
    }

    /// <summary>
    /// Finds the MedalPanel in the scene by type and tells it the tally is over.
    /// </summary>
    private void End()
    {
        state = EMedalCompletionState.ended;
        MedalPanel medalPanel = (MedalPanel)FindObjectOfType(typeof(MedalPanel));
        medalPanel.MedalsDidEnd();
    }


    /// <summary>
    /// Walks the thresholds to choose the last segment reached, with its state, start and
    /// nextThreshold, and completes each earned medal. It then runs one Update with stepDuration 1
    /// so the value, label and marker land on the final score. Example with bronze 1000, silver
    /// 2000 and final 1500: the state becomes goingToSilver from 1000 to 2000, and the marker ends
    /// at 535.5.
    /// </summary>
    public void SkipToEnd()
    {
        didSkipToEnd = true;
        // Zero, not -1, so the single Update call below passes its >= 0 check. That call subtracts
        // deltaTime, which leaves the timer negative and stops later frames.
        stepTimer = 0.0f;
        state = EMedalCompletionState.goingToBronze;
        startValue = 0;
        endValue = finalScore;
        nextThreshold = bronzeScore;
        if (finalScore >= bronzeScore)
        {
            bronzeMedal.SkipToEnd();
            // A score exactly at bronze stays in goingToBronze, which puts the marker at the full
            // end of the first segment.
            if(finalScore > bronzeScore)
            {
                state = EMedalCompletionState.goingToSilver;
                startValue = bronzeScore;
                nextThreshold = silverScore;
            }
            if (finalScore >= silverScore)
            {
                silverMedal.SkipToEnd();
                if (finalScore > silverScore)
                {
                    state = EMedalCompletionState.goingToGold;
                    startValue = silverScore;
                    nextThreshold = goldScore;
                }
                if (finalScore >= goldScore)
                {
                    MenuGame game = MenuManager.getInstance().currentMenuGame;

                    // Checking paddosMoving leaves an already falling sprite on its current path.
                    if (!paddosMoving && !HiddenRewardsManager.instance.HasPlayerWonGoldMedal(game.round))
                    {
                        paddosMoving = true;
                        paddosCelerity = new Vector2(0.5f, 3.0f);
                    }

                    // The gold medal for the round is recorded here only in Solo mode.
                    if (game.mode == MenuGame.EMenuGameMode.Solo)
                    {
                        HiddenRewardsManager.instance.EarnedGoldMedal(game.round);
                    }

                    goldMedal.SkipToEnd();
                    if(finalScore > goldScore)
                    {
                        state = EMedalCompletionState.beyondGold;
                        startValue = goldScore;
                    }
                }
            }
        }
        else
        {
            SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.Defeat);
        }

        // With stepTimer at 0, Update computes frameWeight as (1 + deltaTime) / 1, which is capped
        // to 1, so the final values are drawn.
        stepDuration = 1.0f;
        Update();

        // Doors open when bronze is reached. They are forced closed only if they started closed.
        // Otherwise they keep the open look set by Init.
        if (finalScore >= bronzeScore)
        {
            doors.SkipToEnd(true);
        }
        else if(formerBestScore < bronzeScore)
        {
            doors.SkipToEnd(false);
        }

        if (pawn != null)
        {
            pawn.SkipToEnd();
        }
        // The sequence is marked ended without calling End, so MedalPanel.MedalsDidEnd is not
        // triggered from here.
        state = EMedalCompletionState.ended;
    }

    /// <summary>
    /// Finishes the pawn and destroys its GameObject.
    /// </summary>
    public void Finish()
    {
        if (pawn != null)
        {
            pawn.Finish();
            NGUITools.Destroy(pawn.gameObject);
        }
    }
}
