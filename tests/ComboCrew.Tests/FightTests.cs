/*
 * Drives whole fights through the test helpers and checks what they leave behind: keys and touches
 * that land hits, score, combo and waves, won and lost floors, pause and its cheats, restarts, the
 * ending and boosters. Most tests start at the Welcome screen and reach a running fight through
 * ToFight, which seeds Unity's random generator before the launch. Hits are watched by adding a
 * lambda to GameEventManager.OnPlayerTargetHitSuccess, and most tests remove it again before
 * asserting.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class FightTests
{
	/// <summary>
	/// Total hp of every PawnAI in the scene, 0 when there are none; a drop between two readings
	/// shows that enemies took damage.
	/// </summary>
	static int EnemiesHp
	{
		get { return GameObject.FindObjectsOfType<PawnAI>().Sum(enemy => enemy.hp); }
	}

	// A Solo fight: floor 1 chosen on the KoT screen as a player does, a later floor launched as the KoT screen does;
	// then through the pre-fight screens until the fight runs.
	static void ToFight(int floor, string character)
	{
		Play.ToWelcome();
		UnityEngine.Random.seed = 1; // the same fight on every run
		// Floor 1 goes through the KoT screen's own helper; any other floor is launched directly,
		// skipping that screen.
		if (floor == 1)
			Play.ToKotFight(character);
		else
			MenuGamesManager.getInstance().LaunchNewGameSolo(floor, character);
		// Neither launch path starts the fight by itself, so both pass through the pre-fight
		// screens here.
		Play.ThroughPreFight();
	}

	// Presses the key until the player lands a hit of that kind (a counter needs an attacking enemy, an air
	// attack a juggled one).
	static bool Lands(KeyCode key, Pawn.AttackInput attackInput, KeyCode launcher = KeyCode.None)
	{
		bool landed = false;
		// Sets landed only for a hit of the asked kind, so a Normal hit while a Counter is awaited
		// leaves it false; with |= it stays true once set.
		GameEventManager.AttackInputBoolIntEvent onHit = (input, charged, damage) => landed |= input == attackInput;
		GameEventManager.OnPlayerTargetHitSuccess += onHit;
		// At most 60 rounds, stopping early once the hit lands or the game leaves GameRunning, so
		// a won or lost fight makes Lands return false instead of pressing on.
		for (int n = 0; n < 60 && !landed && Play.Gui == GUIManager.MenuState.GameRunning; n++)
		{
			if (launcher != KeyCode.None)
				Play.Key(launcher);
			// Without a launcher the key goes in on frame 0 and the other 44 frames wait 1/30 s
			// each, about 1.47 s for the enemy to act. With a launcher the key is pressed on all
			// 45 frames, so one press can meet the juggled enemy.
			for (int frame = 0; frame < 45 && !landed; frame++)
			{
				if (launcher != KeyCode.None || frame == 0)
					Play.Key(key);
				else
					Play.Wait(1f / 30f);
			}
		}
		// One more second lets a hit still under way report before the handler is removed.
		Play.Wait(1f);
		GameEventManager.OnPlayerTargetHitSuccess -= onHit;
		return landed;
	}

	[Fact]
	public void TheTestKeysLandNormalHitsPowerMovesACounterAndAnAirAttack()
	{
		// Floor 8 with parker, launched directly; each expected kind below ties a test key to the
		// move it sends.
		ToFight(8, "parker");
		int hp = EnemiesHp;
		Assert.True(Lands(KeyCode.F, Pawn.AttackInput.Normal));
		// Checks that the first Normal hit really lowered enemy hp, not only raised the event.
		Assert.True(EnemiesHp < hp);
		Assert.True(Lands(KeyCode.Y, Pawn.AttackInput.PowerMoveA1));
		Assert.True(Lands(KeyCode.R, Pawn.AttackInput.PowerMoveA2));
		Assert.True(Lands(KeyCode.N, Pawn.AttackInput.PowerMoveB1));
		Assert.True(Lands(KeyCode.V, Pawn.AttackInput.PowerMoveB2));
		Assert.True(Lands(KeyCode.H, Pawn.AttackInput.Normal));
		Assert.True(Lands(KeyCode.G, Pawn.AttackInput.Counter));
		// R, the up-up power move, is pressed before each series of J presses to launch the enemy,
		// so J can land as an air attack.
		Assert.True(Lands(KeyCode.J, Pawn.AttackInput.Air, KeyCode.R));
	}

	// Dragon Punch bought and put on the up-up slot (the R key) in Train, then two fights of floor 1 in the same launch.
	[Fact]
	public void AMoveEquippedInTrainLandsAndTwoFightsOfALaunchScoreAlike()
	{
		Play.ToWelcome();
		// 500 coins pay for the fifth train item, which is then bought and put on the Move2 slot;
		// MenuTests shows that these clicks leave dragon punch on the up-up touch, the R key.
		Play.Profile.addMoneyCoin(500);
		Play.Click("FrontendScene/WelcomeScreen/PlayButton");
		Play.Click(Play.Popups + "CrossPromoPanel(Clone)/CancelButton");
		Play.Click("FrontendScene/MainMenuScreen/FightersButton");
		Play.Click("FrontendScene/FightersScreen/FightersScrollViewPanel/FightersScrollViewPanelContent/CharacterItem0/UnlockedElements/TrainButton");
		Play.Click("FrontendScene/TrainScreen/AttackList/TrainAttackItem(Clone)#5");
		Play.Click("FrontendScene/TrainScreen/UnlockedAttackPanel/NotBoughtPanel/BuyButton");
		Play.Click("FrontendScene/TrainScreen/UnlockedAttackPanel/BoughtPanel/EquipButton");
		Play.Click("FrontendScene/TrainScreen/AssignedMovesUIRoot/Move2/Button");
		List<string> fights = new List<string>();
		// Each pass reseeds, relaunches floor 1, presses R three times two seconds apart, and
		// records each hit as kind and damage plus the final score. It then quits to the frontend,
		// so the next pass starts the same way.
		for (int fight = 0; fight < 2; fight++)
		{
			UnityEngine.Random.seed = 1;
			MenuGamesManager.getInstance().LaunchNewGameSolo(1, "parker");
			Play.ThroughPreFight();
			List<string> hits = new List<string>();
			GameEventManager.AttackInputBoolIntEvent onHit = (input, charged, damage) => hits.Add(input + " " + damage);
			GameEventManager.OnPlayerTargetHitSuccess += onHit;
			for (int n = 0; n < 3; n++)
			{
				Play.Key(KeyCode.R);
				Play.Wait(2f);
			}
			GameEventManager.OnPlayerTargetHitSuccess -= onHit;
			fights.Add(string.Join(", ", hits) + "; score " + ScoreManager.GetInstance().score);
			Play.Click("HUD/pauseButton");
			Play.Click("PauseScreen(Clone)/Quit");
			Play.Until(() => EngineLoop.loadedLevelName == "FrontendScene", 10f);
		}
		Assert.Contains("PowerMoveA2 30", fights[0]);   // Dragon Punch's damage (the uppercut's is 20)
		// Equal strings mean the second fight of the launch hit and scored exactly like the first,
		// so nothing from the first fight carried over.
		Assert.Equal(fights[0], fights[1]);
	}

	[Fact]
	public void AHeldTouchLandsAChargedHitAndTwoFingersSwipedDownLandTheDownDownPowerMove()
	{
		ToFight(8, "parker");
		List<string> hits = new List<string>();
		GameEventManager.AttackInputBoolIntEvent onHit = (input, charged, damage) => hits.Add(input + (charged ? " charged" : ""));
		GameEventManager.OnPlayerTargetHitSuccess += onHit;
		// Holds a touch for 2 s on the screen point of the first PawnAI found; the hold is what
		// turns the hit into a charged one.
		GameHost.Touch(Camera.main.WorldToScreenPoint(GameObject.FindObjectOfType<PawnAI>().transform.position), 2f);
		Play.Wait(2f);
		Assert.Contains("Normal charged", hits);
		// Two fingers, at x 300 and x 500, each go from y 400 to y 100; Unity's screen y grows
		// upwards, so both move down.
		GameHost.Swipe(new[] { new Vector2(300, 400), new Vector2(300, 100) }, new[] { new Vector2(500, 400), new Vector2(500, 100) });
		Play.Wait(2f);
		GameEventManager.OnPlayerTargetHitSuccess -= onHit;
		Assert.Contains("PowerMoveA1", hits);
	}

	[Fact]
	public void HitsRaiseScoreAndComboAndAFinishedWaveSpawnsTheNext()
	{
		// Floor 2 has more than one wave, as the asserts below show.
		ToFight(2, "parker");
		Assert.Equal(1, FightManager.GetInstance().currentWave);
		Play.Key(KeyCode.F);
		Play.Wait(1f);
		Assert.True(ScoreManager.GetInstance().score > 0);
		Assert.True(ScoreManager.GetInstance().currentComboStreak > 0);
		// Alternates Y and F every half second, 40 presses at most, and stops as soon as
		// FightManager reports a wave other than 1.
		for (int n = 0; n < 40 && FightManager.GetInstance().currentWave == 1; n++)
		{
			Play.Key(n % 2 == 0 ? KeyCode.Y : KeyCode.F);
			Play.Wait(0.5f);
		}
		Assert.Equal(2, FightManager.GetInstance().currentWave);
		// The next wave's enemies get a second to spawn before their types are checked.
		Play.Wait(1f);
		Assert.Contains(GameObject.FindObjectsOfType<PawnAI>(), enemy => enemy.pawnType == "Punk");
	}

	[Fact]
	public void AWonFloorAddsCoinsSavesBestScoreAndMedalAndNextGoesToTheNextFloor()
	{
		ToFight(1, "parker");
		int coins = Play.Profile.getMoneyCoin();
		bool won = false;
		// Subscribed after the fight has started, so only this fight's win can set won.
		GameEventManager.OnGameWin += () => won = true;
		Play.WinFight();
		Assert.True(won);
		long score = ScoreManager.GetInstance().scoreTotal;
		// Leaving the results with ValidateButton must load the Arena at round 2, the next floor.
		Play.ThroughResults("ValidateButton", () => EngineLoop.loadedLevelName == "Arena" && MenuManager.getInstance().currentMenuGame.round == 2);
		Assert.True(Play.Profile.getMoneyCoin() > coins);
		Assert.Equal(score, Play.Profile.getBestScoreSoloForFloor(1));
		// roundLists counts from 0, so index 0 holds floor 1's thresholds, and the score must
		// reach at least its bronzeScore.
		Assert.True(score >= GameParameters.GetInstance().roundLists[0].bronzeScore);
	}

	[Fact]
	public void TheTrophyOfFloorTwoShowsOnTheResultsAndTheWalkGoesOnToTheNextFloor()
	{
		ToFight(1, "parker");
		Play.WinFight();
		Play.ThroughResults("ValidateButton", () => EngineLoop.loadedLevelName == "Arena" && MenuManager.getInstance().currentMenuGame.round == 2);
		Play.ThroughPreFight();
		Play.WinFight();
		bool shown = false;
		Play.ThroughResults("ValidateButton", () =>
		{
			// With |=, the enlarged bronze trophy counts if any call of the predicate sees it,
			// even if the results screens have moved on by the time the walk ends.
			shown |= GameObject.FindObjectsOfType<TrophieSprite>().Any(trophy => trophy.transform.localScale.x >= 2f && trophy.GetComponentInChildren<UISprite>().spriteName == "iconTrophy01_bronze");
			return EngineLoop.loadedLevelName == "Arena" && MenuManager.getInstance().currentMenuGame.round == 3;
		});
		Assert.True(shown);
	}

	[Fact]
	public void ThePlayerKnockedOutLosesAndGoesBackToKingOfTheTower()
	{
		ToFight(1, "parker");
		bool lost = false;
		GameEventManager.OnGameLose += () => lost = true;
		// Nothing is pressed, so the enemies knock the player out; up to 300 s is allowed for
		// that.
		Play.Until(() => Play.Gui == GUIManager.MenuState.GameLose, 300f);
		Assert.True(lost);
		Assert.Equal(0, PawnManager.GetInstance().GetPlayerPawn().hp);
		Play.ThroughResults("CancelButton", () => MenuManager.getInstance().menuState == MenuManager.EMenuState.KingOfTheTowerScene && EngineLoop.loadedLevelName == "FrontendScene");
		// A lost floor records no best score, so it stays 0.
		Assert.Equal(0, Play.Profile.getBestScoreSoloForFloor(1));
	}

	[Fact]
	public void PauseFreezesTimeItsCheatValidatesTheChallengesResumeGoesOnAndQuitGoesToKingOfTheTower()
	{
		ToFight(1, "parker");
		Play.Click("HUD/pauseButton");
		Assert.Equal(GUIManager.MenuState.GamePaused, Play.Gui);
		Assert.Equal(0f, Time.timeScale);
		// Nine presses of next bring the cheat list to the 'Validate challenges.' entry, which
		// must then be the only text shown.
		for (int n = 0; n < 9; n++)
			Play.Click("PauseScreen(Clone)/cheatCodes/next");
		Assert.Equal(new[] { "Validate challenges." }, GameHost.Texts("PauseScreen(Clone)/cheatCodes"));
		Play.Click("PauseScreen(Clone)/cheatCodes/apply");
		Assert.NotEmpty(ChallengesManager.instance.currentChallenges);
		Assert.All(ChallengesManager.instance.currentChallenges, challenge => Assert.Equal(PlayerParameters.EStatusLocked.Unlocked, challenge.statusLocked));
		Play.Click("PauseScreen(Clone)/Continue");
		// Resuming can take some frames, so this waits up to 5 s for GameRunning with timeScale
		// back at 1.
		Play.Until(() => Play.Gui == GUIManager.MenuState.GameRunning && Time.timeScale == 1f, 5f);
		Play.Click("HUD/pauseButton");
		Play.Click("PauseScreen(Clone)/Quit");
		Play.Until(() => MenuManager.getInstance().menuState == MenuManager.EMenuState.KingOfTheTowerScene && EngineLoop.loadedLevelName == "FrontendScene", 10f);
	}

	[Fact]
	public void ARestartFromThePauseScreenKeepsTheChallengeProgressAlreadyMade()
	{
		ToFight(1, "parker");
		// The loop alternates F and H, at most 200 presses, until challenge 1 shows any progress.
		Challenge defeatFive = ChallengesManager.instance.GetChallenge(1);
		for (int n = 0; n < 200 && defeatFive.GetFinalProgress() == 0; n++)
			Play.Key(n % 2 == 0 ? KeyCode.F : KeyCode.H);
		int made = defeatFive.GetFinalProgress();
		Assert.True(made > 0);
		Play.Click("HUD/pauseButton");
		Play.Click("PauseScreen(Clone)/Restart");
		// Read right after Restart, the progress must equal what was made: neither reset nor
		// counted again.
		Assert.Equal(made, defeatFive.GetFinalProgress());
	}

	[Fact]
	public void AfterTheLastFloorTheEndingShowsThePlayedCharacter()
	{
		// Floor 9 with gina; winning it leads to the ToBeContinued scene.
		ToFight(9, "gina");
		Play.WinFight();
		Play.ThroughResults("ValidateButton", () => EngineLoop.loadedLevelName == "ToBeContinued");
		Play.Wait(1f);
		// Only the played character's ending object exists, and parker's is absent.
		Assert.True(GameObject.Find("Ending/ginaEnding") != null);
		Assert.Null(GameObject.Find("Ending/parkerEnding"));
	}

	static void TapSlot(string itemName)
	{
		// Picks the first slot whose itemName matches (First throws if there is none), sends it
		// OnClick as a tap would, then gives the UI half a second.
		GameObject.FindObjectsOfType<InventoryItemSlot>().First(slot => slot.itemName == itemName).SendMessage("OnClick");
		Play.Wait(0.5f);
	}

	[Fact]
	public void ABoosterChosenBeforeTheFightIsUsedAndItsAmountGoesDown()
	{
		Play.ToWelcome();
		Play.Profile.AddItemAmount("health", 1);
		// A Duo game stops on the inventory screen before the fight, where the added health
		// booster can be chosen.
		MenuGamesManager.getInstance().LaunchNewGameDuo("parker", MenuGame.EMenuGameMode.Duo, "friend");
		Play.Until(() => Play.Gui == GUIManager.MenuState.InventoryConstitution, 5f);
		Play.Wait(0.5f);
		TapSlot("health");
		Play.Click("InventoryScreen(Clone)/doneButton");
		MenuGame game = MenuManager.getInstance().currentMenuGame;
		// The inventory stores objects, hence the conversion; one health booster was taken into
		// the game.
		Assert.Equal(1, System.Convert.ToInt32(game.inventory["health"]));
		Assert.Equal(GUIManager.MenuState.UsingBoosters, Play.Gui);
		List<BoostersManager.BoosterType> used = new List<BoostersManager.BoosterType>();
		GameEventManager.OnUseBooster += type => used.Add(type);
		TapSlot("health");
		Play.Click("UsableBoostersScreen(Clone)/useItButton");
		Play.Click("UsableBoostersScreen(Clone)/doneButton");
		// Using the booster raises OnUseBooster once, removes the key from the game's inventory
		// altogether, and moves the GUI off UsingBoosters.
		Assert.Single(used);
		Assert.False(game.inventory.ContainsKey("health"));
		Assert.NotEqual(GUIManager.MenuState.UsingBoosters, Play.Gui);
	}
}
