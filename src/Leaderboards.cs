/*
 * Keeps the player's best results for several modes and submits them to Google Play Games
 * leaderboards through CloudBuilder. Enable seeds bestScore from saved player data and subscribes
 * to game events. A finished game goes through OnNewScore and Report, while a newly saved best
 * only marks a pending submission with OnSetHighscore. When OnDidSubmitScore reports a result for
 * the matching identifier, a successful pending submission is persisted through SetHighscoreSent.
 * ProcessUnsentHighscore resends a best that the saved flag says was never confirmed.
 */
using System;
using UnityEngine;

public class Leaderboard
{
	public long bestScore
	{
		get;
		set;
	}

	public bool canReport
	{
		get;
		set;
	}

	/// <summary>
	/// True while a submission of the stored best awaits its result; the first matching
	/// OnDidSubmitScore clears it, whether it succeeded or not.
	/// </summary>
	private bool bestLocalScoreSubmitted
	{
		get;
		set;
	}

	public string identifier
	{
		get;
		set;
	}

	public Leaderboard()
	{
		this.bestScore = (long)0;
		this.canReport = false;
		this.bestLocalScoreSubmitted = false;
	}

	/// <summary>
	/// Submitting needs canReport, which Enable sets; Google Play Games must be reachable; and the
	/// best must be above 0.
	/// </summary>
	public bool canSubmit()
	{
		bool flag = false;
		bool gpgsAccessible = false;
		gpgsAccessible = GCManager.IsGPGSAccessible();
		if (this.canReport && gpgsAccessible && this.bestScore > (long)0)
		{
			flag = true;
		}
		return flag;
	}

	public virtual void Disable()
	{
		this.canReport = false;
		GameEventManager.OnDidSubmitScore -= new GameEventManager.StringBoolEvent(this.OnDidSubmitScore);
	}

	public virtual void Enable()
	{
		this.canReport = true;
		GameEventManager.OnDidSubmitScore += new GameEventManager.StringBoolEvent(this.OnDidSubmitScore);
	}

	/// <summary>
	/// The base class counts everything as sent, so its ProcessUnsentHighscore never resends;
	/// subclasses read a persisted flag instead.
	/// </summary>
	public virtual bool IsHighscoreSent()
	{
		return true;
	}

	public void OnDidSubmitScore(string leaderboardId, bool success)
	{
		if (string.Equals(this.identifier, leaderboardId))
		{
			GCManager.GCLog(string.Concat(new string[] { "OnDidSubmitScore ", this.ToString(), " success=", success.ToString(), " bestLocalScoreSubmitted=", this.bestLocalScoreSubmitted.ToString() }));
			if (this.bestLocalScoreSubmitted)
			{
				this.bestLocalScoreSubmitted = false;
				if (success)
				{
					this.SetHighscoreSent();
				}
			}
		}
	}

	public void OnNewScore(long newScore)
	{
		// bestScore takes the value passed, whether higher than before or not.
		this.bestScore = newScore;
		this.Report();
	}

	public void OnSetHighscore()
	{
		if (this.canSubmit())
		{
			this.bestLocalScoreSubmitted = true;
		}
	}

	/// <summary>
	/// A best not yet confirmed is reported and marked pending, so that the matching
	/// OnDidSubmitScore can record its success.
	/// </summary>
	public virtual void ProcessUnsentHighscore()
	{
		if (this.canSubmit())
		{
			if (this.IsHighscoreSent())
			{
				GCManager.GCLog(string.Concat("ProcessUnsentHighscore ", this.ToString(), " highscore SENT"));
			}
			else
			{
				GCManager.GCLog(string.Concat("ProcessUnsentHighscore ", this.ToString(), " highscore not sent, submitting it now"));
				this.Report();
				this.bestLocalScoreSubmitted = true;
			}
		}
	}

	public void Report()
	{
		if (this.canSubmit())
		{
			GCManager.GCLog(string.Concat("Reporting to leaderboard ", this.identifier, " score: ", this.bestScore.ToString()));
			CloudBuilder.instance.GPSubmitScore(this.identifier, this.bestScore);
		}
	}

	public virtual void SetHighscoreSent()
	{
	}

	public override string ToString()
	{
		return string.Format("Leaderboard {0} (missing override ToString)", this.identifier);
	}
}

/// <summary>
/// Multiplayer best score: each victory submits its score, and a newly saved best marks it as
/// pending.
/// </summary>
public class LeaderboardHighscoreCCMode : Leaderboard
{
	public LeaderboardHighscoreCCMode()
	{
		base.identifier = "YOUR_GPGS_LEADERBOARD_ID_HIGHSCORE_CC";
	}

	public override void Disable()
	{
		base.Disable();
		GameEventManager.OnSetBestScoreForMulti -= new GameEventManager.Int64Event(this.OnSetBestScoreForMulti);
		GameEventManager.OnSetScoreVictoryMulti -= new GameEventManager.Int64IntEvent(this.OnSetScoreVictoryMulti);
	}

	public override void Enable()
	{
		base.Enable();
		base.bestScore = PlayerParameters.getInstance().getBestScoreForMulti();
		GameEventManager.OnSetBestScoreForMulti += new GameEventManager.Int64Event(this.OnSetBestScoreForMulti);
		GameEventManager.OnSetScoreVictoryMulti += new GameEventManager.Int64IntEvent(this.OnSetScoreVictoryMulti);
	}

	public override bool IsHighscoreSent()
	{
		return PlayerParameters.getInstance().getBestScoreForMultiGPGSSent();
	}

	private void OnSetBestScoreForMulti(long score)
	{
		this.OnSetHighscore();
	}

