/*
 * Shows a crew popup that has one section per state and a friend list rebuilt from FriendsManager.
 * Start sets the state, subscribes to AllFriendsLoaded and calls Init. Init shows the matching
 * section, disables its action button, and recreates the friend items. Clicking an item selects it
 * alone and enables Remove; removing a friend rebuilds the list, which clears the selection again.
 */
using UnityEngine;
using System.Collections.Generic;

public class ManageCrewPanel : PopUpPanel
{
	/// <summary>
	/// Picks which section Init shows. Default has no branch there, so the sections stay as they
	/// are and only the list is rebuilt.
	/// </summary>
	private enum EManageCrewState
	{
		Default = 0,
		ManageCrew,
		FBFriends,
		Email,
	}
	
	public UILabel titleLabel;
	public GameObject friendsSection;
	public GameObject manageCrewSection;
	public GameObject fbSection;
	public GameObject emailSection;
	public GameObject friendItemPrefab;
	public GameObject friendsListRoot; // parent to friends items
	public GameObject noFriendLabel;
	public GameObject mcRemoveButton;
	public GameObject fbLoadingFriendsLabel;
	private AnimatedDots animatedDots;
	public GameObject fbInviteButton;
	public GameObject emSendEmailButton;
	public GameObject emInviteToCrewButton;
	public GameObject emFBLinkButton;
	public GameObject emFBSectionButton;
	public UILabel emMailLabel;
	
	private string emEmail;
	
	// -----------------------------------------------------------------------
	
	private FriendItem selectedFriendItem;
	
	private EManageCrewState state;
	
	// Use this for initialization
	void Start ()
	{
		// Set before Init because Init branches on the state.
		state = EManageCrewState.ManageCrew;
		
		// listen to friends events
		FriendsManager.instance.AllFriendsLoaded += AllFriendsLoaded;
		
		// Fetched before Init, which toggles the dots' game object in both the friends and
		// no-friends paths.
		animatedDots = GetComponentInChildren<AnimatedDots>();
		
		Init();
	}
	
	// -----------------------------------------------------------------------
	private void OnDestroy()
	{
		FriendsManager.instance.AllFriendsLoaded -= AllFriendsLoaded;
	}
	
	// -----------------------------------------------------------------------
	private void Init()
	{
		if (state == EManageCrewState.ManageCrew)
		{
			NGUITools.SetActive(emailSection, false);
			NGUITools.SetActive(fbSection, false);
			NGUITools.SetActive(manageCrewSection, true);
			titleLabel.text = Localization.instance.Get("pop_up_manage_crew_mc_title");
			
			NGUITools.SetActive(mcRemoveButton, true);
			// Remove starts disabled; OnItemClicked enables it on the first selection after each
			// rebuild.
			DisableButton(mcRemoveButton, "btLarge");
		}
		
		else if (state == EManageCrewState.FBFriends)
		{
			NGUITools.SetActive(emailSection, false);
			NGUITools.SetActive(fbSection, true);
			NGUITools.SetActive(manageCrewSection, false);
			titleLabel.text = Localization.instance.Get("pop_up_manage_crew_fb_title");
			
			DisableButton(fbInviteButton, "btLarge");
			
			// The loading label is hidden only once Facebook friends are known to be loaded.
			if (FriendsManager.instance.fbFriendsLoaded == true)
			{
				NGUITools.SetActive(fbLoadingFriendsLabel, false);
			}
		}
		
		else if (state == EManageCrewState.Email)
		{
			NGUITools.SetActive(emailSection, true);
			NGUITools.SetActive(fbSection, false);
			NGUITools.SetActive(manageCrewSection, false);
			titleLabel.text = Localization.instance.Get("pop_up_manage_crew_em_title");
		
			DisableButton(emSendEmailButton, "btExtraLarge");
			
			emMailLabel.text = Localization.instance.Get("pop_up_manage_crew_em_email_field_default_value");
			// The grey color marks the default text as a placeholder rather than a typed address.
			emMailLabel.color = new Color(0.6f, 0.6f, 0.6f,1);
		}
		
		// create a list of friends
		Debug.Log("Creating list of friends.");
		
		// disable remove button
		selectedFriendItem = null;
		
		// first destroy all children
		FriendItem[] friendItems = friendsListRoot.GetComponentsInChildren<FriendItem>();
		// Old items are destroyed first so each call rebuilds the list from scratch.
		foreach(FriendItem item in friendItems)
		{
			NGUITools.Destroy(item.gameObject);
		}
		
		// then create all items
		float heightDiff = 0;
		List<object> allFriends = FriendsManager.instance.GetAllFriends();
		
		// do we have friends?
		if (allFriends.Count > 0)
		{
			NGUITools.SetActive(noFriendLabel, false);
			
			// Each item is centered on its own slot: with a sprite height of 60, items sit at y =
			// -30, -90, -150. Entries need a "username", and "displayname" is optional.
			foreach(object obj in allFriends)
			{
				// create new items from prefab
				GameObject newItem = NGUITools.AddChild(friendsListRoot, friendItemPrefab);
				FriendItem itemSc = newItem.GetComponent<FriendItem>();
			
				// init it with item object
				Dictionary<string,object> item = (Dictionary<string,object>) obj;
				string userName = (string)item["username"];
				
				if (item.ContainsKey("displayname") == true)
				{
					itemSc.Init(userName, (string)item["displayname"]);
				}
				else
				{
					itemSc.Init(userName, string.Empty);
				}
				
				// get sprite height for height calc
				float spriteHeight = itemSc.GetComponentInChildren<UISprite>().transform.localScale.y;
			
				// update position
				newItem.transform.localPosition = new Vector3(0, heightDiff - (spriteHeight/2), 0);
			
				// update height diff
				heightDiff -= spriteHeight;
			}
			
			// Springs the list's parent back to local position zero so the rebuilt list is shown
			// from its start.
			SpringPanel.Begin(((friendsListRoot.transform.parent).gameObject),	new Vector3(0,0,0), 1000);

			// disable loading labels
			NGUITools.SetActive(fbLoadingFriendsLabel, false);
			NGUITools.SetActive(animatedDots.gameObject, false);
		}
		
		// no friends
		else
		{
			NGUITools.SetActive(noFriendLabel, true);
			// With nothing to select, Remove is hidden rather than just disabled.
			NGUITools.SetActive(mcRemoveButton, false);
			
			// While FriendsManager is still checking, the empty list shows the loading label and
			// dots instead of only the no-friend text.
			if (FriendsManager.instance.isChecking == true)
			{
				NGUITools.SetActive(fbLoadingFriendsLabel, true);
				NGUITools.SetActive(animatedDots.gameObject, true);
			}
			else
			{
				NGUITools.SetActive(fbLoadingFriendsLabel, false);
				NGUITools.SetActive(animatedDots.gameObject, false);
			}
		}
	}
	
