/*
 * Partner-selection panel, shown after a fight, for choosing a friend to rescue, continuing alone,
 * or saving and quitting, each routed to the VictoryScreen. Start words the solo button by whether
 * the player still has health and hides save-and-quit when not. It shows an explanation popup only
 * on the first visit. A friend picked in the popup arrives through OnFriendChosen and is handled
 * like a direct selection.
 */
using UnityEngine;

public class RescuePanel : PartnerSelectionPanel
{
	public GameObject saveAndQuitButton;
	public UILabel continueSoloLabel;

	public RescuePanel() : base()
	{
	}

	void Start()
	{
		Init();

		MenuGame menuGame = MenuManager.getInstance().currentMenuGame;

		// With zero health the solo label reads as game over and the save-and-quit option is
		// removed.
		if (menuGame.currentHealth > 0)
		{
			continueSoloLabel.text = Localization.instance.Get("victory_rescue_continue");
		}
		else
		{
			continueSoloLabel.text = Localization.instance.Get("victory_rescue_game_over");
			NGUITools.SetActive(saveAndQuitButton, false);
		}

		// Maybe open some information popup at the beginning, the first time.
		if (!PlayerPrefsX.GetBool("rescueFirstTime", false))
		{
			PopUpMainPanel.informationKey = "rescue_first_time";
			MenuManager.getInstance().OpenPopUp (PopUpMainPanel.EPopUpType.Information);
			// The stored flag makes later visits skip the popup.
			PlayerPrefsX.SetBool("rescueFirstTime", true);
		}

		// Removed in OnDestroy so the static event does not keep calling a destroyed panel.
		PopUpMainPanel.OnFriendChosen += OnFriendSelectedFromPopUp;
	}

	void OnDestroy()
	{
		PopUpMainPanel.OnFriendChosen -= OnFriendSelectedFromPopUp;
	}

	public override void OnFriendFB()
	{
		// In this build setup the friend popups are not opened.
		if (BuildVersion.GetInstance().setupType == BuildVersion.SetupType.CiteDesSciences) {
			return;
		}

		MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.FacebookFriends);
	}
	
	public override void OnFindFriend()
	{
		if (BuildVersion.GetInstance().setupType == BuildVersion.SetupType.CiteDesSciences) {
			return;
		}

		MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.InviteFriends);
	}
	
	public void OnFriendSelectedFromPopUp(string friendName)
	{
		OnFriendSelected(friendName);
	}

	protected override void OnFriendSelected(string friendName)
	{
		Debug.Log("OnFriendSelected: " + friendName);
		
		VictoryScreen victory = (VictoryScreen)FindObjectOfType(typeof(VictoryScreen));
		// Records the chosen friend before advancing.
		victory.OnFriendChosen(friendName);
		victory.OnNext();
	}
	
	public void OnContinueSolo()
	{
		Debug.Log("No friend selected.");

		VictoryScreen victory = (VictoryScreen) FindObjectOfType(typeof(VictoryScreen));
		victory.nextChoice = VictoryScreen.EVictoryScreenNext.next;
		victory.OnNext();
	}

	public void OnSaveAndQuit()
	{
		Debug.Log("Save and quit.");
		
		VictoryScreen victory = (VictoryScreen) FindObjectOfType(typeof(VictoryScreen));
		victory.nextChoice = VictoryScreen.EVictoryScreenNext.quit;
		victory.OnSaveAndQuitMulti();
	}

	public void OnRescueHelp()
	{
		PopUpMainPanel.informationKey = "rescue_explanation";
		MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.Information);
	}
}
