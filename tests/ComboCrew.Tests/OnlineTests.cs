using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

// Online jobs (issue 4): account, cloud save, friends, leaderboards, crew relay and news, through the CloudBuilder stand-in.
public class OnlineTests
{
	const string Popups = "PopUpRoot(Clone)/Camera/Anchor/";
	const string Account = "FrontendScene/OtherAccountScreen/ConnexionPanel/";

	ITestOutputHelper output;
	public OnlineTests(ITestOutputHelper output) { this.output = output; }

	static CloudBuilder.ECloudBuilderState CBState
	{
		get { return CloudBuilder.instance.state; }
	}

	// From the Welcome screen to the Account screen (Other, then Account).
	static void ToAccount()
	{
		Play.Click("FrontendScene/WelcomeScreen/OtherButton");
		Play.Click("FrontendScene/OtherScreen/accountButton");
		Play.Until(() => MenuManager.getInstance().menuState == MenuManager.EMenuState.OtherAccountScene && CBState != CloudBuilder.ECloudBuilderState.Setuping, 3f);
	}

	// Login button, Welcome popup, e-mail popup: types the e-mail and password and validates.
	static void LogIn(string email, string password)
	{
		Play.Click(Account + "CBUnloggedPanel/LoginButton");
		Play.Click(Popups + "WelcomePanelV2(Clone)/ValidateButton");
		GameObject.Find(Popups + "EmailConnectPanelV2(Clone)/emailInput").GetComponent<UIInput>().text = email;
		GameObject.Find(Popups + "EmailConnectPanelV2(Clone)/passwordInput").GetComponent<UIInput>().text = password;
		Play.Click(Popups + "EmailConnectPanelV2(Clone)/ValidateButton");
	}

	[Fact]
	public void RegisterLogOutLogInAgainAndTheCloudSaveComesBackOnAnotherProfile()
	{
		Play.ToWelcome();
		ToAccount();
		LogIn("ann@crew.test", "secret1");
		Play.Until(() => CBState == CloudBuilder.ECloudBuilderState.Logged, 2f);
		GameObject.Find(Popups + "DisplayNameChoicePanel(Clone)/usernameInput").GetComponent<UIInput>().text = "Ann";
		Play.Click(Popups + "DisplayNameChoicePanel(Clone)/ValidateButton");
		Assert.Equal("Ann", Play.Profile.getCloudBuilderDisplayName());
		Play.Profile.addMoneyCoin(777);
		Play.Profile.Save();
		int coins = Play.Profile.getMoneyCoin();

		// Logging out writes the changed profile first.
		Play.Click(Account + "CBLoggedPanel/LogoutButton");
		Play.Until(() => CBState == CloudBuilder.ECloudBuilderState.Setup, 3f);
		Assert.Equal(string.Empty, Play.Profile.getCloudBuilderLogin());

		LogIn("ann@crew.test", "wrong");
		Play.Wait(0.5f);
		Assert.Equal(CloudBuilder.ECloudBuilderState.Setup, CBState);
		Assert.Equal(PopUpMainPanel.EPopUpType.CloudBuilderError, MenuManager.getInstance().popUpType);
		Play.Click(Popups + "CBErrorPanel(Clone)/CancelButton");

		LogIn("ann@crew.test", "secret1");
		Play.Until(() => CBState == CloudBuilder.ECloudBuilderState.Logged, 2f);
		Assert.Equal("Ann", Play.Profile.getCloudBuilderDisplayName());

		// Another device: a new profile on the same service.
		string cloud = Play.prefsPath + ".cloud";
		Play.prefsPath = Play.prefsPath + ".other";
		System.IO.File.Copy(cloud, Play.prefsPath + ".cloud");
		Play.Relaunch();
		Play.Until(() => MenuManager.getInstance().menuState == MenuManager.EMenuState.WelcomeScene && EngineLoop.loadedLevelName == "FrontendScene", 10f);
		Assert.NotEqual(coins, Play.Profile.getMoneyCoin());
		ToAccount();
		LogIn("ann@crew.test", "secret1");
		Play.Until(() => OnlineAccountManager.instance.hasCheckedOnline, 3f);
		Assert.Equal(coins, Play.Profile.getMoneyCoin());
	}

	// Another player of the same service, signed up through the service's calls (as his own device would).
	static void SignUp(string email, string password)
	{
		CloudBuilder.instance.RegisterOrLogin(email, password);
		Play.Until(() => CBState == CloudBuilder.ECloudBuilderState.Logged, 2f);
		MenuManager.getInstance().ClosePopUp();
		CloudBuilder.instance.Logout();
		Play.Until(() => CBState == CloudBuilder.ECloudBuilderState.Setup, 2f);
	}

	static void SignIn(string email, string password)
	{
		CloudBuilder.instance.RegisterOrLogin(email, password);
		Play.Until(() => CBState == CloudBuilder.ECloudBuilderState.Logged && OnlineAccountManager.instance.hasCheckedOnline, 3f);
		MenuManager.getInstance().ClosePopUp();
		Play.Wait(0.5f);
	}

