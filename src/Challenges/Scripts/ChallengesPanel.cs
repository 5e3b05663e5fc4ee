/*
 * Plays the post-round challenge sequence on up to three challenge rows, one row at a time, then
 * hands over to the VictoryScreen. Each row moves through EChallengePanelStep on ChallengeObject
 * events: its progress animates, and a won row fades to its won sprite. It then spawns flying
 * rewards, may show a trophy and reveal attacks, waits for a tap, and slides out for a row holding
 * the next challenge. OnTap drives the same sequence by skipping whatever animation is running, so
 * each step is reached either from a completion callback or from a tap. currentChallenge indexes
 * both the challenge array and the row fields, and trophies are taken in order from the
 * ChallengesManager list that Start sorted.
 */
using UnityEngine;

public class ChallengesPanel : MonoBehaviour
{
	public ChallengeObject			firstChallenge;
	public ChallengeObject			secondChallenge;
	public ChallengeObject			thirdChallenge;
	public ChallengeObject			firstNewChallenge;
	public ChallengeObject			secondNewChallenge;
	public ChallengeObject			thirdNewChallenge;
	
	/// <summary>
	/// Index of the row being processed, 0 to 2. The same value picks firstChallenge,
	/// secondChallenge or thirdChallenge and their New counterparts.
	/// </summary>
	private int			currentChallenge;
	/// <summary>
	/// Counts entries already taken from nextChallenges; it advances independently of which row was
	/// won.
	/// </summary>
	private int			currentNextChallenge;
	private int			wonChallenges;
	
	private Challenge[] currentChallenges;
	
	public GameObject		fxTrophy;
	/// <summary>
	/// Holds one sprite per trophy unlocked this round, in the sorted order of the unlocked list.
	/// That list shrinks as trophies are shown, so the current sprite sits at Length - Count - 1.
	/// </summary>
	private GameObject[]	earnedTrophy;
	private Trophie			unlockedTrophie;
	public UISprite			trophyDarkBg;

	private EChallengePanelStep		state;
	private float					challengesSwapDuration = 0.3f;
	private float					scaleDuration = 0.3f;
	
	private float					fxScaleDuration = 0.15f;
	
	private enum EChallengePanelStep
	{
		showingChallenge,
		wonChallenge,
		markedAsWon,
		replacingChallenge,
		ended
	}
	
	private enum ETrophyState
	{
		Default,
		ScalingFx,
		ScalingTrophyUp,
		ScalingTrophyDown
	}
	
	private ETrophyState		trophyState;
	/// <summary>
	/// Set by BeginTrophy; tells OnTap that the trophy animations must be skipped first.
	/// </summary>
	private bool				trophyOnScreen = false;
	
	public TapHandSprite	tapHandSprite;
	
	private void		Start()
	{
		// The effect starts at near-zero scale and the dark background stays transparent until a
		// trophy is shown.
		fxTrophy.transform.localScale = new Vector3(0.00001f, 0.00001f, 1);
		trophyDarkBg.alpha = 0.0f;
		
		// Move the earned trophies up, initialize them with their correct sprites.
		int	trophyCount = ChallengesManager.instance.currentRoundUnlockedtrophiesList.Count;
		earnedTrophy = new GameObject[trophyCount];

		// Sort the trophies to unlock
		if ( trophyCount > 0 )
		{
			// Sorting here fixes the order seen by both earnedTrophy and the later threshold
			// check, which only ever looks at the first entry.
			ChallengesManager.instance.currentRoundUnlockedtrophiesList.Sort( Trophie.compare );
		}

		Debug.Log("ChallengesPanel start; " + trophyCount + " trophies unlocked.");
		for (int i = 0 ; i < trophyCount ; i++)
		{
			Trophie	currentTrophy = ChallengesManager.instance.currentRoundUnlockedtrophiesList[ i ];
			
			string		atlasName = "iconTrophy" + currentTrophy.picture + "_" + currentTrophy.category;
			
			GameObject	gao = (GameObject)Resources.Load("TrophieSprite");
			// Each trophy sprite is added as a sibling of fxTrophy and stays at near-zero scale
			// until its turn.
			GameObject	instance = NGUITools.AddChild(fxTrophy.transform.parent.gameObject, gao);
			
			TrophieSprite	ts = instance.GetComponent<TrophieSprite>();
			ts.Init(atlasName, currentTrophy.atlasName);
			ts.transform.localScale = new Vector3(0.00001f, 0.00001f, 1);
			
			earnedTrophy[i] = ts.gameObject;
		}
	}
	
