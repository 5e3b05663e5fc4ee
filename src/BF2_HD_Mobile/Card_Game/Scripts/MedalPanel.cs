/*
 * Hosts the medal screen. Prepare lazily creates the MedalCompletion prefab as a child, and it
 * readies that prefab with the pawn only when the total score reaches the round's bronze
 * threshold. Begin feeds it the score, the previous best from VictoryScreen and the three
 * thresholds, or fixed values while testing. Taps either skip the running sequence or, once it has
 * ended, finish it and advance VictoryScreen. Shake makes Update jitter the panel for a short
 * time.
 */
using UnityEngine;

public class MedalPanel : MonoBehaviour {

    public MedalCompletion medalCompletionScript;
    public TapHandSprite tapHandSprite;
    public MedalPawn pawn;

    private float shakeTimer = -1.0f;
    private float shakeDuration = 0.3f;

    private void Start ()
    {
	    	
	}

    /// <summary>
    /// Creation happens at most once; if medalCompletionScript is already set, this does nothing.
    /// </summary>
    public void Prepare()
    {
        Debug.Log("Prepare medalPanel.");
        if (medalCompletionScript == null) {
            Debug.Log("Create medal completion.");
            GameObject medalCompletionRessource = Resources.Load("Screens/ScreenElements/MedalCompletion") as GameObject;
            GameObject medalCompletionObject = NGUITools.AddChild(gameObject, medalCompletionRessource);
            medalCompletionObject.transform.localPosition = new Vector3(0, 0, -1f);

            medalCompletionScript = medalCompletionObject.GetComponent<MedalCompletion>();

            long score = ScoreManager.GetInstance().scoreTotal;
            RoundInfo round = PawnManager.GetInstance().currentRoundInfo;
            int bronzeThreshold = 
                      round.bronzeScore;
                
            Debug.Log("score: " + score + " and bronzeThreshold: " + bronzeThreshold);
            // Below bronze, the completion script's Prepare is never called, so the pawn is not
            // prepared either.
            if (score >= bronzeThreshold) {
                Debug.Log("Prepare medal completion.");
                medalCompletionScript.Prepare(pawn);
            }
        }
    }
	
    /// <summary>
    /// Needs medalCompletionScript set, through Prepare or the inspector, and a VictoryScreen
    /// present in the scene.
    /// </summary>
    public void Begin() {
        long score = ScoreManager.GetInstance().scoreTotal;
        RoundInfo round = PawnManager.GetInstance().currentRoundInfo;
        int bronzeScore = round.bronzeScore;
        int silverScore = round.silverScore;
        int goldScore = round.goldScore;
        VictoryScreen victoryScreen = ((VictoryScreen)FindObjectOfType(typeof(VictoryScreen)));
        long formerBestScore = victoryScreen.currentBestScore;

        if (victoryScreen.isTesting)
        {
            Debug.Log("Init test medal completion.");
            // The argument order matches the real call: score, former best, then the bronze,
            // silver and gold thresholds.
            medalCompletionScript.Init(9000L, 1000, 10000, 20000, 50000);
        }
        else
        {
            Debug.Log("Init real medal completion.");
            medalCompletionScript.Init(score, formerBestScore, bronzeScore, silverScore, goldScore);
        }
    }

    public void MedalsDidEnd()
    {
        tapHandSprite.Begin();
    }

    public void OnTap()
    {
        // A tap during the sequence skips it and shows the tap hint again; a tap after it has
        // ended moves on to the next screen.
        if (medalCompletionScript.state == MedalCompletion.EMedalCompletionState.ended)
        {
            tapHandSprite.Stop();
            medalCompletionScript.Finish();
            VictoryScreen victoryScreen = (VictoryScreen)FindObjectOfType(typeof(VictoryScreen));
            victoryScreen.OnNext();
        }
        else
        {
            medalCompletionScript.SkipToEnd();
            tapHandSprite.Begin();
        }
    }

    public void Shake()
    {
        // Calling this mid-shake restarts the full 0.3 s countdown.
        shakeTimer = shakeDuration;
    }
	
	private void Update ()
    {
        // The initial value of -1 means idle; any non-negative timer means a shake is running.
        if (shakeTimer >= 0.0f)
        {
            shakeTimer -= Time.deltaTime;
            // Each frame picks a fresh offset of up to 40 units on both axes instead of moving
            // smoothly.
            float x = Random.Range(-40.0f, 40.0f);
            float y = Random.Range(-40.0f, 40.0f);
            transform.localPosition = new Vector3(x, y, 0.0f);

            //Set the origin position when over
            if (shakeTimer < 0.0f)
            {
                transform.localPosition = Vector3.zero;
            }
        }
	}
}
