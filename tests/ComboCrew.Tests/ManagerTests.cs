/*
 * Checks the managers through play: King of the Tower setup, challenge lists and trophies,
 * challenge rewards, menu tutos, the super move tuto, profile reset, the coins cheat, hidden
 * rewards and a retry after a lost floor. Many tests change the profile, save it, call
 * Play.Relaunch and check the value again, so those assertions read state loaded back from
 * storage. Fights are driven with the F and H keys through Defeat, which counts knockouts by the
 * OnHpZero event.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ManagerTests
{

	[Fact]
	public void KingOfTheTowerFightsTheChosenFloorWithTheChosenCharacter()
	{
		Play.ToWelcome();
		Play.ToKotFight("dolph");

		// Waits up to 5 s for the Arena scene before reading the game the menu set up.
		Play.Until(() => EngineLoop.loadedLevelName == "Arena", 5f);
		MenuGame game = MenuManager.getInstance().currentMenuGame;
		Assert.Equal(MenuGame.EMenuGameMode.Solo, game.mode);
		Assert.Equal(1, game.round);
		Assert.Equal("dolph", game.currentCharacter);
		Assert.Equal(MenuManager.EMenuState.IngameScene, MenuManager.getInstance().menuState);
	}

	// A Solo fight on floor 1 chosen in King of the Tower, through the pre-fight screens, until it runs.
	static void ToRunningFight(string character)
	{
		Play.ToKotFight(character);
		Play.ThroughPreFight();
	}

	// Hits enemies with the test keys until that many more of them are knocked out.
	static void Defeat(int enemies)
	{
		int knockedOut = 0;
		// Counts only OnHpZero events for objects that carry a PawnAI, the enemies' component in
		// these tests.
		GameEventManager.GameObjectEvent counter = go => { if (go.GetComponent<PawnAI>() != null) knockedOut++; };
		GameEventManager.OnHpZero += counter;
		// F and H alternate every 0.3 s, at most 200 presses or about 60 s of fight, and the loop
		// stops as soon as the count reaches the target.
		for (int i = 0; i < 200 && knockedOut < enemies; i++)
		{
			Play.Key(i % 2 == 0 ? KeyCode.F : KeyCode.H);
			Play.Wait(0.3f);
		}
		GameEventManager.OnHpZero -= counter;
		// The count must equal the target exactly, so a press that knocks out two enemies when one
		// more was asked makes the test fail.
		Assert.Equal(enemies, knockedOut);
	}

	static void QuitFight()
	{
		Play.Click("HUD/pauseButton");
		Play.Click("PauseScreen(Clone)/Quit");
	}

	static List<string> Current()
	{
		// Copies the current challenge list and maps it to names in the same order; the tests
		// compare these ordered lists.
		return new List<Challenge>(ChallengesManager.instance.currentChallenges).ConvertAll(c => c.challengeName);
	}

	[Fact]
	public void TheListsRollWhenTheRoundEndsAndATrophyUnlocksAtItsThreshold()
	{
		Play.ToWelcome();
		// Challenge 1 is set to 4 occurrences and saved; the relaunch loads that value back, so
		// one more knockout completes defeat_five_enemies.
		Challenge fiveEnemies = ChallengesManager.instance.GetChallenge(1);
		fiveEnemies.currentOccurences = 4;
		Play.Profile.SaveChallenge(fiveEnemies);
		Play.Relaunch();
		Play.Until(() => EngineLoop.loadedLevelName == "FrontendScene", 5f);

		ToRunningFight("parker");
		Assert.Equal(new List<string> { "kot_floor_1", "defeat_five_enemies", "combo_twenty" }, Current());
		// The trophy with threshold 1 must be locked before the fight and unlocked after the first
		// completed challenge.
		Trophie firstSteps = ChallengesManager.instance.trophiesList.Find(t => t.threshold == 1);
		Assert.Equal(PlayerParameters.EStatusLocked.Locked, firstSteps.statusLocked);
		Defeat(1);
		Assert.Equal(PlayerParameters.EStatusLocked.Unlocked, firstSteps.statusLocked);
		// Completing a challenge mid-fight leaves the current list as it was.
		Assert.Equal(new List<string> { "kot_floor_1", "defeat_five_enemies", "combo_twenty" }, Current());

		// Quitting ends the round: kot_floor_1 stays, and defeat_five_enemies and combo_twenty
		// give way to the next two.
		QuitFight();
		Assert.Equal(new List<string> { "kot_floor_1", "counter_three_hits", "reach_floor_three" }, Current());
	}

	[Fact]
	public void AChallengeThatReachesItsOccurrencesUnlocksPaysAndIsSaved()
	{
		Play.ToWelcome();
		ToRunningFight("parker");
		int coins = Play.Profile.getMoneyCoin();
		int fists = Play.Profile.getMoneyFist();
		Challenge floorOne = ChallengesManager.instance.GetChallengeForKOTLevel(1);
		Defeat(1);
		// After one knockout the floor challenge is still locked; it unlocks after the second.
		Assert.Equal(PlayerParameters.EStatusLocked.Locked, floorOne.statusLocked);
		Defeat(1);
		Assert.Equal(PlayerParameters.EStatusLocked.Unlocked, floorOne.statusLocked);
		// The coin and fist gains must equal the rewards of every challenge unlocked so far, each
		// counted once.
		List<Challenge> won = ChallengesManager.instance.challengesList.FindAll(c => c.statusLocked == PlayerParameters.EStatusLocked.Unlocked);
		Assert.Equal(coins + won.Sum(c => c.goldReward), Play.Profile.getMoneyCoin());
		Assert.Equal(fists + won.Sum(c => c.fistReward), Play.Profile.getMoneyFist());

		// After the relaunch, both the unlocked status and the coins come from the saved profile.
		Play.Relaunch();
		Assert.Equal(PlayerParameters.EStatusLocked.Unlocked, ChallengesManager.instance.GetChallengeForKOTLevel(1).statusLocked);
		Assert.Equal(coins + won.Sum(c => c.goldReward), Play.Profile.getMoneyCoin());
	}

	// A profile that has won floor 1, relaunched and on to the main menu, where the menu tutos start
	static void ToMainMenuWithFloorOneWon()
	{
		Play.ToWelcome();
		// A best score of 600 on floor 1 with parker marks the floor as won; it is saved before
		// the relaunch, so the frontend starts from it.
		Play.Profile.setBestScoreForFloor(600, 1, "parker", true);
		Play.Profile.Save();
		Play.Relaunch();
		Play.Until(() => EngineLoop.loadedLevelName == "FrontendScene", 5f);
		Play.Click("FrontendScene/WelcomeScreen/PlayButton");
		// GameHost.Click returns whether a click happened, as the last test checks, and its result
		// is not checked here, so the promo popup may or may not be shown.
		GameHost.Click(Play.Popups + "CrossPromoPanel(Clone)/CancelButton");
	}

	[Fact]
	public void AMenuTutoRunsWhenItsConditionIsMetAndCompletesOnce()
	{
		ToMainMenuWithFloorOneWon();
		Play.Wait(0.5f);
		// Half a second after the main menu opens, the fighters tuto is the one running.
		Assert.Equal("fighters", TutosManager.instance.currentTuto.tutoName);
		Play.Click("FrontendScene/MainMenuScreen/FightersButton");
		Play.Until(() => MenuManager.getInstance().menuState == MenuManager.EMenuState.FightersScene, 3f);
		Assert.True(Play.Profile.hasTutoBeenCompleted("fighters"));

		Play.Relaunch();
		Play.Until(() => EngineLoop.loadedLevelName == "FrontendScene", 5f);
		Play.Click("FrontendScene/WelcomeScreen/PlayButton");
		// After it completes and the game relaunches, the fighters tuto is gone from the list and
		// does not run again.
		Assert.Null(TutosManager.instance.tutosList.Find(t => t.tutoName == "fighters"));
		Assert.True(TutosManager.instance.currentTuto == null || TutosManager.instance.currentTuto.tutoName != "fighters");
	}

	[Fact]
	public void AfterFightersTheTrainTutoShowsOnlyOnTheFightersScreen()
	{
		ToMainMenuWithFloorOneWon();
		Play.Click("FrontendScene/MainMenuScreen/FightersButton");
		// The panel shows at once on the fighters screen, and Escape leaves the screen and the
		// panel with it.
		Assert.NotNull(GameObject.Find("FrontendTutosPanel"));
		Play.Key(KeyCode.Escape);
		Play.Wait(1f);
		Assert.Null(GameObject.Find("FrontendTutosPanel"));

		MenuGamesManager.getInstance().LaunchNewGameSolo(1, "parker");
		Play.ThroughPreFight();
		QuitFight();
		Play.Until(() => MenuManager.getInstance().menuState == MenuManager.EMenuState.KingOfTheTowerScene, 10f);
		Play.Key(KeyCode.Escape);
		Play.Wait(1f);
		// Back on the main menu the panel is absent; it comes back only when the fighters screen
		// opens again.
		Assert.Equal(MenuManager.EMenuState.MainMenuScene, MenuManager.getInstance().menuState);
		Assert.Null(GameObject.Find("FrontendTutosPanel"));
		Play.Click("FrontendScene/MainMenuScreen/FightersButton");
		Assert.NotNull(GameObject.Find("FrontendTutosPanel"));
	}

	[Fact]
	public void TheSuperMoveTutoFreezesTheFightUntilTheSuperButtonAndCountsOnceTheFloorIsWon()
	{
		Play.ToWelcome();
		// The swipe tuto is marked completed and saved, so after the relaunch it does not run and
		// superMove is the current tuto on floor 9.
		Play.Profile.tutoHasBeenCompleted("swipe");
		Play.Profile.Save();
		Play.Relaunch();
		Play.Until(() => EngineLoop.loadedLevelName == "FrontendScene", 5f);
		Random.seed = 1;
		MenuGamesManager.getInstance().LaunchNewGameSolo(9, "parker");
		Play.ThroughPreFight();
		Assert.Equal("superMove", TutosManager.instance.currentTuto.tutoName);
		bool frozen = false;
		GameEventManager.OnTutoFreezeGame += () => frozen = true;
		// Cycles normal hits and the four power-move keys 0.3 s apart, at most 100 presses, until
		// the tuto freezes the game.
		KeyCode[] moves = { KeyCode.F, KeyCode.Y, KeyCode.H, KeyCode.R, KeyCode.F, KeyCode.N, KeyCode.H, KeyCode.V };
		for (int n = 0; n < 100 && !frozen; n++)
		{
			Play.Key(moves[n % moves.Length]);
			Play.Wait(0.3f);
		}
		Assert.True(TutosManager.instance.tutoHasFrozenScreen);
		long score = ScoreManager.GetInstance().score;
		// While the game is frozen, a key press and 10 s of waiting change nothing, and the score
		// stays where it was.
		Play.Key(KeyCode.F);
		Play.Wait(10f);
		Assert.True(TutosManager.instance.tutoHasFrozenScreen);
		Assert.Equal(score, ScoreManager.GetInstance().score);

		Play.Click("HUD/superButton");
		Assert.False(TutosManager.instance.tutoHasFrozenScreen);
		Assert.Equal(FightManager.SuperMoveState.WaitingInput, FightManager.GetInstance().superMoveState);
		// The super button ends the freeze and takes the tuto off the list at once, but the
		// profile records it as completed only once the floor is won.
		Assert.Null(TutosManager.instance.tutosList.Find(t => t.tutoName == "superMove"));
		Assert.False(Play.Profile.hasTutoBeenCompleted("superMove"));
		Play.WinFight();
		Assert.True(Play.Profile.hasTutoBeenCompleted("superMove"));
	}

	[Fact]
	public void ResetProfileBringsBackANewProfile()
	{
		Play.ToWelcome();
		// The starting coins are kept to check that the reset brings them back, both at once and
		// after another relaunch.
		int coins = Play.Profile.getMoneyCoin();
		Play.Profile.addMoneyCoin(1000);
		Play.Profile.getCharacter("gina").statusLocked = PlayerParameters.EStatusLocked.Unlocked;
		Challenge first = ChallengesManager.instance.GetChallenge(1);
		first.statusLocked = PlayerParameters.EStatusLocked.Unlocked;
		Play.Profile.SaveChallenge(first);
		Play.Profile.tutoHasBeenCompleted("fighters");
		// A Multi game is launched so the saved profile holds a game, and the reset must empty the
		// games list.
		MenuGamesManager.getInstance().LaunchNewGame("parker", MenuGame.EMenuGameMode.Multi);
		Play.Profile.Save();
		Play.Relaunch();
		Play.Until(() => EngineLoop.loadedLevelName == "FrontendScene", 5f);
		Assert.NotEmpty(MenuGamesManager.getInstance().games);

		Play.Click("FrontendScene/WelcomeScreen/OptionsButton");
		Play.Click("FrontendScene/OtherOptionsScreen/androidResetGameButton");
		Play.Click(Play.Popups + "ResetPPConfirmationPanel(Clone)/ValidateButton");

		Assert.Equal(coins, Play.Profile.getMoneyCoin());
		Assert.NotEqual(PlayerParameters.EStatusLocked.Unlocked, Play.Profile.getCharacter("gina").statusLocked);
		Assert.Equal(PlayerParameters.EStatusLocked.Locked, ChallengesManager.instance.GetChallenge(1).statusLocked);
		Assert.False(Play.Profile.hasTutoBeenCompleted("fighters"));
		Assert.Empty(MenuGamesManager.getInstance().games);
		Play.Relaunch();
		Assert.Equal(coins, Play.Profile.getMoneyCoin());
	}

	[Fact]
	public void CoinsUpCheatAddsHalfAMillionCoinsAndSavesThem()
	{
		Play.ToWelcome();
		int coins = Play.Profile.getMoneyCoin();
		// The cheats panel is built on a fresh GameObject; after Show and a short wait, ApplyCheat
		// applies the entry it starts on, which adds 500000 coins.
		CheatCodesManager cheats = new GameObject("CheatCodes").AddComponent<CheatCodesManager>();
		cheats.Show();
		Play.Wait(0.1f);
		cheats.ApplyCheat();
		Assert.Equal(coins + 500000, Play.Profile.getMoneyCoin());

		Play.Relaunch();
		Assert.Equal(coins + 500000, Play.Profile.getMoneyCoin());
	}

	[Fact]
	public void EachHiddenRewardRewardsOnce()
	{
		Play.ToWelcome();
		int fists = Play.Profile.getMoneyFist();
		Play.Click("FrontendScene/WelcomeScreen/lamp");
		Assert.Equal(fists + 1, Play.Profile.getMoneyFist());
		Play.Click("FrontendScene/WelcomeScreen/lamp");
		// Two clicks bring two fists in all; EarnedGoldMedal(1) answers true once and false on the
		// next call.
		Assert.True(HiddenRewardsManager.instance.EarnedGoldMedal(1));
		Assert.False(HiddenRewardsManager.instance.EarnedGoldMedal(1));
		Assert.Equal(fists + 2, Play.Profile.getMoneyFist());

		Play.Relaunch();
		Play.Until(() => MenuManager.getInstance().menuState == MenuManager.EMenuState.WelcomeScene && EngineLoop.loadedLevelName == "FrontendScene", 10f);
		Play.Click("FrontendScene/WelcomeScreen/lamp");
		// After a relaunch the lamp gives nothing more, because the earned rewards were saved.
		Assert.Equal(fists + 2, Play.Profile.getMoneyFist());
	}

	[Fact]
	public void AfterALostFloorContinueIsDisabledAndRestartFightsItAgain()
	{
		Play.ToWelcome();
		ToRunningFight("parker");
		Play.Until(() => Play.Gui == GUIManager.MenuState.GameLose, 300f);
		Play.ThroughResults("CancelButton", () => MenuManager.getInstance().popUpType == PopUpMainPanel.EPopUpType.Leaderboards);
		// GameHost.Click returns false here, because the Validate (continue) button can't be
		// clicked after a lost floor.
		Assert.False(GameHost.Click(Play.Popups + "LeaderboardsPanel(Clone)/ValidateButton"));
		Play.Click(Play.Popups + "LeaderboardsPanel(Clone)/ThirdButton");
		Play.Until(() => Play.Gui == GUIManager.MenuState.ChallengesReminder, 10f);
		// ThirdButton fights the same floor again, so the game is still at round 1.
		Assert.Equal(1, MenuManager.getInstance().currentMenuGame.round);
	}
}
