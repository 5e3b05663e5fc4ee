/*
 * Lists the player's Facebook or Google+ friends, linking the account first when needed, and lets
 * one be added as a friend or invited. Init subscribes to the friend and link events and builds
 * the list. CreateFriendsList runs again whenever the friend data changes, and OnDestroy removes
 * the same handlers. The list keeps a pool of at most twelve rows, and Update moves them from one
 * end to the other as the view scrolls. A selected row shows one action button, and pressing it
 * adds or invites depending on hasCC.
 */
using UnityEngine;
using System.Collections.Generic;

public class InviteNetworkFriendsPanel : PopUpPanel {
	
	public GameObject friendItemPrefab;
	
	public GameObject friendsSection;
	
	public GameObject currentFriendButton;
	
	public GameObject noFriendLabel;
	
	public GameObject manageCrewButton;
	
	public UILabel loadingFriendsLabel;
	
	public UILabel explanationLabel;
	
	private AnimatedDots animatedDots;
			
	/// <summary>
	/// Set in Init. It decides which events are subscribed and unsubscribed and which friends are
	/// listed.
	/// </summary>
	private FriendsManager.NetworkType type;
	/// <summary>
	/// Once set, the loading label stays visible so later loads do not hide the error text.
	/// </summary>
	private bool hasHadError;
	
	/// <summary>
	/// friendsList holds every friend dictionary; friendsItemList holds the pooled rows in
	/// top-to-bottom order.
	/// </summary>
	private List<object> friendsList;
	private List<FriendItem> friendsItemList;
	
	/// <summary>
	/// Indices into friendsList of the entries shown by the first and last pooled rows.
	/// </summary>
	private int firstItemNumber;
	private int lastItemNumber;
	
	private FriendItem selectedFriendItem;
	
	/// <summary>
	/// Every row is placed at this x.
	/// </summary>
	private float friendItemXOffset = -265;
	
	public void Init(FriendsManager.NetworkType _type) {
		animatedDots = this.GetComponentInChildren<AnimatedDots>();
		
		if (!MenuManager.getInstance().IsInFrontend(MenuManager.getInstance().menuState) &&
		    manageCrewButton != null) {
			NGUITools.Destroy(manageCrewButton);
		}
		
		type = _type;
		
		// Loading is assumed while the manager is checking, or while an account link is started
		// below.
		bool loadingFriends = FriendsManager.instance.isChecking;
		FriendsManager.instance.AllFriendsLoaded += AllFriendsLoaded;
		
		if (type == FriendsManager.NetworkType.Facebook) {
			CloudBuilder.instance.CloudBuilderNetworkLinkFailed += OnNetworkOperationFailed;
			
			FriendsManager.instance.fbFriendsDidChange += CreateFriendsList;
			FriendsManager.instance.fbNoFriendsDidChange += CreateFriendsList;
			
			// Link to FB if not linked already.
			if (!PlayerParameters.getInstance().DidUserLinkAccountToFB()) {
				loadingFriends = true;
				CloudBuilder.instance.LinkAccountTOFB();
			}
		} else if (type == FriendsManager.NetworkType.GooglePlus) {
			CloudBuilder.instance.CloudBuilderNetworkLinkFailed += OnNetworkOperationFailed;
			
			FriendsManager.instance.gpFriendsDidChange += CreateFriendsList;
			FriendsManager.instance.gpNoFriendsDidChange += CreateFriendsList;
			
			// Link to GP if not linked already.
			if (!PlayerParameters.getInstance().DidUserLinkAccountToGP()) {
				loadingFriends = true;
				CloudBuilder.instance.LinkAccountToGP();
			}
		}
		
		// The loading indicator is hidden only when nothing is pending.
		if (!loadingFriends) {
			loadingFriendsLabel.alpha = 0.0f;
			NGUITools.SetActive(animatedDots.gameObject, false);
		}
		
		CreateFriendsList(loadingFriends);
	}
	
