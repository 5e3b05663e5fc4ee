/*
 * Loads the pop-up prefab for MenuManager's current popUpType, places it under the anchor, and
 * sends its buttons to actions chosen by pop-up type. Child panel scripts call the instance button
 * methods. Each of these first raises the static OnPopUpClosed event with the button pressed, then
 * switches on MenuManager's popUpType to close, swap or open pop-ups or start CloudBuilder
 * requests. The static *FromSubPopUp methods only raise that event. The events and information
 * fields are static, so they are shared by every instance and outlive any one panel.
 */
using UnityEngine;

// This class needs to be the only instance of this script for ALL POP-UPS including Character Choice and Friend Choice in order to display the chosen element between scenes
public class PopUpMainPanel : MonoBehaviour
{
	// Game object to which to attach the prefab
	public GameObject anchor;

	// The actual panel to read values from
	public GameObject panelObject;

	/// <summary>
	/// Static, so a value set before a pop-up swap is still there when the next panel is created;
	/// the forgot-password path sets it just before switching to the Loading pop-up.
	/// </summary>
	public static string informationKey = string.Empty;
	public static string informationParam = string.Empty;

	// Events
	public delegate void PopUpEvents(EPopUpButtonType button);
	public delegate void PopUpEventsWithArgument(string argument);
	/// <summary>
	/// Static events: listeners subscribe on the class once and are reached from any instance or
	/// from the static relay methods below.
	/// </summary>
	public static event PopUpEventsWithArgument OnFriendChosen;
	public static event PopUpEventsWithArgument OnFriendNotChosen;
	public static event PopUpEventsWithArgument OnCharacterChosen;
	public static event PopUpEventsWithArgument OnNewDisplayName;
	public static event PopUpEvents OnPopUpClosed;


	private void Start()
	{
		// GetPrefabName returns an empty string only for NoPopUp, the one enum value with no case,
		// and that case is logged here.
		string prefabName = GetPrefabName(MenuManager.getInstance().popUpType);
		if(string.IsNullOrEmpty(prefabName))
			Debug.Log("WARNING: pop up panel " + MenuManager.getInstance().popUpType + " was not found!!!");

		// Prefabs are found by name under the PopUpPanels resource path; for example, Leaderboards
		// loads "PopUpPanels/LeaderboardsPanel".
		Object prefab = Resources.Load("PopUpPanels/"+prefabName);
		if(!prefab)
			Debug.Log("WARNING: prefab object for pop up " + MenuManager.getInstance().popUpType + " was not found!!!");

		// NGUITools.AddChild instantiates the prefab as a child of anchor; the button handlers
		// later read user input from panelObject.
		panelObject = NGUITools.AddChild(anchor, (GameObject)prefab);
		if(!panelObject)
			Debug.Log("WARNING: panel object for pop up " + MenuManager.getInstance().popUpType + " could not be created!!!");
		panelObject.transform.localPosition = new Vector3(0, 0, -101);

		// Only these types get extra set-up after creation; all other panels run from their prefab
		// as loaded.
		switch(MenuManager.getInstance().popUpType)
		{
		case EPopUpType.CrossPromo:
			panelObject.GetComponent<CrossPromoPanel>().Init();
			break;
		case EPopUpType.Leaderboards:
			// The Launch arguments depend on the scene. The main menu passes ("SCORE_MULTI",
			// false, false). In game, a solo game at round 3 passes ("3", true, true), and a multi
			// game passes ("SCORE_MULTI", false, true). Game over also passes ("SCORE_MULTI",
			// false, true). With no current game, or in any other scene, Launch is not called.
			if(MenuManager.getInstance().menuState == MenuManager.EMenuState.MainMenuScene)
			{
				panelObject.GetComponent<LeaderboardsPanel>().Launch("SCORE_MULTI", false, false);
			}
			else if(MenuManager.getInstance().menuState == MenuManager.EMenuState.IngameScene)
			{
				MenuGame game = MenuManager.getInstance().currentMenuGame;
				if(game != null)
				{
					if(game.mode == MenuGame.EMenuGameMode.Solo)
					{
						panelObject.GetComponent<LeaderboardsPanel>().Launch(game.round.ToString(), true, true);
					}
					else if(game.mode == MenuGame.EMenuGameMode.Multi)
					{
						panelObject.GetComponent<LeaderboardsPanel>().Launch("SCORE_MULTI", false, true);
					}
				}
			}
			else if(MenuManager.getInstance().menuState == MenuManager.EMenuState.GameOverScene)
			{
				panelObject.GetComponent<LeaderboardsPanel>().Launch("SCORE_MULTI", false, true);
			}
			break;
		case EPopUpType.InviteNetworkFriendsFb:
			// Facebook and Google+ share one prefab; only the network type given to Init tells
			// them apart.
			panelObject.GetComponent<InviteNetworkFriendsPanel>().Init(FriendsManager.NetworkType.Facebook);
			break;
		case EPopUpType.InviteNetworkFriendsGp:
			panelObject.GetComponent<InviteNetworkFriendsPanel>().Init(FriendsManager.NetworkType.GooglePlus);
			break;
		}
	}

