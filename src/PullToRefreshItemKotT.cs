/*
 * Adapts the pull-to-refresh header to the tower screen. A completed pull starts fetching all
 * scores, and the score manager's loaded and error events move the item from Retrieving to
 * ShowingDone with either a success or an error message.
 */
using UnityEngine;

public class PullToRefreshItemKotT : PullToRefreshItem {

	void OnEnable()
	{
		explanationLabel.text = Localization.instance.Get("ptri_pull_down_to_refresh");
		CheckLog();
		OnlineScoreManager.instance.NewScoreLoaded += OnNewScoreLoaded;
		OnlineScoreManager.instance.OnLoadingScoresError += OnLoadingScoresError;
	}

	void OnDisable()
	{
		OnlineScoreManager.instance.NewScoreLoaded -= OnNewScoreLoaded;
		OnlineScoreManager.instance.OnLoadingScoresError -= OnLoadingScoresError;
	}

	/// <summary>
	/// Skipped while a refresh is running or the item is disappearing, so a single-floor request
	/// does not overlap a refresh.
	/// </summary>
	public void RetrieveScore(string mode)
	{
		//not retrieving already
		if(state != ERefreshState.Retrieving && state != ERefreshState.Disappearing)
		{
			OnlineScoreManager.instance.RetrieveScore(mode, true);
		}
	}

	/// <summary>
	/// The item stays in Retrieving while scoresToRetrieveAmount is above 0. The last load picks
	/// the success or error text and stamps showingDoneCounter.
	/// </summary>
	public void OnNewScoreLoaded(string mode)
	{
		if(state == ERefreshState.Retrieving)
		{
			if(OnlineScoreManager.instance.scoresToRetrieveAmount > 0)
			{
				explanationLabel.text = string.Format(Localization.instance.Get("ptri_kot_retrieving_scores"), string.Empty);
			}
			else
			{
				//bring back to pull to refresh

				//get result: impossible to get scores // scores refreshed
				if(OnlineScoreManager.instance.lastLoadSuccess)
				{
					explanationLabel.text = Localization.instance.Get("ptri_kot_did_retrieve_scores");
				}
				else
				{
					explanationLabel.text = Localization.instance.Get("ptri_kot_error");
				}
				
				state = ERefreshState.ShowingDone;
				showingDoneCounter = Time.realtimeSinceStartup;
			}
		}
	}

	public void OnLoadingScoresError()
	{
		
		// Only an error with no scores left pending ends the refresh.
		if(state == ERefreshState.Retrieving && OnlineScoreManager.instance.scoresToRetrieveAmount == 0)
		{
			//bring back to pull to refresh

			//get result: impossible to get scores
			explanationLabel.text = Localization.instance.Get("ptri_kot_error");

			state = ERefreshState.ShowingDone;
			showingDoneCounter = Time.realtimeSinceStartup;
		}
	}

	public override void OnDragFinished()
	{
		base.OnDragFinished();

		if(state == ERefreshState.FullyVisible)
		{
			OnlineScoreManager.instance.RetrieveScores();

			OnlineScoreManager.instance.shouldWarnAboutLostCrowns = true;

			explanationLabel.text = string.Format(Localization.instance.Get("ptri_kot_retrieving_scores"), string.Empty);
			state = ERefreshState.Retrieving;

			// Called directly, so a refresh with nothing queued finishes at once.
			OnNewScoreLoaded(string.Empty);
		}
	}
}
