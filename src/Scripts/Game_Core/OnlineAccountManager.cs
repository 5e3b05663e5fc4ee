/*
 * Keeps the locally stored player profile in step with an online copy held through CloudBuilder.
 * Once the player is logged in, Update starts a check that reads the online last-device key. If
 * that key is empty or holds this device's id, local data stands; otherwise the remote profile is
 * read and merged field by field, mostly keeping the more advanced of the two values. After a
 * check, Update uploads the whole profile when local changes are pending, the save timer has run
 * out and no game is in progress. Currency-like amounts are kept as pending differences, so a
 * merge adds them to the remote value instead of overwriting it.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

/**
 * Not to be confused with FacebookManager.
 * This is there to deal with logged profiles.
 **/
public class OnlineAccountManager : MonoBehaviour {
	/// <summary>
	/// Signature shared by both events below; handlers take no arguments.
	/// </summary>
	public delegate void OnlineAccountManagerEvent();
	
	/// <summary>
	/// Raised from DidRead only after a downloaded remote profile has been merged into local data.
	/// </summary>
	public event OnlineAccountManagerEvent OnlineAccountSynched;
	/// <summary>
	/// Raised after both a successful and a failed profile write, so handlers must read
	/// lastWriteFailed to tell which happened.
	/// </summary>
	public event OnlineAccountManagerEvent OnlineAccountDidWrite;
	
	
	/// <summary>
	/// PlayerPrefs key holding the pending amount differences as JSON, so they survive a restart
	/// before being uploaded.
	/// </summary>
	private const string OA_VARIABLE_AMOUNTS = "variableAmounts";
	private const string OA_LOCAL_CHANGE_KEY = "localChanges";
	/// <summary>
	/// Used both as an online key, read and written through CloudBuilder, and as the key compared
	/// in the callbacks.
	/// </summary>
	private const string OA_LAST_DEVICE_KEY = "lastDevice";
	
	/// <summary>
	/// Singleton reference, set by Awake or lazily by the instance getter.
	/// </summary>
	private static OnlineAccountManager mInst;
	/// <summary>
	/// Static, so once OnDisable sets it, it stays true for the rest of the run and the getter
	/// stops searching for or creating a manager.
	/// </summary>
	private static bool isDisabled;
	
	/*
	 * 
	 * (Virtual) Money System
	 * The differences are added to the online values,
	 * rather than uploading the local values directly.
	 * 
	 */
	// Represents the amounts to add to online profile. Key is the key in player profile, value is the difference.
	private Dictionary<string,object> variableAmountsDict; 
	// When a profile write has begun, variableAmountsDict is emptied; this is where we save it.
	private Dictionary<string,object> variablesAmountsBeingSentDict;
	
	/** Let the player play the game only if he did. isCheckingOnline makes the browsers NOT ask again
	 * if they're already doing the check.
	 * */
	public bool hasCheckedOnline;
	
	/// <summary>
	/// True from CheckOnlineAccount until a read callback ends the check; while true, Update
	/// neither starts another check nor writes.
	/// </summary>
	public bool isCheckingOnline;
	
	/// <summary>
	/// Starts true and is set false by each callback that ends a check; nothing in this class reads
	/// it.
	/// </summary>
	public bool firstCheck = true;
	
	
	/// <summary>
	/// True from WriteOnline until DidWrite or FailedToWrite arrives for the PLAYERPARAMETERS key;
	/// it blocks further writes meanwhile.
	/// </summary>
	public bool isWritingProfileOnline;
	
	/// <summary>
	/// True while the last-device write started by WriteOnline is still in flight.
	/// </summary>
	private bool isWritingDeviceOnline;
	
	/// <summary>
	/// Set when the remote profile carries a newer ppVersion than this app knows; while set, Update
	/// does neither checks nor writes, so this app never overwrites that profile.
	/// </summary>
	public bool versionConflict;
	
	/// <summary>
	/// PlayerParametersDidChange sets it to true and also stores true in PlayerPrefs; Init reads it
	/// back at startup.
	/// </summary>
	public bool hasLocalChange;
	
	/// <summary>
	/// Set when the check found no profile or another device's id, so the next WriteOnline also
	/// stores this device's id and later checks on this device skip the download.
	/// </summary>
	private bool shouldWriteDeviceName;
	
	/// <summary>
	/// Set by a failed profile write and cleared by a successful one, for handlers of
	/// OnlineAccountDidWrite.
	/// </summary>
	public bool lastWriteFailed;
	
	/// <summary>
	/// When true, Update writes without waiting for Tweakables.timerBetweenTwoOnlineSave;
	/// WriteOnline clears it.
	/// </summary>
	private bool importantSave;
	
	/// <summary>
	/// Start time of the last check; Init moves it back one year so the first check is not held
	/// back by timeBeforeRereading.
	/// </summary>
	private DateTime lastTry = DateTime.Now;
	/// <summary>
	/// Minimum seconds between two check attempts started by Update, for example after
	/// FailedToRead.
	/// </summary>
	private float timeBeforeRereading = 10f;
	
	/// <summary>
	/// Time.realtimeSinceStartup of the last write, or of the first change after it; the very
	/// negative start lets the first save happen without waiting.
	/// </summary>
	private float lastSaveDate = -999999f;
	
	#region Save Delays
	
	/// <summary>
	/// Start of the interval being measured; it is reset when a check ends and after each
	/// successful save.
	/// </summary>
	private float dlastSaveDate;
	
	/// <summary>
	/// Seconds between consecutive successful saves, kept in PlayerPrefs as a JSON list, so it
	/// keeps growing across sessions.
	/// </summary>
	private List<object> delaysBetweenSaves;
	
	/// <summary>
	/// Loads the stored list, or starts an empty one when nothing is stored yet.
	/// </summary>
	private void InitSavesDelays() {
		string sdString = PlayerPrefs.GetString("oam_saves_delays", string.Empty);
		if (string.IsNullOrEmpty(sdString)) {
			delaysBetweenSaves = new List<object>();
		} else {
			delaysBetweenSaves = (List<object>)Json.Deserialize(sdString);
		}
	}
	
	private void SDResetDelay() {
		dlastSaveDate = Time.realtimeSinceStartup;
	}
	
	/// <summary>
	/// Records the interval since the last reset, persists the whole list and starts a new
	/// interval. Every tenth entry triggers an analytics report of the mean; for example, ten saves
	/// 30 seconds apart report 30.
	/// </summary>
	private void SDDidSave() {
		float elapsedTime = Time.realtimeSinceStartup - dlastSaveDate;
		delaysBetweenSaves.Add(elapsedTime);
		PlayerPrefs.SetString("oam_saves_delays", Json.Serialize(delaysBetweenSaves));
		SDResetDelay();
		
		if (delaysBetweenSaves.Count % 10 == 0) {
			AnalyticManager.GetInstance().ProcessOnlineSave(GetMeanInterval());
		}
	}
	
