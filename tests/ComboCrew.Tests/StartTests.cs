/*
 * A fresh profile file must play CinematicIntro before the Welcome menu, while a relaunch on the
 * same file must reach Welcome within 2 s.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstLaunchPlaysTheIntroThenWelcomeAndALaterLaunchGoesStraightToWelcome()
	{
		Play.FirstLaunch();
		Play.Until(() => EngineLoop.loadedLevelName == "CinematicIntro", 2f);
		Play.Until(() => EngineLoop.loadedLevelName == "FrontendScene", 5f);
		Assert.Equal(MenuManager.EMenuState.WelcomeScene, MenuManager.getInstance().menuState);

		Play.Relaunch();
		Play.Until(() => EngineLoop.loadedLevelName == "FrontendScene", 2f);
		Assert.Equal(MenuManager.EMenuState.WelcomeScene, MenuManager.getInstance().menuState);
	}
}
