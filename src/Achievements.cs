/*
 * Tracks progress on game achievements as whole percentages and sends any gains to Google Play
 * Games through CloudBuilder. Each subclass works out its own percentage from saved player data or
 * online managers in CalculatePercentComplete. In Enable, each subclass recomputes once and then
 * subscribes to the game events that can change its percentage. OnEvent is the shared path: it
 * recomputes, keeps the value only if it grew, and calls Report, which sends the gap above the
 * last reported value as an increment. Disable removes each subscription that Enable added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Achievement
{
	/// <summary>
	/// Written only through the percentComplete setter, so it always holds a floored value.
	/// </summary>
	private float percentComplete_;

	/// <summary>
	/// Percentage last sent by Report; the next report sends only the part above it.
	/// </summary>
	public float lastReported;

	public string identifier
	{
		get;
		set;
	}

	public float percentComplete
	{
		get
		{
			return this.percentComplete_;
		}
		set
		{
			// Flooring keeps progress in whole percent, so the int difference in Report loses
			// nothing; for example, 42.7 is stored as 42.
			this.percentComplete_ = Mathf.Floor(value);
		}
	}

	/// <summary>
	/// Report sends nothing while this is false, and the constructor starts it as false.
	/// </summary>
	public bool canReport
	{
		get;
		set;
	}

	public Achievement()
	{
		this.percentComplete = 0f;
		this.lastReported = 0f;
		this.canReport = false;
	}

	/// <summary>
	/// Subclasses override this to return their own percentage; the base version logs the missing
	/// override and returns 0.
	/// </summary>
	public virtual float CalculatePercentComplete()
	{
		Debug.Log(string.Concat(this.ToString(), " missing CalculatePercentComplete implementation"));
		return 0f;
	}

	public virtual void Disable()
	{
	}

	/// <summary>
	/// Subclass overrides call this, then run OnEvent once so progress already earned is reported,
	/// then subscribe; calling Enable twice without a Disable in between adds each handler twice.
	/// </summary>
	public virtual void Enable()
	{
	}

	/// <summary>
	/// Progress only rises here: at 100 nothing is recomputed, and a lower result is ignored. For
	/// example, at 40 a result of 35 changes nothing, while 55 is stored and reported.
	/// </summary>
	public void OnEvent()
	{
		if (this.percentComplete < 100f)
		{
			float percent = this.CalculatePercentComplete();
			if (percent > this.percentComplete)
			{
				this.percentComplete = percent;
				this.Report();
			}
		}
	}

	public void Report()
	{
		bool gpgsAccessible = false;
		gpgsAccessible = GCManager.IsGPGSAccessible();
		// If any condition fails, lastReported stays put, so a later report sends the whole gap at
		// once: with 0 reported, progress reaching 30 and then 50 while unreachable yields one
		// increment of 50.
		if (this.canReport && gpgsAccessible && this.percentComplete > 0f)
		{
			GCManager.GCLog(string.Concat("Reporting Achievement ", this.identifier, " percentComplete: ", this.percentComplete.ToString()));
			// For example, lastReported 20 and progress 45 send 25. After a Reset the difference
			// can be negative, so nothing is sent, but lastReported still moves down to the
			// current value.
			int increment = (int)(this.percentComplete - this.lastReported);
			if (increment > 0)
			{
				CloudBuilder.instance.GPIncrementAchievement(this.identifier, increment);
			}
			this.lastReported = this.percentComplete;
		}
	}

	/// <summary>
	/// Only percentComplete is cleared; lastReported is kept.
	/// </summary>
	public void Reset()
	{
		this.percentComplete = 0f;
	}
}

/// <summary>
/// Percentage of rounds in roundLists whose saved best solo score reaches the medal score a
/// subclass supplies; rounds map to floors by their 1-based position in the list.
/// </summary>
public class AchievementMedalKing : Achievement
{
	public AchievementMedalKing()
	{
	}

	public override float CalculatePercentComplete()
	{
		float percent = 0f;
		int count = 0;
		int roundCount = GameParameters.GetInstance().roundLists.Count;
		int num = 0;
		foreach (RoundInfo round in GameParameters.GetInstance().roundLists)
		{
			num++;
			if (PlayerParameters.getInstance().getBestScoreSoloForFloor(num) >= this.GetMedalScore(round))
			{
				count++;
			}
		}
		// For example, 10 rounds with 3 at or above the threshold give 30.
		percent = 100f * (float)count / (float)roundCount;
		return Mathf.Floor(percent);
	}

	public override void Disable()
	{
		base.Disable();
		GameEventManager.OnSetBestScoreForFloor -= new GameEventManager.Int64IntEvent(this.OnSetBestScoreForFloor);
	}

	public override void Enable()
	{
		base.Enable();
		this.OnEvent();
		// Any floor's new best score triggers a recompute, whichever floor it was.
		GameEventManager.OnSetBestScoreForFloor += new GameEventManager.Int64IntEvent(this.OnSetBestScoreForFloor);
	}

	/// <summary>
	/// The base threshold is 0, so without an override every floor with a best score of 0 or more
	/// counts.
	/// </summary>
	protected virtual float GetMedalScore(RoundInfo round)
	{
		return 0f;
	}

	private void OnSetBestScoreForFloor(long score, int floor)
	{
		this.OnEvent();
	}
}

public class AchievementBronzeKing : AchievementMedalKing
{
	public AchievementBronzeKing()
	{
		base.identifier = "YOUR_GPGS_ACHIEVEMENT_ID_BRONZE_KING";
	}

	protected override float GetMedalScore(RoundInfo round)
	{
		return (float)round.bronzeScore;
	}
}

public class AchievementSilverKing : AchievementMedalKing
{
	public AchievementSilverKing()
	{
		base.identifier = "YOUR_GPGS_ACHIEVEMENT_ID_SILVER_KING";
	}

	protected override float GetMedalScore(RoundInfo round)
	{
		return (float)round.silverScore;
	}
}

public class AchievementGoldKing : AchievementMedalKing
{
	public AchievementGoldKing()
	{
		base.identifier = "YOUR_GPGS_ACHIEVEMENT_ID_GOLD_KING";
	}

	protected override float GetMedalScore(RoundInfo round)
	{
		return (float)round.goldScore;
	}
}

public class AchievementFlowMaster : Achievement
{
	public AchievementFlowMaster()
	{
		base.identifier = "YOUR_GPGS_ACHIEVEMENT_ID_FLOW_MASTER";
	}

	/// <summary>
	/// Share of floors 1 to the round count on which the player made a perfect flow; for example, 4
	/// of 12 gives 33.33, floored to 33.
	/// </summary>
	public override float CalculatePercentComplete()
	{
		float percent = 0f;
		int num = 0;
		int count = GameParameters.GetInstance().roundLists.Count;
		for (int i = 1; i <= count; i++)
		{
			if (PlayerParameters.getInstance().DidPlayerMakePerfectFlow(i))
			{
				num++;
			}
		}
		percent = 100f * (float)num / (float)count;
		return Mathf.Floor(percent);
	}

	public override void Disable()
	{
		base.Disable();
		GameEventManager.OnPerfectFlow -= new GameEventManager.IntEvent(this.OnPerfectFlow);
	}

	public override void Enable()
	{
		base.Enable();
		this.OnEvent();
		GameEventManager.OnPerfectFlow += new GameEventManager.IntEvent(this.OnPerfectFlow);
	}

	private void OnPerfectFlow(int level)
	{
		this.OnEvent();
	}
}

public class AchievementCharacterFan : Achievement
{
	public AchievementCharacterFan()
	{
	}

	/// <summary>
	/// Percentage of moves unlocked for the character the subclass names. The first character with
	/// that name decides, and a missing character, or one whose statusLocked is not 0, gives 0. For
	/// example, a ratio of 0.375 gives 37.
	/// </summary>
	public override float CalculatePercentComplete()
	{
		float percent = 0f;
		string characterName = this.GetCharacterName();
		foreach (KeyValuePair<string, PlayerCharacter> keyValuePair in PlayerParameters.getInstance().charactersDict)
		{
			PlayerCharacter value = keyValuePair.Value;
			if (string.Equals(value.name, characterName))
			{
				if (value.statusLocked == 0)
				{
					percent = 100f * value.getUnlockedMovesRatio();
				}
				break;
			}
		}
		return Mathf.Floor(percent);
	}

	public override void Disable()
	{
		base.Disable();
		GameEventManager.OnSaveAttack -= new GameEventManager.GameEvent(this.OnSaveAttack);
	}

	public override void Enable()
	{
		base.Enable();
		this.OnEvent();
		// Each saved attack recomputes the move ratio.
		GameEventManager.OnSaveAttack += new GameEventManager.GameEvent(this.OnSaveAttack);
	}

	protected virtual string GetCharacterName()
	{
		return null;
	}

	private void OnSaveAttack()
	{
		this.OnEvent();
	}
}

public class AchievementParkerFan : AchievementCharacterFan
{
	public AchievementParkerFan()
	{
		base.identifier = "YOUR_GPGS_ACHIEVEMENT_ID_PARKER_FAN";
	}

	protected override string GetCharacterName()
	{
		return "parker";
	}
}

public class AchievementGinaFan : AchievementCharacterFan
{
	public AchievementGinaFan()
	{
		base.identifier = "YOUR_GPGS_ACHIEVEMENT_ID_GINA_FAN";
	}

	protected override string GetCharacterName()
	{
		return "gina";
	}
}

public class AchievementDolphFan : AchievementCharacterFan
{
	public AchievementDolphFan()
	{
		base.identifier = "YOUR_GPGS_ACHIEVEMENT_ID_DOLPH_FAN";
	}

	protected override string GetCharacterName()
	{
		return "dolph";
	}
}

public class AchievementWellTrained : Achievement
{
	public AchievementWellTrained()
	{
		base.identifier = "YOUR_GPGS_ACHIEVEMENT_ID_WELL_TRAINED";
	}

	/// <summary>
	/// Share of Perks shop entries the player owns at least one of; for example, 3 owned of 8 gives
	/// 37.5, floored to 37.
	/// </summary>
	public override float CalculatePercentComplete()
	{
		float percent = 0f;
		Dictionary<string, object> shopDictionary = GameParameters.GetInstance().GetShopDictionary(MenuManager.EShopType.Perks);
		int num = 0;
		int count = 0;
		foreach (KeyValuePair<string, object> keyValuePair in shopDictionary)
		{
			count++;
			string key = keyValuePair.Key;
			if (PlayerParameters.getInstance().GetItemAmount(key) > 0)
			{
				num++;
			}
		}
		percent = 100f * (float)num / (float)count;
		return Mathf.Floor(percent);
	}

	public override void Disable()
	{
		base.Disable();
		GameEventManager.OnItemPurchased -= new GameEventManager.ShopTypeStringEvent(this.OnItemPurchased);
		GameEventManager.OnItemObtained -= new GameEventManager.ShopTypeStringEvent(this.OnItemPurchased);
	}

	public override void Enable()
	{
		base.Enable();
		this.OnEvent();
		GameEventManager.OnItemPurchased += new GameEventManager.ShopTypeStringEvent(this.OnItemPurchased);
		// Purchased and otherwise obtained items both go to the same handler, which ignores every
		// shop type except Perks.
		GameEventManager.OnItemObtained += new GameEventManager.ShopTypeStringEvent(this.OnItemPurchased);
	}

	private void OnItemPurchased(MenuManager.EShopType shopType, string itemName)
	{
		if (shopType == MenuManager.EShopType.Perks)
		{
			this.OnEvent();
		}
	}
}

public class AchievementSquisFan : Achievement
{
	public AchievementSquisFan()
	{
		base.identifier = "YOUR_GPGS_ACHIEVEMENT_ID_SQUIS_FAN";
	}

	/// <summary>
	/// All or nothing: 100 once the character named "sammo" has statusLocked 0, otherwise 0;
	/// recomputed on each character save.
	/// </summary>
	public override float CalculatePercentComplete()
	{
		float percent = 0f;
		foreach (KeyValuePair<string, PlayerCharacter> keyValuePair in PlayerParameters.getInstance().charactersDict)
		{
			PlayerCharacter value = keyValuePair.Value;
			if (string.Equals(value.name, "sammo"))
			{
				if (value.statusLocked == 0)
				{
					percent = 100f;
				}
				break;
			}
		}
		return Mathf.Floor(percent);
	}

	public override void Disable()
	{
		base.Disable();
		GameEventManager.OnSaveCharacter -= new GameEventManager.GameEvent(this.OnSaveCharacter);
	}

	public override void Enable()
	{
		base.Enable();
		this.OnEvent();
		GameEventManager.OnSaveCharacter += new GameEventManager.GameEvent(this.OnSaveCharacter);
	}

	private void OnSaveCharacter()
	{
		this.OnEvent();
	}
}

public class AchievementRetroGamer : Achievement
{
	public AchievementRetroGamer()
	{
		base.identifier = "YOUR_GPGS_ACHIEVEMENT_ID_RETRO_GAMER";
	}

	/// <summary>
	/// Share of trophies in ChallengesManager with statusLocked 0. Here num is the total and count
	/// is the unlocked ones, and an empty list gives 0 rather than a division by zero.
	/// </summary>
	public override float CalculatePercentComplete()
	{
		float percent = 0f;
		int num = 0;
		int count = 0;
		foreach (Trophie trophie in ChallengesManager.instance.trophiesList)
		{
			num++;
			if (trophie.statusLocked == 0)
			{
				count++;
			}
		}
		if (num > 0)
		{
			percent = 100f * (float)count / (float)num;
		}
		return Mathf.Floor(percent);
	}

	public override void Disable()
	{
		base.Disable();
		GameEventManager.OnTrophyUnlocked -= new GameEventManager.GameEvent(this.OnTrophyUnlocked);
	}

	public override void Enable()
	{
		base.Enable();
		this.OnEvent();
		GameEventManager.OnTrophyUnlocked += new GameEventManager.GameEvent(this.OnTrophyUnlocked);
	}

	private void OnTrophyUnlocked()
	{
		this.OnEvent();
	}
}

public class AchievementAlphaDog : Achievement
{
	/// <summary>
	/// Each condition is cached once true and never checked again, so losing first place or friends
	/// later does not lower progress.
	/// </summary>
	private bool hasCrown
	{
		get;
		set;
	}

	private bool hasEnoughFriends
	{
		get;
		set;
	}

	public AchievementAlphaDog()
	{
		base.identifier = "YOUR_GPGS_ACHIEVEMENT_ID_ALPHA_DOG";
		this.hasCrown = false;
		this.hasEnoughFriends = false;
	}

	/// <summary>
	/// Reaches 100 only when the player is first on some floor and has at least
	/// Tweakables.alphaDogMinFriendsCount friends; there is no partial progress.
	/// </summary>
	public override float CalculatePercentComplete()
	{
		float percent = 0f;
		if (!this.hasCrown)
		{
			this.hasCrown = this.HasCrown();
		}
		if (!this.hasEnoughFriends)
		{
			this.hasEnoughFriends = this.HasEnoughFriends();
		}
		if (this.hasCrown && this.hasEnoughFriends)
		{
			percent = 100f;
		}
		return Mathf.Floor(percent);
	}

	public override void Disable()
	{
		base.Disable();
		GameEventManager.OnFirstOnFloor -= new GameEventManager.IntEvent(this.OnFirstOnFloor);
	}

	public override void Enable()
	{
		base.Enable();
		this.OnEvent();
		GameEventManager.OnFirstOnFloor += new GameEventManager.IntEvent(this.OnFirstOnFloor);
	}

	/// <summary>
	/// Asks OnlineScoreManager about floors 1 to the round count and stops at the first floor where
	/// the player is first.
	/// </summary>
	private bool HasCrown()
	{
		bool flag = this.hasCrown;
		if (!flag)
		{
			int count = GameParameters.GetInstance().roundLists.Count;
			int num = 1;
			while (num <= count)
			{
				if (!OnlineScoreManager.instance.AmIFirstOnFloor(num))
				{
					num++;
				}
				else
				{
					flag = true;
					break;
				}
			}
		}
		return flag;
	}

	private bool HasEnoughFriends()
	{
		bool flag = this.hasEnoughFriends;
		if (!flag && FriendsManager.instance.GetAllFriendsCount() >= Tweakables.alphaDogMinFriendsCount)
		{
			flag = true;
		}
		return flag;
	}

	private void OnFirstOnFloor(int floor)
	{
		// The event itself proves the crown, so no scores are queried; the friend count is still
		// checked when OnEvent recomputes.
		this.hasCrown = true;
		this.OnEvent();
	}
}

public class AchievementCrewLeader : Achievement
{
	public AchievementCrewLeader()
	{
		base.identifier = "YOUR_GPGS_ACHIEVEMENT_ID_CREW_LEADER";
	}

	/// <summary>
	/// Gives 100 when the multiplayer ranking has at least Tweakables.crewLeaderMinFriendsCount
	/// entries and its top entry is named "Me"; otherwise it gives 0.
	/// </summary>
	public override float CalculatePercentComplete()
	{
		float percent = 0f;
		List<object> sortedScores = OnlineScoreManager.instance.GetSortedScores("SCORE_MULTI");
		if (sortedScores != null && sortedScores.Count >= Tweakables.crewLeaderMinFriendsCount)
		{
			// The top entry's name comes from displayname, else from pseudo; else it stays "???",
			// which never matches "Me".
			Dictionary<string, object> item = (Dictionary<string, object>)sortedScores[0];
			string str = "???";
			if (item.ContainsKey("displayname"))
			{
				str = (string)item["displayname"];
			}
			else if (item.ContainsKey("pseudo"))
			{
				str = (string)item["pseudo"];
			}
			else
			{
				Debug.Log("Error: no name for user in leaderboards.");
			}
			bool flag = str.CompareTo("Me") == 0;
			if (flag)
			{
				percent = 100f;
			}
		}
		// Returned unfloored, since it can only be 0 or 100.
		return percent;
	}

	public override void Disable()
	{
		base.Disable();
		OnlineScoreManager.instance.NewScoreLoaded -= new OnlineScoreManager.OnlineScoreManagerEvent(this.OnNewScoreLoaded);
	}

	public override void Enable()
	{
		base.Enable();
		this.OnEvent();
		OnlineScoreManager.instance.NewScoreLoaded += new OnlineScoreManager.OnlineScoreManagerEvent(this.OnNewScoreLoaded);
	}

	private void OnNewScoreLoaded(string mode)
	{
		// Score loads for other modes are ignored.
		if (mode.CompareTo("SCORE_MULTI") == 0)
		{
			this.OnEvent();
		}
	}
}

public class AchievementBigPack : Achievement
{
	public AchievementBigPack()
	{
		base.identifier = "YOUR_GPGS_ACHIEVEMENT_ID_BIG_PACK";
	}

	/// <summary>
	/// For example, 7 friends with a minimum of 20 give 35, and any count at or above the minimum
	/// is clamped to 100; the setter floors fractional results when OnEvent stores them.
	/// </summary>
	public override float CalculatePercentComplete()
	{
		float percent = 0f;
		int allFriendsCount = FriendsManager.instance.GetAllFriendsCount();
		percent = (float)allFriendsCount / (float)Tweakables.bigPackMinFriendsCount;
		percent *= 100f;
		percent = Mathf.Clamp(percent, 0f, 100f);
		return percent;
	}

	public override void Disable()
	{
		base.Disable();
		FriendsManager.instance.cbFriendsDidChange -= new FriendsManager.FriendsManagerEvent(this.OnFriendsChange);
		FriendsManager.instance.fbFriendsDidChange -= new FriendsManager.FriendsManagerEvent(this.OnFriendsChange);
	}

	public override void Enable()
	{
		base.Enable();
		this.OnEvent();
		// Changes to either friend list recompute; the loading flag is not used.
		FriendsManager.instance.cbFriendsDidChange += new FriendsManager.FriendsManagerEvent(this.OnFriendsChange);
		FriendsManager.instance.fbFriendsDidChange += new FriendsManager.FriendsManagerEvent(this.OnFriendsChange);
	}

	private void OnFriendsChange(bool loading)
	{
		this.OnEvent();
	}
}

public class AchievementSaintBernard : Achievement
{
	public AchievementSaintBernard()
	{
		base.identifier = "YOUR_GPGS_ACHIEVEMENT_ID_SAINT_BERNARD";
	}

	/// <summary>
	/// For example, 3 successful rescues with a minimum of 8 give 0.375, so 37; clamping the ratio
	/// before scaling caps the result at 100.
	/// </summary>
	public override float CalculatePercentComplete()
	{
		float percent = 0f;
		int rescueSuccessCount = PlayerParameters.getInstance().GetRescueSuccessCount();
		percent = (float)rescueSuccessCount / (float)Tweakables.saintBernardMinRescueSuccessCount;
		percent = 100f * Mathf.Clamp(percent, 0f, 1f);
		return Mathf.Floor(percent);
	}

	public override void Disable()
	{
		base.Disable();
		GameEventManager.OnSetRescueSuccessCount -= new GameEventManager.IntEvent(this.OnSetRescueSuccessCount);
	}

	public override void Enable()
	{
		base.Enable();
		this.OnEvent();
		GameEventManager.OnSetRescueSuccessCount += new GameEventManager.IntEvent(this.OnSetRescueSuccessCount);
	}

	private void OnSetRescueSuccessCount(int count)
	{
		this.OnEvent();
	}
}

public class AchievementDramaQueen : Achievement
{
	public AchievementDramaQueen()
	{
		base.identifier = "YOUR_GPGS_ACHIEVEMENT_ID_DRAMA_QUEEN";
	}

	/// <summary>
	/// Same scheme as rescue successes, counting rescue requests against
	/// Tweakables.dramaQueenMinAskRescueCount.
	/// </summary>
	public override float CalculatePercentComplete()
	{
		float percent = 0f;
		int askRescueCount = PlayerParameters.getInstance().GetAskRescueCount();
		percent = (float)askRescueCount / (float)Tweakables.dramaQueenMinAskRescueCount;
		percent = 100f * Mathf.Clamp(percent, 0f, 1f);
		return Mathf.Floor(percent);
	}

	public override void Disable()
	{
		base.Disable();
		GameEventManager.OnSetAskRescueCount -= new GameEventManager.IntEvent(this.OnSetAskRescueCount);
	}

	public override void Enable()
	{
		base.Enable();
		this.OnEvent();
		GameEventManager.OnSetAskRescueCount += new GameEventManager.IntEvent(this.OnSetAskRescueCount);
	}

	private void OnSetAskRescueCount(int count)
	{
		this.OnEvent();
	}
}

public class AchievementExplorer : Achievement
{
	public AchievementExplorer()
	{
		base.identifier = "YOUR_GPGS_ACHIEVEMENT_ID_EXPLORER";
	}

	/// <summary>
	/// Share of hidden welcome rewards earned out of WelcomeInteractivObject.totalObjectCount; for
	/// example, 5 of 20 gives 25.
	/// </summary>
	public override float CalculatePercentComplete()
	{
		float percent = 0f;
		int earnedHiddenRewardWelcomeElementCount = PlayerParameters.getInstance().GetEarnedHiddenRewardWelcomeElementCount();
		percent = 100f * (float)earnedHiddenRewardWelcomeElementCount / (float)WelcomeInteractivObject.totalObjectCount;
		return Mathf.Floor(percent);
	}

	public override void Disable()
	{
		base.Disable();
		GameEventManager.OnInteractiveWelcomeElementEarned -= new GameEventManager.GameEvent(this.OnInteractiveWelcomeElementEarned);
	}

	public override void Enable()
	{
		base.Enable();
		this.OnEvent();
		GameEventManager.OnInteractiveWelcomeElementEarned += new GameEventManager.GameEvent(this.OnInteractiveWelcomeElementEarned);
	}

	private void OnInteractiveWelcomeElementEarned()
	{
		this.OnEvent();
	}
}
