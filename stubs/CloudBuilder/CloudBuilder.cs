// Stand-in for CloudBuilder, the game's link to its online service (accounts, cloud save, scores, friends, relay
// notifications, Google Play Games). The service can't be had: this one keeps the e-mail accounts of every local
// player in CloudBuilderStore (a file beside PlayerPrefs) and, as the service did, answers on a later frame through
// the callbacks of the game's managers (OnlineAccountManager, OnlineScoreManager, OnlineNotificationsManager,
// FriendsManager, MenuManager's error pop-ups). Facebook and Google sign-in answer "not available"; Google Play Games
// is never connected.
using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class CloudBuilder : MonoBehaviour
{
	public enum ECloudBuilderState
	{
		Default,
		Setuping,
		Setup,
		Registering,
		Logging,
		Logged,
		LoggingOut,
	}

	public enum ECloudBuilderUpdateState
	{
		Default,
		NotChecked,
		Checking,
		Checked,
	}

	public enum ECloudBuilderError
	{
		enAlreadyFacebookLinkedToOther,
		enBadCredentials,
		enUnknownUser,
		enNotAvailable,
	}

	public enum ENotifType
	{
		RelayCompleted,
	}

	public delegate void CloudBuilderEvent();
	public delegate void CloudBuilderErrorEvent(ECloudBuilderError error);

	public event CloudBuilderEvent CloudBuilderStateChanged;
	public event CloudBuilderErrorEvent CloudBuilderNetworkLinkFailed;

	public ECloudBuilderState state = ECloudBuilderState.Default;
	public ECloudBuilderUpdateState updateState = ECloudBuilderUpdateState.Default;
	public bool firstSetupTry = true;

	// Google Play Games requests, recorded: the games service is never connected.
	public List<string> gpRequests = new List<string>();

	private static CloudBuilder mInst;

	private CloudBuilderStore store;
	private string loggedUser;
	private List<KeyValuePair<int, Action>> answers = new List<KeyValuePair<int, Action>>();

	public static CloudBuilder instance
	{
		get
		{
			if (mInst == null)
			{
				mInst = FindObjectOfType(typeof(CloudBuilder)) as CloudBuilder;
				if (mInst == null)
				{
					GameObject go = new GameObject("CloudBuilder");
					DontDestroyOnLoad(go);
					mInst = go.AddComponent<CloudBuilder>();
				}
			}
			return mInst;
		}
	}

	private CloudBuilderStore Store
	{
		get
		{
			string path = EngineLoop.prefsPath == null ? null : EngineLoop.prefsPath + ".cloud";
			if (store == null || store.path != path)
			{
				store = new CloudBuilderStore(path);
			}
			return store;
		}
	}

	private Dictionary<string, object> LoggedAccount
	{
		get { return loggedUser == null ? null : Store.GetAccount(loggedUser); }
	}

	private bool IsSetup
	{
		get { return state != ECloudBuilderState.Default && state != ECloudBuilderState.Setuping; }
	}

	void Awake()
	{
		if (mInst == null || mInst == this)
		{
			mInst = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	void Start()
	{
		SetState(ECloudBuilderState.Setuping);
		Answer(DidSetup);
	}

	// Runs the answers of the requests made on earlier frames.
	void Update()
	{
		int frame = Time.frameCount;
		List<KeyValuePair<int, Action>> due = answers.FindAll(a => a.Key < frame);
		answers.RemoveAll(a => a.Key < frame);
		foreach (KeyValuePair<int, Action> answer in due)
		{
			try
			{
				answer.Value();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}

	private void Answer(Action answer)
	{
		answers.Add(new KeyValuePair<int, Action>(Time.frameCount, answer));
	}

	private void SetState(ECloudBuilderState newState)
	{
		state = newState;
		RaiseStateChanged();
	}

	private void RaiseStateChanged()
	{
		if (CloudBuilderStateChanged != null)
		{
			CloudBuilderStateChanged();
		}
	}

	private void DidSetup()
	{
		firstSetupTry = false;
		SetState(ECloudBuilderState.Setup);

		// Log in again with the credentials of the last session.
		PlayerParameters pp = PlayerParameters.getInstance();
		string login = pp.getCloudBuilderLogin();
		string password = pp.getCloudBuilderPassword();
		if (pp.didCloudBuilderLoginWithCurrentLoginAndPassword() && !string.IsNullOrEmpty(login) && !string.IsNullOrEmpty(password))
		{
			Login(login, password, false);
		}
	}

	#region Account

	public void RegisterOrLogin(string email, string password)
	{
		Login(email, password, true);
	}

	private void Login(string email, string password, bool mayRegister)
	{
		bool known = Store.GetAccount(email) != null;
		SetState(known || !mayRegister ? ECloudBuilderState.Logging : ECloudBuilderState.Registering);
		Answer(delegate { DidLogin(email, password, mayRegister); });
	}

	private void DidLogin(string email, string password, bool mayRegister)
	{
		Dictionary<string, object> account = Store.GetAccount(email);
		bool registered = false;
		if (account == null && mayRegister)
		{
			account = Store.CreateAccount(email, password);
			registered = true;
		}

		if (account == null || (string)account["password"] != password)
		{
			Debug.Log("CloudBuilder: login failed for " + email);
			SetState(ECloudBuilderState.Setup);
			MenuManager.getInstance().ShowErrorPopUp(account == null ? ECloudBuilderError.enUnknownUser : ECloudBuilderError.enBadCredentials);
			return;
		}

		Debug.Log("CloudBuilder: logged in as " + email + (registered ? " (new account)" : string.Empty));
		loggedUser = email;
		PlayerParameters pp = PlayerParameters.getInstance();
		pp.setCloudBuilderLogin(email);
		pp.setCloudBuilderPassword(password);
		pp.setCloudBuilderEmail((string)account["email"]);
		pp.setCloudBuilderDisplayName((string)account["displayname"]);
		pp.cloudBuilderDidLoginWithCurrentLoginAndPassword();

		updateState = ECloudBuilderUpdateState.NotChecked;
		SetState(ECloudBuilderState.Logged);

		Answer(OnlineScoreManager.instance.PlayerDidLog);
		if (registered)
		{
			// Nothing to read from a new account: the local profile goes up on the next write.
			OnlineAccountManager.instance.JustRegistered();
			MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.DisplayNameChoice);
		}
	}

	public void Logout()
	{
		SetState(ECloudBuilderState.LoggingOut);
		Answer(DidLogout);
	}

	private void DidLogout()
	{
		Debug.Log("CloudBuilder: logged out " + loggedUser);
		loggedUser = null;
		PlayerParameters pp = PlayerParameters.getInstance();
		pp.setCloudBuilderLogin(string.Empty);
		pp.setCloudBuilderPassword(string.Empty);
		pp.setCloudBuilderEmail(string.Empty);
		pp.setCloudBuilderDisplayName(string.Empty);

		// The next account is checked again from the start.
		OnlineAccountManager.instance.Init();
		FriendsManager.instance.DidLoadFriends(new List<object>());

		updateState = ECloudBuilderUpdateState.Default;
		SetState(ECloudBuilderState.Setup);

		if (MenuManager.getInstance().popUpType == PopUpMainPanel.EPopUpType.Loading)
		{
			MenuManager.getInstance().ClosePopUp();
		}
	}

	public void ChangePassword(string oldPassword, string newPassword)
	{
		Answer(delegate
		{
			Dictionary<string, object> account = LoggedAccount;
			if (account == null || (string)account["password"] != oldPassword)
			{
				MenuManager.getInstance().ShowErrorPopUp(ECloudBuilderError.enBadCredentials);
				return;
			}
			account["password"] = newPassword;
			Store.Save();
			PlayerParameters.getInstance().setCloudBuilderPassword(newPassword);
			ShowInformation("password_changed");
		});
	}

	public void ForgotPassword(string emailOrUsername)
	{
		Answer(delegate
		{
			Dictionary<string, object> account = Store.GetAccount(emailOrUsername);
			if (account == null)
			{
				MenuManager.getInstance().ShowErrorPopUp(ECloudBuilderError.enUnknownUser);
				return;
			}
			Store.RecordMail((string)account["email"], "password");
			ShowInformation("password_sent");
		});
	}

	public void SendUserDisplayname(string displayname)
	{
		Answer(delegate
		{
			Dictionary<string, object> account = LoggedAccount;
			if (account == null)
			{
				return;
			}
			account["displayname"] = displayname;
			Store.Save();
			PlayerParameters.getInstance().setCloudBuilderDisplayName(displayname);
		});
	}

	// Answers the Loading pop-up that the caller opened.
	private void ShowInformation(string key)
	{
		PopUpMainPanel.informationKey = key;
		if (MenuManager.getInstance().popUpType == PopUpMainPanel.EPopUpType.NoPopUp)
		{
			MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.Information);
		}
		else
		{
			MenuManager.getInstance().ChangePopUp(PopUpMainPanel.EPopUpType.Information);
		}
	}

	public void LoginWithFacebook(string password)
	{
		Answer(delegate { MenuManager.getInstance().ShowErrorPopUpNoRetry(ECloudBuilderError.enNotAvailable); });
	}

	public void LoginWithGooglePlus(string password)
	{
		Answer(delegate { MenuManager.getInstance().ShowErrorPopUpNoRetry(ECloudBuilderError.enNotAvailable); });
	}

	public void LinkAccountTOFB()
	{
		Answer(delegate { RaiseNetworkLinkFailed(ECloudBuilderError.enNotAvailable); });
	}

	public void LinkAccountToGP()
	{
		Answer(delegate { RaiseNetworkLinkFailed(ECloudBuilderError.enNotAvailable); });
	}

	private void RaiseNetworkLinkFailed(ECloudBuilderError error)
	{
		if (CloudBuilderNetworkLinkFailed != null)
		{
			CloudBuilderNetworkLinkFailed(error);
		}
	}

	#endregion

	#region User key-values (cloud save)

	public void UserWrite(string key, string value)
	{
		Answer(delegate
		{
			Dictionary<string, object> account = LoggedAccount;
			if (account == null)
			{
				OnlineAccountManager.instance.FailedToWrite(key);
				return;
			}
			CloudBuilderStore.Keys(account)[key] = value;
			Store.Save();
			OnlineAccountManager.instance.DidWrite(key);
		});
	}

	public void UserRead(string key)
	{
		Answer(delegate
		{
			Dictionary<string, object> account = LoggedAccount;
			if (account == null)
			{
				OnlineAccountManager.instance.FailedToRead(key);
			}
			else if (CloudBuilderStore.Keys(account).ContainsKey(key))
			{
				OnlineAccountManager.instance.DidRead(key, (string)CloudBuilderStore.Keys(account)[key]);
			}
			else
			{
				OnlineAccountManager.instance.KeyDidNotExist(key);
			}
		});
	}

	// The profile is in step: look for the notifications that wait for this player.
	public void OnlineAccountManagerDidCheckOnlineProfile()
	{
		checkForNotification();
	}

	#endregion

	#region Notifications

	public void checkForNotification()
	{
		if (loggedUser != null)
		{
			updateState = ECloudBuilderUpdateState.Checking;
			RaiseStateChanged();
		}
		Answer(DidCheckForNotification);
	}

	private void DidCheckForNotification()
	{
		Dictionary<string, object> account = LoggedAccount;
		if (account == null)
		{
			updateState = ECloudBuilderUpdateState.NotChecked;
			RaiseStateChanged();
			return;
		}

		List<object> inbox = new List<object>(CloudBuilderStore.Inbox(account));
		CloudBuilderStore.Inbox(account).Clear();
		Store.Save();
		foreach (object message in inbox)
		{
			try
			{
				ReceiveNotification((Dictionary<string, object>)message);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
		if (inbox.Count > 0)
		{
			MenuGamesManager.getInstance().EndedSynch();
		}

		updateState = ECloudBuilderUpdateState.Checked;
		RaiseStateChanged();
	}

	// A relay message from another player: the game it carries joins or updates the local games.
	private void ReceiveNotification(Dictionary<string, object> message)
	{
		Debug.Log("CloudBuilder: notification from " + message["from"]);
		Dictionary<string, object> dataDict = (Dictionary<string, object>)Json.Deserialize((string)message["data"]);
		string dataType = (string)dataDict["dataType"];
		object gameInfo = dataDict["gameInfo"];
		PlayerParameters pp = PlayerParameters.getInstance();

		if (dataType == "gameCancel")
		{
			string gameId = (string)gameInfo;
			if (!pp.HasGameBeenCancelled(gameId))
			{
				MenuGamesManager.getInstance().SynchedGameCancelled(gameId);
			}
			return;
		}

		string gameJson = gameInfo as string ?? Json.Serialize(gameInfo);
		MenuGame game = MenuGame.menuGameFromJson(gameJson);
		MenuGame localGame = MenuGamesManager.getInstance().FindCorrespondingMenuGame(game);
		if (localGame != null)
		{
			MenuGamesManager.getInstance().SynchedGameNewVersion(localGame, game);
		}
		else if (!pp.hasGameEnded(game.id) && !pp.HasGameBeenCancelled(game.id))
		{
			MenuGamesManager.getInstance().SynchedGameAdded(gameJson);
		}
	}

	// A first sending: OnlineNotificationsManager keeps it as unsent until it was delivered.
	public void SendNotification(string receiver, string data, ENotifType type)
	{
		OnlineNotificationsManager notifications = OnlineNotificationsManager.instance;
		Answer(delegate
		{
			string reference = notifications.GetNotificationReference();
			notifications.DidSendNotification(reference, receiver, data, type);
			ResendNotification(receiver, data, reference, type);
		});
	}

	public void ResendNotification(string receiver, string data, string reference, ENotifType type)
	{
		Answer(delegate
		{
			Dictionary<string, object> receiverAccount = Store.GetAccount(receiver);
			if (loggedUser == null || receiverAccount == null)
			{
				OnlineNotificationsManager.instance.NotificationWasNotSent(reference);
				return;
			}
			Dictionary<string, object> message = new Dictionary<string, object>();
			message["from"] = loggedUser;
			message["data"] = data;
			message["type"] = (long)(int)type;
			CloudBuilderStore.Inbox(receiverAccount).Add(message);
			Store.Save();
			OnlineNotificationsManager.instance.NotificationWasCorrectlySent(reference);
		});
	}

	#endregion

	#region Scores

	public void SetNewHighScore(string board, long score, string character)
	{
		Answer(delegate
		{
			Dictionary<string, object> account = LoggedAccount;
			if (account == null)
			{
				return;
			}
			if (CloudBuilderStore.BestScore(account, board) < score)
			{
				Dictionary<string, object> entry = new Dictionary<string, object>();
				entry["score"] = score;
				entry["info"] = character;
				CloudBuilderStore.Scores(account)[board] = entry;
				Store.Save();
			}
			OnlineScoreManager.instance.DidSendScore();
		});
	}

	public void GetFriendsBestHighScores(string board)
	{
		GetFriendsBestHighScoresArray(new List<string> { board });
	}

	public void GetFriendsBestHighScoresArray(List<string> boards)
	{
		Answer(delegate
		{
			Dictionary<string, object> account = LoggedAccount;
			foreach (string board in boards)
			{
				if (account == null)
				{
					OnlineScoreManager.instance.DidNotReceiveFriendsScore(board);
					continue;
				}
				List<object> scores = new List<object>();
				foreach (object friend in CloudBuilderStore.Friends(account))
				{
					Dictionary<string, object> friendAccount = Store.GetAccount((string)friend);
					if (friendAccount != null && CloudBuilderStore.BestScore(friendAccount, board) >= 0)
					{
						scores.Add(ScoreEntry((string)friend, friendAccount, board));
					}
				}
				OnlineScoreManager.instance.ReceivedFriendsScore(board, scores);
			}
			if (account != null)
			{
				OnlineScoreManager.instance.DidEndReceiveFriendsScores();
			}
		});
	}

	public void GetWorldBestHighScores(string board)
	{
		GetWorldBestHighScoresArray(new List<string> { board });
	}

	// The best scores of every account on the board, best first.
	public void GetWorldBestHighScoresArray(List<string> boards)
	{
		Answer(delegate
		{
			foreach (string board in boards)
			{
				if (!IsSetup)
				{
					OnlineScoreManager.instance.DidNotReceiveWorldScores(board);
					continue;
				}
				List<KeyValuePair<long, object>> ranked = new List<KeyValuePair<long, object>>();
				foreach (KeyValuePair<string, object> pair in Store.accounts)
				{
					Dictionary<string, object> account = (Dictionary<string, object>)pair.Value;
					long best = CloudBuilderStore.BestScore(account, board);
					if (best >= 0)
					{
						ranked.Add(new KeyValuePair<long, object>(best, ScoreEntry(pair.Key, account, board)));
					}
				}
				ranked.Sort((a, b) => b.Key.CompareTo(a.Key));
				List<object> scores = ranked.ConvertAll(p => p.Value);
				OnlineScoreManager.instance.ReceivedWorldScore(board, scores);
			}
		});
	}

	public void GetRank(string board)
	{
		Answer(delegate
		{
			Dictionary<string, object> account = LoggedAccount;
			if (account == null)
			{
				OnlineScoreManager.instance.DidNotReceiveWorldRank(board);
				return;
			}
			OnlineScoreManager.instance.ReceivedRank(board, Rank(board, Math.Max(0, CloudBuilderStore.BestScore(account, board))));
		});
	}

	// Each item: { "mode": board, "score": the player's score as a string }.
	public void GetRanksArray(List<object> ranks)
	{
		Answer(delegate
		{
			foreach (object item in ranks)
			{
				Dictionary<string, object> rankDict = (Dictionary<string, object>)item;
				string board = (string)rankDict["mode"];
				if (!IsSetup)
				{
					OnlineScoreManager.instance.DidNotReceiveWorldRank(board);
					continue;
				}
				OnlineScoreManager.instance.ReceivedRank(board, Rank(board, long.Parse((string)rankDict["score"])));
			}
		});
	}

	// 1 + the number of other accounts with a better score on the board.
	private int Rank(string board, long score)
	{
		int rank = 1;
		foreach (KeyValuePair<string, object> pair in Store.accounts)
		{
			if (pair.Key != loggedUser && CloudBuilderStore.BestScore((Dictionary<string, object>)pair.Value, board) > score)
			{
				rank++;
			}
		}
		return rank;
	}

	private Dictionary<string, object> ScoreEntry(string username, Dictionary<string, object> account, string board)
	{
		Dictionary<string, object> best = (Dictionary<string, object>)CloudBuilderStore.Scores(account)[board];
		Dictionary<string, object> entry = new Dictionary<string, object>();
		entry["pseudo"] = username;
		entry["displayname"] = account["displayname"];
		entry["score"] = ((long)best["score"]).ToString();
		entry["info"] = best["info"];
		return entry;
	}

	#endregion

	#region Friends

	// Answers FriendsManager.DidLoadFriends with { "username", "displayname" } items.
	public void LoadFriends()
	{
		Answer(AnswerFriends);
	}

	// Friendship goes both ways, as a crew.
	public void AddFriend(string username)
	{
		Answer(delegate
		{
			Dictionary<string, object> account = LoggedAccount;
			Dictionary<string, object> friendAccount = Store.GetAccount(username);
			if (account != null && friendAccount != null && username != loggedUser)
			{
				if (!CloudBuilderStore.Friends(account).Contains(username))
				{
					CloudBuilderStore.Friends(account).Add(username);
				}
				if (!CloudBuilderStore.Friends(friendAccount).Contains(loggedUser))
				{
					CloudBuilderStore.Friends(friendAccount).Add(loggedUser);
				}
				Store.Save();
			}
			AnswerFriends();
		});
	}

	public void RemoveFriend(string username)
	{
		Answer(delegate
		{
			Dictionary<string, object> account = LoggedAccount;
			if (account != null)
			{
				CloudBuilderStore.Friends(account).Remove(username);
				Dictionary<string, object> friendAccount = Store.GetAccount(username);
				if (friendAccount != null)
				{
					CloudBuilderStore.Friends(friendAccount).Remove(loggedUser);
				}
				Store.Save();
			}
			AnswerFriends();
		});
	}

	private void AnswerFriends()
	{
		List<object> friends = new List<object>();
		Dictionary<string, object> account = LoggedAccount;
		if (account != null)
		{
			foreach (object friend in CloudBuilderStore.Friends(account))
			{
				Dictionary<string, object> friendAccount = Store.GetAccount((string)friend);
				if (friendAccount != null)
				{
					Dictionary<string, object> item = new Dictionary<string, object>();
					item["username"] = friend;
					item["displayname"] = friendAccount["displayname"];
					friends.Add(item);
				}
			}
		}
		FriendsManager.instance.DidLoadFriends(friends);
	}

	// Answers FriendsManager.DidReceiveUserDisplayname when the user exists.
	public void GetUserDisplayname(string username)
	{
		Answer(delegate
		{
			Dictionary<string, object> account = Store.GetAccount(username);
			if (account != null)
			{
				FriendsManager.instance.DidReceiveUserDisplayname(username, (string)account["displayname"]);
			}
		});
	}

	// Invitations go through Facebook or Google+, which are not available.
	public void InviteFriend(string networkId, FriendsManager.NetworkType type)
	{
		Answer(delegate { RaiseNetworkLinkFailed(ECloudBuilderError.enNotAvailable); });
	}

	#endregion

	#region Google Play Games

	public bool GPIsConnected()
	{
		return false;
	}

	public void GPIncrementAchievement(string identifier, int steps)
	{
		gpRequests.Add("GPIncrementAchievement " + identifier + " " + steps);
	}

	public void GPSubmitScore(string identifier, long score)
	{
		gpRequests.Add("GPSubmitScore " + identifier + " " + score);
	}

	public void ShowGPAchievements()
	{
		gpRequests.Add("ShowGPAchievements");
	}

	public void ShowGPLeaderboards()
	{
		gpRequests.Add("ShowGPLeaderboards");
	}

	public void LoadGPAchievements()
	{
		gpRequests.Add("LoadGPAchievements");
	}

	#endregion
}