	/// <summary>
	/// Maps a pop-up type to a prefab name, switching on MenuManager's current popUpType. Every
	/// enum value except NoPopUp has a case, and NoPopUp yields an empty string.
	/// </summary>
	private string GetPrefabName(EPopUpType type)
	{
		switch(MenuManager.getInstance().popUpType)
		{
		case EPopUpType.Welcome:			return "WelcomePanelV2";
		case EPopUpType.EmailConnect:		return "EmailConnectPanelV2";
		case EPopUpType.PartnerSelection:	return "PartnerSelectionPanel";
		case EPopUpType.FacebookFriends:	return "FacebookFriendsPanel";
		case EPopUpType.FindFriend:			return "FindFriendPanel";
		case EPopUpType.CloudBuilderError:	return "CBErrorPanel";
		case EPopUpType.DeleteGameConfirmation:		return "RemoveGameConfirmationPanel";
		case EPopUpType.AskPasswordForFB:	return "AskPasswordForFBPanel";

		case EPopUpType.CrossPromo:			return "CrossPromoPanel";
		case EPopUpType.Information:		return "InformationPanel";

		case EPopUpType.NewAppVersion:		return "NewAppVersionPanel";
		case EPopUpType.Appirater:			return "AppiraterPanel";
		case EPopUpType.Leaderboards:		return "LeaderboardsPanel";
		case EPopUpType.DisplayNameChoice:	return "DisplayNameChoicePanel";
		case EPopUpType.BetaTest:			return "BetaTestPopUpPanel";
		case EPopUpType.NoSynchAppVersion:	return "NoSynchAppVersionPanel";
		case EPopUpType.ForgotPassword:		return "ForgotPasswordPanel";
		case EPopUpType.NeedToBeConnected:	return "NeedToBeConnectedPanel";
		case EPopUpType.CharacterSelection:	return "CharacterSelectionPanel";
		case EPopUpType.ResetGameConfirmation:		return "ResetPPConfirmationPanel";
		case EPopUpType.ManageCrew:			return "ManageCrewPanel";
		case EPopUpType.Loading:			return "LoadingPanel";
		case EPopUpType.CloudBuilderErrorNoRetry:	return "CBErrorNoRetryPanel";
		case EPopUpType.LogoutConfirmation:		return "LogoutConfirmationPanel";
		case EPopUpType.QuitGameConfirmation:	return "QuitGameConfirmation";
		case EPopUpType.InviteFriends:		return "InviteFriendsPanel";
		case EPopUpType.InviteNetworkFriendsFb:		return "InviteNetworkFriendsPanel";
		case EPopUpType.InviteNetworkFriendsGp:		return "InviteNetworkFriendsPanel";
		case EPopUpType.CancelRescue:		return "CancelRelayConfirmationPanel";
		case EPopUpType.GPGSNotConnected:	return "GPGSNotConnectedPanel";
		case EPopUpType.Language:			return "LanguagePanel";
			
		default: return string.Empty;
		}
	}

