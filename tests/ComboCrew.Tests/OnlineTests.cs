/*
 * Plays the online features end to end against the service behind CloudBuilder.instance, whose
 * data lives in a file next to the profile: Play.prefsPath plus '.cloud'. Several players share
 * one service because that file is copied to a new prefs path, which ToOtherDevice does to play a
 * second device with a fresh profile; copying it back lets the first profile see what the second
 * did. Accounts sign in through the Account screen (ToAccount, LogIn) or straight through the
 * service's calls (SignUp, SignIn), and each step waits on CBState to reach Setup (signed out) or
 * Logged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Online jobs: account, cloud save, friends, leaderboards, crew relay and news, through the CloudBuilder stand-in.
public class OnlineTests
{
	const string Account = "FrontendScene/OtherAccountScreen/ConnexionPanel/";

	static CloudBuilder.ECloudBuilderState CBState
	{
		get { return CloudBuilder.instance.state; }
	}

	// From the Welcome screen to the Account screen (Other, then Account).
	static void ToAccount()
	{
		Play.Click("FrontendScene/WelcomeScreen/OtherButton");
		Play.Click("FrontendScene/OtherScreen/accountButton");
		// Waits until the Account screen is up and the service has left Setuping, so the login
		// buttons act on a ready service.
		Play.Until(() => MenuManager.getInstance().menuState == MenuManager.EMenuState.OtherAccountScene && CBState != CloudBuilder.ECloudBuilderState.Setuping, 3f);
	}

	// Login button, Welcome popup, e-mail popup: types the e-mail and password and validates.
	static void LogIn(string email, string password)
	{
		Play.Click(Account + "CBUnloggedPanel/LoginButton");
		Play.Click(Play.Popups + "WelcomePanelV2(Clone)/ValidateButton");
		// GameHost.Type returns whether the field was found and filled, and each call must
		// succeed.
		Assert.True(GameHost.Type(Play.Popups + "EmailConnectPanelV2(Clone)/emailInput", email));
		Assert.True(GameHost.Type(Play.Popups + "EmailConnectPanelV2(Clone)/passwordInput", password));
		Play.Click(Play.Popups + "EmailConnectPanelV2(Clone)/ValidateButton");
	}

	// Another device: the game starts on a new profile, on the same service (its store file goes along).
	static void ToOtherDevice()
	{
		string cloud = Play.prefsPath + ".cloud";
		// The new path gets a '.other' suffix, so a second call makes '.other.other'; File.Copy
		// without overwrite throws if that target's store file already exists.
		Play.prefsPath = Play.prefsPath + ".other";
		System.IO.File.Copy(cloud, Play.prefsPath + ".cloud");
		Play.Relaunch();
		Play.Until(() => MenuManager.getInstance().menuState == MenuManager.EMenuState.WelcomeScene && EngineLoop.loadedLevelName == "FrontendScene", 10f);
		// Waits for the service on the new device to come up signed out.
		Play.Until(() => CBState == CloudBuilder.ECloudBuilderState.Setup, 2f);
	}

	[Fact]
	public void RegisterLogOutLogInAgainAndTheCloudSaveComesBackOnAnotherProfile()
	{
		Play.ToWelcome();
		ToAccount();
		LogIn("ann@crew.test", "secret1");
		Play.Until(() => CBState == CloudBuilder.ECloudBuilderState.Logged, 2f);
		// After the first login the display name popup shows, and the chosen name is kept in the
		// profile.
		Assert.True(GameHost.Type(Play.Popups + "DisplayNameChoicePanel(Clone)/usernameInput", "Ann"));
		Play.Click(Play.Popups + "DisplayNameChoicePanel(Clone)/ValidateButton");
		Assert.Equal("Ann", Play.Profile.getCloudBuilderDisplayName());
		Play.Profile.addMoneyCoin(777);
		Play.Profile.Save();
		int coins = Play.Profile.getMoneyCoin();

		// Logging out writes the changed profile first.
		Play.Click(Account + "CBLoggedPanel/LogoutButton");
		Play.Until(() => CBState == CloudBuilder.ECloudBuilderState.Setup, 3f);
		// Logging out clears the login kept in the profile.
		Assert.Equal(string.Empty, Play.Profile.getCloudBuilderLogin());

		LogIn("ann@crew.test", "wrong");
		Play.Wait(0.5f);
		// A wrong password leaves the service signed out and opens the error popup, which must be
		// closed before the next try.
		Assert.Equal(CloudBuilder.ECloudBuilderState.Setup, CBState);
		Assert.Equal(PopUpMainPanel.EPopUpType.CloudBuilderError, MenuManager.getInstance().popUpType);
		Play.Click(Play.Popups + "CBErrorPanel(Clone)/CancelButton");

		LogIn("ann@crew.test", "secret1");
		Play.Until(() => CBState == CloudBuilder.ECloudBuilderState.Logged, 2f);
		Assert.Equal("Ann", Play.Profile.getCloudBuilderDisplayName());

		ToOtherDevice();
		// The other device starts on a new profile, so its coins differ until the login brings the
		// cloud save back.
		Assert.NotEqual(coins, Play.Profile.getMoneyCoin());
		ToAccount();
		LogIn("ann@crew.test", "secret1");
		Play.Until(() => OnlineAccountManager.instance.hasCheckedOnline, 3f);
		Assert.Equal(coins, Play.Profile.getMoneyCoin());
	}

	// Another player of the same service, signed up through the service's calls (as his own device would).
	static void SignUp(string email, string password)
	{
		// RegisterOrLogin creates the account when it is new; the popup shown after login is
		// closed and the account is signed out, leaving the service in Setup for the next player.
		CloudBuilder.instance.RegisterOrLogin(email, password);
		Play.Until(() => CBState == CloudBuilder.ECloudBuilderState.Logged, 2f);
		Play.Wait(0.5f);
		MenuManager.getInstance().ClosePopUp();
		CloudBuilder.instance.Logout();
		Play.Until(() => CBState == CloudBuilder.ECloudBuilderState.Setup, 2f);
	}

	static void SignIn(string email, string password)
	{
		CloudBuilder.instance.RegisterOrLogin(email, password);
		// hasCheckedOnline is awaited too, so whatever the service returns on login is in place
		// before the test goes on.
		Play.Until(() => CBState == CloudBuilder.ECloudBuilderState.Logged && OnlineAccountManager.instance.hasCheckedOnline, 3f);
		Play.Wait(0.5f);
		MenuManager.getInstance().ClosePopUp();
		Play.Wait(0.5f);
	}

	// Loses the running fight: the enemies' next blow ends it.
	static void Lose()
	{
		Pawn player = PawnManager.GetInstance().GetPlayerPawn();
		// Leaves the player 1 hp, so the next enemy blow knocks him out; the results'
		// VictoryScreen is awaited for up to 60 s.
		player.applyDamage(player.hp - 1);
		Play.Until(() => GameObject.FindObjectOfType<VictoryScreen>() != null, 60f);
		Play.Wait(0.5f);
	}

	[Fact]
	public void ALostCrewGameIsRelayedToARecentFriendWhoTakesItWithHisOwnFighterAndSendsTheResultBack()
	{
		Play.ToWelcome();
		Play.Until(() => CBState == CloudBuilder.ECloudBuilderState.Setup, 2f);
		SignUp("bob@crew.test", "pw-bob");
		SignIn("ann@crew.test", "pw-ann");
		string annPrefs = Play.prefsPath;
		// The friend is put straight into the recent friends list, which the rescue panel offers
		// below.
		Play.Profile.SetRecentFriendsArray(new List<object> { "bob@crew.test" });   // as a cloud save brings them
		// The chapter settings come from parsed JSON, where numbers are long, hence the double
		// cast; floors count from 1 and roundLists from 0, so floor n reads roundLists[n - 1].
		int lastFloor = (int)(long)((Dictionary<string, object>)GameParameters.GetInstance().chaptersSettings[0])["chEnd"];
		// The bronze-level best score on the chapter's last floor and the unlock marked as seen
		// are both set before the main menu opens.
		Play.Profile.setBestScoreForFloor(GameParameters.GetInstance().roundLists[lastFloor - 1].bronzeScore, lastFloor, "parker", false);
		Play.Profile.PlayerJustSawUnlockedCCMode();
		Play.Click("FrontendScene/WelcomeScreen/PlayButton");
		GameHost.Click(Play.Popups + "CrossPromoPanel(Clone)/CancelButton");
		Play.Wait(0.5f);

		Play.Click("FrontendScene/MainMenuScreen/comboCrewButton");
		Play.Click(Play.Popups + "CharacterSelectionPanel(Clone)/charactersSection/parker");
		MenuGame game = MenuManager.getInstance().currentMenuGame;
		Assert.Equal(MenuGame.EMenuGameMode.Multi, game.mode);
		// The new Multi game is already in the profile's saved games list.
		Assert.Contains(Play.Profile.GetGamesJsonList(), j => j.Contains(game.id));

		// Ann wins a floor and saves and quits: the main menu lists the game, its main button fights the next floor.
		Play.ThroughPreFight();
		Play.WinFight();
		Play.ThroughResults("ValidateButton", () => MenuManager.getInstance().popUpType == PopUpMainPanel.EPopUpType.Information);
		Play.Click(Play.Popups + "InformationPanel(Clone)/ValidateButton");
		Play.Click("VictoryScreen(Clone)/rescuePanel/saveAndQuit");
		Play.Until(() => MenuManager.getInstance().menuState == MenuManager.EMenuState.MainMenuScene, 10f);
		Play.Click("FrontendScene/MainMenuScreen/panelGamesScrollView/TowerGameItem(Clone)/mainButton");
		// The game item's main button resumes the game at round 2, the floor after the one won.
		Assert.Equal(2, game.round);

		// Ann loses; the rescue panel offers her recent friend, then a message.
		Play.ThroughPreFight();
		Lose();
		Play.Until(() => MenuManager.getInstance().popUpType == PopUpMainPanel.EPopUpType.Leaderboards, 10f);
		Play.Click(Play.Popups + "LeaderboardsPanel(Clone)/ValidateButton");
		Play.Click("VictoryScreen(Clone)/rescuePanel/firstFriend");
		Assert.True(GameHost.Type("VictoryScreen(Clone)/messagePanel/input", "Help me Bob"));
		Play.Click("VictoryScreen(Clone)/messagePanel/sendButton");
		Play.Until(() => MenuManager.getInstance().menuState == MenuManager.EMenuState.MainMenuScene, 10f);
		// Once the message is sent, the game waits on the friend, so its state is Waiting.
		Assert.Equal(MenuGame.EMenuGameState.Waiting, MenuGamesManager.getInstance().games.Single(g => g.id == game.id).state);

		// Bob, on his own device, takes the relay with his own fighter, at its full health, and reads Ann's message.
		ToOtherDevice();
		SignIn("bob@crew.test", "pw-bob");
		// On the second device, the relayed game appears once the service's data has been read
		// after sign-in.
		Play.Until(() => MenuGamesManager.getInstance().games.Any(g => g.id == game.id), 3f);
		Play.Click("FrontendScene/WelcomeScreen/PlayButton");
		GameHost.Click(Play.Popups + "CrossPromoPanel(Clone)/CancelButton");
		string item = "FrontendScene/MainMenuScreen/panelGamesScrollView/TowerGameItem(Clone)/mainButton";
		// The item's button starts with the localized take-relay text, filled with the asking
		// player's name.
		Assert.StartsWith(string.Format(Localization.instance.Get("main_menu_game_item_take_relay_for"), "ann"), GameHost.Texts(item)[0]);
		Play.Click(item);
		Play.Click(Play.Popups + "CharacterSelectionPanel(Clone)/charactersSection/dolph");
		Play.Until(() => Play.Gui == GUIManager.MenuState.MessageShown, 10f);
		Assert.Equal(new[] { "Help me Bob" }, GameHost.Texts("MessageScreen(Clone)"));
		Play.Click("MessageScreen(Clone)");
		Play.ThroughPreFight();
		Pawn player = PawnManager.GetInstance().GetPlayerPawn();
		Assert.Equal("dolph", player.pawnName);
		// The friend fights with his own character, dolph, at its full health rather than the
		// first player's remaining hp.
		Assert.Equal(Play.Profile.getCharacter("dolph").getMaxHealth(), player.hp);

		// Bob wins: the refill panel counts Ann's health up, and the game goes back to Ann, hers to go on.
		Play.WinFight();
		Play.ThroughResults("ValidateButton", () => GameObject.Find("VictoryScreen(Clone)/refillPanel") != null && GameObject.Find("VictoryScreen(Clone)/scorePanel") == null);
		// The refill panel shows the fight's total score, formatted by Helper.GetSpacedScore.
		Assert.Equal(Helper.GetSpacedScore(ScoreManager.GetInstance().scoreTotal), GameHost.Texts("VictoryScreen(Clone)/refillPanel/scoreLabel")[0]);
		Play.ThroughResults("ValidateButton", () => GameObject.Find("VictoryScreen(Clone)/refillPanel") == null && GameObject.Find("VictoryScreen(Clone)/messagePanel") != null);
		Play.Click("VictoryScreen(Clone)/messagePanel/skipButton");
		Play.Until(() => MenuManager.getInstance().menuState == MenuManager.EMenuState.MainMenuScene, 10f);
		// Copies the second device's service file back over the first's, overwriting it, then
		// relaunches on the first profile so it reads the result.
		File.Copy(Play.prefsPath + ".cloud", annPrefs + ".cloud", true);
		Play.prefsPath = annPrefs;
		Play.Relaunch();
		// Back with the first player, the game's state becomes User, and it records both
		// characters: parker as the current one and dolph as the other.
		Play.Until(() => MenuGamesManager.getInstance().games.Single(g => g.id == game.id).state == MenuGame.EMenuGameState.User, 10f);
		MenuGame back = MenuGamesManager.getInstance().games.Single(g => g.id == game.id);
		Assert.Equal("parker", back.GetEffectivelyPlayedCurrentCharacter());
		Assert.Equal("dolph", back.GetEffectivelyPlayedOtherCharacter());
	}

	static string Pseudos(List<object> scores)
	{
		// Maps each entry to 'pseudo=score', or to 'me' when it has no pseudo, joined by commas:
		// entries with pseudos x and y and scores 5 and 3 give 'x=5,y=3'.
		return string.Join(",", scores.Select(entry => ((Dictionary<string, object>)entry).ContainsKey("pseudo") ? ((Dictionary<string, object>)entry)["pseudo"] + "=" + ((Dictionary<string, object>)entry)["score"] : "me"));
	}

	[Fact]
	public void BestScoreOfAWonFloorComesBackInTheFriendsAndWorldListsWithARank()
	{
		Play.ToWelcome();
		Play.Until(() => CBState == CloudBuilder.ECloudBuilderState.Setup, 2f);
		SignUp("ann@crew.test", "pw-ann");
		SignIn("bob@crew.test", "pw-bob");   // Bob, a friend of Ann's, holds a high score on floor 1
		// The friend posts 10000000 on board '1' and adds the first player as a friend; the first
		// player's own score must then rank 2, below it.
		CloudBuilder.instance.SetNewHighScore("1", 10000000, "gina");
		CloudBuilder.instance.AddFriend("ann@crew.test");
		CloudBuilder.instance.Logout();
		Play.Until(() => CBState == CloudBuilder.ECloudBuilderState.Setup, 2f);
		SignIn("ann@crew.test", "pw-ann");

		Play.ToKotFight("parker");
		Play.ThroughPreFight();
		Play.WinFight();
		long best = ScoreManager.GetInstance().scoreTotal;
		Play.ThroughResults("ValidateButton", () => MenuManager.getInstance().popUpType == PopUpMainPanel.EPopUpType.Leaderboards);
		Play.Click(Play.Popups + "LeaderboardsPanel(Clone)/CancelButton");
		Play.Until(() => MenuManager.getInstance().menuState == MenuManager.EMenuState.KingOfTheTowerScene, 10f);
		Assert.Equal(best, Play.Profile.getBestScoreSoloForFloor(1));

		// Next launch: the floor's friends and world lists and the rank come from the service.
		Play.Relaunch();
		Play.Until(() => CBState == CloudBuilder.ECloudBuilderState.Logged && EngineLoop.loadedLevelName == "FrontendScene", 10f);
		Play.Wait(1f);
		Play.Click("FrontendScene/WelcomeScreen/PlayButton");
		GameHost.Click(Play.Popups + "CrossPromoPanel(Clone)/CancelButton");
		Play.Click("FrontendScene/MainMenuScreen/SoloButton");
		Play.Click(Play.Kot + "scrollPanel/FloorList/Chapter1/floorsPanel/FloorMenuItem(Clone)/button");
		// Waits up to 3 s for a positive rank on floor 1.
		Play.Until(() => OnlineScoreManager.instance.GetRank(1) > 0, 3f);
		Assert.Equal(2, OnlineScoreManager.instance.GetRank(1));
		// The world list is sorted highest score first; the friends list must hold the friend's
		// entry too.
		Assert.Equal("bob@crew.test=10000000,ann@crew.test=" + best, Pseudos(OnlineScoreManager.instance.GetWorldSortedScores("1")));
		Assert.Contains("bob@crew.test=10000000", Pseudos(OnlineScoreManager.instance.GetSortedScores("1")));
	}

	[Fact]
	public void DownloadedNewsScrollInTheMainMenuTickerWithTheirHighlights()
	{
		Play.ToWelcome();
		Play.Click("FrontendScene/WelcomeScreen/PlayButton");
		GameObject ticker = GameObject.Find("FrontendScene/MainMenuScreen/newsLabelContainer");
		// Waits for more than two labels: the ticker's own newsLabel plus labels built from the
		// downloaded news.
		Play.Until(() => ticker.GetComponentsInChildren<UILabel>().Length > 2, 3f);
		UILabel[] labels = ticker.GetComponentsInChildren<UILabel>().Where(label => label.name != "newsLabel").ToArray();
		// Joined in order, the built labels give both news texts with the separator between them;
		// the highlighted words are separate labels in the highlight color.
		Assert.Equal("Welcome to Combo Crew!" + Tweakables.newsSeparator + "Climb the King of the Tower and rescue your crew", string.Concat(labels.Select(label => label.text)));
		Assert.Equal(new[] { "Combo Crew", "King of the Tower" }, labels.Where(label => label.color == Tweakables.newsHighlightColor).Select(label => label.text));
		float x = ticker.transform.localPosition.x;
		Play.Wait(1f);
		// A second later the ticker has moved left: its x has decreased.
		Assert.True(ticker.transform.localPosition.x < x);
	}

	[Fact]
	public void FriendJoinsTheCrewUnderHisDisplayNameAndIsRemovedFromIt()
	{
		Play.ToWelcome();
		Play.Until(() => CBState == CloudBuilder.ECloudBuilderState.Setup, 2f);
		SignIn("bob@crew.test", "pw-bob");
		// The friend sets his display name on the service, and the crew list must show that name
		// rather than his login.
		CloudBuilder.instance.SendUserDisplayname("Bob");
		CloudBuilder.instance.Logout();
		Play.Until(() => CBState == CloudBuilder.ECloudBuilderState.Setup, 2f);
		SignIn("ann@crew.test", "pw-ann");
		Play.Click("FrontendScene/WelcomeScreen/PlayButton");
		GameHost.Click(Play.Popups + "CrossPromoPanel(Clone)/CancelButton");
		Play.Wait(0.5f);
		Play.Click("FrontendScene/MainMenuScreen/manageCrewButton");
		Assert.Equal(PopUpMainPanel.EPopUpType.ManageCrew, MenuManager.getInstance().popUpType);

		// Bob, found by the service, is chosen (as a found player's "add" button does: the search itself is missing);
		// the crew list shows him under the display name the service keeps.
		Dictionary<string, object> found = new Dictionary<string, object>();
		found["pseudo"] = "bob@crew.test";
		FriendsManager.instance.searchedFriend = found;
		FriendsManager.instance.DidUseSearchedFriend(true);
		Play.Wait(0.5f);
		const string List = Play.Popups + "ManageCrewPanel(Clone)/manageCrewSection/friendsPanel/friendsListRoot/";
		Assert.Equal("Bob", GameObject.Find(List + "FriendItem(Clone)").GetComponent<FriendItem>().nameLabel.text);

		Play.Click(List + "FriendItem(Clone)");
		// Selecting the item and then pressing the remove button takes him out of the list.
		Play.Click(Play.Popups + "ManageCrewPanel(Clone)/manageCrewSection/mcRemoveButton");
		Assert.Null(GameObject.Find(List + "FriendItem(Clone)"));

		// Bob's crew lost Ann too.
		CloudBuilder.instance.Logout();
		Play.Until(() => CBState == CloudBuilder.ECloudBuilderState.Setup, 2f);
		SignIn("bob@crew.test", "pw-bob");
		// Waits for the friends check to finish before counting; the removal took the first player
		// out of the friend's crew too.
		Play.Until(() => !FriendsManager.instance.isChecking, 2f);
		Assert.Equal(0, FriendsManager.instance.GetAllFriendsCount());
	}
}
