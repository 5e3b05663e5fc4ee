using System.Collections.Generic;

/**
 * The player's friends (his crew) from the online service, with their display names.
 * Facebook and Google+ are only sign-in services here: their friends lists stay empty.
 **/
public class FriendsManager
{
	public enum NetworkType
	{
		Facebook,
		GooglePlus,
	}

	// The argument says whether the list is still loading.
	public delegate void FriendsManagerEvent(bool loading);
	public delegate void FriendsManagerEmptyEvent();

	public event FriendsManagerEvent cbFriendsDidChange;
	public event FriendsManagerEvent fbFriendsDidChange;
	public event FriendsManagerEvent fbNoFriendsDidChange;
	public event FriendsManagerEvent gpFriendsDidChange;
	public event FriendsManagerEvent gpNoFriendsDidChange;
	public event FriendsManagerEmptyEvent AllFriendsLoaded;

	private static FriendsManager mInst;

	public bool isChecking;
	public bool fbFriendsLoaded;

	// A player found by his pseudo: { "pseudo", "displayname" }.
	public Dictionary<string, object> searchedFriend;

	// { "username", "displayname" } items.
	private List<object> friends = new List<object>();
	private Dictionary<string, string> displaynames = new Dictionary<string, string>();

	public static FriendsManager instance
	{
		get
		{
			if (mInst == null)
			{
				mInst = new FriendsManager();
			}
			return mInst;
		}
	}

	/**
	 * Called once the online profile is checked: the moment to load the crew.
	 **/
	public void CheckForFBInvite()
	{
		isChecking = true;
		CloudBuilder.instance.LoadFriends();
	}

	// CloudBuilder callback.
	public void DidLoadFriends(List<object> loadedFriends)
	{
		friends = loadedFriends;
		foreach (object friendObj in friends)
		{
			Dictionary<string, object> friend = (Dictionary<string, object>)friendObj;
			displaynames[(string)friend["username"]] = (string)friend["displayname"];
		}
		isChecking = false;

		if (cbFriendsDidChange != null)
		{
			cbFriendsDidChange(false);
		}
		if (fbNoFriendsDidChange != null)
		{
			fbNoFriendsDidChange(false);
		}
		if (gpNoFriendsDidChange != null)
		{
			gpNoFriendsDidChange(false);
		}
		if (AllFriendsLoaded != null)
		{
			AllFriendsLoaded();
		}
	}

	public List<object> GetAllFriends()
	{
		return new List<object>(friends);
	}

	public int GetAllFriendsCount()
	{
		return friends.Count;
	}

	public List<object> GetNetworkSortedFriends(NetworkType type)
	{
		return new List<object>();
	}

	public bool IsFriend(string username)
	{
		foreach (object friendObj in friends)
		{
			if ((string)((Dictionary<string, object>)friendObj)["username"] == username)
			{
				return true;
			}
		}
		return false;
	}

	public void RemoveFriend(string username)
	{
		friends.RemoveAll(f => (string)((Dictionary<string, object>)f)["username"] == username);
		CloudBuilder.instance.RemoveFriend(username);

		if (cbFriendsDidChange != null)
		{
			cbFriendsDidChange(false);
		}
	}

	/**
	 * The searched friend was chosen (added to the crew) or not.
	 **/
	public void DidUseSearchedFriend(bool added)
	{
		if (added && searchedFriend != null)
		{
			string username = (string)searchedFriend["pseudo"];
			if (!IsFriend(username))
			{
				Dictionary<string, object> friend = new Dictionary<string, object>();
				friend.Add("username", username);
				friend.Add("displayname", searchedFriend.ContainsKey("displayname") ? searchedFriend["displayname"] : username);
				friends.Add(friend);
				displaynames[username] = (string)friend["displayname"];
				CloudBuilder.instance.AddFriend(username);

				if (cbFriendsDidChange != null)
				{
					cbFriendsDidChange(false);
				}
			}
		}
		searchedFriend = null;
	}

	/**
	 * The display name of a user; his user name until the service told it.
	 **/
	public string GetUserDisplayname(string username)
	{
		if (string.IsNullOrEmpty(username))
		{
			return string.Empty;
		}
		if (username == PlayerParameters.getInstance().getCloudBuilderLogin())
		{
			string myDisplayname = PlayerParameters.getInstance().getCloudBuilderDisplayName();
			return string.IsNullOrEmpty(myDisplayname) ? username : myDisplayname;
		}
		if (!displaynames.ContainsKey(username))
		{
			displaynames[username] = username;
			CloudBuilder.instance.GetUserDisplayname(username);
		}
		return displaynames[username];
	}

	// CloudBuilder callback.
	public void DidReceiveUserDisplayname(string username, string displayname)
	{
		displaynames[username] = displayname;
	}
}