	private void Update()
	{
	}

	/// <summary>
	/// Max has the value 4, the number of button values before it.
	/// </summary>
	public enum EPopUpButtonType
	{
		Validate,
		Cancel,
		ThirdButton,
		FourthButton,

		Max,
	}
	
	public enum EPopUpType
	{
		Welcome,
		EmailConnect,
		PartnerSelection,
		FacebookFriends,
		FindFriend,
		CloudBuilderError,
		DeleteGameConfirmation,
		AskPasswordForFB,
		Appirater,

		NewAppVersion,
		CrossPromo,
		Leaderboards,
		DisplayNameChoice,
		BetaTest,
		NoSynchAppVersion,
		ForgotPassword,
		NeedToBeConnected,
		CharacterSelection,
		Information,
		ResetGameConfirmation,
		ManageCrew,
		Loading,
		CloudBuilderErrorNoRetry,
		LogoutConfirmation,
		QuitGameConfirmation,
		InviteFriends,
		InviteNetworkFriendsFb,
		InviteNetworkFriendsGp,
		CancelRescue,
		GPGSNotConnected,
		Language,

		NoPopUp,
	}

	// Methods called by child PopUpPanel scripts when the uses presses a button in any popup ...................................
	
    public static void OnValidateFromSubPopUp()
    {
		// Raises only the event; no pop-up is closed, changed or opened here.
		if(OnPopUpClosed != null)
			OnPopUpClosed(EPopUpButtonType.Validate);
    }
	