	/// <summary>
	/// Called by Init and by the friend-change events. forceLoadingFriends keeps the loading
	/// indicator up while an account link is pending.
	/// </summary>
	private void CreateFriendsList(bool forceLoadingFriends = false) {
		Debug.Log("Create network friends list.");
		
		FriendItem[] friends = friendsSection.GetComponentsInChildren<FriendItem>();
		foreach (FriendItem friend in friends) {
			NGUITools.Destroy(friend.gameObject);
		}
		
		friendsList = FriendsManager.instance.GetNetworkSortedFriends(type);
		
		friendsItemList = new List<FriendItem>();
		
		firstItemNumber = 0;
		lastItemNumber = -1; // Takes into account the first item added.
		
		if (friendsList.Count > 0) {
			if (noFriendLabel != null) {
				NGUITools.Destroy(noFriendLabel);
			}
			
			// The first row starts 50 units below the explanation block. With the block at y 200
			// and 100 tall, nextY is 50; an 80-tall row is centered at 10, and nextY moves to -30.
			float nextY = explanationLabel.transform.parent.localPosition.y;
			nextY -= NGUIMath.CalculateRelativeWidgetBounds(explanationLabel.transform.parent).size.y + 50;
			
			foreach (object friendDictObj in friendsList) {
				Dictionary<string, object> friendDict = (Dictionary<string, object>) friendDictObj;
				
				GameObject newFriendItemObj = NGUITools.AddChild(friendsSection, friendItemPrefab);
				
				FriendItem newFriendItem = newFriendItemObj.GetComponent<FriendItem>();
				newFriendItem.InitForNetworkPanel(friendDict);
				
				lastItemNumber++;
				
				friendsItemList.Add(newFriendItem);
				
				float height = newFriendItem.GetHeight();
				
				newFriendItemObj.transform.localPosition = new Vector3(friendItemXOffset, nextY - height / 2, 0);
				
				nextY -= height;
				
				// Stops after twelve rows, when lastItemNumber reaches 11. Update reuses these
				// rows for the remaining entries.
				if (lastItemNumber > 10) {
					break;
				}
			}
			
			// Springs the scroll panel back to the origin so a rebuilt list is shown from its
			// start.
			SpringPanel.Begin(friendsSection.transform.parent.gameObject, new Vector3(0.0f, 0.0f, 0.0f),
			                  1000.0f);
		}
		
		// Rebuilt rows have no selection, so the action button is hidden.
		NGUITools.SetActive(currentFriendButton, false);
		
		// The indicator stays while the manager is still checking or loading is forced. After an
		// error, the label stays visible with its error text.
		bool loadingFriends = FriendsManager.instance.isChecking || forceLoadingFriends;
		if (!loadingFriends) {
			NGUITools.SetActive(animatedDots.gameObject, false);
			if (!hasHadError) {
				loadingFriendsLabel.alpha = 0.0f;
			}
		}
	}
	
	/// <summary>
	/// Removes each handler added in Init so the manager and the cloud instance no longer call into
	/// this destroyed panel.
	/// </summary>
	private void OnDestroy() {
		FriendsManager.instance.AllFriendsLoaded -= AllFriendsLoaded;
		CloudBuilder.instance.CloudBuilderNetworkLinkFailed -= OnNetworkOperationFailed;
		
		if (type == FriendsManager.NetworkType.Facebook) {
			FriendsManager.instance.fbFriendsDidChange -= CreateFriendsList;
			FriendsManager.instance.fbNoFriendsDidChange -= CreateFriendsList;
		} else if (type == FriendsManager.NetworkType.GooglePlus) {
			FriendsManager.instance.gpFriendsDidChange -= CreateFriendsList;
			FriendsManager.instance.gpNoFriendsDidChange -= CreateFriendsList;
		}
	}
	
	void Start () {
	}
	
	void Update () {
		if (friendsItemList != null && friendsItemList.Count > 0) {
			// While earlier entries exist and the first row sits below 100 minus the scroll
			// parent's y (-300 for a parent at 400), the bottom row is reused. It shows the
			// previous entry and is placed just above the first row.
			while (firstItemNumber > 0 &&
			       friendsItemList[0].transform.localPosition.y < -(friendsSection.transform.parent.localPosition.y - 100)) {
				
				// Take last item from array and make it first item.
				FriendItem lastItem = friendsItemList[friendsItemList.Count - 1];
				
				// A reused row that was selected loses the selection, so the action button does
				// not end up pointing at another friend.
				if (lastItem == selectedFriendItem) {
					UnselectSelectedFriend();
				}
				
				firstItemNumber--;
				lastItemNumber--;
				
				Dictionary<string, object> friendDict = (Dictionary<string, object>) friendsList[firstItemNumber];
				lastItem.InitForNetworkPanel(friendDict);
				lastItem.transform.localPosition = friendsItemList[0].transform.localPosition + 
					new Vector3(0.0f, lastItem.GetHeight(), 0.0f);
				
				friendsItemList.Remove(lastItem);
				friendsItemList.Insert(0, lastItem);
			}
			
			// The mirror case: while more entries exist and the last row sits above -(parent y +
			// 1500) (-1900 for a parent at 400), the top row is reused for the next entry just
			// below the last row.
			while (lastItemNumber < friendsList.Count - 1 &&
			       friendsItemList[friendsItemList.Count - 1].transform.localPosition.y >
			       -(friendsSection.transform.parent.localPosition.y + 1500)) {
				// Take first item from list and make it last item.
				FriendItem firstItem = friendsItemList[0];
				
				if (firstItem == selectedFriendItem) {
					UnselectSelectedFriend();
				}
				
				firstItemNumber++;
				lastItemNumber++;
				
				// lastItemNumber was already advanced, so it now indexes the entry being appended.
				firstItem.InitForNetworkPanel((Dictionary<string, object>) friendsList[lastItemNumber]);
				firstItem.transform.localPosition = friendsItemList[friendsItemList.Count - 1].transform.localPosition -
					new Vector3(0.0f, firstItem.GetHeight(), 0.0f);
				
				friendsItemList.Remove(firstItem);
				friendsItemList.Add(firstItem);
			}
		}
	}
	
