/*
 * Keeps two queues persisted as JSON in PlayerPrefs and retries them until they are confirmed:
 * outgoing notifications, keyed by a numeric reference, and completed game relays, keyed by game
 * id. Callers take a reference from GetNotificationReference and record each send with
 * DidSendNotification. NotificationWasCorrectlySent then drops the entry, while
 * NotificationWasNotSent leaves it and flags a retry. Update resends only when the player is
 * logged in, online checks are done, nothing is in flight and at least ten seconds have passed
 * since the last try. The first such pass also replays the stored relays.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using MiniJSON;

public class OnlineNotificationsManager : MonoBehaviour {
	
	/// <summary>
	/// PlayerPrefs keys for the three persisted values.
	/// </summary>
	private const string ON_NOT_SENT_NOTIFICATIONS_KEY = "unsentNotifications";
	private const string ON_CURRENT_NOTIFICATION_NUMBER_KEY = "currentNotificationNumber";
	private const string ON_RELAY_WAITING_FOR_MESSAGE_KEY = "relayWaitingForMessage";
	/// <summary>
	/// Field names inside each stored notification entry.
	/// </summary>
	private const string ON_NOTIFICATION_RECEIVER_KEY = "receiver";
	private const string ON_NOTIFICATION_DATA_KEY = "data";
	private const string ON_NOTIFICATION_TYPE_KEY = "type";
	private static OnlineNotificationsManager mInst;
	/// <summary>
	/// Once set, instance stops finding or creating a manager and may return null.
	/// </summary>
	private static bool isDisabled;
	
	/// <summary>
	/// Maps reference to a dictionary holding data, receiver and type.
	/// </summary>
	private Dictionary<string, object> unsentNotificationsDict;
	/// <summary>
	/// Maps game id to the game's JSON.
	/// </summary>
	private Dictionary<string, object> relayWaitingForMessage;
	
	private bool hasLocalChange;
	private int currentNotificationNumber;
	/// <summary>
	/// Counts sends awaiting a callback; Update does nothing while it is above zero.
	/// </summary>
	private int notificationsInProgress;
	private bool didCheckWaitingRelays;
	private DateTime lastTry = System.DateTime.Now;
	private float timeBeforeResending = 10;
	
	public OnlineNotificationsManager() {
		
	}
	
	#region Public static methods
	
	public static OnlineNotificationsManager instance {
		get {
			// A scene copy is reused before a new persistent GameObject is created.
			if (mInst == null && !isDisabled) {
				mInst = FindObjectOfType(typeof(OnlineNotificationsManager)) as OnlineNotificationsManager;
				
				if (mInst == null) {
					GameObject go = new GameObject("OnlineNotificationsManager");
					DontDestroyOnLoad(go);
					mInst = go.AddComponent<OnlineNotificationsManager>();
				}
			} 
			
			return mInst;
		}
	}
	

	#endregion

	
	#region MonoBehaviour Implementation
	
	void Awake ()
	{
		// The first instance survives scene loads and later duplicates destroy themselves.
		if (mInst == null || mInst == this) {
			mInst = this;
			DontDestroyOnLoad(gameObject);
		} else {
			Destroy(gameObject);
		}
	}
	
	public void OnDisable ()
	{
		isDisabled = true;
	}
	
	void Start() 
	{
		UnityEngine.Debug.Log("Creating OnlineNotificationsManager.");
		string tsUnsentDict = PlayerPrefs.GetString(ON_NOT_SENT_NOTIFICATIONS_KEY, string.Empty);
		// An empty string means nothing was saved yet.
		if (tsUnsentDict.CompareTo(string.Empty) == 0) { // Empty, create new dict
			unsentNotificationsDict = new Dictionary<string, object>();
		} else {
			unsentNotificationsDict = (Dictionary<string,object>) Json.Deserialize(tsUnsentDict);	
		}
		// Any leftover entry makes the first eligible Update try again.
		hasLocalChange = unsentNotificationsDict.Count > 0;
		
		string tsWaitingRelays = PlayerPrefs.GetString(ON_RELAY_WAITING_FOR_MESSAGE_KEY, string.Empty);
		if (tsWaitingRelays.CompareTo(string.Empty) == 0) { // Empty, create new dict
			relayWaitingForMessage = new Dictionary<string, object>();
		} else {
			relayWaitingForMessage = (Dictionary<string,object>) Json.Deserialize(tsWaitingRelays);	
		}
		hasLocalChange = hasLocalChange || relayWaitingForMessage.Count > 0;
		
		currentNotificationNumber = PlayerPrefs.GetInt(ON_CURRENT_NOTIFICATION_NUMBER_KEY, 0);
		// Moves lastTry a year back so the ten second wait does not hold up the first attempt.
		lastTry = lastTry.AddYears(-1);
	}
	
	void Update()
	{
		if (hasLocalChange && notificationsInProgress == 0) {
			CloudBuilder.ECloudBuilderState state = CloudBuilder.instance.state;
			if (state == CloudBuilder.ECloudBuilderState.Logged)
			{
				// Send the notifications
				if ((DateTime.Now.Subtract(lastTry).TotalSeconds > timeBeforeResending) && CloudBuilder.instance.updateState == CloudBuilder.ECloudBuilderUpdateState.Checked && OnlineAccountManager.instance.hasCheckedOnline)
				{
					// Check waiting relays
					if (!didCheckWaitingRelays)
					{
						// Relays are replayed only once per run, before the first resend.
						CheckWaitingRelays();
						didCheckWaitingRelays = true;
					}
					
					SendUnsentNotifications();
				}
			}
		}
	}
	
	public void CheckWaitingRelays()
	{
		Debug.Log("CheckWaitingRelays");
		// Resend all relays that were not sent correctly
		if (relayWaitingForMessage.Count > 0)
		{
			UnityEngine.Debug.Log("Relays were not sent correctly.");
			// Iterates a copy so calls inside the loop may change relayWaitingForMessage without
			// breaking the enumeration.
			Dictionary<string,object> dicCopy = new Dictionary<string, object>(relayWaitingForMessage);
			foreach(KeyValuePair<string,object> pair in dicCopy)
			{
				MenuGame game = MenuGame.menuGameFromJson((string)pair.Value);
				UnityEngine.Debug.Log("Resend waiting relay with id " + game.id);
				MenuGamesManager.getInstance().OnGameRelayCompleted(game);
			}
			
			
			// Persists what the replayed relays queued and forces a send pass, then clears the
			// stored relays.
			SaveUnsentNotifDict();
			hasLocalChange = true;
			
			relayWaitingForMessage = new Dictionary<string, object>();
			string seriRelays = Json.Serialize(relayWaitingForMessage);
			PlayerPrefs.SetString(ON_RELAY_WAITING_FOR_MESSAGE_KEY, seriRelays);
		}
	}
	
	public void SendUnsentNotifications()
	{
		Debug.Log("Send Unsent Notifications!");
		// Clearing the flag stops further passes until NotificationWasNotSent sets it again.
		lastTry = DateTime.Now;
		hasLocalChange = false;
		
		if (unsentNotificationsDict.Count > 0)
		{
			// Holds the counter above zero for the whole loop; the matching decrement comes after
			// it. Example with one resend and one cancelled entry: 1, then 2 for the resend, then
			// 3 and back to 2 for the cancelled one, then 1 after the loop, which waits for the
			// resend's callback.
			notificationsInProgress++;
			Dictionary<string,object> dicCopy = new Dictionary<string, object>(unsentNotificationsDict);
			foreach(KeyValuePair<string, object> pair in dicCopy)
			{
				Dictionary<string,object> notifInfoDict = (Dictionary<string,object>) pair.Value;
				// Entries missing a field are skipped and stay in the queue.
				if (notifInfoDict.ContainsKey(ON_NOTIFICATION_DATA_KEY) && notifInfoDict.ContainsKey(ON_NOTIFICATION_RECEIVER_KEY) && notifInfoDict.ContainsKey(ON_NOTIFICATION_TYPE_KEY))
				{
					string receiver = (string)notifInfoDict[ON_NOTIFICATION_RECEIVER_KEY];
					string data = (string)notifInfoDict[ON_NOTIFICATION_DATA_KEY];
					string reference = pair.Key;
					// The type was stored as a long and is narrowed back to the enum.
					CloudBuilder.ENotifType type = (CloudBuilder.ENotifType)((int)(long)notifInfoDict[ON_NOTIFICATION_TYPE_KEY]);
					bool sendIt = true;
					// if this notification is about cancelation, sends it ONLY if the game has NOT been canceled
					// the receiver is the opponent, so we only test for this one
					if (type == CloudBuilder.ENotifType.RelayCompleted)
					{
						UnityEngine.Debug.Log("Unsent completed relay: " + data);
						Dictionary<string,object> dicInfo = (Dictionary<string,object>) Json.Deserialize(data);
						if (dicInfo.ContainsKey("dataType"))
						{
							string dataType = (string)dicInfo["dataType"];
							if (dataType.Equals("gameCancel"))
							{
								// For a cancel, gameInfo is the game id string.
								string gameid = (string)dicInfo["gameInfo"];
								if (PlayerParameters.getInstance().HasGameBeenCancelled(gameid))
								{
									sendIt = false;
								}
							}
							else if (dataType.Equals("gameRelayCompleted"))
							{
								object gameInfo = dicInfo["gameInfo"];
								// For a completed relay, gameInfo is an object that is
								// reserialized so MenuGame can parse it.
								MenuGame game = MenuGame.menuGameFromJson(Json.Serialize(gameInfo));
								if (PlayerParameters.getInstance().HasGameBeenCancelled(game.id))
								{
									sendIt = false;
								}
							}
						}
					}
						
					if (sendIt)
					{
						UnityEngine.Debug.Log("Resend notif with reference " + reference);
						CloudBuilder.instance.ResendNotification(receiver, data, reference, type);
						notificationsInProgress++;
					}
					else
					{
						UnityEngine.Debug.Log("Cancel notification sending because it was cancelled (reference " + reference + ").");
						// Increments so the decrement in NotificationWasCorrectlySent balances,
						// while that call removes and saves the entry.
						notificationsInProgress++;
						NotificationWasCorrectlySent(reference);
					}
				}
			}
			
			notificationsInProgress--;
		}
	}
	
	public string GetNotificationReference()
	{
		// The counter is saved at once so references keep rising across restarts; a saved 41
		// yields "42".
		currentNotificationNumber++;
		PlayerPrefs.SetInt(ON_CURRENT_NOTIFICATION_NUMBER_KEY, currentNotificationNumber);
		return currentNotificationNumber.ToString();
	}
	
	public void DidSendNotification(string reference, string receiver, string data, CloudBuilder.ENotifType type)
	{
		UnityEngine.Debug.Log("Did send notif " + reference);
		Dictionary<string,object> notificationInfo = new Dictionary<string, object>();
		notificationInfo.Add(ON_NOTIFICATION_DATA_KEY, data);
		notificationInfo.Add(ON_NOTIFICATION_RECEIVER_KEY, receiver);
		notificationInfo.Add(ON_NOTIFICATION_TYPE_KEY, (long)(int)type);
		
		// Add throws if the reference is already queued.
		unsentNotificationsDict.Add(reference, notificationInfo);
		SaveUnsentNotifDict();
		
		// Stays in progress until one of the two result callbacks arrives.
		notificationsInProgress++;
	}
	
	public void NotificationWasCorrectlySent(string reference)
	{
		UnityEngine.Debug.Log("Notification " + reference + " was correctly sent.");
		notificationsInProgress--;
		
		// Removing an unknown reference is a no-op, but the save still runs.
		unsentNotificationsDict.Remove(reference);
		SaveUnsentNotifDict();
   	}
	
	public void NotificationWasNotSent(string reference)
	{
		UnityEngine.Debug.Log("Notification " + reference + " was NOT sent.");
		notificationsInProgress--;
		// The entry is kept, so the next eligible Update resends it.
		hasLocalChange = true;
	}
	
	private void SaveUnsentNotifDict()
	{
		PlayerPrefs.SetString(ON_NOT_SENT_NOTIFICATIONS_KEY, Json.Serialize(unsentNotificationsDict));
	}
	
	// A relay has been completed but not sent yet
	public void RelayCompleted(MenuGame game)
	{
		// Adds or replaces the entry for this game id and persists the whole map.
		if (relayWaitingForMessage.ContainsKey(game.id))
		{
			relayWaitingForMessage[game.id] = game.getGameJson();
		}
		else
		{
			relayWaitingForMessage.Add(game.id, game.getGameJson());
		}
		string seri = Json.Serialize(relayWaitingForMessage);
		PlayerPrefs.SetString(ON_RELAY_WAITING_FOR_MESSAGE_KEY, seri);
	}
	
	public void RelaySent(MenuGame game)
	{
		// remove the game if it was in the saved dictionary
		if (relayWaitingForMessage.ContainsKey(game.id))
		{
			// A game that was never stored leaves the map and PlayerPrefs untouched.
			relayWaitingForMessage.Remove(game.id);
			string seri = Json.Serialize(relayWaitingForMessage);
			PlayerPrefs.SetString(ON_RELAY_WAITING_FOR_MESSAGE_KEY, seri);
		}
	}
	#endregion
}
