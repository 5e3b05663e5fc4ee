/*
 * Offers the ways to find friends. Each handler first calls PopUpMainPanel.OnCancelFromSubPopUp
 * and then switches the menu to the Facebook, Google+ or find-friend pop-up.
 */
using UnityEngine;

public class InviteFriendsPanel : PopUpPanel {
	
	public UILabel socialNtLabel;
	
	public GameObject fbButton;
	
	public GameObject googlePlusButton;
	
	public GameObject manageCrewButton;
	
	void Start () {
		// Manage crew is offered only while the menu state is in the frontend; anywhere else the
		// button is destroyed.
		if (!MenuManager.getInstance().IsInFrontend(MenuManager.getInstance().menuState)) {
			NGUITools.Destroy(manageCrewButton);
		}
	}
	
	void Update () {
	
	}
	
	private void OnFacebook() {
		Debug.Log("OnFacebook");
		PopUpMainPanel.OnCancelFromSubPopUp();
		MenuManager.getInstance().ChangePopUp(PopUpMainPanel.EPopUpType.InviteNetworkFriendsFb);
	}
	
	private void OnGooglePlus() {
		Debug.Log("OnGooglePlus");
		PopUpMainPanel.OnCancelFromSubPopUp();
		MenuManager.getInstance().ChangePopUp(PopUpMainPanel.EPopUpType.InviteNetworkFriendsGp);
	}
	
	private void OnTypeMail() {
		PopUpMainPanel.OnCancelFromSubPopUp();
		MenuManager.getInstance().ChangePopUp(PopUpMainPanel.EPopUpType.FindFriend);
	}
}
