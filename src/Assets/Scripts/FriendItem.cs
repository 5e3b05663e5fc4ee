/*
 * Backs one friend row in an NGUI list. The owning panel fills it from a user name, a network id
 * or a friend dictionary, and the row then shows its selection and lock state through its button
 * sprites and label color. Click hands the row to the panel that matches the menu's current pop-up
 * type, and that panel calls Select or Unselect back on it. Lock wins over selection: while
 * locked, the collider is off and Select and Unselect do nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendItem : MonoBehaviour {
	
	public UILabel nameLabel;
	public GameObject comboCrewLogo;
	public GameObject alreadyFriendLabelObject;
	public bool isSelected = false;
	/// <summary>
	/// Set by Lock and cleared by Unlock; Select and Unselect check it before changing anything.
	/// </summary>
	private bool locked = false;
	
	public string friendUserName = string.Empty;
	public string networkId = string.Empty;
	/// <summary>
	/// InitForNetworkPanel clears it when the dictionary has no "username". The network invite
	/// panel reads it to choose between adding and inviting.
	/// </summary>
	public bool hasCC = true;
		
	void Start () {
	
	}
	
	void Update () {
	
	}
	
	public void Init(string userName, string displayName = "") {
		friendUserName = userName;
		
		// An empty display name falls back to the user name.
		if (displayName.CompareTo(string.Empty) == 0) {
			// No username for IAP players.
			nameLabel.text = userName;
		} else {
			nameLabel.text = displayName;
		}
		
		NGUITools.SetActive(comboCrewLogo, false);
		NGUITools.SetActive(alreadyFriendLabelObject, false);
	}
	
	public void InitForFb(string _fbId, string displayName) {
		networkId = _fbId;
		
		nameLabel.text = displayName;
		
		NGUITools.SetActive(comboCrewLogo, false);
		NGUITools.SetActive(alreadyFriendLabelObject, false);
	}
	
	/// <summary>
	/// Rows are reused while the list scrolls, so every value a previous entry could have set is
	/// reset here: color, selection, id, name, lock, labels and hasCC. A missing "id" or
	/// "displayname" key becomes an empty string.
	/// </summary>
	public void InitForNetworkPanel(Dictionary<string, object> friendDict) {
		nameLabel.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		isSelected = false;
		
		if (friendDict.ContainsKey("id")) {
			networkId = (string) friendDict["id"];
		} else {
			networkId = string.Empty;
		}
		
		if (friendDict.ContainsKey("displayname")) {
			nameLabel.text = (string) friendDict["displayname"];
		} else {
			nameLabel.text = string.Empty;
		}
		
		// A "username" entry marks a player who has CC. If that player is already a friend, the
		// row is locked and shows the already-friend label; otherwise it stays clickable.
		if (friendDict.ContainsKey("username")) {
			friendUserName = (string) friendDict["username"];
			NGUITools.SetActive(comboCrewLogo, true);
			if (!FriendsManager.instance.IsFriend(friendUserName)) {
				Unlock();
				NGUITools.SetActive(alreadyFriendLabelObject, false);
			} else {
				NGUITools.SetActive(alreadyFriendLabelObject, true);
				Lock();
			}
			hasCC = true;
		} else {
			Unlock();
			NGUITools.SetActive(alreadyFriendLabelObject, false);
			NGUITools.SetActive(comboCrewLogo, false);
			hasCC = false;
		}
	}
	
	public void Lock() {
		// With the collider off the row gets no clicks; Unlock turns it back on.
		this.GetComponent<BoxCollider>().enabled = false;
		
		UIImageButton imgButton = this.GetComponent<UIImageButton>();
		
		imgButton.normalSprite = "friendBg_disabled";
		imgButton.hoverSprite = "friendBg_disabled";
		
		imgButton.target.spriteName = "friendBg_disabled";
		// MakePixelPerfect resizes the target to the new sprite, and GetHeight and GetHalfWidth
		// read that size.
		imgButton.target.MakePixelPerfect();
		
		locked = true;
	}
	
	public void Unlock() {
		this.GetComponent<BoxCollider>().enabled = true;
		
		UIImageButton imgButton = this.GetComponent<UIImageButton>();
		
		imgButton.normalSprite = "friendBg";
		imgButton.hoverSprite = "friendBg";
		
		imgButton.target.spriteName = "friendBg";
		imgButton.target.MakePixelPerfect();
		
		locked = false;
	}
	
	public void Click() {
		// The receiving panel is chosen from the menu's pop-up type, and both invite-network types
		// share one panel. For any other type the click is ignored.
		PopUpMainPanel.EPopUpType type = MenuManager.getInstance().popUpType;
		if (type == PopUpMainPanel.EPopUpType.FacebookFriends) {
			FacebookFriendsPanel panel = (FacebookFriendsPanel) FindObjectOfType(typeof(FacebookFriendsPanel));
			panel.OnItemClicked(this);
		} else if (type == PopUpMainPanel.EPopUpType.ManageCrew) {
			ManageCrewPanel panel = (ManageCrewPanel) FindObjectOfType(typeof(ManageCrewPanel));
		
			panel.OnItemClicked(this);
		} else if (type == PopUpMainPanel.EPopUpType.InviteNetworkFriendsFb || type == PopUpMainPanel.EPopUpType.InviteNetworkFriendsGp) {
			InviteNetworkFriendsPanel panel = (InviteNetworkFriendsPanel) FindObjectOfType(typeof(InviteNetworkFriendsPanel));
		
			panel.OnItemClicked(this);
		}
	}
	
	public void Select() {
		// A locked row keeps its disabled look, and isSelected stays as it was.
		if (!locked) {
			nameLabel.color = new Color(1.0f, 1.0f, 0.0f, 1.0f);
			UIImageButton imgButton = this.GetComponent<UIImageButton>();
			
			imgButton.normalSprite = "friendBg_down";
			imgButton.hoverSprite = "friendBg_down";
			
			imgButton.target.spriteName = "friendBg_down";
			imgButton.target.MakePixelPerfect();
			
			isSelected = true;
		}
	}
	
	public void Unselect() {
		if (!locked) {
			nameLabel.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			UIImageButton imgButton = this.GetComponent<UIImageButton>();
			
			imgButton.normalSprite = "friendBg";
			imgButton.hoverSprite = "friendBg";
			
			imgButton.target.spriteName = "friendBg";
			imgButton.target.MakePixelPerfect();
			
			isSelected = false;
		}
	}
	
	/// <summary>
	/// Row height is the target widget's local y scale, and the list panels stack rows by this
	/// value.
	/// </summary>
	public float GetHeight() {
		UIImageButton imgButton = this.GetComponent<UIImageButton>();
		
		return imgButton.target.transform.localScale.y;
	}
	
	/// <summary>
	/// Half the target's x scale; the invite panel uses it to place the action button beside the
	/// row.
	/// </summary>
	public float GetHalfWidth() {
		UIImageButton imgButton = this.GetComponent<UIImageButton>();
		
		return imgButton.target.transform.localScale.x / 2;
	}
}
