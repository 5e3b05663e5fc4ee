/*
 * Settles the outcome of a finished fight for the current MenuGame and then steps the player
 * through a chain of result panels and pop-ups. Start credits rewards, updates best scores,
 * unlocks chapters and attacks, applies relay healing and saves, then calls OnNext once to leave
 * the init state. Panels and pop-up callbacks then drive OnNext, which hides the current panel and
 * shows the next. The state, nextChoice, chosenFriend and message fields carry the choices made
 * along the way to Finished, which hands the game to MenuGamesManager and loads the next scene.
 * With no current game, Start builds a sample game and skips all saving.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class VictoryScreen : MonoBehaviour
{
	/// <summary>
	/// Where Finished sends the player. It is set by the button handlers, by the chapter-unlock
	/// step in OnNext, and by Start when the last chapter is cleared.
	/// </summary>
	public enum EVictoryScreenNext
	{
		next,
		restart,
		quit,
		quitToMain,
		toBeContinued
	}

	/// <summary>
	/// Steps of the result sequence. OnNext reads the current step to decide which panel to hide
	/// and which step follows. leaderboards and newChapter are shown as pop-ups rather than panels.
	/// </summary>
	private enum EVictoryScreenState
	{
		init,
		score,
		medal,
		refill,
		challenges,
		leaderboards,
		rescue,
		message,
		lost,
		soloContinue,
		newChapter
	}

	public GameObject scorePanel;

	public GameObject medalPanel;

	public GameObject refillPanel;

	public GameObject challengesPanel;

	public GameObject rescuePanel;

	public GameObject messagePanel;

	public GameObject lostPanel;

	public GameObject soloContinuePanel;

	/// <summary>
	/// Makes the one-time panel preparation in Update run only on the first frame.
	/// </summary>
	private bool preparedPawns;

	/// <summary>
	/// Other player's health before and after relay healing, set by Start.
	/// </summary>
	public int refillLifeStart;

	public int refillLifeEnd;

	/// <summary>
	/// Best score read before this fight's score is saved. The chapter-unlock test relies on it
	/// still holding the old best.
	/// </summary>
	public long currentBestScore;

	/// <summary>
	/// Text from OnMessageWritten, copied into the game in Finished.
	/// </summary>
	private string message = string.Empty;

	/// <summary>
	/// An empty string means no friend was chosen. The rescue step and Finished branch on this.
	/// </summary>
	private string chosenFriend = string.Empty;

	/// <summary>
	/// Stays -1 unless Start finds a positive refillScore on a non-relay game.
	/// </summary>
	public long refillScore = -1L;

	private VictoryScreen.EVictoryScreenState state;

	public VictoryScreen.EVictoryScreenNext nextChoice;

	/// <summary>
	/// Inspector toggle that makes Update rerun Start once.
	/// </summary>
	public bool test;

	private bool _isTesting;

	/// <summary>
	/// If the scene has no GUIManager, this loads and instantiates the Managers prefab from
	/// Resources so the screen can run on its own.
	/// </summary>
	private void Awake()
	{
		GUIManager gUIManager = (GUIManager)UnityEngine.Object.FindObjectOfType(typeof(GUIManager));
		if (gUIManager == null)
		{
			UnityEngine.Object original = Resources.Load("Managers/Managers");
			UnityEngine.Object.Instantiate(original);
			FriendsManager.instance.GetUserDisplayname("TestUser");
		}
	}

	private void Start()
	{
		Debug.Log("VictoryScreen Start.");
		MenuGame menuGame = MenuManager.getInstance().currentMenuGame;
		// Without a current game, a sample solo game is built and testing is switched on, so the
		// saving block below is skipped.
		if (menuGame == null)
		{
			bool useTestGame = true;
			if (useTestGame)
			{
				menuGame = new MenuGame("dolph", MenuGame.EMenuGameMode.Solo);
				menuGame.state = MenuGame.EMenuGameState.Continue;
				menuGame.currentHealth = 35;
				menuGame.currentHealthMax = 45;
				menuGame.otherCharacter = "parker";
				menuGame.otherHealth = 5;
				menuGame.otherHealthMax = 45;
				menuGame.score = 364894L;
				menuGame.relayPlayer = "TestRelay";
				menuGame.round = 1;
				menuGame.owner = "TestOwner";
				MenuManager.getInstance().currentMenuGame = menuGame;
			}
			this.isTesting = true;
		}
		menuGame.message = string.Empty;
		if (menuGame.state != MenuGame.EMenuGameState.Relay)
		{
			// Score left over from a previous relay refill, taken as the refill score minus the
			// score the healing cost. For example, with a ratio of 0.5, a refill score of 100 and
			// 8 refilled life, 8 / 0.5 = 16, which leaves 84. This must run before the refill
			// fields are reset below.
			if (menuGame.refillScore > 0L)
			{
				this.refillScore = menuGame.refillScore - (long)((int)((float)menuGame.refilledLife / Tweakables.healingRatio));
			}
			// Relay data is cleared so it does not carry into a non-relay game, and the owner's
			// skin is taken from the character just played.
			menuGame.relayPlayer = string.Empty;
			menuGame.otherCharacter = string.Empty;
			menuGame.newOtherCharacter = string.Empty;
			menuGame.refilledLife = 0;
			menuGame.refillScore = 0L;
			menuGame.relayPlayerSkin = string.Empty;
			menuGame.ownerSkin = PlayerParameters.getInstance().GetCurrentSkinForCharacter(menuGame.GetEffectivelyPlayedCurrentCharacter());
		}
		else
		{
			menuGame.relayPlayerSkin = PlayerParameters.getInstance().GetCurrentSkinForCharacter(menuGame.GetEffectivelyPlayedCurrentCharacter());
		}
		menuGame.message = string.Empty;
		// All panels start hidden. OnNext activates them one at a time.
		NGUITools.SetActive(this.scorePanel, false);
		NGUITools.SetActive(this.medalPanel, false);
		NGUITools.SetActive(this.refillPanel, false);
		NGUITools.SetActive(this.challengesPanel, false);
		NGUITools.SetActive(this.rescuePanel, false);
		NGUITools.SetActive(this.messagePanel, false);
		NGUITools.SetActive(this.lostPanel, false);
		NGUITools.SetActive(this.soloContinuePanel, false);
		this.state = VictoryScreen.EVictoryScreenState.init;
		// currentHealth > 0 is the win test used throughout this class. A loss screen forces it to
		// 0, and otherwise it takes the player pawn's hp.
		if (GUIManager.GetInstance().menuState == GUIManager.MenuState.GameLose)
		{
			menuGame.currentHealth = 0;
		}
		else
		{
			menuGame.currentHealth = PawnManager.GetInstance().GetPlayerPawn().hp;
		}
		if (!this.isTesting)
		{
			Debug.Log("Saving values after fight.");
			// Winners of any mode are credited with the coins and fists earned in the fight.
			if (menuGame.currentHealth > 0)
			{
				long scoreTotal = ScoreManager.GetInstance().scoreTotal;
				int earnedCoins = ScoreManager.GetInstance().earnedCoins;
				PlayerParameters.getInstance().addMoneyCoin(earnedCoins);
				int earnedPaddos = ScoreManager.GetInstance().earnedPaddos;
				PlayerParameters.getInstance().addMoneyFist(earnedPaddos);
				if (menuGame.mode == MenuGame.EMenuGameMode.Solo)
				{
					// The game score accumulates across rounds, but the per-floor best is compared
					// with this fight's scoreTotal alone.
					menuGame.score += scoreTotal;
					GameEventManager.SetScoreVictorySolo(menuGame.score, menuGame.round);
					this.currentBestScore = PlayerParameters.getInstance().getBestScoreSoloForFloor(menuGame.round);
					if (scoreTotal > this.currentBestScore)
					{
						PlayerParameters.getInstance().setBestScoreForFloor(scoreTotal, menuGame.round, menuGame.GetEffectivelyPlayedCurrentCharacter(), true);
					}
					if (ScoreManager.GetInstance().perfectFlow)
					{
						PlayerParameters.getInstance().PerfectFlow(menuGame.round);
					}
					// Chapters are numbered from 1 in list order. The loop finds the first chapter
					// whose chEnd equals this round and stops there. Its rewards apply only if the
					// floor's best score, which now includes this fight, reaches bronze.
					int round = menuGame.round;
					int bronzeScore = GameParameters.GetInstance().roundLists[round - 1].bronzeScore;
					long bestScoreSoloForFloor = PlayerParameters.getInstance().getBestScoreSoloForFloor(round);
					int chapter = 0;
					foreach (Dictionary<string, object> chapterDict in GameParameters.GetInstance().chaptersSettings)
					{
						chapter++;
						// The setting is unboxed as a long and then narrowed to int.
						int chapterEnd = (int)((long)chapterDict["chEnd"]);
						if (chapterEnd == round)
						{
							if (bestScoreSoloForFloor >= (long)bronzeScore)
							{
								foreach (KeyValuePair<string, PlayerCharacter> characterEntry in PlayerParameters.getInstance().charactersDict)
								{
									foreach (PlayerAttack attack in characterEntry.Value.attackList)
									{
										// Secret attacks tied to this chapter are revealed, moving
										// from Secret to Locked, and the parameters are saved
										// after each one.
										if (attack.statusLocked == PlayerParameters.EStatusLocked.Secret && attack.revealConditionChapter == chapter)
										{
											Debug.Log("Unlock attack " + attack.attackName);
											HiddenRewardsManager.instance.UnlockedAttack(attack.attackName, characterEntry.Key);
											attack.statusLocked = PlayerParameters.EStatusLocked.Locked;
											PlayerParameters.getInstance().Save();
										}
									}
								}
								bool isLastChapter = chapter == GameParameters.GetInstance().chaptersSettings.Count;
								// The next chapter unlocks only the first time bronze is crossed.
								// With bronze at 1000, an old best of 900 and a fight score of
								// 1200, it unlocks. With an old best of 1100, it does not.
								// Clearing chapter 1 also unlocks CC mode.
								if (scoreTotal >= (long)bronzeScore && this.currentBestScore < (long)bronzeScore && !isLastChapter)
								{
									PlayerParameters.getInstance().PlayerJustUnlockedChapter(chapter + 1);
									if (chapter == 1)
									{
										PlayerParameters.getInstance().PlayerJustUnlockedCCMode();
									}
								}
								// Clearing the last chapter with bronze sets toBeContinued, which
								// OnContinue keeps.
								if (isLastChapter)
								{
									this.nextChoice = VictoryScreen.EVictoryScreenNext.toBeContinued;
								}
							}
							break;
						}
					}
					int goldScore = GameParameters.GetInstance().roundLists[round - 1].goldScore;
					// The rating prompt is requested only when gold is reached, the gold medal for
					// this round has not been won yet, and the round is in the trigger list.
					if (scoreTotal >= (long)goldScore && !HiddenRewardsManager.instance.HasPlayerWonGoldMedal(menuGame.round) && Tweakables.appiraterGoldMedalTriggerLevels.Contains(menuGame.round))
					{
						PlayerParameters.getInstance().AppiraterShouldBeShown();
					}
				}
				else
				{
					// Non-solo games advance the round here. Solo games advance it in Finished.
					menuGame.round++;
					if (menuGame.state == MenuGame.EMenuGameState.Relay)
					{
						// The rescue bonus goes both into the shown earned coins and into the
						// wallet.
						ScoreManager.GetInstance().earnedCoins += Tweakables.rescueBonusCoins;
						PlayerParameters.getInstance().addMoneyCoin(Tweakables.rescueBonusCoins);
						// Healing is score times healingRatio, truncated. If the result passes the
						// maximum, it becomes the larger of the maximum and the current health, so
						// health already above the maximum is not lowered. It is then raised to at
						// least 1. For example, with health 5, a maximum of 45 and 50 healed, 55
						// is capped to 45, giving a refill of 40.
						float healing = (float)scoreTotal * Tweakables.healingRatio;
						int healedLife = (int)healing;
						int newOtherHealth = menuGame.otherHealth + healedLife;
						if (newOtherHealth > menuGame.otherHealthMax)
						{
							newOtherHealth = Mathf.Max(menuGame.otherHealthMax, menuGame.otherHealth);
						}
						newOtherHealth = Mathf.Max(1, newOtherHealth);
						this.refillLifeStart = menuGame.otherHealth;
						this.refillLifeEnd = newOtherHealth;
						menuGame.refilledLife = newOtherHealth - menuGame.otherHealth;
						menuGame.refillScore = scoreTotal;
						menuGame.otherHealth = newOtherHealth;
						menuGame.state = MenuGame.EMenuGameState.Won;
						// Score is added to the game only when healing reached the maximum, and
						// only the part not spent on healing. For example, with a ratio of 0.5, a
						// score of 100 and a refill of 40, 40 / 0.5 = 80 is spent and 20 is added.
						long unusedScore = 0L;
						if (this.refillLifeEnd >= menuGame.otherHealthMax)
						{
							unusedScore = scoreTotal - (long)((int)((float)menuGame.refilledLife / Tweakables.healingRatio));
						}
						menuGame.score += unusedScore;
						OnlineNotificationsManager.instance.RelayCompleted(menuGame);
					}
					else if (menuGame.mode == MenuGame.EMenuGameMode.Duo)
					{
						// Duo healing uses ScoreManager.score rather than scoreTotal and is capped
						// at the maximum only, with no floor of 1.
						menuGame.score += scoreTotal;
						this.currentBestScore = PlayerParameters.getInstance().getBestScoreForDuo();
						if (menuGame.score > this.currentBestScore)
						{
							PlayerParameters.getInstance().setBestScoreForDuo(menuGame.score);
						}
						int healedLife = (int)((float)ScoreManager.GetInstance().score * Tweakables.healingRatio);
						int newOtherHealth = menuGame.otherHealth + healedLife;
						if (newOtherHealth > menuGame.otherHealthMax)
						{
							newOtherHealth = menuGame.otherHealthMax;
						}
						menuGame.refilledLife = newOtherHealth - menuGame.otherHealth;
						menuGame.refillScore = scoreTotal;
						menuGame.otherHealth = newOtherHealth;
					}
					else if (menuGame.mode == MenuGame.EMenuGameMode.Multi)
					{
						// The Multi best is compared with the accumulated game score. The floor
						// reached is recorded and the used boosters are consumed.
						menuGame.score += scoreTotal;
						this.currentBestScore = PlayerParameters.getInstance().getBestScoreForMulti();
						GameEventManager.SetScoreVictoryMulti(menuGame.score, menuGame.round);
						if (menuGame.score > this.currentBestScore)
						{
							PlayerParameters.getInstance().setBestScoreForMulti(menuGame.score, menuGame.GetEffectivelyPlayedCurrentCharacter());
						}
						PlayerParameters.getInstance().SetBestFloorMulti(menuGame.round);
						BoostersManager.GetInstance().ConsumeUsedItems();
					}
					// Every non-solo winner's game is saved here, and the player parameters are
					// saved for all winners.
					PlayerParameters.getInstance().saveGame(menuGame);
				}
				PlayerParameters.getInstance().Save();
			}
			else if (menuGame.mode == MenuGame.EMenuGameMode.Multi)
			{
				if (menuGame.state == MenuGame.EMenuGameState.Relay)
				{
					menuGame.state = MenuGame.EMenuGameState.Lost;
					OnlineNotificationsManager.instance.RelayCompleted(menuGame);
				}
				PlayerParameters.getInstance().saveGame(menuGame);
				PlayerParameters.getInstance().Save();
			}
			// Leaderboard scores are fetched under the round number for Solo and under a fixed key
			// for Multi.
			if (menuGame.mode == MenuGame.EMenuGameMode.Solo)
			{
				OnlineScoreManager.instance.RetrieveScore(menuGame.round.ToString(), false);
			}
			else if (menuGame.mode == MenuGame.EMenuGameMode.Multi)
			{
				OnlineScoreManager.instance.RetrieveScore("SCORE_MULTI", false);
			}
			OnlineAccountManager.instance.ImportantChange();
		}
		else
		{
			// In testing, fixed sample values fill ScoreManager so the panels have something to
			// show. Relay healing follows the real path but without the floor of 1 and without
			// saving.
			ScoreManager.GetInstance().score = 240589L;
			ScoreManager.GetInstance().earnedCoins = 140;
			ScoreManager.GetInstance().earnedPaddos = 3;
			ScoreManager.GetInstance().scoreTotal = 249589L;
			long testScore = 240589L;
			if (menuGame.state == MenuGame.EMenuGameState.Relay)
			{
				int healedLife = (int)((float)testScore * Tweakables.healingRatio);
				int newOtherHealth = menuGame.otherHealth + healedLife;
				if (newOtherHealth > menuGame.otherHealthMax)
				{
					newOtherHealth = Mathf.Max(menuGame.otherHealthMax, menuGame.otherHealth);
				}
				this.refillLifeStart = menuGame.otherHealth;
				this.refillLifeEnd = newOtherHealth;
				menuGame.refilledLife = newOtherHealth - menuGame.otherHealth;
				menuGame.refillScore = testScore;
				menuGame.otherHealth = newOtherHealth;
			}
		}
		// Moves the sequence out of init.
		this.OnNext();
	}

	/// <summary>
	/// When true, Start skips saving, and the challenges panel is skipped in the score step.
	/// </summary>
	public bool isTesting
	{
		get
		{
			return this._isTesting;
		}
		set
		{
			this._isTesting = value;
		}
	}

	private void Update()
	{
		if (this.test)
		{
			this.Start();
			this.test = false;
			this.isTesting = true;
		}
		// Runs on the first frame only. For relay, won or Duo games with another character, the
		// refill panel is activated just long enough for Prepare to run and then hidden again. A
		// Solo winner's medal panel is prepared instead.
		if (!this.preparedPawns)
		{
			Debug.Log("Pawns not prepared.");
			MenuGame menuGame = MenuManager.getInstance().currentMenuGame;
			if (menuGame != null && (menuGame.state == MenuGame.EMenuGameState.Relay || menuGame.state == MenuGame.EMenuGameState.Won || menuGame.mode == MenuGame.EMenuGameMode.Duo) && menuGame.GetEffectivelyPlayedOtherCharacter() != null && menuGame.GetEffectivelyPlayedOtherCharacter().CompareTo(string.Empty) != 0)
			{
				NGUITools.SetActive(this.refillPanel, true);
				this.refillPanel.GetComponent<RefillPanel>().Prepare(true);
				NGUITools.SetActive(this.refillPanel, false);
			}
			else if (menuGame != null && menuGame.mode == MenuGame.EMenuGameMode.Solo && menuGame.currentHealth > 0)
			{
				Debug.Log("Prepare medal completion pawn.");
				this.medalPanel.GetComponent<MedalPanel>().Prepare();
			}
			this.preparedPawns = true;
		}
	}

	/// <summary>
	/// Advances the result sequence by one step: it hides the current step's panel, picks the next
	/// state and shows it, or calls Finish at the end. It is called by Start, by the button
	/// handlers and by the pop-up callbacks.
	/// </summary>
	public void OnNext()
	{
		Debug.Log("OnNext (current state: " + this.state + ")");
		MenuGame menuGame = MenuManager.getInstance().currentMenuGame;
		switch (this.state)
		{
		case VictoryScreen.EVictoryScreenState.init:
			// Without a game, the sequence stays in init.
			if (menuGame == null)
			{
				return;
			}
			// Winners see the score panel. Multi losers go straight to challenges, a Duo loser
			// whose partner is alive gets the message panel, and anyone else gets the lost panel.
			if (menuGame.currentHealth > 0)
			{
				this.state = VictoryScreen.EVictoryScreenState.score;
				NGUITools.SetActive(this.scorePanel, true);
				this.scorePanel.GetComponent<ScorePanel>().Begin();
			}
			else if (menuGame.mode == MenuGame.EMenuGameMode.Multi)
			{
				this.state = VictoryScreen.EVictoryScreenState.challenges;
				NGUITools.SetActive(this.challengesPanel, true);
				this.challengesPanel.GetComponent<ChallengesPanel>().Begin();
			}
			else if (menuGame.mode == MenuGame.EMenuGameMode.Duo && menuGame.currentHealth <= 0 && menuGame.otherHealth > 0)
			{
				this.state = VictoryScreen.EVictoryScreenState.message;
				NGUITools.SetActive(this.messagePanel, true);
			}
			else
			{
				this.state = VictoryScreen.EVictoryScreenState.lost;
				NGUITools.SetActive(this.lostPanel, true);
			}
			break;
		case VictoryScreen.EVictoryScreenState.score:
			NGUITools.SetActive(this.scorePanel, false);
			if (menuGame.mode == MenuGame.EMenuGameMode.Solo)
			{
				this.state = VictoryScreen.EVictoryScreenState.medal;
				NGUITools.SetActive(this.medalPanel, true);
				this.medalPanel.GetComponent<MedalPanel>().Begin();
			}
			else if (menuGame.mode == MenuGame.EMenuGameMode.Multi && menuGame.owner.CompareTo(PlayerParameters.getInstance().getCloudBuilderLogin()) == 0)
			{
				this.state = VictoryScreen.EVictoryScreenState.challenges;
				if (this.isTesting)
				{
					this.OnNext();
				}
				else
				{
					NGUITools.SetActive(this.challengesPanel, true);
					this.challengesPanel.GetComponent<ChallengesPanel>().Begin();
				}
			}
			else if (menuGame.mode == MenuGame.EMenuGameMode.Multi && (menuGame.state == MenuGame.EMenuGameState.Relay || menuGame.state == MenuGame.EMenuGameState.Won) && menuGame.GetEffectivelyPlayedOtherCharacter() != null && menuGame.GetEffectivelyPlayedOtherCharacter().CompareTo(string.Empty) != 0)
			{
				this.state = VictoryScreen.EVictoryScreenState.refill;
				NGUITools.SetActive(this.refillPanel, true);
				this.refillPanel.GetComponent<RefillPanel>().Begin();
			}
			else
			{
				this.state = VictoryScreen.EVictoryScreenState.challenges;
				if (this.isTesting)
				{
					this.OnNext();
				}
				else
				{
					NGUITools.SetActive(this.challengesPanel, true);
					this.challengesPanel.GetComponent<ChallengesPanel>().Begin();
				}
			}
			break;
		case VictoryScreen.EVictoryScreenState.medal:
			NGUITools.SetActive(this.medalPanel, false);
			this.state = VictoryScreen.EVictoryScreenState.challenges;
			NGUITools.SetActive(this.challengesPanel, true);
			this.challengesPanel.GetComponent<ChallengesPanel>().Begin();
			break;
		case VictoryScreen.EVictoryScreenState.refill:
			NGUITools.SetActive(this.refillPanel, false);
			this.state = VictoryScreen.EVictoryScreenState.challenges;
			NGUITools.SetActive(this.challengesPanel, true);
			this.challengesPanel.GetComponent<ChallengesPanel>().Begin();
			break;
		case VictoryScreen.EVictoryScreenState.challenges:
			// In testing, the challenges panel was never shown, so it is not hidden.
			if (!this.isTesting)
			{
				NGUITools.SetActive(this.challengesPanel, false);
			}
			// Relay, lost and won games, and Duo games with a player alive, end on the message
			// panel. Other games open the leaderboards pop-up.
			if (menuGame.state == MenuGame.EMenuGameState.Relay || menuGame.state == MenuGame.EMenuGameState.Lost || menuGame.state == MenuGame.EMenuGameState.Won || (menuGame.mode == MenuGame.EMenuGameMode.Duo && (menuGame.currentHealth > 0 || menuGame.otherHealth > 0)))
			{
				this.state = VictoryScreen.EVictoryScreenState.message;
				NGUITools.SetActive(this.messagePanel, true);
			}
			else
			{
				this.state = VictoryScreen.EVictoryScreenState.leaderboards;
				// The handler is subscribed before the pop-up opens and removes itself when the
				// pop-up closes.
				PopUpMainPanel.OnPopUpClosed += new PopUpMainPanel.PopUpEvents(this.OnLeaderboardsPopUpClosed);
				MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.Leaderboards);
			}
			break;
		case VictoryScreen.EVictoryScreenState.leaderboards:
			// Reached when the leaderboards pop-up closes. In Solo, a just-unlocked chapter shows
			// an information pop-up and overrides the player's button choice: chapter 2 goes to
			// the main menu and other chapters go to the tower.
			if (menuGame.mode == MenuGame.EMenuGameMode.Solo)
			{
				int justUnlockedChapter = PlayerParameters.getInstance().GetJustUnlockedChapter();
				if (justUnlockedChapter > 0)
				{
					this.state = VictoryScreen.EVictoryScreenState.newChapter;
					if (justUnlockedChapter == 2)
					{
						this.nextChoice = VictoryScreen.EVictoryScreenNext.quitToMain;
					}
					else
					{
						this.nextChoice = VictoryScreen.EVictoryScreenNext.quit;
					}
					PopUpMainPanel.informationKey = "chapter_unlocked";
					// Chapters are numbered from 1, so the settings list is indexed at one less.
					string chapterName = (string)((Dictionary<string, object>)GameParameters.GetInstance().chaptersSettings[justUnlockedChapter - 1])["name"];
					PopUpMainPanel.informationParam = Localization.instance.Get("chapter_name_" + chapterName);
					MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.Information);
					PopUpMainPanel.OnPopUpClosed += new PopUpMainPanel.PopUpEvents(this.OnNewChapterSeen);
				}
				else
				{
					this.Finish();
				}
			}
			else if (menuGame.mode == MenuGame.EMenuGameMode.Duo)
			{
				this.Finish();
			}
			else if (menuGame.mode == MenuGame.EMenuGameMode.Multi)
			{
				// Multi games offer the rescue panel, where OnFriendChosen may set a friend.
				this.state = VictoryScreen.EVictoryScreenState.rescue;
				NGUITools.SetActive(this.rescuePanel, true);
			}
			break;
		case VictoryScreen.EVictoryScreenState.rescue:
			NGUITools.SetActive(this.rescuePanel, false);
			// With no friend chosen, a winner finishes and a loser sees the lost panel. Choosing a
			// friend leads to the message panel.
			if (this.chosenFriend.CompareTo(string.Empty) == 0)
			{
				if (menuGame.currentHealth > 0)
				{
					this.Finish();
				}
				else
				{
					this.state = VictoryScreen.EVictoryScreenState.lost;
					NGUITools.SetActive(this.lostPanel, true);
				}
			}
			else
			{
				this.state = VictoryScreen.EVictoryScreenState.message;
				NGUITools.SetActive(this.messagePanel, true);
			}
			break;
		case VictoryScreen.EVictoryScreenState.message:
			NGUITools.SetActive(this.messagePanel, false);
			this.Finish();
			break;
		case VictoryScreen.EVictoryScreenState.lost:
			NGUITools.SetActive(this.lostPanel, false);
			// Non-Multi losers continue to challenges, and from there to the message panel or the
			// leaderboards.
			if (menuGame.mode == MenuGame.EMenuGameMode.Multi)
			{
				this.Finish();
			}
			else
			{
				this.state = VictoryScreen.EVictoryScreenState.challenges;
				NGUITools.SetActive(this.challengesPanel, true);
				this.challengesPanel.GetComponent<ChallengesPanel>().Begin();
			}
			break;
		case VictoryScreen.EVictoryScreenState.soloContinue:
			NGUITools.SetActive(this.soloContinuePanel, false);
			this.Finish();
			break;
		// Reached from OnNewChapterSeen after the chapter pop-up closes.
		case VictoryScreen.EVictoryScreenState.newChapter:
			this.Finish();
			break;
		}
		Debug.Log("End of OnNext (new state: " + this.state + ")");
	}

	/// <summary>
	/// A non-empty name makes Finished send the Multi game as a relay to this friend.
	/// </summary>
	public void OnFriendChosen(string friendName)
	{
		this.chosenFriend = friendName;
	}

	public void OnMessageWritten(string messageContent)
	{
		this.message = messageContent;
	}

	/// <summary>
	/// Maps the leaderboards pop-up buttons to continue, quit or restart, each of which advances
	/// the sequence.
	/// </summary>
	public void OnLeaderboardsPopUpClosed(PopUpMainPanel.EPopUpButtonType buttonType)
	{
		PopUpMainPanel.OnPopUpClosed -= new PopUpMainPanel.PopUpEvents(this.OnLeaderboardsPopUpClosed);
		switch (buttonType)
		{
		case PopUpMainPanel.EPopUpButtonType.Validate:
			this.OnContinue();
			break;
		case PopUpMainPanel.EPopUpButtonType.Cancel:
			this.OnQuit();
			break;
		case PopUpMainPanel.EPopUpButtonType.ThirdButton:
			this.OnRestart();
			break;
		}
	}

	public void OnContinue()
	{
		// Keeps toBeContinued so that the ending after the last chapter is not replaced by next.
		if (this.nextChoice != VictoryScreen.EVictoryScreenNext.toBeContinued)
		{
			this.nextChoice = VictoryScreen.EVictoryScreenNext.next;
		}
		this.OnNext();
	}

	public void OnRestart()
	{
		this.nextChoice = VictoryScreen.EVictoryScreenNext.restart;
		this.OnNext();
	}

	public void OnQuit()
	{
		this.nextChoice = VictoryScreen.EVictoryScreenNext.quit;
		this.OnNext();
	}

	/// <summary>
	/// Same effect as OnQuit.
	/// </summary>
	public void OnSaveAndQuitMulti()
	{
		this.nextChoice = VictoryScreen.EVictoryScreenNext.quit;
		this.OnNext();
	}

	public void OnNewChapterSeen(PopUpMainPanel.EPopUpButtonType type)
	{
		PopUpMainPanel.OnPopUpClosed -= new PopUpMainPanel.PopUpEvents(this.OnNewChapterSeen);
		this.OnNext();
	}

	/// <summary>
	/// Shows the beta-test pop-up first when enabled. Finished then runs after it closes.
	/// </summary>
	private void Finish()
	{
		if (Tweakables.activeBetaTestPopUp)
		{
			MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.BetaTest);
			PopUpMainPanel.OnPopUpClosed += new PopUpMainPanel.PopUpEvents(this.OnBetaTestPopUpClosed);
		}
		else
		{
			this.Finished();
		}
	}

	private void OnBetaTestPopUpClosed(PopUpMainPanel.EPopUpButtonType buttonType)
	{
		PopUpMainPanel.OnPopUpClosed -= new PopUpMainPanel.PopUpEvents(this.OnBetaTestPopUpClosed);
		this.Finished();
	}

	/// <summary>
	/// Applies the final choices and leaves the screen. Without a game, it goes straight to the
	/// main menu.
	/// </summary>
	private void Finished()
	{
		MenuGame menuGame = MenuManager.getInstance().currentMenuGame;
		Debug.Log("Finished!");
		if (menuGame == null)
		{
			MenuManager.getInstance().GoToScene(MenuManager.EMenuState.MainMenuScene);
			return;
		}
		ChallengesManager.instance.RoundEnded();
		menuGame.message = this.message;
		if (menuGame.mode == MenuGame.EMenuGameMode.Solo)
		{
			// Solo games restore full health and reset the score. next advances the round and
			// records the level, while restart reloads the same round.
			menuGame.currentHealth = menuGame.currentHealthMax;
			menuGame.score = 0L;
			switch (this.nextChoice)
			{
			case VictoryScreen.EVictoryScreenNext.next:
				menuGame.round++;
				PlayerParameters.getInstance().SetCurrentKOTTLevel(menuGame.round);
				GameEventManager.ChangeScene("loadingScene");
				break;
			case VictoryScreen.EVictoryScreenNext.quit:
				MenuManager.getInstance().GoToScene(MenuManager.EMenuState.KingOfTheTowerScene);
				break;
			case VictoryScreen.EVictoryScreenNext.restart:
				GameEventManager.ChangeScene("loadingScene");
				break;
			case VictoryScreen.EVictoryScreenNext.quitToMain:
				MenuManager.getInstance().GoToScene(MenuManager.EMenuState.MainMenuScene);
				break;
			case VictoryScreen.EVictoryScreenNext.toBeContinued:
				MenuManager.getInstance().GoToScene(MenuManager.EMenuState.ToBeContinued);
				break;
			}
		}
		else
		{
			// keepGame is cleared when the game is over as lost, so that it is not saved.
			bool keepGame = true;
			if (menuGame.currentHealth > 0)
			{
				// A winner in a relay or won game completes the relay. A Duo winner sends the
				// relay back, and a Multi winner with a friend sends it to that friend. A Multi
				// winner choosing next continues and returns before any save. Otherwise the game
				// returns to the User state.
				if (menuGame.state == MenuGame.EMenuGameState.Relay || menuGame.state == MenuGame.EMenuGameState.Won)
				{
					menuGame.state = MenuGame.EMenuGameState.Won;
					MenuGamesManager.getInstance().OnGameRelayCompleted(menuGame);
					OnlineAccountManager.instance.ImportantChange();
				}
				else if (menuGame.mode == MenuGame.EMenuGameMode.Duo)
				{
					MenuGamesManager.getInstance().OnGameRelaySent(menuGame);
					OnlineAccountManager.instance.ImportantChange();
				}
				else if (menuGame.mode == MenuGame.EMenuGameMode.Multi && this.chosenFriend.CompareTo(string.Empty) != 0)
				{
					menuGame.relayPlayer = this.chosenFriend;
					MenuGamesManager.getInstance().OnGameRelaySent(menuGame);
					OnlineAccountManager.instance.ImportantChange();
				}
				else if (menuGame.mode == MenuGame.EMenuGameMode.Multi && this.nextChoice == VictoryScreen.EVictoryScreenNext.next)
				{
					MenuGamesManager.getInstance().OnGameContinued(menuGame);
					OnlineAccountManager.instance.ImportantChange();
					GameEventManager.ChangeScene("loadingScene");
					return;
				}
				else
				{
					menuGame.state = MenuGame.EMenuGameState.User;
				}
			}
			else if (menuGame.mode == MenuGame.EMenuGameMode.Duo)
			{
				MenuGamesManager.getInstance().OnGameRelaySent(menuGame);
				if (menuGame.otherHealth == 0)
				{
					MenuGamesManager.getInstance().OnGameLost(menuGame);
					keepGame = false;
				}
			}
			else if (menuGame.mode == MenuGame.EMenuGameMode.Multi)
			{
				// A Multi loser in a relay or lost game completes it as lost. Choosing a friend
				// sends it as a rescue relay, and otherwise the game is lost.
				if (menuGame.state == MenuGame.EMenuGameState.Relay || menuGame.state == MenuGame.EMenuGameState.Lost)
				{
					menuGame.state = MenuGame.EMenuGameState.Lost;
					MenuGamesManager.getInstance().OnGameRelayCompleted(menuGame);
					MenuGamesManager.getInstance().OnGameLost(menuGame);
					keepGame = false;
				}
				else if (this.chosenFriend.CompareTo(string.Empty) != 0)
				{
					menuGame.relayPlayer = this.chosenFriend;
					MenuGamesManager.getInstance().OnGameRelaySent(menuGame);
				}
				else
				{
					MenuGamesManager.getInstance().OnGameLost(menuGame);
					keepGame = false;
				}
			}
			if (keepGame)
			{
				PlayerParameters.getInstance().saveGame(menuGame);
			}
			PlayerParameters.getInstance().Save();
			OnlineAccountManager.instance.ImportantChange();
			MenuManager.getInstance().GoToScene(MenuManager.EMenuState.MainMenuScene);
		}
	}
}
