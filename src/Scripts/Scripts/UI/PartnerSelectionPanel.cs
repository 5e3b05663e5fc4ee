/*
 * Lets the player pick a partner from four recent-friend slots or move to the Facebook or
 * find-friend popups. Each slot handler reads a fixed index from the recent friends array and
 * passes that name to OnFriendSelected. OnFriendSelected validates the sub-popup, reports the
 * choice to PopUpMainPanel and closes the popup. OnCancel follows the same order with
 * FriendNotChosen, and the virtual handlers can be overridden.
 */
using UnityEngine;
using System.Collections.Generic;

public class PartnerSelectionPanel : PopUpPanel
{

	// Use this for initialization
	void Start ()
	{
		Init();
	}
	
	// -----------------------------------------------------------------------
	protected void Init()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	#region LINKED EVENTS
	// -----------------------------------------------------------------------
	public void OnFirstFriendSelected()
	{
		// The first slot reads index 0, and the later slots read 1, 2 and 3; each entry is cast to
		// a string name.
		List<object> l = PlayerParameters.getInstance().GetRecentFriendsArray();
		OnFriendSelected((string)l[0]);
	}

	public void OnSecondFriendSelected()
	{
		List<object> l = PlayerParameters.getInstance().GetRecentFriendsArray();
		OnFriendSelected((string)l[1]);
	}

	public void OnThirdFriendSelected()
	{
		List<object> l = PlayerParameters.getInstance().GetRecentFriendsArray();
		OnFriendSelected((string)l[2]);
	}
	
	public void OnFourthFriendSelected()
	{
		List<object> l = PlayerParameters.getInstance().GetRecentFriendsArray();
		OnFriendSelected((string)l[3]);
	}
	
	// -----------------------------------------------------------------------
	protected virtual void OnFriendSelected(string friendName)
	{
		// The sub-popup is validated, then the name is passed on, and only then is the popup
		// closed.
		PopUpMainPanel.OnValidateFromSubPopUp();
		
		Debug.Log("OnFriendSelected: " + friendName);
		PopUpMainPanel.FriendChosen(friendName);
		
		MenuManager.getInstance().ClosePopUp();
	}
	
	// -----------------------------------------------------------------------
	public virtual void OnFriendFB()
	{
		MenuManager.getInstance().ChangePopUp(PopUpMainPanel.EPopUpType.FacebookFriends);
	}
	
	// -----------------------------------------------------------------------
	public virtual void OnFindFriend()
	{
		MenuManager.getInstance().ChangePopUp(PopUpMainPanel.EPopUpType.FindFriend);
	}

	// -----------------------------------------------------------------------
	public void OnCancel()
	{
		// Cancel mirrors selection: the sub-popup is cancelled, PopUpMainPanel is told that no
		// friend was chosen, and the popup is closed.
		PopUpMainPanel.OnCancelFromSubPopUp();
		PopUpMainPanel.FriendNotChosen();
		MenuManager.getInstance().ClosePopUp();
	}
	
	// -----------------------------------------------------------------------
	private void DisableButton(GameObject button)
	{
		button.GetComponentInChildren<UISprite>().spriteName = "btLarge_Disabled";
		button.GetComponent<UIImageButton>().normalSprite = "btLarge_Disabled";
		button.GetComponent<UIImageButton>().hoverSprite = "btLarge_Disabled";
		button.GetComponent<BoxCollider>().enabled = false;
	}
	#endregion
}