	[Fact]
	public void CrewGameIsListedSavedAndRelayedToAFriendAfterALoss()
	{
		Play.ToWelcome();
		Play.Until(() => CBState == CloudBuilder.ECloudBuilderState.Setup, 2f);
		SignUp("bob@crew.test", "pw-bob");
		SignIn("ann@crew.test", "pw-ann");
		int lastFloor = (int)(long)((Dictionary<string, object>)GameParameters.GetInstance().chaptersSettings[0])["chEnd"];
		Play.Profile.setBestScoreForFloor(GameParameters.GetInstance().roundLists[lastFloor - 1].bronzeScore, lastFloor, "parker", false);
		Play.Profile.PlayerJustSawUnlockedCCMode();
		Play.Click("FrontendScene/WelcomeScreen/PlayButton");
		GameHost.Click(Popups + "CrossPromoPanel(Clone)/CancelButton");
		Play.Wait(0.5f);

		Play.Click("FrontendScene/MainMenuScreen/comboCrewButton");
		Play.Click(Popups + "CharacterSelectionPanel(Clone)/charactersSection/parker");
		MenuGame game = MenuManager.getInstance().currentMenuGame;
		Assert.Equal(MenuGame.EMenuGameMode.Multi, game.mode);
		Assert.Contains(MenuGamesManager.getInstance().games, g => g.id == game.id);
		Assert.Contains(Play.Profile.GetGamesJsonList(), j => j.Contains(game.id));

		// No input: the enemies win, then the rescue panel asks for a friend and a message.
		bool tapped = false;
		Play.Until(() => tapped || (tapped = GameHost.Click("ChallengesReminderScreen(Clone)/tapCollider")), 10f);
		List<string> log = new List<string>(); EngineLoop.logSink = line => log.Add(line);
		for (int k = 0; k < 20; k++) { Play.Wait(10f); output.WriteLine(k + " " + GameHost.State() + " hp " + PawnManager.GetInstance().GetPlayerPawn().hp + " enemies " + GameObject.FindObjectsOfType<PawnAI>().Length); }
		foreach (string l in log.Distinct()) if (!l.StartsWith("[warn] Can't")) output.WriteLine(l.Length > 800 ? l.Substring(0, 800) : l);
		Play.Until(() => MenuManager.getInstance().popUpType == PopUpMainPanel.EPopUpType.Leaderboards, 300f);
		Play.Click(Popups + "LeaderboardsPanel(Clone)/ValidateButton");
		Play.Click(Popups + "InformationPanel(Clone)/ValidateButton");
		PopUpMainPanel.FriendChosen("bob@crew.test");
		Play.Wait(0.5f);
		GameObject.Find("VictoryScreen(Clone)/messagePanel").SendMessage("OnSend");
		Play.Until(() => MenuManager.getInstance().menuState == MenuManager.EMenuState.MainMenuScene, 10f);
		Assert.Equal(MenuGame.EMenuGameState.Waiting, MenuGamesManager.getInstance().games.Single(g => g.id == game.id).state);
		Play.Wait(1f);

		// Bob finds the relay waiting for him.
		CloudBuilder.instance.Logout();
		Play.Until(() => CBState == CloudBuilder.ECloudBuilderState.Setup, 2f);
		SignIn("bob@crew.test", "pw-bob");
		Play.Until(() => MenuGamesManager.getInstance().games.Any(g => g.id == game.id), 3f);
		MenuGame relay = MenuGamesManager.getInstance().games.Single(g => g.id == game.id);
		Assert.Equal(MenuGame.EMenuGameState.Relay, relay.state);
		Assert.Equal("ann@crew.test", relay.owner);
	}

	[Fact]
	public void Scratch()
	{
		List<string> log = new List<string>();
		Play.ToWelcome();
		ToAccount();
		LogIn("ann@crew.test", "secret1");
		Play.Until(() => CBState == CloudBuilder.ECloudBuilderState.Logged, 2f);
		Play.Click(Popups + "DisplayNameChoicePanel(Clone)/CancelButton");
		int lastFloor = (int)(long)((Dictionary<string, object>)GameParameters.GetInstance().chaptersSettings[0])["chEnd"];
		Play.Profile.setBestScoreForFloor(GameParameters.GetInstance().roundLists[lastFloor - 1].bronzeScore, lastFloor, "parker", false);
		Play.Profile.PlayerJustSawUnlockedCCMode();
		Play.Key(KeyCode.Escape); Play.Wait(0.5f);
		Play.Key(KeyCode.Escape); Play.Wait(0.5f);
		output.WriteLine(GameHost.State() + " popup " + MenuManager.getInstance().popUpType);
		GameHost.Click(Popups + "CrossPromoPanel(Clone)/CancelButton"); Play.Wait(0.5f);
		EngineLoop.logSink = line => log.Add(line);
		output.WriteLine("click " + GameHost.Click("FrontendScene/MainMenuScreen/comboCrewButton"));
		Play.Wait(0.5f);
		output.WriteLine(GameHost.State() + " popup " + MenuManager.getInstance().popUpType);
		Play.Click(Popups + "CharacterSelectionPanel(Clone)/charactersSection/parker");
		for (int i = 0; i < 110; i++)
		{
			Play.Wait(2f);
			GameHost.Click("ChallengesReminderScreen(Clone)/tapCollider");
			output.WriteLine(i + " " + GameHost.State() + " popup " + MenuManager.getInstance().popUpType + " ts " + Time.timeScale + " hp " + (PawnManager.GetInstance() != null && PawnManager.GetInstance().GetPlayerPawn() != null ? PawnManager.GetInstance().GetPlayerPawn().hp : -1));
			foreach (GameObject g in GameObject.FindObjectsOfType<GameObject>()) if (i > 80 && g.transform.parent == null) output.WriteLine("   root " + g.name + " " + g.activeSelf);
		}
		foreach (string l in log.Distinct()) if (!l.StartsWith("[warn] Can't")) output.WriteLine(l.Length > 600 ? l.Substring(0, 600) : l);
	}
}
