using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the game through the host's start, scenes and input, as a player does.
public static class Play
{
	public static string prefsPath;

	// A first launch on a new profile file.
	public static void FirstLaunch()
	{
		prefsPath = Path.Combine(Path.GetTempPath(), "combocrew-" + Guid.NewGuid().ToString("N") + ".prefs");
		Relaunch();
	}

	// Starts the program again on the same profile file.
	public static void Relaunch()
	{
		GameHost.Start(prefsPath);
		EngineLoop.Frame(1f / 30f);
	}

	// First launch, then on to the Welcome screen.
	public static void ToWelcome()
	{
		FirstLaunch();
		Until(() => MenuManager.getInstance().menuState == MenuManager.EMenuState.WelcomeScene && EngineLoop.loadedLevelName == "FrontendScene", 10f);
		Wait(1f);
	}

	public static void Wait(float seconds)
	{
		EngineLoop.Run(seconds);
	}

	public static void Until(Func<bool> condition, float seconds)
	{
		for (float t = 0; t < seconds && !condition(); t += 1f / 30f)
			EngineLoop.Frame(1f / 30f);
		Assert.True(condition(), "condition not reached in " + seconds + " s; " + GameHost.State());
	}

	public static void Click(string path)
	{
		Assert.True(GameHost.Click(path), "no clickable object " + path);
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
}