	public void OnValidateButtonPressed()
	{
		// Listeners hear which button was pressed before the per-type action below closes or swaps
		// the pop-up.
		if(OnPopUpClosed != null)
			OnPopUpClosed(EPopUpButtonType.Validate);

		switch(MenuManager.getInstance().popUpType)
		{
		case EPopUpType.Welcome:
			MenuManager.getInstance().ChangePopUp(EPopUpType.EmailConnect);
			break;
		case EPopUpType.EmailConnect:
			EmailConnectPanel connectPanel = panelObject.GetComponent<EmailConnectPanel>();
			// Both fields must be non-empty; otherwise the pop-up stays open and only a log line
			// is written.
			if(connectPanel.email != string.Empty && connectPanel.password != string.Empty)
			{
				MenuManager.getInstance().ClosePopUp();
				CloudBuilder.instance.RegisterOrLogin(connectPanel.email, connectPanel.password);
			}
			else
				Debug.Log("Error: login or password was null in login.");
			break;
		case EPopUpType.AskPasswordForFB:
			AskPasswordForFBPanel fbPanel = panelObject.GetComponent<AskPasswordForFBPanel>();
			// With an empty password the pop-up stays open; the Facebook login is tried only with
			// a password.
			if(fbPanel.password != string.Empty)
			{
				MenuManager.getInstance().ClosePopUp();
				CloudBuilder.instance.LoginWithFacebook(fbPanel.password);
			}
			else
				Debug.Log("Error: password was null in askpasswordforfb.");
			break;
		case EPopUpType.Appirater:
			MenuManager.getInstance().ClosePopUp();
			Appirater.RateApp();
			break;
		case EPopUpType.NewAppVersion:
			MenuManager.getInstance().ClosePopUp();
			Application.OpenURL(Tweakables.appDownloadLink);
			break;
		case EPopUpType.CrossPromo:
			MenuManager.getInstance().ClosePopUp();
			// The link is read from the downloaded cross-promo dictionary under the key
			// "validateLink" and cast to string.
			Application.OpenURL((string)JsonDownloader.instance.crossPromoDict["validateLink"]);
			break;
		case EPopUpType.DisplayNameChoice:
			DisplayNameChoicePanel choicePanel = panelObject.GetComponent<DisplayNameChoicePanel>();
			// An empty name skips both the event and the server call, but the pop-up still closes;
			// listeners hear the new name before it is sent.
			if(!choicePanel.username.Equals(string.Empty))
			{
				if(OnNewDisplayName != null)
					OnNewDisplayName(choicePanel.username);

				CloudBuilder.instance.SendUserDisplayname(choicePanel.username);
			}
			MenuManager.getInstance().ClosePopUp();
			break;
		case EPopUpType.BetaTest:
			Debug.Log("Open beta test survey!");
			string url = Tweakables.betaTestFormLink;
			// The form URL gains query fields: the URL-escaped email when one is known, and the
			// mode when a game is current. For example, a multi game adds
			// "&entry_23=Combo+Crew+Mode", and with no game no mode field is added.
			string mail = PlayerParameters.getInstance().getCloudBuilderEmail();
			if(!string.IsNullOrEmpty(mail))
				url = url + "&entry_27=" + WWW.EscapeURL(mail);
			
			// Add mode if the popup comes from the game
			MenuGame game = MenuManager.getInstance().currentMenuGame;
			if(game != null)
			{
				if(game.mode == MenuGame.EMenuGameMode.Multi)
					url = url + "&entry_23=Combo+Crew+Mode";
				else if(game.mode == MenuGame.EMenuGameMode.Solo)
					url = url + "&entry_23=King+of+the+Tower";
			}
			Application.OpenURL(url);
			MenuManager.getInstance().ClosePopUp();
			break;
		case EPopUpType.NoSynchAppVersion:
			MenuManager.getInstance().ClosePopUp();
			Application.OpenURL(Tweakables.appDownloadLink);
			break;
		case EPopUpType.ForgotPassword:
			ForgotPasswordPanel forgotPanel = panelObject.GetComponent<ForgotPasswordPanel>();
			string emailOrUsername = forgotPanel.email;
			// Set before ChangePopUp so the static key is in place when the Loading pop-up
			// replaces this one.
			informationKey = "sending_password";
			MenuManager.getInstance().ChangePopUp(EPopUpType.Loading);

			// The request is sent only when the email or username entry is non-empty.
			if(!emailOrUsername.Equals(string.Empty))
			{
				CloudBuilder.instance.ForgotPassword(emailOrUsername);
			}
			break;
		case EPopUpType.QuitGameConfirmation:
			Debug.Log("Quit application.");
			Application.Quit();
			break;
		case EPopUpType.InviteFriends:
			// Validating InviteFriends leads on to ManageCrew instead of closing.
			MenuManager.getInstance().ChangePopUp(EPopUpType.ManageCrew);
			break;
		// Every type without its own case just closes on validate.
		default:
			MenuManager.getInstance().ClosePopUp();
			break;
		}
	}

	public static void OnCancelFromSubPopUp()
	{
		if(OnPopUpClosed != null)
			OnPopUpClosed(EPopUpButtonType.Cancel);
	}
	
	public void OnCancelButtonPressed()
	{
		if(OnPopUpClosed != null)
			OnPopUpClosed(EPopUpButtonType.Cancel);

		switch(MenuManager.getInstance().popUpType)
		{
		case EPopUpType.EmailConnect:
			MenuManager.getInstance().ChangePopUp(EPopUpType.Welcome);
			break;
		case EPopUpType.Appirater:
			MenuManager.getInstance().ClosePopUp();
			break;
		case EPopUpType.CharacterSelection:
			// Cancelling character selection reports an empty choice; CharacterChosen also does
			// the closing.
			CharacterChosen(string.Empty);
			break;
		case EPopUpType.ForgotPassword:
			// OnThirdButtonPressed records previousType before opening ForgotPassword, so cancel
			// goes back to the pop-up that led here. Any other origin just closes.
			EPopUpType previous = PopUpManager.instance.previousType;
			if(previous == EPopUpType.AskPasswordForFB)
			{
				MenuManager.getInstance().ChangePopUp(EPopUpType.AskPasswordForFB);
			}
			else if(previous == EPopUpType.EmailConnect)
			{
				MenuManager.getInstance().ChangePopUp(EPopUpType.EmailConnect);
			}
			else
				MenuManager.getInstance().ClosePopUp();
			break;
		default:
			MenuManager.getInstance().ClosePopUp();
			break;
		}
	}

