using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the game through the host's start, scenes and input, as a player does.
public static class Play
{
	public const string Popups = "PopUpRoot(Clone)/Camera/Anchor/";
	public const string Kot = "FrontendScene/KingOfTheTowerScreen/";

	public static string prefsPath;

	// A first launch on a new profile file.
	public static void FirstLaunch()
	{
		// Each first launch gets its own profile file, so no test sees another's saved state.
		prefsPath = Path.Combine(Path.GetTempPath(), "combocrew-" + Guid.NewGuid().ToString("N") + ".prefs");
		Relaunch();
	}

	// Starts the program again on the same profile file.
	public static void Relaunch()
	{
		GameHost.Start(prefsPath);
		// One frame runs so the start is under way before callers poll.
		EngineLoop.Frame(1f / 30f);
	}

	// First launch, then on to the Welcome screen.
	public static void ToWelcome()
	{
		FirstLaunch();
		// Both the menu state and the loaded level must match. The 10 s budget covers the intro on
		// a first launch.
		Until(() => MenuManager.getInstance().menuState == MenuManager.EMenuState.WelcomeScene && EngineLoop.loadedLevelName == "FrontendScene", 10f);
		Wait(1f);
	}

	public static void Wait(float seconds)
	{
		EngineLoop.Run(seconds);
	}

	public static void Until(Func<bool> condition, float seconds)
	{
		// Advances in 1/30 s frames, so 2 s allows at most 60 frames. The condition is checked
		// once more after the loop, so the last frame still counts.
		for (float t = 0; t < seconds && !condition(); t += 1f / 30f)
			EngineLoop.Frame(1f / 30f);
		Assert.True(condition(), "condition not reached in " + seconds + " s; " + GameHost.State());
	}

	public static void Click(string path)
	{
		Assert.True(GameHost.Click(path), "no clickable object " + path);
		// The half second lets the interface react before the next step.
		Wait(0.5f);
	}

	public static void Key(KeyCode key)
	{
		EngineLoop.PressKey(key);
		EngineLoop.Frame(1f / 30f);
	}

	public static PlayerParameters Profile
	{
		get { return PlayerParameters.getInstance(); }
	}

	public static GUIManager.MenuState Gui
	{
		// Gives NotSetupYet while no GUIManager exists, so callers can poll before the fight
		// scene.
		get { return GUIManager.GetInstance() != null ? GUIManager.GetInstance().menuState : GUIManager.MenuState.NotSetupYet; }
	}

	// Welcome -> Main -> King of the Tower -> floor 1 -> Fight -> the character, as a player does.
	public static void ToKotFight(string character)
	{
		Click("FrontendScene/WelcomeScreen/PlayButton");
		Click(Popups + "CrossPromoPanel(Clone)/CancelButton");
		Click("FrontendScene/MainMenuScreen/SoloButton");
		Assert.Equal(MenuManager.EMenuState.KingOfTheTowerScene, MenuManager.getInstance().menuState);
		Click(Kot + "scrollPanel/FloorList/Chapter1/floorsPanel/FloorMenuItem(Clone)/button");
		Click(Kot + "FightButton");
		Click(Popups + "CharacterSelectionPanel(Clone)/charactersSection/" + character);
	}

	// Through the pre-fight screens (challenges reminder, KoT dialog, ready) until the fight runs.
	public static void ThroughPreFight()
	{
		Until(() => Gui == GUIManager.MenuState.ChallengesReminder, 5f);
		// Keeps tapping until the screen changes, through GameHost.Click rather than Click, so a
		// tap that lands too early does not fail the test.
		Until(() => { GameHost.Click("ChallengesReminderScreen(Clone)/tapCollider"); return Gui != GUIManager.MenuState.ChallengesReminder; }, 5f);
		// The King of the Tower dialog does not always appear.
		if (Gui == GUIManager.MenuState.KotDialog)
			Click("KotDialogScreen(Clone)");
		Until(() => Gui == GUIManager.MenuState.GameRunning, 5f);
	}

	// Hits with the test keys until the fight is won.
	public static void WinFight()
	{
		KeyCode[] keys = { KeyCode.F, KeyCode.H, KeyCode.Y, KeyCode.V };
		// The four keys cycle for at most 200 rounds of half a second, which is 100 s of game
		// time.
		for (int n = 0; n < 200 && Gui == GUIManager.MenuState.GameRunning; n++)
		{
			Key(keys[n % keys.Length]);
			Wait(0.5f);
		}
		Assert.Equal(GUIManager.MenuState.GameWin, Gui);
	}

	// Taps the results screen's current panel, or that button of the open popup, until done.
	public static void ThroughResults(string popupButton, Func<bool> done)
	{
		Until(() => GameObject.FindObjectOfType<VictoryScreen>() != null, 10f);
		// At most 40 taps, one second apart.
		for (int n = 0; n < 40 && !done(); n++)
		{
			VictoryScreen results = GameObject.FindObjectOfType<VictoryScreen>();
			if (MenuManager.getInstance().popUpType != PopUpMainPanel.EPopUpType.NoPopUp)
				GameHost.Click(Popups + MenuManager.getInstance().popUpType + "Panel(Clone)/" + popupButton);
			else if (results != null)
				GameHost.Click("VictoryScreen(Clone)/" + typeof(VictoryScreen).GetField("state", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(results) + "Panel/tap");
			Wait(1f);
		}
		Assert.True(done(), GameHost.State());
	}
}
