/*
 * Plays a medal's appearance as a chain of NGUI tweens. The fx scales in, then the medal grows to
 * 1.2 and settles back to 1 while the fx fades out, and then medalDidAppear fires. Each onFinished
 * handler detaches itself and starts the next tween. state records which tween is running, so
 * SkipToEnd can disable that tween and unhook its handler before snapping to the final scales.
 */
using UnityEngine;

public class MedalObject : MonoBehaviour {

    public delegate void MedalObjectEvent();
    public event MedalObjectEvent medalDidAppear;

    private UILabel scoreLabel;
    public GameObject earnMedal;
    public GameObject fxMedal;

    private UITweener fxTweener;
    private UITweener medalTweener;
    private UITweener fxColorTweener;

    private float scaleDuration = 0.2f;
    private float fxScaleDuration = 0.1f;

    private enum MedalState
    {
        Default,
        ScalingFx,
        ScalingMedalUp,
        ScalingMedalDown
    }

    private MedalState state;

    private void Start ()
    {
	    	
	}

    /// <summary>
    /// Shows the threshold score and shrinks both sprites to near zero so they are invisible until
    /// Begin.
    /// </summary>
    public void Init(int score)
    {
        scoreLabel = GetComponentInChildren<UILabel>();
        scoreLabel.text = Helper.GetSpacedScore(score);
        earnMedal.transform.localScale = new Vector3(0.00001f, 0.00001f, 1.0f);
        fxMedal.transform.localScale = new Vector3(0.00001f, 0.00001f, 1.0f);
    }

    public void Begin()
    {
        fxTweener = TweenScale.Begin(fxMedal, fxScaleDuration, new Vector3(1.0f, 1.0f, 1.0f));
        fxTweener.onFinished += OnFxScaleEnded;
        state = MedalState.ScalingFx;
    }

    public void OnFxScaleEnded(UITweener _fxTweener)
    {
        fxTweener.onFinished -= OnFxScaleEnded;

        medalTweener = TweenScale.Begin(earnMedal, scaleDuration, new Vector3(1.2f, 1.2f, 1.0f));
        medalTweener.onFinished += OnMedalScaleEnded;
        state = MedalState.ScalingMedalUp;
    }

    public void OnMedalScaleEnded(UITweener _tweener)
    {
        // Both medal scales run on earnMedal. TweenScale.Begin reuses that object's tweener, so
        // leaving this handler attached would run it again when the second scale ends.
        medalTweener.onFinished -= OnMedalScaleEnded;
        medalTweener = TweenScale.Begin(earnMedal, scaleDuration, new Vector3(1.0f, 1.0f, 1.0f));
        medalTweener.onFinished += OnMedalSecondScaleEnded;

        // The fade has no handler. The sequence continues only from the second medal scale.
        fxColorTweener = TweenColor.Begin(fxMedal, scaleDuration, new Color(1.0f, 1.0f, 1.0f, 0.0f));
        state = MedalState.ScalingMedalDown;
    }

    public void OnMedalSecondScaleEnded(UITweener _tweener)
    {
        medalTweener.onFinished -= OnMedalSecondScaleEnded;
        state = MedalState.Default;
        // Notifies subscribers that the medal has settled at full size.
        medalDidAppear();
    }

    /// <summary>
    /// Before Begin, or after the chain completes, state is Default and no tween is stopped. In all
    /// cases the medal ends at full size with the fx hidden.
    /// </summary>
    public void SkipToEnd()
    {
        switch (state)
        {
            case MedalState.ScalingFx:
                {
                    fxTweener.enabled = false;
                    fxTweener.onFinished -= OnFxScaleEnded;
                    break;
                }
            case MedalState.ScalingMedalUp:
                {
                    medalTweener.enabled = false;
                    medalTweener.onFinished -= OnMedalScaleEnded;
                    break;
                }
            case MedalState.ScalingMedalDown:
                {
                    medalTweener.enabled = false;
                    medalTweener.onFinished -= OnMedalSecondScaleEnded;
                    // The fade has no handler to detach, so disabling it is enough.
                    fxColorTweener.enabled = false;
                    break;
                }
        }

        earnMedal.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        fxMedal.transform.localScale = new Vector3(0.00001f, 0.00001f, 1.0f);
    }
	
	private void Update () {
	
	}
}