	// -----------------------------------------------------------------------
	private void AllFriendsLoaded()
	{
		Init();
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	// -----------------------------------------------------------------------
	public void OnItemClicked(FriendItem item)
	{
		// first item clicked?
		if (selectedFriendItem == null)
		{
			// Remove was disabled by Init, so it is enabled only when no item was selected yet.
			EnableButton(mcRemoveButton, "btLarge");
		}
	
		FriendItem[] friendItems = friendsListRoot.GetComponentsInChildren<FriendItem>();
		// Unselects every other item so at most one stays selected.
		foreach(FriendItem i in friendItems)
		{
			if (i != item)
			{
				i.Unselect();
			}
		}
		
		item.Select();
		selectedFriendItem = item;
	}
	
	// -----------------------------------------------------------------------
	private void OnRemove()
	{
		// Removes the friend by the selected item's user name. Init then rebuilds the list, clears
		// selectedFriendItem and disables Remove again.
		FriendsManager.instance.RemoveFriend(selectedFriendItem.friendUserName);
		
		// refresh list
		Init();
	}
	
	// -----------------------------------------------------------------------
	private void OnInvite()
	{
		// Cancels this sub-popup before switching to the invite popup.
		PopUpMainPanel.OnCancelFromSubPopUp();
		MenuManager.getInstance().ChangePopUp(PopUpMainPanel.EPopUpType.InviteFriends);
	}
	
	
	// -----------------------------------------------------------------------
	private void DisableButton(GameObject button, string type)
	{
		button.GetComponentInChildren<UISprite>().spriteName = type + "_Disabled";
		button.GetComponent<UIImageButton>().normalSprite = type + "_Disabled";
		button.GetComponent<UIImageButton>().hoverSprite = type + "_Disabled";
		button.GetComponentInChildren<UISprite>().MakePixelPerfect();
		button.GetComponent<BoxCollider>().enabled = false;
	}
	
	// -----------------------------------------------------------------------
	private void EnableButton(GameObject button, string type)
	{
		button.GetComponentInChildren<UISprite>().spriteName = type + "_Up";
		button.GetComponent<UIImageButton>().normalSprite = type + "_Up";
		button.GetComponent<UIImageButton>().hoverSprite = type + "_Up";
		button.GetComponentInChildren<UISprite>().MakePixelPerfect();
		button.GetComponent<BoxCollider>().enabled = true;
	}
	
}
