/*
 * Shows a temporary reward banner that slides up into view, holds, then slides back down and
 * destroys itself. Init sets the content and starts the sequence. Each tween's finish handler
 * starts the next phase, in the order DidAppear, DidStay, DidDisappear. The last one tells the
 * reward feedback manager the banner is done. The reward type chosen in Init decides the content,
 * whether the crown sprite is kept, and which sound plays once the banner is fully shown.
 */
using UnityEngine;


public class HiddenRewardPanel : MonoBehaviour
{
    public UILabel rewardLabel;
    public GameObject panelObject;
    public GameObject challengeContainer;
    public GameObject crownSprite;

    private RewardFeedbackManager.ERewardType rewardType;
    private float slideDuration = 0.5f;

    /// <summary>
    /// For a Challenge reward, text is a challenge id, not display text. int.Parse throws on
    /// non-numeric input, so a value such as "12" is required.
    /// </summary>
    public void Init(string text, RewardFeedbackManager.ERewardType _rewardType)
    {
        if (_rewardType != RewardFeedbackManager.ERewardType.Challenge)
        {
            rewardLabel.text = text;
        }
        else
        {
            NGUITools.Destroy(rewardLabel.gameObject);
            ChallengesManager.instance.AddChallengeDescription(challengeContainer, ChallengesManager.instance.GetChallenge(int.Parse(text)), true, 1480.0f);
        }

        // Only LostCrown keeps the crown sprite; every other type removes it.
        if (_rewardType != RewardFeedbackManager.ERewardType.LostCrown)
        {
            NGUITools.Destroy(crownSprite);
        }

        // The panel starts 200 units below its resting point and the tween slides it to the origin
        // over slideDuration (0.5 seconds).
        panelObject.transform.localPosition = new Vector3(0.0f, -200.0f, 0.0f);

        UITweener t = TweenPosition.Begin(panelObject, slideDuration, Vector3.zero);
        t.onFinished += new UITweener.OnFinished(DidAppear);

        rewardType = _rewardType;
    }

    /// <summary>
    /// Skips the slide-in and goes straight to the hold phase, so no appearance sound plays. It
    /// branches on the stored rewardType, not on a parameter.
    /// </summary>
    public void InitToMiddle(string text)
    {
        if (rewardType != RewardFeedbackManager.ERewardType.Challenge)
        {
            rewardLabel.text = text;
        }
        else
        {
            NGUITools.Destroy(rewardLabel.gameObject);
            ChallengesManager.instance.AddChallengeDescription(challengeContainer, ChallengesManager.instance.GetChallenge(int.Parse(text)), true, 1480.0f);
        }

        UITweener t = TweenPosition.Begin(panelObject, Tweakables.rewardPanelStillDuration, Vector3.zero);
        t.onFinished += new UITweener.OnFinished(DidStay);
    }

    private void DidAppear(UITweener tweener)
    {
        // The handler is removed before the next tween is started on the same panel, so this step
        // does not run again when that tween finishes.
        tweener.onFinished -= new UITweener.OnFinished(DidAppear);

        // A position tween to the position the panel already holds works as a timer for the hold
        // phase.
        tweener = TweenPosition.Begin(panelObject, Tweakables.rewardPanelStillDuration, Vector3.zero);
        tweener.onFinished += new UITweener.OnFinished(DidStay);


        if (rewardType == RewardFeedbackManager.ERewardType.Challenge)
        {
            SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.ChallengeChecked);
            
        }
        else if (rewardType == RewardFeedbackManager.ERewardType.HiddenReward)
        {
            SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.WinPaddos);
        }
        else if (rewardType == RewardFeedbackManager.ERewardType.UnlockedAttack)
        {
            SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.ChallengeChecked);
        }
        else if (rewardType == RewardFeedbackManager.ERewardType.LostCrown)
        {
            SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.LostCrown);
        }
    }

    private void DidStay(UITweener tweener)
    {
        tweener.onFinished -= new UITweener.OnFinished(DidStay);

        // Slides back to the starting offset 200 units below; DidDisappear then ends the feedback
        // and destroys this object.
        tweener = TweenPosition.Begin(panelObject, slideDuration, new Vector3(0.0f, -200.0f, 0.0f));
        tweener.onFinished += new UITweener.OnFinished(DidDisappear);
    }

    private void DidDisappear(UITweener tweener)
    {
        tweener.onFinished -= new UITweener.OnFinished(DidDisappear);

        RewardFeedbackManager.instance.OnRewardFeedbackEnded();

        NGUITools.Destroy(gameObject);
    }
}
