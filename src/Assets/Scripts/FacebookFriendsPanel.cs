/*
 * Builds one FriendItem per Facebook friend listed by FriendsManager, stacking them top to bottom.
 * On a click it passes the choice on and closes the popup, and on cancel it reports that no friend
 * was chosen.
 */
using UnityEngine;
using System.Collections.Generic;

// Partner choice among the player's Facebook friends: the clicked friend who plays Combo Crew goes to PopUpMainPanel.FriendChosen.
public class FacebookFriendsPanel : PopUpPanel
{
	public GameObject friendItemPrefab;
	public GameObject friendsSection;

	void Start()
	{
		float nextY = 0f;
		foreach (object friendDictObj in FriendsManager.instance.GetNetworkSortedFriends(FriendsManager.NetworkType.Facebook))
		{
			GameObject friendItemObj = NGUITools.AddChild(friendsSection, friendItemPrefab);
			FriendItem friendItem = friendItemObj.GetComponent<FriendItem>();
			friendItem.InitForNetworkPanel((Dictionary<string, object>)friendDictObj);

			float height = friendItem.GetHeight();
			// Each item is centred in its slot: with heights 40 then 60, the centres fall at -20
			// and -70, and nextY ends at -100.
			friendItemObj.transform.localPosition = new Vector3(0f, nextY - height / 2, 0f);
			nextY -= height;
		}
	}

	public void OnItemClicked(FriendItem item)
	{
		if (!item.hasCC)
		{
			return;
		}
		item.Select();

		PopUpMainPanel.OnValidateFromSubPopUp();
		PopUpMainPanel.FriendChosen(item.friendUserName);
		MenuManager.getInstance().ClosePopUp();
	}

	protected override void OnCancelButtonPressed()
	{
		PopUpMainPanel.FriendNotChosen();
		base.OnCancelButtonPressed();
	}
}
