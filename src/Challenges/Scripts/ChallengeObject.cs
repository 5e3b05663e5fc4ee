/*
 * Animates one challenge row in stages. Init fills the progress label and description, Begin grows
 * the row from a flattened scale, the label then counts up, and ChallengeObjectDidEndAnimation
 * fires. MarkAsWon is a separate stage that the caller starts afterwards: it fades the label out
 * and the won sprite in, then fires ChallengeObjectDidMarkAsWon. The private state records which
 * tween or label callback is pending, so SkipToEnd can detach exactly that one before forcing the
 * final look.
 */
using UnityEngine;

public class ChallengeObject : MonoBehaviour
{
	public Challenge		currentChallenge;
	public IncrementingLabel challengeProgressLabel;
	public GameObject		descriptionObject;
	public UISprite			wonSprite;
	
	private UITweener		tweener;
	private float			scaleDuration = 0.1f;
	private float			fadeWonDuration = 0.3f;
	/// <summary>
	/// Records the current stage so SkipToEnd knows which callback to unhook; SkipToEnd itself does
	/// not change it.
	/// </summary>
	private EChallengeObjectState	state;
	
	private enum EChallengeObjectState
	{
		waiting,
		scaling,
		incrementing,
		markingAsWon,
		ended,
	}
	
	public delegate void		ChallengeObjectEvent();
	public event ChallengeObjectEvent	ChallengeObjectDidEndAnimation;
	public event ChallengeObjectEvent	ChallengeObjectDidMarkAsWon;
	
	private void		OnEnable()
	{
		state = EChallengeObjectState.waiting;
		// Flattened on the Y axis so Begin can tween it open. This runs on every enable, so a row
		// that is enabled again starts collapsed.
		gameObject.transform.localScale = new Vector3(1.0f, 0.00001f, 1.0f);
	}
	
	public void		Init(Challenge challenge)
	{
		currentChallenge = challenge;
		
		challengeProgressLabel = GetComponentInChildren<IncrementingLabel>();
		// The third argument is "/" plus the maximum, e.g. a maximum of 10 gives "/10".
		challengeProgressLabel.Init(challenge.GetInitialProgress(), challenge.GetFinalProgress(), "/" + challenge.GetMaxProgress().ToString());
		challengeProgressLabel.incrementationDuration = 0.5f;

		ChallengesManager.instance.AddChallengeDescription( descriptionObject, challenge, false, 0.0f );

		// The won sprite starts fully transparent; MarkAsWon or SkipToEnd(true) makes it visible.
		wonSprite.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

		UILabel label = challengeProgressLabel.GetComponent<UILabel>();
		if (label != null)
		{
			label.transform.localScale = new Vector3(Tweakables.challengesFontSize, Tweakables.challengesFontSize, 1.0f);
		}
	}
	
	public void		Begin()
	{
		tweener = TweenScale.Begin(this.gameObject, scaleDuration, new Vector3(1.0f, 1.0f, 1.0f));
		tweener.onFinished += OnScaleFinished;
		state = EChallengeObjectState.scaling;
	}
	
	public void		OnScaleFinished(UITweener _tweener)
	{
		// Each stage unhooks its own handler before starting the next, so every completion handler
		// runs once per Begin.
		tweener.onFinished -= OnScaleFinished;
		
		challengeProgressLabel.labelDidEndIncrementing += OnIncrementFinished;
		challengeProgressLabel.Begin();
		
		state = EChallengeObjectState.incrementing;
	}
	
	public void		OnIncrementFinished()
	{
		challengeProgressLabel.labelDidEndIncrementing -= OnIncrementFinished;
		
		if (ChallengeObjectDidEndAnimation != null)
		{
			ChallengeObjectDidEndAnimation();
		}
		
		state = EChallengeObjectState.ended;
	}
	
	// If the challenge was won, pass "true" in "won";
	// If the challenge was lost, pass "false"
	public void		SkipToEnd(bool won)
	{
		// Detach whichever completion handler is pending, so no event fires after the row has been
		// forced to its end.
		if (state == EChallengeObjectState.scaling)
		{
			tweener.enabled = false;
			tweener.onFinished -= OnScaleFinished;
		}
		else if (state == EChallengeObjectState.incrementing)
		{
			challengeProgressLabel.labelDidEndIncrementing -= OnIncrementFinished;
		}
		else if (state == EChallengeObjectState.markingAsWon)
		{
			UITweener	labelTweener = challengeProgressLabel.gameObject.GetComponent<UITweener>();
			labelTweener.enabled = false;
			
			UITweener	colorTweener = wonSprite.gameObject.GetComponent<UITweener>();
			colorTweener.onFinished -= OnColorTweenFinished;
		}
		
		// When won, the label text is hidden and the won sprite shown at full opacity, the same
		// end state that MarkAsWon fades to.
		if (won)
		{
			UILabel	label = challengeProgressLabel.gameObject.GetComponent<UILabel>();
			label.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
			wonSprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		}

		gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		// Scale and label are forced to their end values whether or not the challenge was won.
		challengeProgressLabel.SkipToEnd();
	}
	
	public void		MarkAsWon()
	{
		UILabel	label = challengeProgressLabel.gameObject.GetComponent<UILabel>();
		Color	labelColor = label.color;
		
		TweenColor.Begin(challengeProgressLabel.gameObject, fadeWonDuration, new Color(labelColor.r, labelColor.g, labelColor.b, 0.0f));
		UITweener colorTweener = TweenColor.Begin(wonSprite.gameObject, fadeWonDuration, new Color(1.0f, 1.0f, 1.0f, 1.0f));
		
		state = EChallengeObjectState.markingAsWon;
		// Only the sprite fade's completion is observed; the label fade runs for the same 0.3 s.
		colorTweener.onFinished += OnColorTweenFinished;
	}
	
	public void	OnColorTweenFinished(UITweener colorTweener)
	{
		colorTweener.onFinished -= OnColorTweenFinished;
		
		if (ChallengeObjectDidMarkAsWon != null)
		{
			ChallengeObjectDidMarkAsWon();
		}
		
		state = EChallengeObjectState.ended;
	}

	void Update()
	{
	}
}