	public static void OnThirdButtonFromSubPopUp()
	{
		if(OnPopUpClosed != null)
			OnPopUpClosed(EPopUpButtonType.ThirdButton);
	}
	
	public void OnThirdButtonPressed()
	{
		if(OnPopUpClosed != null)
			OnPopUpClosed(EPopUpButtonType.ThirdButton);

		switch(MenuManager.getInstance().popUpType)
		{
		case EPopUpType.Welcome:
			// The Google+ login is started with an empty argument, and the pop-up closes right
			// after.
			CloudBuilder.instance.LoginWithGooglePlus(string.Empty);
			MenuManager.getInstance().ClosePopUp();
			break;
		case EPopUpType.Appirater:
			Appirater.DontAskAgain();
			MenuManager.getInstance().ClosePopUp();
			break;
		case EPopUpType.EmailConnect:
			// The order matters: the current pop-up is closed, its type is stored in PopUpManager
			// for the cancel path, and then ForgotPassword is opened.
			MenuManager.getInstance().ClosePopUp();
			PopUpManager.instance.previousType = EPopUpType.EmailConnect;
			MenuManager.getInstance().OpenPopUp(EPopUpType.ForgotPassword);
			break;
		case EPopUpType.AskPasswordForFB:
			MenuManager.getInstance().ClosePopUp();
			PopUpManager.instance.previousType = EPopUpType.AskPasswordForFB;
			MenuManager.getInstance().OpenPopUp(EPopUpType.ForgotPassword);
			break;
		default:
			MenuManager.getInstance().ClosePopUp();
			break;
		}
	}

	public static void OnFourthButtonFromSubPopUp()
	{
		if(OnPopUpClosed != null)
			OnPopUpClosed(EPopUpButtonType.FourthButton);
	}
	
	public void OnFourthButtonPressed()
	{
		if(OnPopUpClosed != null)
			OnPopUpClosed(EPopUpButtonType.FourthButton);

		switch(MenuManager.getInstance().popUpType)
		{
		case EPopUpType.Welcome:
			// On both Welcome and EmailConnect the fourth button starts a Facebook login with an
			// empty password.
			CloudBuilder.instance.LoginWithFacebook(string.Empty);
			MenuManager.getInstance().ClosePopUp();
			break;
		case EPopUpType.EmailConnect:
			CloudBuilder.instance.LoginWithFacebook(string.Empty);
			MenuManager.getInstance().ClosePopUp();
			break;
		default:
			MenuManager.getInstance().ClosePopUp();
			break;
		}
	}

	/// <summary>
	/// Static relays that raise the friend events only when someone has subscribed; FriendNotChosen
	/// passes an empty string.
	/// </summary>
	public static void FriendChosen(string friendName)
	{
		if(OnFriendChosen != null)
			OnFriendChosen(friendName);
	}

	public static void FriendNotChosen()
	{
		if(OnFriendNotChosen != null)
			OnFriendNotChosen(string.Empty);
	}

	/// <summary>
	/// The pop-up is closed before the event fires, and both happen only when a listener exists.
	/// OnCancelButtonPressed sends an empty string here.
	/// </summary>
	public static void CharacterChosen(string character)
	{
		if(OnCharacterChosen != null)
		{
			MenuManager.getInstance().ClosePopUp();
			OnCharacterChosen(character);
		}
	}
}