	/// <summary>
	/// Shows the link error in the loading label and stops the dots. The already-linked error gets
	/// the message for the current network; any other error gets the general link-error message.
	/// </summary>
	private void OnNetworkOperationFailed(CloudBuilder.ECloudBuilderError error) {
		hasHadError = true;
		
		loadingFriendsLabel.alpha = 1.0f;
		
		if (error == CloudBuilder.ECloudBuilderError.enAlreadyFacebookLinkedToOther) {
			if (type == FriendsManager.NetworkType.Facebook) {
				loadingFriendsLabel.text = Localization.instance.Get("pop_up_find_friend_fb_account_already_used");
			} else if (type == FriendsManager.NetworkType.GooglePlus) {
				loadingFriendsLabel.text = Localization.instance.Get("pop_up_find_friend_gp_account_already_used");
			}
		} else {
			loadingFriendsLabel.text = Localization.instance.Get("pop_up_fb_friends_fb_link_error");
		}
		
		NGUITools.SetActive(animatedDots.gameObject, false);
	}
	
	/// <summary>
	/// Only one row stays selected: every other selected row is unselected first.
	/// </summary>
	public void OnItemClicked(FriendItem item) {
		foreach (FriendItem friendItem in friendsItemList) {
			if (friendItem != item && friendItem.isSelected) {
				friendItem.Unselect();
			}
		}
		
		item.Select();
		selectedFriendItem = item;
		
		NGUITools.SetActive(currentFriendButton, true);
		// The button sits to the right of the row at row x + half width + 250. For a row at -265
		// with a half width of 200, the button is at -15.
		currentFriendButton.transform.localPosition =
			selectedFriendItem.transform.localPosition + new Vector3(selectedFriendItem.GetHalfWidth() + 250, 0.0f, 0.0f);
		
		// The label names the action that OnCurrentFriendButtonPressed will take.
		if (selectedFriendItem.hasCC) {
			currentFriendButton.GetComponentInChildren<UILabel>().text = 
				Localization.instance.Get("pop_up_find_friend_add_friend");
		} else {
			currentFriendButton.GetComponentInChildren<UILabel>().text =
				Localization.instance.Get("pop_up_find_friend_invite_friend");
		}
	}
	
	/// <summary>
	/// Hides the loading indicator once all friends are loaded, unless an error is being shown.
	/// </summary>
	private void AllFriendsLoaded() {
		if (!hasHadError) {
			loadingFriendsLabel.alpha = 0.0f;
			NGUITools.SetActive(animatedDots.gameObject, false);
		}
	}
	
	private void UnselectSelectedFriend() {
		selectedFriendItem = null;
		NGUITools.SetActive(currentFriendButton, false);
	}
	
	/// <summary>
	/// Expects selectedFriendItem to be set; the button is shown only by OnItemClicked, which sets
	/// it.
	/// </summary>
	private void OnCurrentFriendButtonPressed() {
		if (selectedFriendItem.hasCC) {
			// Add friend action as a result of selection screen button.
			Debug.Log("Add friend.");
			
			// The friend is handed to FriendsManager as a search result, this panel closes, and
			// then the manager is told the result was used.
			Dictionary<string, object> friend = new Dictionary<string, object>();
			friend.Add("pseudo", selectedFriendItem.friendUserName);
			friend.Add("displayname", selectedFriendItem.nameLabel.text);
			
			FriendsManager.instance.searchedFriend = friend;
			OnCancelButtonPressed();
			FriendsManager.instance.DidUseSearchedFriend(true);
		} else {
			// Invite friend action as a result of a selection screen button.
			Debug.Log("Invite friend!");
			
			// An invite needs the network id, and rows built without an "id" key have an empty
			// one.
			if (!string.IsNullOrEmpty(selectedFriendItem.networkId)) {
				CloudBuilder.instance.InviteFriend(selectedFriendItem.networkId, type);
			} else {
				Debug.Log("Error: network id null for friend.");
			}
		}
	}
	
	/// <summary>
	/// Uses the same close-then-switch order as the invite friends panel.
	/// </summary>
	private void OnManageCrew() {
		PopUpMainPanel.OnCancelFromSubPopUp();
		MenuManager.getInstance().ChangePopUp(PopUpMainPanel.EPopUpType.ManageCrew);
	}
}