	/// <summary>
	/// Entries added in this session are boxed floats, while entries reloaded from JSON come back
	/// as doubles, hence the two branches. For example, a list of 20f and 40.0 sums to 60 and
	/// returns 30. Returns 0 for a missing or empty list.
	/// </summary>
	public float GetMeanInterval() {
		if (delaysBetweenSaves == null) return 0;
		if (delaysBetweenSaves.Count > 0) {
			int elementsNumber = 0;
			float elementsSum = 0;
			foreach(object delay in delaysBetweenSaves) {
				++elementsNumber;
				if (delay.GetType() == typeof(float)) {
					elementsSum += (float)delay;
				} else {
					elementsSum += (float)((double)delay);
				}
			}
			
			return elementsSum / elementsNumber;
		} else {
			return 0;
		}
	}
	#endregion
	
	/// <summary>
	/// Lazily finds an existing manager or creates a persistent GameObject carrying one. After
	/// isDisabled is set, it returns whatever mInst holds without searching or creating.
	/// </summary>
	public static OnlineAccountManager instance {
		get {
            if (mInst == null && !isDisabled){

                mInst = FindObjectOfType(typeof(OnlineAccountManager)) as OnlineAccountManager;
                if (mInst == null){
                    GameObject go = new GameObject("OnlineAccountManager");
                    DontDestroyOnLoad(go);
                    mInst = go.AddComponent<OnlineAccountManager>();
                }
            }
            return mInst;
        }
	}
	
	void Awake() {
		// The first manager to wake keeps the singleton role and survives scene loads; any later
		// duplicate destroys its own GameObject.
		if (mInst == null || mInst == this) {
			mInst = this;
			// not destroyable
			DontDestroyOnLoad(gameObject);
		} else {
			Destroy(gameObject);
		}
	}
	
	public void OnDisable() {
		// Stops the instance getter from recreating a manager, for example while objects are being
		// destroyed at shutdown.
		isDisabled = true;
	}
	
	void Start() {
		// Runs once after Awake; the whole in-memory state is built from PlayerPrefs here.
		Init();
	}
	
	/// <summary>
	/// Deletes the stored pending differences and the local-change flag before Init, so Init
	/// rebuilds an empty dictionary and reads hasLocalChange as false.
	/// </summary>
	public void Reset() {
		PlayerPrefs.DeleteKey(OA_VARIABLE_AMOUNTS);
		PlayerPrefs.DeleteKey(OA_LOCAL_CHANGE_KEY);
		Init();
	}
	
	/// <summary>
	/// Clears the check and write flags and reloads the pending differences and the local-change
	/// flag from PlayerPrefs. shouldWriteDeviceName and importantSave keep their current values.
	/// </summary>
	public void Init() {
		Debug.Log("Init OnlineAccountManager.");
		
		InitSavesDelays();
		
		hasCheckedOnline = false;
		isCheckingOnline = false;
		isWritingProfileOnline = false;
		versionConflict = false;
		
		isWritingDeviceOnline = false;
		
		string variableAmountsString = PlayerPrefs.GetString(OA_VARIABLE_AMOUNTS,string.Empty);
		// An empty string means no differences were stored, so a new dictionary is used instead of
		// deserializing.
		if (variableAmountsString.CompareTo(string.Empty) == 0) {
			variableAmountsDict = new Dictionary<string,object>();	
		} else {
			variableAmountsDict = (Dictionary<string,object>)Json.Deserialize(variableAmountsString);
		}
		
		hasLocalChange = PlayerPrefsX.GetBool(OA_LOCAL_CHANGE_KEY,false);
		
		// Backdates the retry clock, so the first Update after login passes the
		// timeBeforeRereading test at once.
		lastTry = lastTry.AddYears(-1);
	}
	