	public void		Begin()
	{			
		trophyState = ETrophyState.Default;
		
		bool	success = ChallengesManager.instance.HasCurrentUnlockedChallenge();
		// With nothing won, the panel goes straight to ended, and OnTap immediately moves on to
		// the next screen.
		if (!success)
		{
			state = EChallengePanelStep.ended;
			OnTap();
			return;
		}
		
		state = EChallengePanelStep.showingChallenge;
		
		currentChallenges = ChallengesManager.instance.currentChallenges;
		
		int	count = currentChallenges.Length;

		// Rows beyond the number of current challenges are destroyed, e.g. two challenges destroy
		// only thirdChallenge.
		if (count >= 1)
			firstChallenge.Init(currentChallenges[0]);
		else
			NGUITools.Destroy(firstChallenge.gameObject);

		if (count >= 2)
			secondChallenge.Init(currentChallenges[1]);
		else
			NGUITools.Destroy(secondChallenge.gameObject);

		if (count >= 3)
			thirdChallenge.Init(currentChallenges[2]);
		else
			NGUITools.Destroy(thirdChallenge.gameObject);
			
		// Replacement rows wait off-screen at x = 3000, keeping their own Y, until
		// OnContinueAfterMarkedAsWon slides one in.
		firstNewChallenge.gameObject.transform.localPosition = new Vector3(3000, firstNewChallenge.gameObject.transform.localPosition.y, 0);
		secondNewChallenge.gameObject.transform.localPosition = new Vector3(3000, secondNewChallenge.gameObject.transform.localPosition.y, 0);
		thirdNewChallenge.gameObject.transform.localPosition = new Vector3(3000, thirdNewChallenge.gameObject.transform.localPosition.y, 0);
		
		LaunchChallenge();
	}
	
	public void	LaunchChallenge()
	{
		int count = currentChallenges.Length;

		// Once currentChallenge passes the last challenge, the panel ends and waits for a tap,
		// signalled by the tap hand.
		if (currentChallenge < count)
		{
			ChallengeObject	currentCell = null;
			
			if (currentChallenge == 0)
				currentCell = firstChallenge;
			else if (currentChallenge == 1)
				currentCell = secondChallenge;
			else if (currentChallenge == 2)
				currentCell = thirdChallenge;
				
			currentCell.Begin();
			currentCell.ChallengeObjectDidEndAnimation += OnChallengedFinishedAnimating;
			
			state = EChallengePanelStep.showingChallenge;
		}
		else
		{
			state = EChallengePanelStep.ended;
			tapHandSprite.Begin();
			Debug.Log("ChallengesPanel Ended.");
		}
	}
	