	private void OnSetScoreVictoryMulti(long score, int floor)
	{
		this.OnNewScore(score);
	}

	public override void SetHighscoreSent()
	{
		PlayerParameters.getInstance().setBestScoreForMultiGPGSSent(true);
	}

	public override string ToString()
	{
		return string.Format("LeaderboardHighscoreCCMode {0}", base.identifier);
	}
}

/// <summary>
/// Same flow as the multiplayer score board, but the submitted value is the floor reached in a
/// multiplayer victory.
/// </summary>
public class LeaderboardHighestFloorCCMode : Leaderboard
{
	public LeaderboardHighestFloorCCMode()
	{
		base.identifier = "YOUR_GPGS_LEADERBOARD_ID_HIGHEST_FLOOR_CC";
	}

	public override void Disable()
	{
		base.Disable();
		GameEventManager.OnSetBestFloorMulti -= new GameEventManager.IntEvent(this.OnSetBestFloorMulti);
		GameEventManager.OnSetScoreVictoryMulti -= new GameEventManager.Int64IntEvent(this.OnSetScoreVictoryMulti);
	}

	public override void Enable()
	{
		base.Enable();
		base.bestScore = (long)PlayerParameters.getInstance().GetBestFloorMulti();
		GameEventManager.OnSetBestFloorMulti += new GameEventManager.IntEvent(this.OnSetBestFloorMulti);
		GameEventManager.OnSetScoreVictoryMulti += new GameEventManager.Int64IntEvent(this.OnSetScoreVictoryMulti);
	}

	public override bool IsHighscoreSent()
	{
		return PlayerParameters.getInstance().GetBestFloorMultiGPGSSent();
	}

	private void OnSetBestFloorMulti(int floor)
	{
		this.OnSetHighscore();
	}

	private void OnSetScoreVictoryMulti(long score, int floor)
	{
		this.OnNewScore((long)floor);
	}

	public override void SetHighscoreSent()
	{
		PlayerParameters.getInstance().SetBestFloorMultiGPGSSent(true);
	}

	public override string ToString()
	{
		return string.Format("LeaderboardHighestFloorCCMode {0}", base.identifier);
	}
}

public class LeaderboardHighscoreKOTMode : Leaderboard
{
	private int roundLevel;

	/// <summary>
	/// One board per solo round from 31 to 40, picked by position: round 35 uses index 4.
	/// </summary>
	private static string[] highscoreLeaderboardIds;

	static LeaderboardHighscoreKOTMode()
	{
		LeaderboardHighscoreKOTMode.highscoreLeaderboardIds = new string[] { "YOUR_GPGS_LEADERBOARD_ID_KOT_31", "YOUR_GPGS_LEADERBOARD_ID_KOT_32", "YOUR_GPGS_LEADERBOARD_ID_KOT_33", "YOUR_GPGS_LEADERBOARD_ID_KOT_34", "YOUR_GPGS_LEADERBOARD_ID_KOT_35", "YOUR_GPGS_LEADERBOARD_ID_KOT_36", "YOUR_GPGS_LEADERBOARD_ID_KOT_37", "YOUR_GPGS_LEADERBOARD_ID_KOT_38", "YOUR_GPGS_LEADERBOARD_ID_KOT_39", "YOUR_GPGS_LEADERBOARD_ID_KOT_40" };
	}

	public LeaderboardHighscoreKOTMode(int roundLevel_)
	{
		// An out-of-range round is logged and leaves identifier unset, while roundLevel is still
		// stored.
		if (roundLevel_ < 31 || roundLevel_ > 40)
		{
			Debug.LogError(string.Concat("LeaderboardHighscoreKOTMode for out of bound level ", roundLevel_.ToString()));
		}
		else
		{
			base.identifier = LeaderboardHighscoreKOTMode.highscoreLeaderboardIds[roundLevel_ - 31];
		}
		this.roundLevel = roundLevel_;
	}

	public override void Disable()
	{
		base.Disable();
		GameEventManager.OnSetBestScoreForFloor -= new GameEventManager.Int64IntEvent(this.OnSetBestScoreForFloor);
		GameEventManager.OnSetScoreVictorySolo -= new GameEventManager.Int64IntEvent(this.OnSetScoreVictorySolo);
	}

	public override void Enable()
	{
		base.Enable();
		base.bestScore = PlayerParameters.getInstance().getBestScoreSoloForFloor(this.roundLevel);
		GameEventManager.OnSetBestScoreForFloor += new GameEventManager.Int64IntEvent(this.OnSetBestScoreForFloor);
		GameEventManager.OnSetScoreVictorySolo += new GameEventManager.Int64IntEvent(this.OnSetScoreVictorySolo);
	}

	public override bool IsHighscoreSent()
	{
		return PlayerParameters.getInstance().getBestScoreSoloForFloorGPGSSent(this.roundLevel);
	}

	private void OnSetBestScoreForFloor(long score, int floor)
	{
		// Every instance receives every floor's events, so each keeps only its own round.
		if (floor == this.roundLevel)
		{
			this.OnSetHighscore();
		}
	}

	private void OnSetScoreVictorySolo(long score, int floor)
	{
		if (floor == this.roundLevel)
		{
			this.OnNewScore(score);
		}
	}

	public override void SetHighscoreSent()
	{
		PlayerParameters.getInstance().setBestScoreSoloForFloorGPGSSent(this.roundLevel, true);
	}

	public override string ToString()
	{
		return string.Format("LeaderboardHighscoreKOTMode round {0} {1}", this.roundLevel, base.identifier);
	}
}