	/// <summary>
	/// Works in two phases: until a check succeeds, it keeps trying to start one; afterwards, it
	/// decides each frame whether to upload pending local changes.
	/// </summary>
	void Update() {
		if (!hasCheckedOnline) {
			if (!isCheckingOnline && !versionConflict) {
				// Retries are spaced by lastTry. For example, with 10 seconds, a check that failed
				// right after starting at time t is retried only after t + 10.
				if (DateTime.Now.Subtract(lastTry).TotalSeconds > timeBeforeRereading) {
					CloudBuilder.ECloudBuilderState state = CloudBuilder.instance.state;
					if (state == CloudBuilder.ECloudBuilderState.Logged) {
						/** We only do the first check in Update because ::KeyDidNotExist and ::DidRead
						 * call managers to call CheckOnlineAccount.
						 * Also the first check is the most important because it tells
						 * if local changes should be overriden by server version, or be written.
						 * The boolean is overriden by all "simple" write methods in here.
						 * */
						CheckOnlineAccount();
					}	
				}
			}
		} else {
			// Nothing is written while a check runs or while a version conflict is open, so local
			// data never overwrites a remote profile that is not yet merged.
			if (!versionConflict && !isCheckingOnline) {
				MenuManager.EMenuState menuState = MenuManager.getInstance().menuState;
				
				// Being in the in-game scene counts as playing, except on the win or lose screens,
				// where saving is allowed again.
				bool inGame = (menuState == MenuManager.EMenuState.IngameScene);
				if (inGame && GUIManager.GetInstance() != null) {
					if (GUIManager.GetInstance().menuState == GUIManager.MenuState.GameWin || GUIManager.GetInstance().menuState == GUIManager.MenuState.GameLose) {
						inGame = false;
					}
				}
					
				if (hasLocalChange && !isWritingProfileOnline && !isWritingDeviceOnline && !inGame) {
					// For example, with a 60-second timer and lastSaveDate at 100, the write
					// happens once realtimeSinceStartup passes 160, or at once when importantSave
					// is set.
					if (Time.realtimeSinceStartup > lastSaveDate + Tweakables.timerBetweenTwoOnlineSave || importantSave) {
						WriteOnline();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Only the first change after a save stamps lastSaveDate, so the timer runs from the oldest
	/// unsaved change and a stream of changes does not keep delaying the save.
	/// </summary>
	public void PlayerParametersDidChange() {
		if (!hasLocalChange) {
			hasLocalChange = true;
			PlayerPrefsX.SetBool(OA_LOCAL_CHANGE_KEY, true);
			lastSaveDate = Time.realtimeSinceStartup;
		}
	}
	
	/// <summary>
	/// Makes the next eligible Update write at once, ignoring the save timer; the in-game and busy
	/// checks still apply.
	/// </summary>
	public void ImportantChange() {
		importantSave = true;
	}
	
	public void SaveImmediately() {
		// Same guards as Update, minus the timer and the in-game test, so a write can still be
		// made while the game is in progress.
		if (hasCheckedOnline && !versionConflict && !isCheckingOnline && hasLocalChange && !isWritingProfileOnline && !isWritingDeviceOnline) {
			Debug.Log("Application going to sleep: save immediately.");
			WriteOnline();
		}
	}
	
	/**
	 * If you only call one of the write methods below, do
	 * not call this method to update the player profile.
	 **/
	public void WriteOnline() {
		// Has no guard of its own; callers check that no check or write is in flight before
		// calling.
		isWritingProfileOnline = true;
		
		// The device id goes in a separate write, tracked by isWritingDeviceOnline, so later
		// checks see this device as the last writer.
		if (shouldWriteDeviceName) {
			isWritingDeviceOnline = true;
			
			Debug.Log("Write device name");
			CloudBuilder.instance.UserWrite(OA_LAST_DEVICE_KEY, PlayerParameters.getInstance().getDeviceUniqueId());
		}
					
		Debug.Log("Writing player profile online.");
		
		// Snapshot of the differences being uploaded. Differences added during the write stay in
		// variableAmountsDict and are not subtracted when DidWrite calls ClearVariableAmounts.
		variablesAmountsBeingSentDict = new Dictionary<string,object>(variableAmountsDict);
		
		// The whole profile is uploaded as one string, and the merge logic later reads it back in
		// its parsed form.
		CloudBuilder.instance.UserWrite("PLAYERPARAMETERS",PlayerParameters.getInstance().GetPlayerParametersString());
	
	
		// Cleared before the write finishes, so any change made during the write sets it again and
		// leads to another save.
		hasLocalChange = false;
		importantSave = false;
		
		lastSaveDate = Time.realtimeSinceStartup;
	}
	
	/// <summary>
	/// Adds a difference to the pending amount for a key. Values added here are boxed ints, while
	/// values reloaded from JSON are longs, hence the two casts. For example, +50 then -20 on
	/// moneyCoin leaves 30 pending. Does nothing until Init has built the dictionary.
	/// </summary>
	public void ChangedAmountValue(string aKey, int difference, bool save = true) {
		if (variableAmountsDict == null) {
			return;
		}
		
		if (variableAmountsDict.ContainsKey(aKey)) {
			object changeObject = variableAmountsDict[aKey];
			int value = 0;
			if (changeObject.GetType() == typeof(int)) {
				value = (int)changeObject;
			} else {
				value = (int)((long)changeObject);
			}
			int newValue = value + difference;
			variableAmountsDict[aKey] = newValue;
		} else {
			variableAmountsDict.Add(aKey, difference);
		}
		
		// ClearVariableAmounts passes false so that it can persist the dictionary just once, after
		// its whole loop.
		if (save) {
			string variableAmountsString = Json.Serialize(variableAmountsDict);
			PlayerPrefs.SetString(OA_VARIABLE_AMOUNTS,variableAmountsString);
		}
	}
	
	// CloudBuilder callbacks; min protection agains faking calls.
	
	public void DidWrite(string aKey) {
		// CloudBuilder reports completed writes here, telling the two write kinds apart by key; a
		// write to any other key changes nothing.
		Debug.Log("OnlineAccountManager did write on " + aKey);
		if (aKey.CompareTo(OA_LAST_DEVICE_KEY) == 0) {
			isWritingDeviceOnline = false;
			shouldWriteDeviceName = false;
		} else if (aKey.CompareTo("PLAYERPARAMETERS") == 0) {
			// Subtracts only what was sent, so differences that arrived during the write stay
			// pending.
			ClearVariableAmounts();
			
			isWritingProfileOnline = false;
			lastWriteFailed = false;
			// Records the interval between successful saves for the mean reported to analytics.
			SDDidSave();
			if (OnlineAccountDidWrite != null) {
				OnlineAccountDidWrite();
			}
		}
	}
	
	/// <summary>
	/// Subtracts each sent difference from the live dictionary, then persists it. For example, 30
	/// coins sent while another +5 arrived leaves 35 - 30 = 5 pending. A key whose pending amount
	/// falls to 0 stays in the dictionary with value 0.
	/// </summary>
	private void ClearVariableAmounts() {
		Debug.Log("Clear variable amounts.");
		foreach(KeyValuePair<string,object> pair in variablesAmountsBeingSentDict) {
			string key = pair.Key;
			object changeObject = pair.Value;
			int value = 0;
			if (changeObject.GetType() == typeof(int)) {
				value = (int)changeObject;
			} else {
				value = (int)((long)changeObject);
			}
			ChangedAmountValue(key, -value, false);
		}
		variablesAmountsBeingSentDict.Clear();
		
		string variableAmountsString = Json.Serialize(variableAmountsDict);
		PlayerPrefs.SetString(OA_VARIABLE_AMOUNTS,variableAmountsString);
	}
	
	public void FailedToWrite(string aKey) {
		// Restores hasLocalChange and backdates lastSaveDate by the full timer, so Update retries
		// on the next eligible frame instead of waiting another period.
		Debug.Log("OnlineAccountManager failed to write on " + aKey);
		if (aKey.CompareTo(OA_LAST_DEVICE_KEY) == 0) {
			isWritingDeviceOnline = false;
			// We failed to write device name more than once.
			// This should be handled by timerBetweenTwoOnlineSave.
			
			hasLocalChange = true;
			// The device id is written again together with the next profile write.
			shouldWriteDeviceName = true;
			lastSaveDate = Time.realtimeSinceStartup - Tweakables.timerBetweenTwoOnlineSave;
		} else if (aKey.CompareTo("PLAYERPARAMETERS") == 0) {
			isWritingProfileOnline = false;
			hasLocalChange = true;
			// The snapshot is left unchanged and nothing is subtracted; the next WriteOnline takes
			// a fresh snapshot that still holds the unsent differences.
			lastWriteFailed = true;
			
			lastSaveDate = Time.realtimeSinceStartup - Tweakables.timerBetweenTwoOnlineSave;
			if (OnlineAccountDidWrite != null) {
				OnlineAccountDidWrite();
			}
		}
	}
	
	/// <summary>
	/// Ends the check without setting hasCheckedOnline, so Update starts a new check once
	/// timeBeforeRereading has passed since lastTry.
	/// </summary>
	public void FailedToRead(string aKey) {
		isCheckingOnline = false;
		firstCheck = false;
		
		CloudBuilder.instance.OnlineAccountManagerDidCheckOnlineProfile();
	}
			
	/// <summary>
	/// No online value exists yet, so the local profile counts as current, and this device's id is
	/// written with the next save.
	/// </summary>
	public void KeyDidNotExist(string aKey) {
		hasCheckedOnline = true;
		firstCheck = false;
		SDResetDelay();
		isCheckingOnline = false;
		
		shouldWriteDeviceName = true;
		CloudBuilder.instance.OnlineAccountManagerDidCheckOnlineProfile();
		FriendsManager.instance.CheckForFBInvite();
	}
	
	/// <summary>
	/// Handles a new account the same way as a missing key: local data is kept as the starting
	/// profile, and the device id is queued for writing.
	/// </summary>
	public void JustRegistered() {
		hasCheckedOnline = true;
		firstCheck = false;
		SDResetDelay();
		
		shouldWriteDeviceName = true;
		
		CloudBuilder.instance.OnlineAccountManagerDidCheckOnlineProfile();
		FriendsManager.instance.CheckForFBInvite();
	}
	
	/// <summary>
	/// First step of the check: reading the last-device key decides in DidRead whether the full
	/// profile must be downloaded. lastTry is stamped here for the retry spacing.
	/// </summary>
	public void CheckOnlineAccount() {
		Debug.Log("CheckOnlineAccount in OnlineAccountManager.");
		lastTry = DateTime.Now;
		hasCheckedOnline = false;
		isCheckingOnline = true;
		CloudBuilder.instance.UserRead(OA_LAST_DEVICE_KEY);
	}
	
	/// <summary>
	/// Handles both steps of the check. The last-device answer either ends the check or requests
	/// PLAYERPARAMETERS; that second answer is merged and then ends the check.
	/// </summary>
	public void DidRead(string aKey, string aValue) {
		if (aKey.CompareTo(OA_LAST_DEVICE_KEY) == 0) {
			// An empty value or this device's own id means no other device wrote after this one,
			// so local data is already the latest.
			if (aValue.CompareTo(string.Empty) == 0 || aValue.CompareTo(PlayerParameters.getInstance().getDeviceUniqueId()) == 0) {
				hasCheckedOnline = true;
				SDResetDelay();
				isCheckingOnline = false;
				Debug.Log("I lastly wrote on online profile; don't need to download it.");
				shouldWriteDeviceName = false;
				
				CloudBuilder.instance.OnlineAccountManagerDidCheckOnlineProfile();
				FriendsManager.instance.CheckForFBInvite();
				firstCheck = false;
			} else {
				Debug.Log("Download remote profile.");
				
				// Another device wrote last: this device's id will be written with the next save,
				// after the remote profile is read and merged.
				shouldWriteDeviceName = true;
				CloudBuilder.instance.UserRead("PLAYERPARAMETERS");
			}
		} else if (aKey.CompareTo("PLAYERPARAMETERS") == 0) {
			Debug.Log("Just read remote player profile; synch.");
			// The remote profile is merged before hasCheckedOnline is set, so Update cannot write
			// local data over it halfway through the merge.
			Dictionary<string,object> remotePlayerParametersDict = (Dictionary<string,object>)Json.Deserialize(aValue);
			DidReceiveRemotePlayerParameters(remotePlayerParametersDict);
			
			hasCheckedOnline = true;
			SDResetDelay();
			isCheckingOnline = false;
			
			if (OnlineAccountSynched != null) {
				OnlineAccountSynched();
			}
			
			CloudBuilder.instance.OnlineAccountManagerDidCheckOnlineProfile();
			FriendsManager.instance.CheckForFBInvite();
			
			// Both checks run after the merge, on the merged data.
			PlayerParameters.getInstance().CheckCheatPacks();
			
			PlayerParameters.getInstance().CheckSpecialUnlockConditions();
			
			firstCheck = false;
		}
	}
	
	#region Methods for keys sync
	
	/// <summary>
	/// Merges a parsed remote profile into local data unless the remote ppVersion is newer than
	/// Tweakables.playerProfileVersion. In that case versionConflict stops further checks and
	/// writes in Update, and the popup is shown at most once per remote version, and only when
	/// external links are enabled.
	/// </summary>
	public void DidReceiveRemotePlayerParameters(Dictionary<string,object> remotePlayerParametersDict) {
		// We HAVE TO check for the version of the remote profile.
		if (remotePlayerParametersDict.ContainsKey("ppVersion") && (int)((long)remotePlayerParametersDict["ppVersion"]) > Tweakables.playerProfileVersion) {
			if (Tweakables.useExternalLinks && !PlayerParameters.getInstance().HasAppWarnedUserForNewerRemoteVersion((int)((long)remotePlayerParametersDict["ppVersion"]))) {
				MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.NoSynchAppVersion);
				PlayerParameters.getInstance().UserWasWarnedForNewerRemoteVersion((int)((long)remotePlayerParametersDict["ppVersion"]));
			}

			versionConflict = true;
			Debug.Log("DONT MERGE REMOTE PROFILE; NEWER VERSION AVAILABLE");
			return;
		}
		
		// A compatible profile clears any earlier conflict. The merge steps below write into
		// PlayerParameters, and Save then persists the merged result.
		versionConflict = false;
		
		SynchronizeMoney(remotePlayerParametersDict);
		
		SynchroniseSimpleValues(remotePlayerParametersDict);
		
		SynchronizeAttacks(remotePlayerParametersDict);
		SynchronizeCharacters(remotePlayerParametersDict);
		
		SynchronizeTutos(remotePlayerParametersDict);
		SynchronizeChallenges(remotePlayerParametersDict);
		SynchronizeConsumables(remotePlayerParametersDict);
		SynchronizeCrossPromo(remotePlayerParametersDict);
		SynchronizeScoresSolo(remotePlayerParametersDict);
		SynchronizeCBLastFriends(remotePlayerParametersDict);
		SynchronizeHiddenRewards(remotePlayerParametersDict);
		SynchronizeAutomaticallyAddedFBFriends(remotePlayerParametersDict);
		SynchronizeGames(remotePlayerParametersDict);
		SynchronizeSkins(remotePlayerParametersDict);
		
		// Do this for security reasons.
		PlayerParameters.getInstance().Save();
	}
	
	/**
	 * Synchronizes money, keeping the larger values.
	 **/
	private void SynchronizeMoney(Dictionary<string,object> remotePlayerParametersDict) {
		// Each currency becomes the remote amount plus the pending local difference, floored at 0.
		// For example, remote 100 with +30 pending gives 130; the setter is called only when that
		// differs from the local amount.
		int moneyCoin = 0;
		if (remotePlayerParametersDict.ContainsKey("moneyCoin")) {
			moneyCoin = (int)((long)remotePlayerParametersDict["moneyCoin"]);
		}
		int synchronizedMoneyCoin = GetSynchronizedAmount("moneyCoin", moneyCoin);
		if (synchronizedMoneyCoin != PlayerParameters.getInstance().getMoneyCoin()) {
			PlayerParameters.getInstance().setMoneyCoin(synchronizedMoneyCoin, true);
		}
		
		int moneyFist = 0;
		if (remotePlayerParametersDict.ContainsKey("moneyFist")) {
			moneyFist = (int)((long)remotePlayerParametersDict["moneyFist"]);
		}
		int synchronizedMoneyFist = GetSynchronizedAmount("moneyFist", moneyFist);
		if (synchronizedMoneyFist != PlayerParameters.getInstance().getMoneyFist()) {
			PlayerParameters.getInstance().setMoneyFist(synchronizedMoneyFist, true);
		}
	}
		
	/**
	 * Synchronize simple values. The remote one is taken
	 * in consideration only if it's "more advanced".
	 * 'More Advanced' depends on the field: for example,
	 * for a status locked, the status associated by value
	 * enum is the lowest (for taking the higher status).
	 **/
	private void SynchroniseSimpleValues(Dictionary<string,object> remotePlayerParametersDict) {
		// Rules differ per field: selectedCharacter and cbDisplayName always take the remote
		// value; scores and counters take the larger value; flags are only ever turned on.
		if (remotePlayerParametersDict.ContainsKey("selectedCharacter")) {
			PlayerParameters.getInstance().SetSelectedCharacter((string)remotePlayerParametersDict["selectedCharacter"]);
		}
		
		if (!PlayerParameters.getInstance().IsUserDoneWithAppirater() && remotePlayerParametersDict.ContainsKey("hasConfirmedOrDeclinedAppirater") && (bool)remotePlayerParametersDict["hasConfirmedOrDeclinedAppirater"]) {
			PlayerParameters.getInstance().UserDeclinedOrAcceptedAppirater();
		}
		
		// Scores are compared as longs, and the remote score replaces the local one only when
		// strictly higher.
		if (remotePlayerParametersDict.ContainsKey("SCORE_DUO") && (long)remotePlayerParametersDict["SCORE_DUO"] > PlayerParameters.getInstance().getBestScoreForDuo()) {
			PlayerParameters.getInstance().setBestScoreForDuo((long)remotePlayerParametersDict["SCORE_DUO"]);
		}
		
		if (remotePlayerParametersDict.ContainsKey("SCORE_MULTI") && (long)remotePlayerParametersDict["SCORE_MULTI"] > PlayerParameters.getInstance().getBestScoreForMulti()) {
			// When the remote profile has no character for the multi score, an empty name is
			// stored with it.
			string remoteSCORE_MULTI_CHARACTER = string.Empty;
			if (remotePlayerParametersDict.ContainsKey("SCORE_MULTI_CHARACTER")) {
				remoteSCORE_MULTI_CHARACTER = (string)remotePlayerParametersDict["SCORE_MULTI_CHARACTER"];
			}
			PlayerParameters.getInstance().setBestScoreForMulti((long)remotePlayerParametersDict["SCORE_MULTI"], remoteSCORE_MULTI_CHARACTER);
		}
		
		if (remotePlayerParametersDict.ContainsKey("BEST_FLOOR") && (int)((long)remotePlayerParametersDict["BEST_FLOOR"]) > PlayerParameters.getInstance().GetBestFloorMulti()) {
			PlayerParameters.getInstance().SetBestFloorMulti((int)((long)remotePlayerParametersDict["BEST_FLOOR"]));
		}
		
		if (!PlayerParameters.getInstance().DidUserLinkAccountToFB() && remotePlayerParametersDict.ContainsKey("isLinkedToFB") && (bool)remotePlayerParametersDict["isLinkedToFB"]) {
			PlayerParameters.getInstance().UserDidLinkAccountToFB();
		}
		
		if (!PlayerParameters.getInstance().DidUserLinkAccountToGP() && remotePlayerParametersDict.ContainsKey("isLinkedToGP") && (bool)remotePlayerParametersDict["isLinkedToGP"]) {
			PlayerParameters.getInstance().UserDidLinkAccountToGP();
		}
		
		if (remotePlayerParametersDict.ContainsKey("cbDisplayName")) {
			PlayerParameters.getInstance().setCloudBuilderDisplayName((string)remotePlayerParametersDict["cbDisplayName"]);
		}
		
		// The mere presence of these keys marks the step as done; their values are not read.
		if (remotePlayerParametersDict.ContainsKey("kotExp") && !PlayerParameters.getInstance().DidPlayerSeeKOTExplanation()) {
			PlayerParameters.getInstance().PlayerSawKOTExplanation();
		}
		
		if (remotePlayerParametersDict.ContainsKey("ccExp") && !PlayerParameters.getInstance().DidPlayerSeeCCExplanation()) {
			PlayerParameters.getInstance().PlayerSawCCExplanation();
		}
		
		if (remotePlayerParametersDict.ContainsKey("launchedCC") && !PlayerParameters.getInstance().DidPlayerLaunchACCGame()) {
			PlayerParameters.getInstance().PlayerLaunchedACCGame();
		}
		
		if (remotePlayerParametersDict.ContainsKey("helpTuto") && !PlayerParameters.getInstance().DidPlayerSeeTwoHelpTuto()) {
			PlayerParameters.getInstance().PlayerSawTwoHelpTuto();
		}
		
		// These counters are stored as longs in JSON and narrowed to int before the comparison.
		if (remotePlayerParametersDict.ContainsKey("rescueSuccessCount") && (int)((long)remotePlayerParametersDict["rescueSuccessCount"]) > PlayerParameters.getInstance().GetRescueSuccessCount()) {
			PlayerParameters.getInstance().SetRescueSuccessCount((int)((long)remotePlayerParametersDict["rescueSuccessCount"]));
		}
		
		if (remotePlayerParametersDict.ContainsKey("askRescueCount") && (int)((long)remotePlayerParametersDict["askRescueCount"]) > PlayerParameters.getInstance().GetAskRescueCount()) {
			PlayerParameters.getInstance().SetAskRescueCount((int)((long)remotePlayerParametersDict["askRescueCount"]));
		}
		
		if (remotePlayerParametersDict.ContainsKey("highestKotFloorPlayed") && (int)((long)remotePlayerParametersDict["highestKotFloorPlayed"]) > PlayerParameters.getInstance().GetHighestKotFloorPlayed()) {
			PlayerParameters.getInstance().SetHighestKotLevelPlayed((int)((long)remotePlayerParametersDict["highestKotFloorPlayed"]));
		}
	}
	
	/**
	 * Synchronizes attacks values, mergng remote and local values,
	 * and keeping the "more advanced" value.
	 **/
	private void SynchronizeAttacks(Dictionary<string,object> remotePlayerParametersDict) {
		// Attacks unknown to local data are skipped. Status goes through GetMostUnlockedStatus and
		// hs is only turned on; saveAttack is called only when one of these changed.
		if (remotePlayerParametersDict.ContainsKey("attacks")) {
			Dictionary<string,object> attacksDict = (Dictionary<string,object>)remotePlayerParametersDict["attacks"];
			
			foreach(KeyValuePair<string,object> pair in attacksDict) {
				string key = pair.Key;
				// --
				PlayerAttack attack = PlayerParameters.getInstance().GetAttack(key);
				if (attack != null) {
					Dictionary<string,object> attackDict = (Dictionary<string,object>)pair.Value;
					
					bool hasWritten = false;
					
					// Minimize cheating possibilities.
					PlayerParameters.EStatusLocked localStatusLocked = attack.statusLocked;
					PlayerParameters.EStatusLocked onlineStatusLocked = GetMostUnlockedStatus(localStatusLocked, attackDict["sl"]);
					if (onlineStatusLocked != localStatusLocked) {
						attack.SetStatusLockedWithoutSaving(onlineStatusLocked);
						hasWritten = true;
					}
					
					bool hasSeen = (bool)attackDict["hs"];
					if (hasSeen && !attack.hasBeenSeen) {
						attack.hasBeenSeen = true;
						hasWritten = true;
					}
					
					if (hasWritten) {
						PlayerParameters.getInstance().saveAttack(attack);
					}
				}
			}
		}
	}
	
	/**
	 * Synchronizes characters, keeping higher sl.
	 **/
	private void SynchronizeCharacters(Dictionary<string,object> remotePlayerParametersDict) {
		// Each remote character is itself a JSON string. Its sl is replaced by the merged status,
		// and the remote record is then saved over the local one. Characters unknown to local data
		// are skipped, and all characters are reloaded afterwards.
		if (remotePlayerParametersDict.ContainsKey("characters")) {
			Dictionary<string,object> charactersDict = (Dictionary<string,object>)remotePlayerParametersDict["characters"];
			foreach(KeyValuePair<string,object> pair in charactersDict) {
				string key = pair.Key;
				// --
				PlayerCharacter character = PlayerParameters.getInstance().getCharacter(key);
				if (character != null) {
					Dictionary<string,object> characterDict = (Dictionary<string,object>)Json.Deserialize((string)pair.Value);
					
					// Minimize cheating possibilities.
					object sl = characterDict["sl"];
					PlayerParameters.EStatusLocked localStatusLocked = character.statusLocked;
					PlayerParameters.EStatusLocked onlineStatusLocked = GetMostUnlockedStatus(localStatusLocked, sl);
					characterDict["sl"] = (int)onlineStatusLocked;
					
					// Minimize glitches.
					Dictionary<string,object> assignedAttacksDict = (Dictionary<string,object>)characterDict["aa"];
					if (assignedAttacksDict.Count < character.assignedAttackDict.Count) {
						string playerJson = character.getJsonPlayer();
						Dictionary<string,object> playerDict = (Dictionary<string,object>)Json.Deserialize(playerJson);
						characterDict["aa"] = playerDict["aa"];
					}
					
					PlayerParameters.getInstance().saveCharacter(key, Json.Serialize(characterDict));
				}
			}
			
			PlayerParameters.getInstance().loadCharacters();
		}
	}

	/**
	 * Challenges take higher occCount if both occ and status are finished.
	 **/
	private void SynchronizeChallenges(Dictionary<string,object> remotePlayerParametersDict) {
		// A locally unlocked challenge is kept. Otherwise, a remote unlocked one wins, or a remote
		// one with a higher curOcc wins; for example, local curOcc 2 against remote curOcc 5 saves
		// the remote record. Challenges missing locally are added, and ChallengesManager is
		// reinitialised only after a change.
		if (remotePlayerParametersDict.ContainsKey("challenges")) {
			bool hasModifiedLocalChallenges = false;
			
			Dictionary<string,object> challengesDict = (Dictionary<string,object>)remotePlayerParametersDict["challenges"];
			foreach(KeyValuePair<string,object> pair in challengesDict) {
				string key = pair.Key;
				string localChallengeString = PlayerParameters.getInstance().GetJsonChallenge(key);
				if (localChallengeString.CompareTo(string.Empty) != 0) {
					Dictionary<string,object> localChallengeDict = (Dictionary<string,object>)Json.Deserialize(localChallengeString);
					int localStatusLockedValue = (int)((long)localChallengeDict["statLock"]);
					PlayerParameters.EStatusLocked localStatusLocked = (PlayerParameters.EStatusLocked)localStatusLockedValue;
					if (localStatusLocked != PlayerParameters.EStatusLocked.Unlocked) {
						// Select remote challenge only if more locked or greater curOcc
						Dictionary<string,object> onlineChallengeDict = (Dictionary<string,object>)Json.Deserialize((string)pair.Value);
						int onlineStatusLockedValue = (int)((long)onlineChallengeDict["statLock"]);
						PlayerParameters.EStatusLocked onlineStatusLocked = (PlayerParameters.EStatusLocked)onlineStatusLockedValue;
						if (onlineStatusLocked == PlayerParameters.EStatusLocked.Unlocked) {
							PlayerParameters.getInstance().SaveChallenge(key, (string)pair.Value);
							hasModifiedLocalChallenges = true;
						} else {
							int onlineCurOcc = (int)((long)onlineChallengeDict["curOcc"]);
							int localCurOcc = (int)((long)localChallengeDict["curOcc"]);
							if ( onlineCurOcc > localCurOcc) {
								PlayerParameters.getInstance().SaveChallenge(key, (string)pair.Value);
								hasModifiedLocalChallenges = true;
							}
						}
					}
				} else {
					// Download new challenge available in remote profile
					PlayerParameters.getInstance().SaveChallenge(key, (string)pair.Value);
					hasModifiedLocalChallenges = true;
				}
			}
			
			if (hasModifiedLocalChallenges) {
				ChallengesManager.instance.Initialize();
			}
		}
	}
	
	/**
	 * Synchronizes tutos. If remote profile has a tuto completed and local doesn't already,
	 * consider tuto as completed.
	 **/
	private void SynchronizeTutos(Dictionary<string,object> remotePlayerParametersDict) {
		// Collects the tutorials that are done remotely but not locally, and hands them over in
		// one call.
		if (remotePlayerParametersDict.ContainsKey("tutos")) {
			Dictionary<string,object> tutosDict = (Dictionary<string,object>)remotePlayerParametersDict["tutos"];
			List<string> tutoIdsToSynch = new List<string>();
			
			foreach(KeyValuePair<string,object> pair in tutosDict) {
				string key = pair.Key;
				if ((bool)pair.Value == true && !PlayerParameters.getInstance().hasTutoBeenCompleted(key)) {
					tutoIdsToSynch.Add(key);
				}
			}
			
			if (tutoIdsToSynch.Count > 0) {
				TutosManager.instance.RemoveTutosAfterSynch(tutoIdsToSynch);
			}
		}
	}
	
	/**
	 * Synchronizes soloScores (KOT, consider best value), and FlowerPerfection
	 **/
	private void SynchronizeScoresSolo(Dictionary<string,object> remotePlayerParametersDict) {
		// Keys are floor numbers stored as strings, parsed with int.Parse. Only strictly higher
		// remote scores are copied, together with the remote character name when one exists.
		if (remotePlayerParametersDict.ContainsKey("scoresSolo")) {
			Dictionary<string,object> bestScoresSoloDict = (Dictionary<string,object>)remotePlayerParametersDict["scoresSolo"];
			
			Dictionary<string,object> bestScoresSoloCharacterDict = null;
			if (remotePlayerParametersDict.ContainsKey("scoresSoloChar")) {
				bestScoresSoloCharacterDict = (Dictionary<string,object>)remotePlayerParametersDict["scoresSoloChar"];
			}
			
			foreach(KeyValuePair<string,object> pair in bestScoresSoloDict) {
				int level = int.Parse(pair.Key);
				long localBestScore = PlayerParameters.getInstance().getBestScoreSoloForFloor(level);
				long onlineBestScore = (long)pair.Value;
				if (onlineBestScore > localBestScore) {
					string characterName = string.Empty;
					if (bestScoresSoloCharacterDict != null && bestScoresSoloCharacterDict.ContainsKey(pair.Key)) {
						characterName = (string)bestScoresSoloCharacterDict[pair.Key];
					}
					
					PlayerParameters.getInstance().setBestScoreForFloor(onlineBestScore, level, characterName, false);
				}
			}
		}
		
		
		// Every key present marks that flow as perfect locally; the values are not read.
		if (remotePlayerParametersDict.ContainsKey("perfectFlow")) {
			Dictionary<string,object> perfectFlowDict = (Dictionary<string,object>)remotePlayerParametersDict["perfectFlow"];
			
			foreach(KeyValuePair<string,object> pair in perfectFlowDict) {
				if (!PlayerParameters.getInstance().DidPlayerMakePerfectFlow(pair.Key)) {
					PlayerParameters.getInstance().PerfectFlow(pair.Key);
				}
			}
		}
	}
	
	/**
	 * Synchronizes consumables. (well, takes the best values)
	 **/
	private void SynchronizeConsumables(Dictionary<string,object> remotePlayerParametersDict) {
		// Works like the money merge: the remote quantity plus the pending difference, floored at
		// 0. Only the items listed in the remote profile are visited.
		if (remotePlayerParametersDict.ContainsKey("consumables")) {
			Dictionary<string,object> consumablesDict = (Dictionary<string,object>)remotePlayerParametersDict["consumables"];
			
			foreach(KeyValuePair<string,object> pair in consumablesDict) {
				string key = pair.Key;
				int localQuantity = PlayerParameters.getInstance().GetItemAmount(key);
				int remoteQuantity = (int)((long)pair.Value);
				
				int synchronizedQuantity = GetSynchronizedAmount(key, remoteQuantity);
				if (synchronizedQuantity != localQuantity) {
					PlayerParameters.getInstance().SetItemAmount(key, synchronizedQuantity, true);
				}
			}
		}
	}
	
	/**
	 * Synchronizes cross promos.
	 **/
	private void SynchronizeCrossPromo(Dictionary<string,object> remotePlayerParametersDict) {
	}
	
	/**
	 * Synchronizes CloudBuilder last friends. (consider strict superiority)
	 * */
	private void SynchronizeCBLastFriends(Dictionary<string,object> remotePlayerParametersDict) {
		// The remote list replaces the local one when it is at least as long, so on equal length
		// the remote list wins.
		if (remotePlayerParametersDict.ContainsKey("LastFriends")) {
			List<object> onlineLastFriendsCBIDObj = (List<object>)remotePlayerParametersDict["LastFriends"];
			List<object> localLastFriendsCBIDObj = PlayerParameters.getInstance().GetRecentFriendsArray();
			
			if (onlineLastFriendsCBIDObj.Count >= localLastFriendsCBIDObj.Count) {
				PlayerParameters.getInstance().SetRecentFriendsArray(onlineLastFriendsCBIDObj);
			}
		}
	}
	
	/**
	 * Synchronize games
	 * 3 steps
	 **/
	private void SynchronizeGames(Dictionary<string,object> remotePlayerParametersDict) {
		// The ended and cancelled lists are applied before the games map, whose new-game branch
		// skips ids that local data marks as ended or cancelled.
		if (remotePlayerParametersDict.ContainsKey("endedGames")) {
			List<object> endedGamesObj = (List<object>)remotePlayerParametersDict["endedGames"];
			foreach(string endedGameId in endedGamesObj) {
				if (!PlayerParameters.getInstance().hasGameEnded(endedGameId)) {
					MenuGamesManager.getInstance().SynchedGameEnded(endedGameId);
				}
			}
		}
		
		if (remotePlayerParametersDict.ContainsKey("cancelledGames")) {
			List<object> cancelledGamesObj = (List<object>)remotePlayerParametersDict["cancelledGames"];
			foreach(string cancelledGameId in cancelledGamesObj) {
				if (!PlayerParameters.getInstance().HasGameBeenCancelled(cancelledGameId)) {
					MenuGamesManager.getInstance().SynchedGameCancelled(cancelledGameId);
				}
			}
		}
		
		if (remotePlayerParametersDict.ContainsKey("games")) {
			Dictionary<string,object> gamesDict = (Dictionary<string,object>)remotePlayerParametersDict["games"];
			foreach(KeyValuePair<string,object> pair in gamesDict) {
				string localGameString = PlayerParameters.getInstance().getGame(pair.Key);
				if (localGameString == null) {
					if (!PlayerParameters.getInstance().hasGameEnded(pair.Key) &&
						!PlayerParameters.getInstance().HasGameBeenCancelled(pair.Key))
					// Else, duh! You don't want to continue running finished games.
					{
						// Add new game
						MenuGamesManager.getInstance().SynchedGameAdded((string)pair.Value);
					}
				} else {
					// Compare local and remote games, and keep up to date one
					MenuGame onlineGame = MenuGame.menuGameFromJson((string)pair.Value);
					MenuGame localGame = MenuGamesManager.getInstance().FindCorrespondingMenuGame(onlineGame);
					
					if (localGame != null && onlineGame != null) {
						// When both games have a lastMove, the later one wins. Otherwise round
						// decides; for example, local round 3 against remote round 4 takes the
						// remote game.
						if (onlineGame.lastMove != DateTime.MinValue && localGame.lastMove != DateTime.MinValue) {
							if (DateTime.Compare(onlineGame.lastMove, localGame.lastMove) > 0) {
								Debug.Log("Remplacing local game with remote game because of lastMove.");
								MenuGamesManager.getInstance().SynchedGameNewVersion(localGame, onlineGame);
							}
						} else if (localGame.round < onlineGame.round) {
							Debug.Log("Remplacing local game with remote game because of round.");
							MenuGamesManager.getInstance().SynchedGameNewVersion(localGame, onlineGame);
						} else {
							// msg: no synchronization required; local is up to date
						}
					} else {
						Debug.Log("Weird case in SynchronizeGames WARNING.");
					}
				}
			}
		}
		
		// Called even when the remote profile has none of the three keys.
		MenuGamesManager.getInstance().EndedSynch();
	}
	
	/**
	 * Synchronizes rewards not displayed to the user.
	 * */
	private void SynchronizeHiddenRewards(Dictionary<string,object> remotePlayerParametersDict) {
		if (remotePlayerParametersDict.ContainsKey("hiddenRewards")) {
			Dictionary<string,object> hiddenRewardsDict = (Dictionary<string,object>)remotePlayerParametersDict["hiddenRewards"];
			foreach(KeyValuePair<string,object> pair in hiddenRewardsDict) {
				string hiddenRewardKey = pair.Key;
				// Only rewards marked true remotely are granted; a remote false never removes a
				// local reward.
				if (!PlayerParameters.getInstance().DidPlayerEarnHiddenReward(hiddenRewardKey) && (bool)pair.Value) {
					PlayerParameters.getInstance().EarnedHiddenReward(hiddenRewardKey);
				}
			}
		}
	}
	
	/**
	 * Synchronizes the lists of network FBIDs of players already invited automatically
	 * */
	private void SynchronizeAutomaticallyAddedFBFriends(Dictionary<string,object> remotePlayerParametersDict) {
		// Adds the remote ids missing locally and never removes any, so the local list becomes the
		// union of both lists.
		if (remotePlayerParametersDict.ContainsKey("autInvFbFriends")) {
			List<object> onlineInvitedFriendsObj = (List<object>)remotePlayerParametersDict["autInvFbFriends"];
			List<object> localInvitedFriendsObj = PlayerParameters.getInstance().GetAlreadyInvitedNetworkFriends();
			
			List<object> missingInvitedFriends = new List<object>();
			foreach(object item in onlineInvitedFriendsObj) {
				string onlineID = (string)item;
				if (!localInvitedFriendsObj.Contains(onlineID)) {
					missingInvitedFriends.Add(onlineID);
				}
			}
			
			if (missingInvitedFriends.Count > 0) {
				PlayerParameters.getInstance().AddAutomaticallyInvitedNetworkFriends(missingInvitedFriends);
			}
		}
	}
	
	/**
	 * Synchronizes skins
	 * */
	private void SynchronizeSkins(Dictionary<string,object> remotePlayerParametersDict) {
		// A skin unknown to local data starts as Invisible, so any better remote status is
		// adopted.
		if (remotePlayerParametersDict.ContainsKey("skins")) {
			Dictionary<string,object> skinsDict = (Dictionary<string,object>)remotePlayerParametersDict["skins"];
			foreach(KeyValuePair<string,object> pair in skinsDict) {
				string key = pair.Key;
				// --
				PlayerParameters.EStatusLocked localStatusLocked = PlayerParameters.getInstance().GetStatusLockedForSkin(key, PlayerParameters.EStatusLocked.Invisible);
				PlayerParameters.EStatusLocked onlineStatusLocked = GetMostUnlockedStatus(localStatusLocked, pair.Value);
				if (onlineStatusLocked != localStatusLocked) {
					Debug.Log("Skin " + key + " has better status locked in remote.");
					PlayerParameters.getInstance().SetStatusLockedForSkin(key, onlineStatusLocked);
				}
			}
		}
	}
	
	#region Shared utilities
	
	/// <summary>
	/// Adds the pending local difference to the remote amount and floors the result at 0. For
	/// example, remote 100 with -130 pending gives -30, which is logged and returned as 0.
	/// </summary>
	private int GetSynchronizedAmount(string aKey, int onlineValue) {
		if (variableAmountsDict.ContainsKey(aKey)) {
			object changeObject = variableAmountsDict[aKey];
			int value = 0;
			if (changeObject.GetType() == typeof(int)) {
				value = (int)changeObject;
			} else {
				value = (int)((long)changeObject);
			}
			onlineValue += value;
		}
		
		if (onlineValue < 0) {
			Debug.Log("Exploit on " + aKey);
			onlineValue = 0;
		}
		
		return onlineValue;
	}
	
	/**
	 * Percieved status locked depends on what is played on. 
	 * statusLockedObject can be boxed with long or int, so it's safer to cast it
	 * in int (long in json), and deduct enum from it.
	 * */
	private PlayerParameters.EStatusLocked GetMostUnlockedStatus(PlayerParameters.EStatusLocked statusLockedOne, object statusLockedObject) {
		// The remote value is unboxed as a long. Order: Unlocked first, then Special or Locked,
		// both of which give Locked, then Secret, then Invisible. For example, a local Secret
		// against a remote Special returns Locked.
		int statusLockedInt = (int)((long)statusLockedObject);
		PlayerParameters.EStatusLocked statusLockedTwo = (PlayerParameters.EStatusLocked)statusLockedInt;
		
		if (statusLockedOne == PlayerParameters.EStatusLocked.Unlocked || statusLockedTwo == PlayerParameters.EStatusLocked.Unlocked) {
			return PlayerParameters.EStatusLocked.Unlocked;
		} else if (statusLockedOne == PlayerParameters.EStatusLocked.Special || statusLockedTwo == PlayerParameters.EStatusLocked.Special) {
			return PlayerParameters.EStatusLocked.Locked;
		} else if (statusLockedOne == PlayerParameters.EStatusLocked.Locked || statusLockedTwo == PlayerParameters.EStatusLocked.Locked) {
			return PlayerParameters.EStatusLocked.Locked;
		} else if (statusLockedOne == PlayerParameters.EStatusLocked.Secret || statusLockedTwo == PlayerParameters.EStatusLocked.Secret) {
			return PlayerParameters.EStatusLocked.Secret;
		} else {
			return PlayerParameters.EStatusLocked.Invisible;			
		}
	}
	#endregion

	#endregion
}