	public void	OnChallengedFinishedAnimating()
	{
		ChallengeObject	currentCell = null;
		
		if (currentChallenge == 0)
			currentCell = firstChallenge;
		else if (currentChallenge == 1)
			currentCell = secondChallenge;
		else if (currentChallenge == 2)
			currentCell = thirdChallenge;
			
		// A challenge counts as won when its status is Unlocked. A lost one moves straight to the
		// next row with no tap.
		bool	won = (currentChallenges[currentChallenge].statusLocked == PlayerParameters.EStatusLocked.Unlocked);
			
		currentCell.ChallengeObjectDidEndAnimation -= OnChallengedFinishedAnimating;
		
		if (won)
		{
			SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.MedalAppearBronze);
			currentCell.MarkAsWon();
			currentCell.ChallengeObjectDidMarkAsWon += OnChallengedMarkedAsWon;
			state = EChallengePanelStep.wonChallenge;
		}
		else
		{
			currentChallenge++;
			LaunchChallenge();
		}
	}
	
	public void	OnChallengedMarkedAsWon()
	{
		ChallengeObject		currentCell = null;
		
		if (currentChallenge == 0)
			currentCell = firstChallenge;
		else if (currentChallenge == 1)
			currentCell = secondChallenge;
		else if (currentChallenge == 2)
			currentCell = thirdChallenge;
			
		currentCell.ChallengeObjectDidMarkAsWon -= OnChallengedMarkedAsWon;
		
		// Sums local positions from the won sprite up to, but not including, the first ancestor
		// with a UIPanel, giving the sprite's offset within its panel; the flying rewards start
		// from there.
		Vector3 local = currentCell.wonSprite.transform.localPosition;
		for (Transform currentParent = currentCell.wonSprite.transform.parent ;
					   currentParent.GetComponent<UIPanel>() == null ;
					   currentParent = currentParent.parent)
		{
			local += currentParent.localPosition;
		}
		
		GameObject	goPaddos = Resources.Load("FlyingPaddosIngame") as GameObject;
		
		// One flying object is spawned per unit of fistReward, each with a random upward velocity:
		// x from 0.5 to 1.5 and y from 2 to 3.5.
		for (int x = 0 ; x < currentChallenges[currentChallenge].fistReward ; x++)
		{
			GameObject	paddosInstance = NGUITools.AddChild(this.gameObject, goPaddos);
			paddosInstance.transform.localPosition = local;
			paddosInstance.GetComponent<FlyingPaddos>().paddosCelerity = new Vector2(Random.Range(0.5f, 1.5f), Random.Range(2.0f, 3.5f));
		}
		
		if (currentChallenges[currentChallenge].goldReward > 0)
		{
			GameObject	goCoins = Resources.Load("FlyingCoinIngame") as GameObject;
			
			// The number of coin sprites comes from the helper rather than from the gold amount
			// itself.
			for (int x = 0 ; x < Helper.GetCoinsSpritesAmountForCoinsAmount(currentChallenges[currentChallenge].goldReward) ; x++)
			{
				GameObject	coinsInstance = NGUITools.AddChild(this.gameObject, goCoins);
				coinsInstance.transform.localPosition = local;
				coinsInstance.GetComponent<FlyingPaddos>().paddosCelerity = new Vector2(Random.Range(0.5f, 1.5f), Random.Range(2.0f, 3.5f));
			}
		}

		wonChallenges++;
		
		Debug.Log("Challenge was won; trophy?");
		// Only the first remaining trophy is checked. It appears when its threshold equals this
		// challenge's itemNumber, and removing it from the list makes the next trophy the first.
		if (ChallengesManager.instance.currentRoundUnlockedtrophiesList.Count > 0 &&
			currentCell.currentChallenge.itemNumber == ChallengesManager.instance.currentRoundUnlockedtrophiesList[0].threshold)
		{
			Debug.Log("Yes, trophy!");
			
			unlockedTrophie = ChallengesManager.instance.currentRoundUnlockedtrophiesList[0];
			ChallengesManager.instance.currentRoundUnlockedtrophiesList.Remove(unlockedTrophie);
			
			BeginTrophy();
		}

		// Check for attacks revealed by this challenge
		for (int i = 0 ; i < ChallengesManager.instance.currentRoundUnlockedAttacksList.Count ; )
		{
			PlayerAttack	currentAttack = ChallengesManager.instance.currentRoundUnlockedAttacksList[i];
			if (currentAttack.revealConditionChallenge == currentCell.currentChallenge.itemNumber)
			{
				HiddenRewardsManager.instance.UnlockedAttack(currentAttack.attackName, ChallengesManager.instance.currentRoundUnlockedAttacksListChars[i]);
				ChallengesManager.instance.currentRoundUnlockedAttacksList.RemoveAt(i);
				ChallengesManager.instance.currentRoundUnlockedAttacksListChars.RemoveAt( i );
			}
			else
				i++;
		}

		// The panel now waits in markedAsWon for a tap, which leads to OnContinueAfterMarkedAsWon.
		tapHandSprite.Begin();

		state = EChallengePanelStep.markedAsWon;
	}
	
	public void OnContinueAfterMarkedAsWon()
	{
		ChallengeObject		currentOutChallenge = null;
		ChallengeObject		currentInChallenge = null;
		Challenge			challengeData = null;

		// While replacement challenges remain, the won row slides out to x = -3000 and its New row
		// slides to x = 0 at the same Y over 0.3 s. Otherwise the panel simply moves on to the
		// next row.
		if (ChallengesManager.instance.nextChallenges.Length > currentNextChallenge)
		{
			if (currentChallenge == 0)
			{
				currentOutChallenge = firstChallenge;
				currentInChallenge = firstNewChallenge;
			}
			else if (currentChallenge == 1)
			{
				currentOutChallenge = secondChallenge;
				currentInChallenge = secondNewChallenge;
			}
			else if (currentChallenge == 2)
			{
				currentOutChallenge = thirdChallenge;
				currentInChallenge = thirdNewChallenge;
			}
			
			challengeData = ChallengesManager.instance.nextChallenges[currentNextChallenge];
			currentNextChallenge++;
			
			float	y = currentOutChallenge.transform.localPosition.y;
			
			TweenPosition.Begin(currentOutChallenge.gameObject, challengesSwapDuration, new Vector3(-3000, y, 0));
			currentInChallenge.Init(challengeData);
			// The incoming row is shown at its final progress with no animation.
			currentInChallenge.SkipToEnd(false);
			
			UITweener	swapOut = TweenPosition.Begin(currentInChallenge.gameObject, challengesSwapDuration, new Vector3(0, y, 0));
			// Only the incoming slide's completion advances to the next row.
			swapOut.onFinished += OnChallengesSwapEnded;
			
			state = EChallengePanelStep.replacingChallenge;

			SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.ChallengePanelAppear);
		}
		else
		{
			currentChallenge++;
			LaunchChallenge();
		}
	}
	
	public void OnChallengesSwapEnded(UITweener _tweener)
	{
		_tweener.onFinished -= OnChallengesSwapEnded;
		currentChallenge++;
		LaunchChallenge();
	}

	public void	OnTap()
	{
		tapHandSprite.Stop();

		// First check if we can go on to the next round.
		if (state == EChallengePanelStep.ended)
		{
			// Check if trophy is on screen
			if ( trophyOnScreen )
				SkipTrophyToEnd();

			VictoryScreen vs = (VictoryScreen)FindObjectOfType( typeof(VictoryScreen) );
			vs.OnNext();

			return ;
		}
		
		// Check if trophy is ON SCREEN - SKIP TROPHY!!!!
		if ( trophyOnScreen )
		{
			SkipTrophyToEnd();
		}
		
		ChallengeObject currentOutChallenge = null;
		if (currentChallenge == 0)
			currentOutChallenge = firstChallenge;
		else if (currentChallenge == 1)
			currentOutChallenge = secondChallenge;
		else if (currentChallenge == 2)
			currentOutChallenge = thirdChallenge;
		
		// The won flag is re-read from the row's challenge so each skip branch knows whether to
		// jump to the reward stage.
		bool	won = (currentOutChallenge.currentChallenge.statusLocked == PlayerParameters.EStatusLocked.Unlocked);
		
		switch (state)
		{
		case EChallengePanelStep.showingChallenge:
		{
			// The row is forced to its end state. A won row then goes straight to the reward step,
			// skipping the MarkAsWon fade; a lost row takes the normal path that advances to the
			// next row.
			currentOutChallenge.SkipToEnd(won);
			
			if (won)
			{
				currentOutChallenge.ChallengeObjectDidEndAnimation -= OnChallengedFinishedAnimating;
				// OnChallengedMarkedAsWon unhooks this handler as its first step, so subscribing
				// and then calling it directly leaves no subscription behind.
				currentOutChallenge.ChallengeObjectDidMarkAsWon += OnChallengedMarkedAsWon;
				OnChallengedMarkedAsWon();
			}
			else
			{
				OnChallengedFinishedAnimating();
			}
			break;
		}
		
		case EChallengePanelStep.wonChallenge:
		{
			// The won fade is cut short and the rewards spawn now; SkipToEnd has already unhooked
			// the pending OnColorTweenFinished.
			currentOutChallenge.SkipToEnd(won);
			OnChallengedMarkedAsWon();
			break;
		}
		
		case EChallengePanelStep.markedAsWon:
		{
			OnContinueAfterMarkedAsWon();
			break;
		}
		
		case EChallengePanelStep.replacingChallenge:
		{
			ChallengeObject	currentInChallenge = null;
			if (currentChallenge == 0)
				currentInChallenge = firstNewChallenge;
			else if (currentChallenge == 1)
				currentInChallenge = secondNewChallenge;
			else if (currentChallenge == 2)
				currentInChallenge = thirdNewChallenge;
			
			float	y = currentOutChallenge.transform.localPosition.y;
			
			// Both slide tweens are stopped and the rows snapped to their end positions. The swap
			// handler is removed so the row does not advance twice.
			TweenPosition	outChallengePosition = currentOutChallenge.GetComponent<TweenPosition>();
			outChallengePosition.enabled = false;
			currentOutChallenge.transform.localPosition = new Vector3(-3000, y, 0);
			
			TweenPosition	inChallengePosition = currentInChallenge.GetComponent<TweenPosition>();
			inChallengePosition.onFinished -= OnChallengesSwapEnded;
			inChallengePosition.enabled = false;
			currentInChallenge.transform.localPosition = new Vector3(0, y, 0);
			
			currentChallenge++;
			LaunchChallenge();
			break;
		}
		
		default:
			break;
		}
	}

	void Update()
	{
	}
	
	public void			BeginTrophy()
	{
		Debug.Log("Begin trophy.");
		trophyOnScreen = true;
		// Trophy reveal chain: the effect scales up over 0.15 s, then the trophy grows to 2.2
		// while the dark background fades in, then it settles at 2.0 while the effect fades out.
		// trophyState follows each step for SkipTrophyToEnd.
		UITweener	tweener = TweenScale.Begin(fxTrophy, fxScaleDuration, new Vector3(1.0f, 1.0f, 1.0f));
		tweener.onFinished += OnFxScaleEnded;
		trophyState = ETrophyState.ScalingFx;

		SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.TrophyUnlock);

		// Make the paddos fly out of the trophy
		Vector3 local = earnedTrophy[earnedTrophy.Length - ChallengesManager.instance.currentRoundUnlockedtrophiesList.Count - 1].transform.localPosition;
		for (Transform currentParent = earnedTrophy[earnedTrophy.Length - ChallengesManager.instance.currentRoundUnlockedtrophiesList.Count - 1].transform.parent ;
					   currentParent.GetComponent<UIPanel>() == null ;
					   currentParent = currentParent.parent)
		{
			local += currentParent.localPosition;
		}
		
		GameObject	goPaddos = Resources.Load("FlyingPaddosIngame") as GameObject;
		
		for (int x = 0 ; x < unlockedTrophie.fistReward ; x++)
		{
			GameObject	paddosInstance = NGUITools.AddChild(this.gameObject, goPaddos);
			paddosInstance.transform.localPosition = local;
			// Trophy rewards spread both ways horizontally, with x from -1 to 1, unlike challenge
			// rewards, whose x is always positive.
			Vector2 initialForce = new Vector2(Random.Range(-1.0f, 1.0f), Random.Range(2.0f, 3.0f));
			
			paddosInstance.GetComponent<FlyingPaddos>().paddosCelerity = initialForce;
		}
		
		if (unlockedTrophie.goldReward > 0)
		{
			GameObject	goCoins = Resources.Load("FlyingCoinIngame") as GameObject;
			
			for (int x = 0 ; x < Helper.GetCoinsSpritesAmountForCoinsAmount(unlockedTrophie.goldReward) ; x++)
			{
				GameObject	coinsInstance = NGUITools.AddChild(this.gameObject, goCoins);
				coinsInstance.transform.localPosition = local;
				coinsInstance.GetComponent<FlyingPaddos>().paddosCelerity = new Vector2(Random.Range(0.5f, 1.5f), Random.Range(2.0f, 3.5f));
			}
		}
	}
	
	public void		OnFxScaleEnded(UITweener fxTweener)
	{
		fxTweener.onFinished -= OnFxScaleEnded;
		
		GameObject currentTrophy = earnedTrophy[earnedTrophy.Length - ChallengesManager.instance.currentRoundUnlockedtrophiesList.Count - 1];
		UITweener	tweener = TweenScale.Begin(currentTrophy, scaleDuration, new Vector3(2.2f, 2.2f, 1));
		// Color.white has alpha 1, so the dark background becomes fully visible behind the
		// enlarged trophy.
		TweenColor.Begin(trophyDarkBg.gameObject, scaleDuration, Color.white);
		tweener.onFinished += OnTrophyScaleEnded;
		
		trophyState = ETrophyState.ScalingTrophyUp;
	}
	
	public void		OnTrophyScaleEnded(UITweener tweener)
	{
		tweener.onFinished -= OnTrophyScaleEnded;
	
		GameObject currentTrophy = earnedTrophy[earnedTrophy.Length - ChallengesManager.instance.currentRoundUnlockedtrophiesList.Count - 1];
		UITweener	secondTweener = TweenScale.Begin(currentTrophy, scaleDuration, new Vector3(2.0f, 2.0f, 1));
		secondTweener.onFinished += OnTrophySecondScaleEnded;
		TweenColor.Begin(fxTrophy, scaleDuration, new Color(1.0f, 1.0f, 1.0f, 0.0f));
		
		trophyState = ETrophyState.ScalingTrophyDown;
	}
	
	public void		OnTrophySecondScaleEnded(UITweener tweener)
	{
		tweener.onFinished -= OnTrophySecondScaleEnded;
		
		// That's it!
		trophyState = ETrophyState.Default;
	}
	
	public void		SkipTrophyToEnd()
	{
		// Only the tween whose completion is pending is stopped and unhooked, so the reveal chain
		// cannot resume after the skip.
		GameObject currentTrophy = earnedTrophy[earnedTrophy.Length - ChallengesManager.instance.currentRoundUnlockedtrophiesList.Count - 1];
		
		switch (trophyState)
		{
		case ETrophyState.ScalingFx:
		{
			TweenScale secondTweener = fxTrophy.gameObject.GetComponent<TweenScale>();
			secondTweener.enabled = false;
			secondTweener.onFinished -= OnFxScaleEnded;
			break;
		}
		
		case ETrophyState.ScalingTrophyUp:
		{
			TweenScale secondTweener = currentTrophy.gameObject.GetComponent<TweenScale>();
			secondTweener.enabled = false;
			secondTweener.onFinished -= OnTrophyScaleEnded;
			break;
		}
		
		case ETrophyState.ScalingTrophyDown:
		{
			TweenScale secondTweener = currentTrophy.gameObject.GetComponent<TweenScale>();
			secondTweener.enabled = false;
			secondTweener.onFinished -= OnTrophySecondScaleEnded;
			TweenColor	thirdTweener = fxTrophy.gameObject.GetComponent<TweenColor>();
			thirdTweener.enabled = false;
			break;
		}
		
		default:
			break;
		}
		
		// Whatever the state, the background fades out, the trophy slides off to x = -2000, and
		// the effect is reset to collapsed and opaque for the next trophy.
		TweenColor.Begin(trophyDarkBg.gameObject, challengesSwapDuration, new Color(1.0f, 1.0f, 1.0f, 0.0f));
		
		TweenPosition.Begin(currentTrophy, challengesSwapDuration, new Vector3(-2000, 0));
		fxTrophy.transform.localScale = new Vector3(0.00001f, 0.00001f, 1);
		fxTrophy.GetComponentInChildren<UISprite>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	}
}
