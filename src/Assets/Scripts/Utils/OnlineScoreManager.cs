/*
 * Caches the player's unsent high scores, the downloaded friends and world scores, world ranks and
 * owned crowns, keeps each as a MiniJSON string in PlayerPrefs, and passes score traffic between
 * gameplay and CloudBuilder. NewHighScore stores a score and then tries SendScores, and
 * DidSendScore clears the pending store once CloudBuilder reports success. RetrieveScores and
 * RetrieveScore throttle requests per mode through lastLoadedScores and raise
 * scoresToRetrieveAmount, which each Received or DidNotReceive callback lowers again.
 * GetSortedScores and GetWorldSortedScores merge the cached lists with the player's own best score
 * for display. The dictionaries stay null until Init runs, from Start or Reset.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class OnlineScoreManager : MonoBehaviour
{
	/// <summary>
	/// PlayerPrefs keys; each one stores a JSON string that Init parses back into the matching
	/// field.
	/// </summary>
	private const string OS_LOC_NEW_HS_DICT = "localNewHighScores";
	private const string OS_LOC_NEW_HS_CHAR_DICT = "localNewHighScoresChar";
	private const string OS_FRIENDS_SCORES_DICT = "friendsScoresDict";
	private const string OS_WORLD_SCORES_DICT = "worldScoresDict";
	private const string OS_WORLD_RANKS_DICT = "worldRanksDict";
	private const string OS_CROWNS_LIST_KEY = "crownsList";
	
	private static OnlineScoreManager mInst;
	
	public delegate void OnlineScoreManagerEvent(string param);
	public delegate void OnlineScoreManagerEmptyEvent();
	public delegate void OnlineScoreManagerIntEvent(int param);
	
	/// <summary>
	/// Returns the live instance, or else looks for one in the scene, or else creates a persistent
	/// GameObject for it. Once isDisabled is set, a missing instance is neither searched for nor
	/// created, so callers can get null.
	/// </summary>
	public static OnlineScoreManager instance
	{
		get
		{
			if (mInst == null && !isDisabled)
			{
				mInst = FindObjectOfType(typeof(OnlineScoreManager)) as OnlineScoreManager;
				if (mInst == null)
				{
					GameObject go = new GameObject("OnlineScoreManager");
					DontDestroyOnLoad(go);
					mInst = go.AddComponent<OnlineScoreManager>();
				}
			}
			return mInst;
		}
	}
	
	/// <summary>
	/// Set by OnDisable on any instance and never cleared here.
	/// </summary>
	static bool isDisabled;
	
	/// <summary>
	/// scoreKey to the long score still waiting to be sent; the entry stays until DidSendScore
	/// clears everything.
	/// </summary>
	Dictionary<string, object> localNewHighScores;
	/// <summary>
	/// scoreKey to the character name sent with the same pending score.
	/// </summary>
	Dictionary<string, object> localNewHighScoresChar;
	
	/// <summary>
	/// Mode string to the list of score dictionaries last received for that mode.
	/// </summary>
	Dictionary<string, object> friendsScoresDict;
	Dictionary<string, object> worldScoresDict;
	/// <summary>
	/// Mode to rank. It holds an int when set by ReceivedRank and a boxed long after a JSON reload,
	/// which is why GetRank checks the type.
	/// </summary>
	Dictionary<string, object> worldRanksDict;
	
	/// <summary>
	/// Mode to the time of the last request or reception. Init rebuilds it empty and it is never
	/// persisted, so after Init every mode can be requested at once.
	/// </summary>
	Dictionary<string, DateTime> lastLoadedScores;
	
	private float timeBeforeRedownloadingAScore = 20;	// 20 seconds minimum between two online downloads for a mode/floor scores
	
	/// <summary>
	/// Floor numbers on which the player holds a crown, persisted under OS_CROWNS_LIST_KEY.
	/// </summary>
	public List<int> crownsList;
	
	/// <summary>
	/// Number of network answers still awaited. Each request adds one per expected callback, and
	/// each success or failure callback removes one.
	/// </summary>
	public int scoresToRetrieveAmount;
	
	/// <summary>
	/// While true, ReceivedFriendsScore counts floors where a held crown is beaten, and
	/// DidEndReceiveFriendsScores reports the count and clears the flag.
	/// </summary>
	public bool shouldWarnAboutLostCrowns;
	
	/**
	 * Has the last attempt to receive new scores been successful ?
	 **/
	public bool lastLoadSuccess = true;
	
	int lostCrowns;
	
	public event OnlineScoreManagerEvent NewScoreLoaded;
	public event OnlineScoreManagerEmptyEvent OnLoadingScoresAmountChanged;
	public event OnlineScoreManagerEmptyEvent OnLoadingScoresError;
	public event OnlineScoreManagerIntEvent OnLostCrowns;
	
	/// <summary>
	/// The first instance to wake becomes the persistent singleton; any later copy destroys its own
	/// GameObject.
	/// </summary>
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
	
	public void OnDisable ()
	{
		isDisabled = true;
	}
	
	// Use this for initialization
	void Start ()
	{
		Init();
	}
	
	/// <summary>
	/// Deletes the pending, friends, world-score and crown keys, then Init reloads the fields from
	/// whatever remains stored.
	/// </summary>
	public void Reset()
	{
		PlayerPrefs.DeleteKey(OS_LOC_NEW_HS_DICT);
		PlayerPrefs.DeleteKey(OS_LOC_NEW_HS_CHAR_DICT);
		PlayerPrefs.DeleteKey(OS_FRIENDS_SCORES_DICT);
		PlayerPrefs.DeleteKey(OS_WORLD_SCORES_DICT);
		PlayerPrefs.DeleteKey(OS_CROWNS_LIST_KEY);
		Init();
	}
	
	/**
	 * Init will load the persisted high scores, online scores, ranks and crowns from the player prefs
	 **/
	public void Init()
	{
		// Each block below follows the same rule: an empty or absent string gives a new empty
		// container, and otherwise the stored JSON is parsed and cast.
		string locHSD = PlayerPrefs.GetString(OS_LOC_NEW_HS_DICT, string.Empty);
		if (locHSD.CompareTo( string.Empty) == 0)
		{
			localNewHighScores = new Dictionary<string, object>();	
		}
		else
		{
			localNewHighScores = (Dictionary<string, object>) MiniJSON.Json.Deserialize(locHSD);
		}
		
		string locHSDC = PlayerPrefs.GetString(OS_LOC_NEW_HS_CHAR_DICT, string.Empty);
		if (locHSDC.CompareTo( string.Empty) == 0)
		{
			localNewHighScoresChar = new Dictionary<string, object>();	
		}
		else
		{
			localNewHighScoresChar = (Dictionary<string, object>) MiniJSON.Json.Deserialize(locHSDC);
		}
		
		string locFSD = PlayerPrefs.GetString(OS_FRIENDS_SCORES_DICT, string.Empty);
		if (locFSD.CompareTo( string.Empty) == 0)
		{
			friendsScoresDict = new Dictionary<string, object>();	
		}
		else
		{
			friendsScoresDict = (Dictionary<string, object>) MiniJSON.Json.Deserialize(locFSD);
		}
		
		string locWSD = PlayerPrefs.GetString(OS_WORLD_SCORES_DICT, string.Empty);
		if (locWSD.CompareTo( string.Empty) == 0)
		{
			worldScoresDict = new Dictionary<string, object>();	
		}
		else
		{
			worldScoresDict = (Dictionary<string, object>) MiniJSON.Json.Deserialize(locWSD);
		}
		
		string locWRD = PlayerPrefs.GetString(OS_WORLD_RANKS_DICT, string.Empty);
		if (locWRD.CompareTo( string.Empty) == 0)
		{
			worldRanksDict = new Dictionary<string, object>();	
		}
		else
		{
			worldRanksDict = (Dictionary<string, object>) MiniJSON.Json.Deserialize(locWRD);
		}
		
		string locCRO = PlayerPrefs.GetString(OS_CROWNS_LIST_KEY, string.Empty);
		if (locCRO.CompareTo( string.Empty) == 0)
		{
			crownsList = new List<int>();
		}
		else
		{
			// MiniJSON returns numbers as boxed longs, so each one is unboxed as long before
			// narrowing; "[2,5]" becomes {2L,5L} and then {2,5}.
			crownsList = ((List<object>)MiniJSON.Json.Deserialize(locCRO)).ConvertAll(o => (int)(long)o);
		}
		
		lastLoadedScores = new Dictionary<string, DateTime>();
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	public void PlayerDidLog()
	{
		// Retries scores that could not be sent while logged out.
		if (localNewHighScores.Count > 0)
		{
			this.SendScores();
		}
	}

	/**
	 * Set a new high score for a particular scoreKey.
	 * Store the new value in persistence
	 **/
	public void NewHighScore (string scoreKey, long scoreValue, string character)
	{
		// Overwrites any earlier pending value for the key without comparing the two, so the last
		// value given is the one sent.
		if (localNewHighScores.ContainsKey(scoreKey))
		{
			localNewHighScores[scoreKey] = scoreValue;
		}
		else
		{
			localNewHighScores.Add(scoreKey, scoreValue);
		}
		
		if (localNewHighScoresChar.ContainsKey(scoreKey))
		{
			localNewHighScoresChar[scoreKey] = character;
		}
		else
		{
			localNewHighScoresChar.Add(scoreKey, character);
		}
		
		// Both stores are written before sending, so a score made offline or lost in transit is
		// still pending after a restart.
		string dicJSON = MiniJSON.Json.Serialize(localNewHighScores);
		
		string dicCharJSON = MiniJSON.Json.Serialize(localNewHighScoresChar);
		
		PlayerPrefs.SetString(OS_LOC_NEW_HS_DICT, dicJSON);
		PlayerPrefs.SetString(OS_LOC_NEW_HS_CHAR_DICT, dicCharJSON);
		
		SendScores();
	}
	
	void SendScores ()
	{
		// When not logged in, nothing is sent and the scores stay pending for PlayerDidLog.
		if (CloudBuilder.instance.state != CloudBuilder.ECloudBuilderState.Logged)
		{
			return;
		}
		
		foreach (KeyValuePair<string, object> kvp in localNewHighScores)
		{
			if (kvp.Value != null)
			{
				// A score without a stored character is sent with an empty name.
				string characterName = string.Empty;
				if (localNewHighScoresChar.ContainsKey(kvp.Key))
				{
					characterName = (string)localNewHighScoresChar[kvp.Key];
				}
				CloudBuilder.instance.SetNewHighScore (kvp.Key, (long)kvp.Value, characterName);
			}
		}
	}
	
	public void DidSendScore()
	{
		Debug.Log ("Did send score");
		// Clears every pending score, not only the one just confirmed.
		localNewHighScores = new Dictionary<string, object>();
		localNewHighScoresChar = new Dictionary<string, object>();
		PlayerPrefs.SetString(OS_LOC_NEW_HS_DICT, MiniJSON.Json.Serialize(localNewHighScores));
		PlayerPrefs.SetString(OS_LOC_NEW_HS_CHAR_DICT, MiniJSON.Json.Serialize(localNewHighScoresChar));
	}
	
	public void ResetScoresTimes()
	{
		// Removing the timestamps lets the next request for any mode skip the 20-second wait.
		lastLoadedScores = new Dictionary<string, DateTime>();
	}
	
	public void RetrieveScores()
	{
		// friendsList holds the mode names for the friends and world requests; ranksList holds a
		// mode and score pair for each rank request.
		List<string> friendsList = new List<string>();
		List<object> ranksList = new List<object>();
		
		// solo
		string mode = "1";
		// Throttle: a mode is requested only if it was never loaded or was last touched more than
		// timeBeforeRedownloadingAScore seconds ago; loaded at t=0 and asked again at t=15 is
		// skipped.
		if (!lastLoadedScores.ContainsKey(mode) || DateTime.Now.Subtract(lastLoadedScores[mode]).TotalSeconds > timeBeforeRedownloadingAScore)
		{
			friendsList.Add (mode);
			
			Dictionary<string, object> oneFriendScoreDict = new Dictionary<string, object>();
			oneFriendScoreDict.Add("mode", mode);
			// The player's own best score travels as a string with the rank request.
			oneFriendScoreDict.Add("score", PlayerParameters.getInstance().getBestScoreSoloForFloor(mode).ToString());
			ranksList.Add(oneFriendScoreDict);
			
			// 3 network actions (friends + world + rank)
			scoresToRetrieveAmount += 3;
			
			if (OnLoadingScoresAmountChanged != null)
			{
				OnLoadingScoresAmountChanged();
			}
			
			if (lastLoadedScores.ContainsKey(mode))
			{
				lastLoadedScores[mode] = DateTime.Now;
			}
			else
			{
				lastLoadedScores.Add(mode, DateTime.Now);
			}
		}
		
		// Floor i uses roundLists[i - 1]. The loop stops at the first floor whose best score is
		// under its bronze score, so with floor 2 above bronze and floor 3 below, floor 4 is never
		// checked.
		for (int i = 2; i <= GameParameters.GetInstance().roundLists.Count; i++)
		{
			if (PlayerParameters.getInstance().getBestScoreSoloForFloor(i) >= GameParameters.GetInstance().roundLists[i - 1].bronzeScore)
			{
				mode = i.ToString();
				
				if (!lastLoadedScores.ContainsKey(mode) || DateTime.Now.Subtract(lastLoadedScores[mode]).TotalSeconds > timeBeforeRedownloadingAScore)
				{
					friendsList.Add (mode);
					
					Dictionary<string, object> oneFriendScoreDict = new Dictionary<string, object>();
					oneFriendScoreDict.Add("mode", mode);
					oneFriendScoreDict.Add("score", PlayerParameters.getInstance().getBestScoreSoloForFloor(mode).ToString());
					ranksList.Add(oneFriendScoreDict);
					
					// 3 network actions (friends + world + rank)
					scoresToRetrieveAmount += 3;
					
					if (OnLoadingScoresAmountChanged != null)
					{
						OnLoadingScoresAmountChanged();
					}
					
					if (lastLoadedScores.ContainsKey(mode))
					{
						lastLoadedScores[mode] = DateTime.Now;
					}
					else
					{
						lastLoadedScores.Add(mode, DateTime.Now);
					}
				}
			}
			else
			{
				break;
			}
		}
		
		// The three batch calls are made even when every mode was throttled and both lists are
		// empty.
		CloudBuilder.instance.GetFriendsBestHighScoresArray(friendsList);
		CloudBuilder.instance.GetWorldBestHighScoresArray(friendsList);
		CloudBuilder.instance.GetRanksArray(ranksList);
	}
	
	/**
	 * Returns true if the scores should be loaded because of the timer
	 **/
	public bool RetrieveScore(string mode, bool getRankAndWorldScores = false)
	{
		
		// For the DaldeTo setup type nothing is requested and the method returns false.
		if (BuildVersion.GetInstance().setupType != BuildVersion.SetupType.DaldeTo)
		{
		
		if (lastLoadedScores != null) 
		{
			if (!lastLoadedScores.ContainsKey(mode) || DateTime.Now.Subtract(lastLoadedScores[mode]).TotalSeconds > timeBeforeRedownloadingAScore)
			{
				CloudBuilder.instance.GetFriendsBestHighScores(mode);
				// Duo and multi modes only ever get friends scores; other modes also get world
				// scores and rank when asked, so the counter rises by 1 or 3.
				if (!mode.Equals("SCORE_MULTI") && !mode.Equals("SCORE_DUO"))
				{
					if (getRankAndWorldScores)
					{
						CloudBuilder.instance.GetWorldBestHighScores(mode);
						CloudBuilder.instance.GetRank(mode);
						
						scoresToRetrieveAmount += 2;
					}			
				}
				
				// add the friends scores
				scoresToRetrieveAmount++;
				
				if (OnLoadingScoresAmountChanged != null)
				{
					OnLoadingScoresAmountChanged();
				}
				
				if (lastLoadedScores.ContainsKey(mode))
				{
					lastLoadedScores[mode] = DateTime.Now;
				}
				else
				{
					lastLoadedScores.Add(mode, DateTime.Now);
				}
				
				return true;
			}
		} 
		}
		
		return false;
	}
	
	public void ReceivedFriendsScore(string mode, List<object> friendsScores)
	{
		// Receiving a result also restarts the mode's throttle window below, on top of the
		// timestamp set when it was requested.
		scoresToRetrieveAmount--;
		
		lastLoadSuccess = true;
		
		if (OnLoadingScoresAmountChanged != null)
		{
			OnLoadingScoresAmountChanged();
		}
		
		if (friendsScoresDict.ContainsKey(mode))
		{
			friendsScoresDict[mode] = friendsScores;
		}
		else
		{
			friendsScoresDict.Add(mode, friendsScores);
		}
		
		if (lastLoadedScores.ContainsKey(mode))
		{
			lastLoadedScores[mode] = DateTime.Now;
		}
		else
		{
			lastLoadedScores.Add(mode, DateTime.Now);
		}
		
		string dicJSON = MiniJSON.Json.Serialize(friendsScoresDict);
		
		PlayerPrefs.SetString(OS_FRIENDS_SCORES_DICT, dicJSON);
		
		if (shouldWarnAboutLostCrowns)
		{
			int intMode;
			// Crowns are tracked per numeric floor, so modes such as SCORE_DUO are not checked.
			bool isInt = int.TryParse(mode, out intMode);
			if (isInt)
			{
				// A crown is counted as lost when it is still recorded for the floor but a friend
				// now has a strictly higher score; crownsList itself is left unchanged here.
				if (DoIHaveCrownOnFloor(intMode) && !AmIFirstOnFloor(intMode))
				{
					lostCrowns++;
				}
			}
		}
		
		if (NewScoreLoaded != null)
		{
			NewScoreLoaded(mode);
		}
	}
	
	public void DidEndReceiveFriendsScores()
	{
		// Meant to follow a batch of friends results: the accumulated count is reported once, then
		// the counter and flag are cleared.
		if (shouldWarnAboutLostCrowns)
		{
			if (lostCrowns > 0 && OnLostCrowns != null)
			{
				OnLostCrowns(lostCrowns);
			}
			lostCrowns = 0;
			shouldWarnAboutLostCrowns = false;
		}
	}
	
	public void DidNotReceiveFriendsScore(string mode)
	{
		// On failure the cached scores for the mode are kept as they were; only the counter,
		// lastLoadSuccess and the events change.
		scoresToRetrieveAmount--;
		
		lastLoadSuccess = false;
		
		if (OnLoadingScoresError != null)
		{
			OnLoadingScoresError();
		}
		
		if (OnLoadingScoresAmountChanged != null)
		{
			OnLoadingScoresAmountChanged();
		}
	}
	
	/// <summary>
	/// Same bookkeeping as the friends callback, except this does not touch the throttle timestamp
	/// or the crown check.
	/// </summary>
	public void ReceivedWorldScore(string mode, List<object> worldScores)
	{
		scoresToRetrieveAmount--;
		
		lastLoadSuccess = true;
		
		if (worldScoresDict.ContainsKey(mode))
		{
			worldScoresDict[mode] = worldScores;
		}
		else
		{
			worldScoresDict.Add(mode, worldScores);
		}
		
		string dicJSON = MiniJSON.Json.Serialize(worldScoresDict);
		
		PlayerPrefs.SetString(OS_WORLD_SCORES_DICT, dicJSON);
		
		if (NewScoreLoaded != null)
		{
			NewScoreLoaded(mode);
		}
		
		if (OnLoadingScoresAmountChanged != null)
		{
			OnLoadingScoresAmountChanged();
		}
	}
	
	public void DidNotReceiveWorldScores(string mode)
	{
		scoresToRetrieveAmount--;
		
		lastLoadSuccess = false;
		
		if (OnLoadingScoresError != null)
		{
			OnLoadingScoresError();
		}
		
		if (OnLoadingScoresAmountChanged != null)
		{
			OnLoadingScoresAmountChanged();
		}
	}
	
	public void ReceivedRank(string mode, int rank)
	{
		scoresToRetrieveAmount--;
		
		lastLoadSuccess = true;
		
		if (worldRanksDict.ContainsKey(mode))
		{
			worldRanksDict[mode] = rank;
		}
		else
		{
			worldRanksDict.Add(mode, rank);
		}
		
		string dicJSON = MiniJSON.Json.Serialize(worldRanksDict);
		
		PlayerPrefs.SetString(OS_WORLD_RANKS_DICT, dicJSON);
		
		if (NewScoreLoaded != null)
		{
			NewScoreLoaded(mode);
		}
		
		if (OnLoadingScoresAmountChanged != null)
		{
			OnLoadingScoresAmountChanged();
		}
	}
	
	public void DidNotReceiveWorldRank(string mode)
	{
		scoresToRetrieveAmount--;
		
		lastLoadSuccess = false;
		
		if (OnLoadingScoresError != null)
		{
			OnLoadingScoresError();
		}
		
		if (OnLoadingScoresAmountChanged != null)
		{
			OnLoadingScoresAmountChanged();
		}
	}
	
	public List<object> GetSortedScores(string mode)
	{
		// SCORE_DUO reads no character, so the player's entry for duo shows an empty info field.
		long bestScoreSolo = 0;
		string bestCharacterSolo = string.Empty;
		if (mode.CompareTo("SCORE_DUO") == 0)
		{
			bestScoreSolo = PlayerParameters.getInstance().getBestScoreForDuo();
		}
		else if (mode.CompareTo("SCORE_MULTI") == 0)
		{
			bestScoreSolo = PlayerParameters.getInstance().getBestScoreForMulti();
			bestCharacterSolo = PlayerParameters.getInstance().getBestScoreCharacterForMulti();
		}
		else 
		{
			bestScoreSolo = PlayerParameters.getInstance().getBestScoreSoloForFloor(mode);
			bestCharacterSolo = PlayerParameters.getInstance().getBestScoreSoloCharacterForFloor(mode);
		}
		
		if (friendsScoresDict.ContainsKey(mode))
		{
			List<object> scores = (List<object>)friendsScoresDict[mode];
			List<object> returnList = new List<object>();
			
			Dictionary<string, object> playerScore = new Dictionary<string, object>();
			playerScore.Add("displayname", Localization.instance.Get("main_menu_game_item_me"));
			playerScore.Add("score", bestScoreSolo.ToString());
			playerScore.Add("info", bestCharacterSolo);
		
			// Insertion sort into descending order, reading the cached list from its end. A score
			// is inserted only ahead of a strictly lower one, so ties keep the order in which they
			// are inserted.
			for (int i = scores.Count - 1; i >= 0; i--)
			{
				bool didPutScore = false;
				
				Dictionary<string, object> scoreDict = (Dictionary<string, object>)scores[i];
				
				// Scores are stored as strings; an entry that is not numeric makes long.Parse
				// throw.
				long scoreVal = long.Parse((string)scoreDict["score"]);
				
				for (int j = 0; j < returnList.Count; j++)
				{
					Dictionary<string, object> currentScoreDict = (Dictionary<string, object>)returnList[j];
					
					long currentScoreVal = long.Parse((string)currentScoreDict["score"]);
					
					if (currentScoreVal < scoreVal)
					{
						returnList.Insert(j, scoreDict);
						didPutScore = true;
						break;
					}
				}
				
				if (!didPutScore)
				{
					returnList.Add(scoreDict);
				}
			}
			
			bool didPutPlayerScore = false;
			
			// The player's entry goes ahead of the first strictly lower friend score, so it
			// follows friends with an equal score. For friends 500 and 300 and a best of 400, the
			// result is 500, me, 300.
			for (int i = 0; i < returnList.Count; i++)
			{
				Dictionary<string, object> currentScoreDict = (Dictionary<string, object>)returnList[i];
				
				long currentScoreVal = long.Parse((string)currentScoreDict["score"]);
				
				if (currentScoreVal < bestScoreSolo)
				{
					returnList.Insert(i, playerScore);
					didPutPlayerScore = true;
					break;
				}
			}
			
			if (!didPutPlayerScore)
			{
				returnList.Add(playerScore);
			}
			
			return returnList;
		}
		
		// With no cached friends list for the mode, the player's own entry is the only row.
		List<object> friends = new List<object>();	
		
		Dictionary<string, object> entry = new Dictionary<string, object>();
		entry.Add("displayname", Localization.instance.Get("main_menu_game_item_me"));
		entry.Add("score", bestScoreSolo.ToString());
		entry.Add("info", bestCharacterSolo);
		
		friends.Add (entry);
		
		return friends;
	}
	
	public List<object> GetWorldSortedScores(string mode)
	{
		long bestScoreSolo = 0;
		string bestCharacterSolo = string.Empty;
		if (mode.CompareTo("SCORE_DUO") == 0)
		{
			bestScoreSolo = PlayerParameters.getInstance().getBestScoreForDuo();
		}
		else if (mode.CompareTo("SCORE_MULTI") == 0)
		{
			bestScoreSolo = PlayerParameters.getInstance().getBestScoreForMulti();
			bestCharacterSolo = PlayerParameters.getInstance().getBestScoreCharacterForMulti();
		}
		else 
		{
			bestScoreSolo = PlayerParameters.getInstance().getBestScoreSoloForFloor(mode);
			bestCharacterSolo = PlayerParameters.getInstance().getBestScoreSoloCharacterForFloor(mode);
		}
		
		// Counts as logged in for the world list when the login used either Facebook or the stored
		// login and password; the player's row is then found by matching "pseudo" against the
		// CloudBuilder login.
		bool doILogInCloudBuilder = PlayerParameters.getInstance().didCloudBuilderLoginWithFB() || PlayerParameters.getInstance().didCloudBuilderLoginWithCurrentLoginAndPassword();
		string myLeaderboardsName = PlayerParameters.getInstance().getCloudBuilderLogin();
		
		if (worldScoresDict.ContainsKey(mode))
		{
			List<object> scores = (List<object>)worldScoresDict[mode];
			
			bool didPutPlayerScore = false;
			
			List<object> returnList = new List<object>();
			
			// Only the first ten cached entries are looked at, in their stored order.
			for (int i = 0; i < Mathf.Min(10, scores.Count); i++)
			{
				Dictionary<string, object> scoreDict = (Dictionary<string, object>)scores[i];
				
				if (!didPutPlayerScore)
				{
					if (doILogInCloudBuilder)
					{
						string pseudoInCloudBuilder = (string)scoreDict["pseudo"];
						
						if (!String.IsNullOrEmpty(myLeaderboardsName) && myLeaderboardsName.Equals(pseudoInCloudBuilder))
						{
							// it's me, replace name by "me"
							
							Dictionary<string, object> newScore = new Dictionary<string, object>(scoreDict);
							if (newScore.ContainsKey("displayname"))
							{
								newScore["displayname"] = Localization.instance.Get("main_menu_game_item_me");
							}
							else
							{
								newScore.Add("displayname", Localization.instance.Get("main_menu_game_item_me"));
							}
							returnList.Add(newScore);

							didPutPlayerScore = true;
						}
						else
						{
							returnList.Add(scoreDict);
						}
					}
					else
					{
						// When not logged in, the player's own best is placed ahead of the first
						// lower world score. If none of the ten is lower, the player does not
						// appear; with scores 900, 700 and 500 and a best of 800, the list is 900,
						// me, 700, 500.
						long scoreVal = long.Parse((string)scoreDict["score"]);
					
						if (scoreVal < bestScoreSolo)
						{
							// player is not logged in, and this is a different name : show "me" score anyway
							
							Dictionary<string, object> playerScore = new Dictionary<string, object>();
							playerScore.Add("displayname", Localization.instance.Get("main_menu_game_item_me"));
							playerScore.Add("score", bestScoreSolo.ToString());
							playerScore.Add("info", bestCharacterSolo);
							returnList.Add(playerScore);

							didPutPlayerScore = true;
						}
						
						returnList.Add(scoreDict);
					}
				}
				else
				{
					// Once the player's row has been placed, later entries with the same pseudo
					// are dropped. With an empty login every entry passes.
					string pseudoInCloudBuilder = (string)scoreDict["pseudo"];
					
					if (string.IsNullOrEmpty(myLeaderboardsName) || !myLeaderboardsName.Equals(pseudoInCloudBuilder))
					{
						returnList.Add(scoreDict);
					}
				}
			}
			
			return returnList;
		}
		
		List<object> friends = new List<object>();	
		
		Dictionary<string, object> entry = new Dictionary<string, object>();
		entry.Add("displayname", Localization.instance.Get("main_menu_game_item_me"));
		entry.Add("score", bestScoreSolo.ToString());
		entry.Add("info", bestCharacterSolo);
		
		friends.Add (entry);
		
		return friends;
	}
	
	/// <summary>
	/// Returns -1 when no rank is cached for the floor.
	/// </summary>
	public int GetRank(int mode)
	{
		if (worldRanksDict.ContainsKey(mode.ToString()))
		{
			object val = worldRanksDict[mode.ToString()];
			
			if (val.GetType() == typeof(int))
			{
				return (int)val;
			}
			else
			{
				// the json deserialization returns a boxed long, not an int : unbox it before casting
				return (int)((long)val);
			}
		}
		
		return -1;
	}
	
	public bool AmIFirstOnFloor(int floor)
	{
		// A floor the player has not scored on (best of 0 or less) never counts as first.
		long bestScoreSolo = PlayerParameters.getInstance().getBestScoreSoloForFloor(floor);
		
		if (bestScoreSolo > 0)
		{
			if (friendsScoresDict.ContainsKey(floor.ToString()))
			{
				List<object> scores = new List<object>((List<object>)friendsScoresDict[floor.ToString()]);
				
				for (int j = 0; j < scores.Count; j++)
				{
					Dictionary<string, object> currentScoreDict = (Dictionary<string, object>)scores[j];
					
					long currentScoreVal = long.Parse((string)currentScoreDict["score"]);
					
					// Only a strictly higher friend score beats the player, so a tie or an empty
					// friends cache still counts as first.
					if (currentScoreVal > bestScoreSolo)
					{
						return false;
					}
				}
			}
			
			return true;
		}
		
		return false;
	}
	
	public bool DoIHaveCrownOnFloor(int i)
	{
		return crownsList.Contains(i);
	}
	
	public void ObtainedCrownOnFloor(int i)
	{
		// PlayerPrefs is written only when the list actually changes, so a repeated call does
		// nothing.
		if (!DoIHaveCrownOnFloor(i))
		{
			crownsList.Add(i);
			PlayerPrefs.SetString(OS_CROWNS_LIST_KEY, MiniJSON.Json.Serialize(crownsList));
		}
	}
	
	public void LostCrownOnFloor(int i)
	{
		if (DoIHaveCrownOnFloor(i))
		{
			crownsList.Remove(i);
			PlayerPrefs.SetString(OS_CROWNS_LIST_KEY, MiniJSON.Json.Serialize(crownsList));
		}
	}
}
