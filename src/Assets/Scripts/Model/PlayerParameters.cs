/*
 * Holds the whole player profile as one dictionary tree, pp, parsed with MiniJSON from a single
 * PlayerPrefs string, and rebuilds a typed PlayerCharacter and PlayerAttack view of it from the
 * game data merged with the saved entries. getInstance creates the singleton lazily; the
 * constructor either parses the stored JSON or calls Init to build a fresh profile. Almost every
 * setter changes pp and then calls Write, which serializes the whole tree back under the same key,
 * while Save also notifies the online account manager. Money and item changes report their
 * differences online through AmountChanged, and the private GetDict and GetList helpers create
 * missing sub-objects on first access so that callers can write into them directly.
 */
using UnityEngine;
using MiniJSON;
using System;
using System.Collections.Generic;

/// <summary>
/// The player's profile: money, characters and their attacks, skins, items, scores, progression flags,
/// online credentials and friends. Kept as one JSON object under one PlayerPrefs key; the same JSON is the cloud save.
/// </summary>
public class PlayerParameters
{
	/// <summary>
	/// The numeric values of these members are what the profile stores: attack "sl" entries, skins
	/// and challenges are all written as (int) casts. Reordering or inserting members therefore
	/// changes how existing saves read back. ParseStatusLocked also accepts member names, ignoring
	/// case, from the game data.
	/// </summary>
	public enum EStatusLocked
	{
		Unlocked,
		Locked,
		Secret,
		Invisible,
		Special,
		Bought,
		Normal
	}

	/// <summary>
	/// Handler with no arguments. Subscribers read the new value back through the getters.
	/// </summary>
	public delegate void PlayerParametersEvent();

	/// <summary>
	/// Raised after every coin change, from addMoneyCoin and from setMoneyCoin alike, and only once
	/// the profile has already been written.
	/// </summary>
	public event PlayerParametersEvent MoneyCoinChanged;
	public event PlayerParametersEvent MoneyFistChanged;
	public event PlayerParametersEvent NewsChanged;

	/// <summary>
	/// PlayerPrefs key that holds the serialized profile. Write replaces its whole value on every
	/// change.
	/// </summary>
	public const string PP_PREFS_KEY = "PLAYERPARAMETERS";

	// Keys read by OnlineAccountManager's merge of the remote profile.
	private const string PP_VERSION_KEY = "ppVersion";
	private const string PP_MONEY_COIN_KEY = "moneyCoin";
	private const string PP_MONEY_FIST_KEY = "moneyFist";
	private const string PP_SELECTED_CHARACTER_KEY = "selectedCharacter";
	private const string PP_APPIRATER_DONE_KEY = "hasConfirmedOrDeclinedAppirater";
	private const string PP_SCORE_DUO_KEY = "SCORE_DUO";
	private const string PP_SCORE_MULTI_KEY = "SCORE_MULTI";
	private const string PP_SCORE_MULTI_CHARACTER_KEY = "SCORE_MULTI_CHARACTER";
	private const string PP_BEST_FLOOR_KEY = "BEST_FLOOR";
	private const string PP_LINKED_FB_KEY = "isLinkedToFB";
	private const string PP_LINKED_GP_KEY = "isLinkedToGP";
	private const string PP_CB_DISPLAY_NAME_KEY = "cbDisplayName";
	private const string PP_KOT_EXPLANATION_KEY = "kotExp";
	private const string PP_CC_EXPLANATION_KEY = "ccExp";
	private const string PP_LAUNCHED_CC_KEY = "launchedCC";
	private const string PP_HELP_TUTO_KEY = "helpTuto";
	private const string PP_RESCUE_SUCCESS_COUNT_KEY = "rescueSuccessCount";
	private const string PP_ASK_RESCUE_COUNT_KEY = "askRescueCount";
	private const string PP_HIGHEST_KOT_FLOOR_KEY = "highestKotFloorPlayed";
	private const string PP_ATTACKS_KEY = "attacks";
	private const string PP_CHARACTERS_KEY = "characters";
	private const string PP_CHALLENGES_KEY = "challenges";
	private const string PP_TUTOS_KEY = "tutos";
	private const string PP_CONSUMABLES_KEY = "consumables";
	private const string PP_SCORES_SOLO_KEY = "scoresSolo";
	private const string PP_SCORES_SOLO_CHARACTER_KEY = "scoresSoloChar";
	private const string PP_PERFECT_FLOW_KEY = "perfectFlow";
	private const string PP_LAST_FRIENDS_KEY = "LastFriends";
	private const string PP_ENDED_GAMES_KEY = "endedGames";
	private const string PP_CANCELLED_GAMES_KEY = "cancelledGames";
	private const string PP_GAMES_KEY = "games";
	private const string PP_HIDDEN_REWARDS_KEY = "hiddenRewards";
	private const string PP_INVITED_NETWORK_FRIENDS_KEY = "autInvFbFriends";
	private const string PP_SKINS_KEY = "skins";
	// Attack entries.
	private const string PP_ATTACK_STATUS_LOCKED_KEY = "sl";
	private const string PP_ATTACK_HAS_BEEN_SEEN_KEY = "hs";
	// Local keys.
	private const string PP_DEVICE_ID_KEY = "deviceId";
	private const string PP_CB_LOGIN_KEY = "cbLogin";
	private const string PP_CB_PASSWORD_KEY = "cbPassword";
	private const string PP_CB_EMAIL_KEY = "cbEmail";
	private const string PP_CB_LOGGED_WITH_LP_KEY = "cbLoggedWithLP";
	private const string PP_CB_LOGGED_WITH_FB_KEY = "cbLoggedWithFB";
	private const string PP_CB_LOGGED_WITH_GP_KEY = "cbLoggedWithGP";
	private const string PP_CURRENT_KOT_LEVEL_KEY = "currentKotLevel";
	private const string PP_JUST_UNLOCKED_CHAPTER_KEY = "justUnlockedChapter";
	private const string PP_JUST_UNLOCKED_CC_KEY = "justUnlockedCC";
	private const string PP_APPIRATER_SHOULD_SHOW_KEY = "appiraterShouldShow";
	private const string PP_WARNED_VERSION_KEY = "warnedVersion";
	private const string PP_NEWS_KEY = "news";
	private const string PP_VOLUME_MUSIC_KEY = "volumeMusic";
	private const string PP_VOLUME_SOUND_KEY = "volumeSound";
	private const string PP_THUMB_CONTROLS_KEY = "thumbControls";
	private const string PP_SCORE_MULTI_GPGS_KEY = "scoreMultiGPGS";
	private const string PP_BEST_FLOOR_GPGS_KEY = "bestFloorGPGS";
	private const string PP_SCORES_SOLO_GPGS_KEY = "scoresSoloGPGS";

	// attackList data keys.
	private const string AL_NAME_KEY = "name";
	/// <summary>
	/// touch_type and name are read with the indexer in LoadAttacks, so every attackList entry must
	/// have both; a missing one throws KeyNotFoundException and aborts the load.
	/// </summary>
	private const string AL_TOUCH_TYPE_KEY = "touch_type";
	private const string AL_ASSIGNED_KEY = "assigned";

	// Shop items that act as perks (shopSettings "perks") and cheat packs (shopSettings "cheat_packs").
	public const string PERK_HP = "perk_hp";
	public const string PERK_DAMAGES = "perk_damages";
	public const string PERK_COINS = "perk_coins";
	public const string PERK_SUPER = "perk_super";
	/// <summary>
	/// Max HP added per owned PERK_HP item: GetMaxHpMod multiplies it by the item count, so 3 items
	/// give 30.
	/// </summary>
	public const int PERK_HP_BONUS = 10;
	/// <summary>
	/// Returned by GetSuperMoveScoreMultiplier once at least one PERK_SUPER is owned. Owning more
	/// does not scale it.
	/// </summary>
	public const float PERK_SUPER_BONUS = 0.5f;
	public const string CHEAT_PACK_FLOORS = "cheat_pack_floors";
	public const string CHEAT_PACK_CHARACTERS = "cheat_pack_characters";
	public const string CHEAT_PACK_PERKS = "cheat_pack_perks";
	public const string CHEAT_PACK_ULTIMATE = "cheat_pack_ultimate";

	/// <summary>
	/// Assigned at the start of the constructor, before any loading happens. A getInstance call
	/// made during loading therefore gets this object instead of creating a second one.
	/// </summary>
	private static PlayerParameters instance;

	/// <summary>
	/// Root of the profile. Values parsed by MiniJSON arrive as long, double, bool, string,
	/// Dictionary&lt;string, object&gt; or List&lt;object&gt;, while values set in code are int or
	/// float. This is why the readers go through Convert instead of direct casts.
	/// </summary>
	private Dictionary<string, object> pp;

	/// <summary>
	/// Typed view rebuilt from scratch by loadCharacters. Changes to its objects reach pp only
	/// through saveCharacter or saveAttack.
	/// </summary>
	public Dictionary<string, PlayerCharacter> charactersDict;

	/////////////////////////
	// INSTANCE
	/////////////////////////
	private PlayerParameters()
	{
		instance = this;
		charactersDict = new Dictionary<string, PlayerCharacter>();

		string json = PlayerPrefs.GetString(PP_PREFS_KEY, string.Empty);
		// A missing key yields an empty string. JSON whose root is not an object gives null
		// through the as cast. Both cases fall into Init and start a fresh profile.
		pp = string.IsNullOrEmpty(json) ? null : Json.Deserialize(json) as Dictionary<string, object>;
		if (pp == null)
		{
			// pp is null here, so Init cannot find an old device id and generates a new one.
			Init();
		}
		else
		{
			loadCharacters();
			// The control mode is pushed into Tweakables only on this path. Init does the reverse
			// and copies the current Tweakables value into the new profile.
			Tweakables.useThumbControls = GetBool(PP_THUMB_CONTROLS_KEY);
		}

		// Every constructed PlayerParameters subscribes. OnAudioVolumeChange ignores the event
		// unless it reaches the current singleton.
		GameEventManager.OnAudioVolumeChange += OnAudioVolumeChange;
	}

	public static PlayerParameters getInstance()
	{
		if (instance == null)
		{
			// The result of new is discarded because the constructor stores itself in instance.
			new PlayerParameters();
		}
		return instance;
	}

	/// <summary>
	/// Makes a new profile from the game data, as a first launch does.
	/// </summary>
	public void Init()
	{
		// When Init resets an existing profile, the old device id is read before pp is replaced,
		// so the id survives the reset. A new GUID in "N" format (32 hex digits, no dashes) is
		// made only when no id is stored.
		string deviceId = (pp != null) ? GetString(PP_DEVICE_ID_KEY, string.Empty) : string.Empty;
		if (string.IsNullOrEmpty(deviceId))
		{
			deviceId = Guid.NewGuid().ToString("N");
		}

		// From here on, scores, money, flags, credentials and games are gone. Only the keys set
		// below exist until other setters add theirs.
		pp = new Dictionary<string, object>();
		pp[PP_VERSION_KEY] = Tweakables.playerProfileVersion;
		pp[PP_DEVICE_ID_KEY] = deviceId;
		pp[PP_MONEY_COIN_KEY] = 0;
		pp[PP_MONEY_FIST_KEY] = 0;
		pp[PP_SELECTED_CHARACTER_KEY] = Tweakables.defaultSelectedCharacter;
		pp[PP_CURRENT_KOT_LEVEL_KEY] = 1;
		pp[PP_VOLUME_MUSIC_KEY] = 1f;
		pp[PP_VOLUME_SOUND_KEY] = 1f;
		pp[PP_THUMB_CONTROLS_KEY] = Tweakables.useThumbControls;

		// loadCharacters runs against the empty profile, so every character and attack takes its
		// initial state from the game data. The loop below writes that state back so the saved
		// profile lists all of them.
		loadCharacters();

		// Store every character and attack with its initial state.
		Dictionary<string, object> characters = GetDict(PP_CHARACTERS_KEY);
		Dictionary<string, object> attacks = GetDict(PP_ATTACKS_KEY);
		foreach (KeyValuePair<string, PlayerCharacter> pair in charactersDict)
		{
			// Stored as the JSON string from getJsonPlayer. loadCharacters reuses a saved
			// character only when its value is a string.
			characters[pair.Key] = pair.Value.getJsonPlayer();
			foreach (PlayerAttack attack in pair.Value.attackList)
			{
				attacks[attack.GetKey()] = GetAttackEntry(attack);
			}
		}

		// Write rather than Save, so a fresh profile is stored locally without calling the online
		// account manager.
		Write();
	}

	/// <summary>
	/// Writes the profile to PlayerPrefs and tells the online account that it changed.
	/// </summary>
	public void Save()
	{
		// The profile is written before the online manager is told. It is written even when no
		// OnlineAccountManager instance exists.
		Write();
		OnlineAccountManager onlineAccountManager = OnlineAccountManager.instance;
		if (onlineAccountManager != null)
		{
			onlineAccountManager.PlayerParametersDidChange();
		}
	}

	public string GetPlayerParametersString()
	{
		// The current version is stamped on every serialization, so a profile loaded from an older
		// build carries the current version after its next write.
		pp[PP_VERSION_KEY] = Tweakables.playerProfileVersion;
		return Json.Serialize(pp);
	}

	private void Write()
	{
		// The whole profile is serialized again for each change, so the cost of a write grows with
		// the stored games, friends and scores.
		PlayerPrefs.SetString(PP_PREFS_KEY, GetPlayerParametersString());
	}

	/////////////////////////
	// CHARACTERS AND ATTACKS
	/////////////////////////
	/// <summary>
	/// Builds charactersDict from the game data and the saved characters and attacks.
	/// </summary>
	public void loadCharacters()
	{
		GameParameters gameParameters = GameParameters.GetInstance();
		// GetDict creates these sub-dictionaries in pp when they are missing, so on a fresh
		// profile the lookups below find nothing instead of failing on null.
		Dictionary<string, object> savedCharacters = GetDict(PP_CHARACTERS_KEY);
		Dictionary<string, object> savedAttacks = GetDict(PP_ATTACKS_KEY);

		// Replaced rather than cleared. Code holding the previous dictionary or its
		// PlayerCharacter objects keeps seeing the old state after a reload.
		charactersDict = new Dictionary<string, PlayerCharacter>();
		// Only characters present in the game data are built. Saved characters missing from it
		// stay in pp but get no PlayerCharacter.
		foreach (KeyValuePair<string, object> characterPair in gameParameters.characters)
		{
			string name = characterPair.Key;
			Dictionary<string, object> characterData = (Dictionary<string, object>)characterPair.Value;

			PlayerCharacter character;
			Dictionary<string, object> assignedAttacks = null;
			object savedCharacter;
			// A saved character is reused only when it is a JSON string. Any other value is
			// treated as never saved and falls to the new-character branch.
			if (savedCharacters.TryGetValue(name, out savedCharacter) && savedCharacter is string)
			{
				character = PlayerCharacter.PlayerCharacterFromJson((string)savedCharacter);
				// The same string is parsed a second time only to pull out the assigned attacks, a
				// map from attack name to touch type. LoadAttacks lets this map override the data
				// file defaults.
				Dictionary<string, object> savedCharacterDict = (Dictionary<string, object>)Json.Deserialize((string)savedCharacter);
				if (savedCharacterDict.ContainsKey(PlayerCharacter.PLAYER_CHARACTER_ASSIGNED_ATTACKS_KEY))
				{
					// If the key exists but does not hold an object, the as cast gives null, and
					// LoadAttacks falls back to the data file's assigned flags.
					assignedAttacks = savedCharacterDict[PlayerCharacter.PLAYER_CHARACTER_ASSIGNED_ATTACKS_KEY] as Dictionary<string, object>;
				}
			}
			else
			{
				// A new character takes its lock status from the data file. A missing or
				// unparsable value counts as Locked.
				character = new PlayerCharacter(name, ParseStatusLocked(GetData(characterData, GameParameters.GP_STATUS_LOCKED_KEY), EStatusLocked.Locked));
				string defaultSkin = GetData(characterData, GameParameters.GP_DEFAULT_SKIN_KEY) as string;
				// The default skin is applied only when the game data defines it for this
				// character. Otherwise currentSkin keeps the value the PlayerCharacter constructor
				// gave it.
				if (!string.IsNullOrEmpty(defaultSkin) && gameParameters.DoesSkinExistForCharacter(name, defaultSkin))
				{
					character.currentSkin = defaultSkin;
				}
			}

			// Both branches reach these assignments, so the store and atlas fields always come
			// from the current game data, even for a saved character.
			character.costsRealMoney = DataBool(characterData, GameParameters.GP_REAL_MONEY_KEY);
			character.appleId = DataString(characterData, GameParameters.GP_APPLE_ID);
			character.androidId = DataString(characterData, GameParameters.GP_ANDROID_ID);
			character.amazonId = DataString(characterData, GameParameters.GP_AMAZON_ID);
			character.unlockCondition = DataString(characterData, GameParameters.GP_SPECIAL_UNLOCK_CONDITION);
			character.fightersAtlas = DataString(characterData, GameParameters.GP_FIGHTERS_ATLAS);
			character.messageAtlas = DataString(characterData, GameParameters.GP_MESSAGES_ATLAS);

			// savedAttacks is shared by all characters because each entry is keyed by
			// attack.GetKey().
			LoadAttacks(character, savedAttacks, assignedAttacks);

			charactersDict[name] = character;
		}
	}

	/// <summary>
	/// Reads the character's attacks from the data file attackList, with their saved state.
	/// assignedAttacks (attack name -> touch type) comes from the saved character; null for a new one.
	/// </summary>
	private void LoadAttacks(PlayerCharacter character, Dictionary<string, object> savedAttacks, Dictionary<string, object> assignedAttacks)
	{
		GameParameters gameParameters = GameParameters.GetInstance();
		object attackListObject;
		// A character with no attackList entry gets no attacks added here.
		if (gameParameters.attackList == null || !gameParameters.attackList.TryGetValue(character.name, out attackListObject))
			return;

		foreach (object attackObject in (List<object>)attackListObject)
		{
			Dictionary<string, object> attackData = (Dictionary<string, object>)attackObject;
			string attackName = (string)attackData[AL_NAME_KEY];

			// This is the data file status, with Locked as the fallback. The saved "sl" value
			// below can replace it.
			PlayerAttack attack = new PlayerAttack(character.name, attackName, ParseStatusLocked(GetData(attackData, GameParameters.GP_STATUS_LOCKED_KEY), EStatusLocked.Locked));
			attack.touchType = PlayerAttack.GetTouchTypeFromString((string)attackData[AL_TOUCH_TYPE_KEY]);
			attack.animId = DataString(attackData, GameParameters.GP_ATTACK_ANIM_ID_KEY);
			attack.cost = DataInt(attackData, GameParameters.GP_BUYING_COST_KEY, 0);
			attack.costsFistos = DataBool(attackData, GameParameters.GP_COSTS_FISTS_KEY);
			attack.costsRealMoney = DataBool(attackData, GameParameters.GP_REAL_MONEY_KEY);
			attack.appleId = DataString(attackData, GameParameters.GP_APPLE_ID);
			attack.androidId = DataString(attackData, GameParameters.GP_ANDROID_ID);
			attack.amazonId = DataString(attackData, GameParameters.GP_AMAZON_ID);
			// Missing reveal conditions read as -1. A missing index reads as 0, so such attacks
			// sort before any attack with a positive index.
			attack.revealConditionChapter = DataInt(attackData, GameParameters.GP_REVEAL_CONDITION_CHAPTER_KEY, -1);
			attack.revealConditionChallenge = DataInt(attackData, GameParameters.GP_REVEAL_CONDITION_CHALLENGE_KEY, -1);
			attack.index = DataInt(attackData, GameParameters.GP_INDEX_KEY, 0);

			List<AnimInfo> animList = null;
			// Animations are looked up only when the attack names an anim id and the character has
			// anim settings. The ?? below then gives every loaded attack a non-null AnimSequence,
			// built on an empty list when nothing was found.
			if (!string.IsNullOrEmpty(attack.animId) && gameParameters.animSettingsDictionary.ContainsKey(character.name))
			{
				gameParameters.GetAnimNameList(character.name, attack.animId, out animList);
			}
			attack.animSequence = new AnimSequence(animList ?? new List<AnimInfo>());

			object savedAttackObject;
			// When a saved entry exists, its status wins, and the data status is the fallback if
			// "sl" is missing or unparsable. hasBeenSeen reads false when absent.
			if (savedAttacks.TryGetValue(attack.GetKey(), out savedAttackObject) && savedAttackObject is Dictionary<string, object>)
			{
				Dictionary<string, object> savedAttack = (Dictionary<string, object>)savedAttackObject;
				attack.SetStatusLockedWithoutSaving(ParseStatusLocked(GetData(savedAttack, PP_ATTACK_STATUS_LOCKED_KEY), attack.statusLocked));
				attack.hasBeenSeen = DataBool(savedAttack, PP_ATTACK_HAS_BEEN_SEEN_KEY);
			}

			// With no saved assignment map (a new character), the data file's "assigned" flag
			// decides. For a saved character, only attacks named in its map are set assigned, and
			// their saved touch type replaces the data one. Other attacks keep whatever the
			// PlayerAttack constructor gave them.
			if (assignedAttacks == null)
			{
				attack.isAssigned = DataBool(attackData, AL_ASSIGNED_KEY);
			}
			else if (assignedAttacks.ContainsKey(attackName))
			{
				attack.isAssigned = true;
				attack.touchType = PlayerAttack.GetTouchTypeFromString((string)assignedAttacks[attackName]);
			}

			character.attackList.Add(attack);
		}

		// Sorting happens before slots are given out, so when two attacks claim the same touch
		// type, the one with the lower index keeps it. List.Sort is not stable, so attacks with
		// equal indexes have no fixed order.
		character.attackList.Sort((a, b) => a.index.CompareTo(b.index));

		foreach (PlayerAttack attack in character.attackList)
		{
			if (attack.isAssigned)
			{
				// Each touch type holds at most one attack. Example: attacks with index 1 and 3
				// both assigned to the same touch type; index 1 enters assignedAttackDict and
				// index 3 is set unassigned.
				if (character.assignedAttackDict.ContainsKey(attack.touchType))
				{
					attack.isAssigned = false;
				}
				else
				{
					character.assignedAttackDict.Add(attack.touchType, attack);
				}
			}
		}
	}

	/// <summary>
	/// Both a null name and an unknown name return null rather than throwing.
	/// </summary>
	public PlayerCharacter getCharacter(string characterName)
	{
		PlayerCharacter character = null;
		if (characterName != null)
		{
			charactersDict.TryGetValue(characterName, out character);
		}
		return character;
	}

	public void saveCharacter(PlayerCharacter character)
	{
		// Replaces this character's stored JSON and writes the profile. Attack lock and seen
		// states are stored separately by saveAttack.
		GetDict(PP_CHARACTERS_KEY)[character.name] = character.getJsonPlayer();
		Write();
		GameEventManager.SaveCharacter();
	}

	public void saveCharacter(string characterName, string characterJson)
	{
		// The caller's JSON is stored unchecked. It is parsed on the next loadCharacters.
		GetDict(PP_CHARACTERS_KEY)[characterName] = characterJson;
		Write();
		GameEventManager.SaveCharacter();
	}

	public PlayerAttack GetAttack(string attackKey)
	{
		// Linear scan over every character's attacks. It returns the first attack whose key
		// matches, or null.
		foreach (PlayerCharacter character in charactersDict.Values)
		{
			foreach (PlayerAttack attack in character.attackList)
			{
				if (attack.GetKey() == attackKey)
				{
					return attack;
				}
			}
		}
		return null;
	}

	public void saveAttack(PlayerAttack attack)
	{
		// Only the lock status and the seen flag are stored per attack. All other attack fields
		// come back from the game data on load.
		GetDict(PP_ATTACKS_KEY)[attack.GetKey()] = GetAttackEntry(attack);
		Write();
		GameEventManager.SaveAttack();
	}

	private Dictionary<string, object> GetAttackEntry(PlayerAttack attack)
	{
		Dictionary<string, object> entry = new Dictionary<string, object>();
		// Stored as the enum number, which ParseStatusLocked reads back through its numeric
		// branch.
		entry[PP_ATTACK_STATUS_LOCKED_KEY] = (int)attack.statusLocked;
		entry[PP_ATTACK_HAS_BEEN_SEEN_KEY] = attack.hasBeenSeen;
		return entry;
	}

	/// <summary>
	/// True when one of the character's locked attacks was never looked at.
	/// </summary>
	public bool IsThereAnUnseenAttack(string characterName)
	{
		PlayerCharacter character = getCharacter(characterName);
		// An unknown character reports no unseen attack.
		if (character == null)
			return false;
		foreach (PlayerAttack attack in character.attackList)
		{
			if (attack.statusLocked == EStatusLocked.Locked && !attack.hasBeenSeen)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True when an unlocked character has an unseen attack.
	/// </summary>
	public bool IsThereAnUnseenAttack()
	{
		foreach (PlayerCharacter character in charactersDict.Values)
		{
			// Only characters whose status is exactly Unlocked count. Bought, Special and the
			// other statuses are skipped, even when they hold unseen locked attacks.
			if (character.statusLocked == EStatusLocked.Unlocked && IsThereAnUnseenAttack(character.name))
			{
				return true;
			}
		}
		return false;
	}

	public string GetSelectedCharacter()
	{
		return GetString(PP_SELECTED_CHARACTER_KEY, Tweakables.defaultSelectedCharacter);
	}

	public void SetSelectedCharacter(string characterName)
	{
		// A null name is stored as is. GetSelectedCharacter then sees a null value and returns the
		// default character.
		pp[PP_SELECTED_CHARACTER_KEY] = characterName;
		Write();
	}

	/// <summary>
	/// The character that older versions know in place of this one: itself when it is free from the start,
	/// else a free character with the same voice, else the default character.
	/// </summary>
	public string GetClosestDefaultChar(string characterName)
	{
		// Reads only the game data, never the player's unlock state, so a character the player
		// bought still maps to a free one.
		Dictionary<string, object> characters = GameParameters.GetInstance().characters;
		object characterObject;
		if (characterName == null || !characters.TryGetValue(characterName, out characterObject))
			return Tweakables.defaultSelectedCharacter;

		Dictionary<string, object> characterData = (Dictionary<string, object>)characterObject;
		// A character counts as free here only when its data status is Unlocked; a missing status
		// counts as Locked.
		if (ParseStatusLocked(GetData(characterData, GameParameters.GP_STATUS_LOCKED_KEY), EStatusLocked.Locked) == EStatusLocked.Unlocked)
			return characterName;

		// An empty voice type matches nothing, so such characters go straight to the default.
		// Example: a locked character with voice type V returns the first free character, in
		// dictionary order, whose voice type is also V.
		string voiceType = DataString(characterData, GameParameters.GP_VOICE_TYPE);
		foreach (KeyValuePair<string, object> pair in characters)
		{
			Dictionary<string, object> otherData = (Dictionary<string, object>)pair.Value;
			if (ParseStatusLocked(GetData(otherData, GameParameters.GP_STATUS_LOCKED_KEY), EStatusLocked.Locked) == EStatusLocked.Unlocked &&
				!string.IsNullOrEmpty(voiceType) && voiceType == DataString(otherData, GameParameters.GP_VOICE_TYPE))
			{
				return pair.Key;
			}
		}
		return Tweakables.defaultSelectedCharacter;
	}

	public string GetCurrentSkinForCharacter(string characterName)
	{
		PlayerCharacter character = getCharacter(characterName);
		if (character == null)
			return string.Empty;
		return character.currentSkin;
	}

	public int getMaxHealthForCharacter(string characterName)
	{
		PlayerCharacter character = getCharacter(characterName);
		// A character missing from charactersDict falls back to the game data value, and no cap is
		// applied.
		if (character == null)
			return GameParameters.GetInstance().getMaxHealthForCharacter(characterName, false);
		int maxHealth = character.getMaxHealth();
		int maxHealthCap = GameParameters.GetInstance().getMaxHealthCapForCharacter(characterName, false);
		// A cap of 0 or less means no cap. Example: a getMaxHealth of 130 with a cap of 120 gives
		// 120; with a cap of 0 it stays 130.
		if (maxHealthCap > 0)
			maxHealth = Math.Min(maxHealth, maxHealthCap);
		return maxHealth;
	}

	public float getChargeTimeForCharacter(string characterName)
	{
		return GameParameters.GetInstance().getChargeTimeForCharacter(characterName);
	}

	/// <summary>
	/// Unlocks the Special characters whose unlock condition is met (finish_kot: bronze on the last floor).
	/// </summary>
	public void CheckSpecialUnlockConditions()
	{
		List<RoundInfo> rounds = GameParameters.GetInstance().roundLists;
		// The last floor's number equals the round count. KoT counts as finished when the stored
		// best score on that floor reaches the last round's bronze score. With no rounds, it is
		// never finished.
		bool finishedKot = rounds.Count > 0 && getBestScoreSoloForFloor(rounds.Count) >= rounds[rounds.Count - 1].bronzeScore;
		foreach (PlayerCharacter character in charactersDict.Values)
		{
			// Only Special characters whose unlock condition matches change. All others keep their
			// status whatever the score.
			if (character.statusLocked == EStatusLocked.Special && finishedKot &&
				character.unlockCondition == PlayerCharacter.PLAYER_FINISH_KOT_UNLOCK_CONDITION)
			{
				character.statusLocked = EStatusLocked.Unlocked;
			}
		}
	}

	/////////////////////////
	// SKINS
	/////////////////////////
	public EStatusLocked GetStatusLockedForSkin(string skinName, EStatusLocked defaultStatusLocked)
	{
		object value;
		// Skins absent from the profile report the caller's default. Stored values are enum
		// numbers.
		if (GetDict(PP_SKINS_KEY).TryGetValue(skinName, out value))
			return (EStatusLocked)Convert.ToInt32(value);
		return defaultStatusLocked;
	}

	public void SetStatusLockedForSkin(string skinName, EStatusLocked statusLocked)
	{
		GetDict(PP_SKINS_KEY)[skinName] = (int)statusLocked;
		Write();
	}

	/////////////////////////
	// MONEY
	/////////////////////////
	public int getMoneyCoin()
	{
		return GetInt(PP_MONEY_COIN_KEY, 0);
	}

	public int getMoneyFist()
	{
		return GetInt(PP_MONEY_FIST_KEY, 0);
	}

	public void addMoneyCoin(int amount)
	{
		// A negative amount spends money. The result is not clamped, so callers must check the
		// balance before spending.
		pp[PP_MONEY_COIN_KEY] = getMoneyCoin() + amount;
		// The difference is reported online before the write and before listeners run. A zero
		// amount still writes and raises the event but reports nothing.
		AmountChanged(PP_MONEY_COIN_KEY, amount);
		Write();
		if (MoneyCoinChanged != null)
			MoneyCoinChanged();
	}

	public void addMoneyFist(int amount)
	{
		pp[PP_MONEY_FIST_KEY] = getMoneyFist() + amount;
		AmountChanged(PP_MONEY_FIST_KEY, amount);
		Write();
		if (MoneyFistChanged != null)
			MoneyFistChanged();
	}

	/// <summary>
	/// Sets the coins; fromSynch is true when the value comes from the online profile (not a local change).
	/// </summary>
	public void setMoneyCoin(int amount, bool fromSynch)
	{
		// The difference is computed before the overwrite. Example: stored 100, set to 150 reports
		// +50. When fromSynch is true, nothing is reported, so a value taken from the online
		// profile is not sent back as a change.
		int difference = amount - getMoneyCoin();
		pp[PP_MONEY_COIN_KEY] = amount;
		if (!fromSynch)
			AmountChanged(PP_MONEY_COIN_KEY, difference);
		Write();
		if (MoneyCoinChanged != null)
			MoneyCoinChanged();
	}

	public void setMoneyFist(int amount, bool fromSynch)
	{
		int difference = amount - getMoneyFist();
		pp[PP_MONEY_FIST_KEY] = amount;
		if (!fromSynch)
			AmountChanged(PP_MONEY_FIST_KEY, difference);
		Write();
		if (MoneyFistChanged != null)
			MoneyFistChanged();
	}

	// Money and items are merged online by differences (OnlineAccountManager.ChangedAmountValue).
	private void AmountChanged(string key, int difference)
	{
		// A zero difference is dropped, so setting the current value again sends nothing online.
		if (difference == 0)
			return;
		OnlineAccountManager onlineAccountManager = OnlineAccountManager.instance;
		if (onlineAccountManager != null)
		{
			// Money uses its profile key and items use their own name, so both go through the same
			// difference call, told apart only by that key.
			onlineAccountManager.ChangedAmountValue(key, difference);
		}
	}

	/////////////////////////
	// ITEMS, PERKS AND CHEAT PACKS
	/////////////////////////
	public int GetItemAmount(string itemName)
	{
		object value;
		// An item that was never stored counts as 0.
		if (GetDict(PP_CONSUMABLES_KEY).TryGetValue(itemName, out value))
			return Convert.ToInt32(value);
		return 0;
	}

	public void AddItemAmount(string itemName, int amount)
	{
		// The count is not clamped, so callers must check the stock before removing items. The
		// difference is reported online before the write.
		GetDict(PP_CONSUMABLES_KEY)[itemName] = GetItemAmount(itemName) + amount;
		AmountChanged(itemName, amount);
		Write();
	}

	public void SetItemAmount(string itemName, int amount, bool fromSynch)
	{
		// Example: 2 stored, set to 5 reports +3 unless fromSynch is true.
		int difference = amount - GetItemAmount(itemName);
		GetDict(PP_CONSUMABLES_KEY)[itemName] = amount;
		if (!fromSynch)
			AmountChanged(itemName, difference);
		Write();
	}

	public int GetMaxHpMod()
	{
		return GetItemAmount(PERK_HP) * PERK_HP_BONUS;
	}

	public int GetDamagesMod()
	{
		// Any positive count doubles the value, and owning more does not stack: a count of 0 gives
		// 1, and a count of 3 gives 2.
		return GetItemAmount(PERK_DAMAGES) > 0 ? 2 : 1;
	}

	public int GetEarnedCoinsMod()
	{
		return GetItemAmount(PERK_COINS) > 0 ? 2 : 1;
	}

	public float GetSuperMoveScoreMultiplier()
	{
		// 0 when no PERK_SUPER is owned, PERK_SUPER_BONUS when at least one is.
		return GetItemAmount(PERK_SUPER) > 0 ? PERK_SUPER_BONUS : 0f;
	}

	public int GetPowermoveSetupSlotAmount()
	{
		// Fixed by Tweakables; nothing in the profile changes it.
		return Tweakables.baseAvailablePowermoveSetupSlotAmount;
	}

	/// <summary>
	/// Gives what an owned cheat pack unlocks.
	/// </summary>
	public void ProvideCheatPack(string packName)
	{
		// The ultimate pack runs all three branches below. Any other known pack runs exactly one,
		// and an unknown name runs none.
		bool ultimate = packName == CHEAT_PACK_ULTIMATE;
		if (ultimate || packName == CHEAT_PACK_FLOORS)
		{
			// Floors are numbered from 1 in roundLists order, so roundLists[0] is floor 1. Only
			// floors below bronze are raised, and they are raised to exactly bronze; higher scores
			// are kept. notify is false, so no events or online high scores are sent. Each raised
			// floor is written once and rechecks the special unlocks.
			int floor = 1;
			foreach (RoundInfo roundInfo in GameParameters.GetInstance().roundLists)
			{
				if (getBestScoreSoloForFloor(floor) < roundInfo.bronzeScore)
				{
					setBestScoreForFloor(roundInfo.bronzeScore, floor, string.Empty, false);
				}
				floor++;
			}
		}
		if (ultimate || packName == CHEAT_PACK_CHARACTERS)
		{
			foreach (PlayerCharacter character in charactersDict.Values)
			{
				// Every character and attack becomes Unlocked in memory, including Secret,
				// Invisible, Special and Bought ones.
				if (character.statusLocked != EStatusLocked.Unlocked)
				{
					character.statusLocked = EStatusLocked.Unlocked;
				}
				foreach (PlayerAttack attack in character.attackList)
				{
					if (attack.statusLocked != EStatusLocked.Unlocked)
					{
						attack.statusLocked = EStatusLocked.Unlocked;
					}
				}
			}
		}
		if (ultimate || packName == CHEAT_PACK_PERKS)
		{
			foreach (KeyValuePair<string, object> perk in GameParameters.GetInstance().GetShopDictionary(MenuManager.EShopType.Perks))
			{
				// Perks already owned keep their count. Missing perks get 1 through AddItemAmount,
				// which writes the profile and reports +1 online.
				if (GetItemAmount(perk.Key) < 1)
				{
					AddItemAmount(perk.Key, 1);
				}
			}
		}
	}

	/// <summary>
	/// Gives again what every owned cheat pack unlocks (after a restore or a synch).
	/// </summary>
	public void CheckCheatPacks()
	{
		foreach (KeyValuePair<string, object> pack in GameParameters.GetInstance().GetShopDictionary(MenuManager.EShopType.CheatPacks))
		{
			// Cheat packs are stored as consumable items, and any positive count re-applies its
			// pack. Each branch only raises what is below its target, so running this again gives
			// the same result.
			if (GetItemAmount(pack.Key) > 0)
			{
				ProvideCheatPack(pack.Key);
			}
		}
	}

	/////////////////////////
	// SCORES
	/////////////////////////
	public long getBestScoreSoloForFloor(int floor)
	{
		// Floor keys are decimal strings ("1", "2", ...), so the int and string overloads reach
		// the same entry.
		return getBestScoreSoloForFloor(floor.ToString());
	}

	public long getBestScoreSoloForFloor(string floor)
	{
		object value;
		if (floor != null && GetDict(PP_SCORES_SOLO_KEY).TryGetValue(floor, out value))
			return Convert.ToInt64(value);
		return 0;
	}

	public string getBestScoreSoloCharacterForFloor(string floor)
	{
		object value;
		if (floor != null && GetDict(PP_SCORES_SOLO_CHARACTER_KEY).TryGetValue(floor, out value) && value != null)
			return value.ToString();
		return string.Empty;
	}

	/// <summary>
	/// Records a best score on a KoT floor; notify raises GameEventManager.SetBestScoreForFloor.
	/// </summary>
	public void setBestScoreForFloor(long score, int floor, string characterName, bool notify)
	{
		string floorKey = floor.ToString();
		// Overwrites without comparing, so callers must check against the old best first. The GPGS
		// sent flag is reset to false, which marks the new score as not yet sent.
		GetDict(PP_SCORES_SOLO_KEY)[floorKey] = score;
		GetDict(PP_SCORES_SOLO_CHARACTER_KEY)[floorKey] = characterName ?? string.Empty;
		GetDict(PP_SCORES_SOLO_GPGS_KEY)[floorKey] = false;
		Write();
		// Checked after each floor score is written, so reaching bronze on the last floor unlocks
		// the qualifying Special characters at once.
		CheckSpecialUnlockConditions();
		if (notify)
		{
			GameEventManager.SetBestScoreForFloor(score, floor);
			// There is no null check here, so notify true requires OnlineScoreManager.instance to
			// be set.
			OnlineScoreManager.instance.NewHighScore(floorKey, score, characterName);
		}
	}

	public bool getBestScoreSoloForFloorGPGSSent(int floor)
	{
		object value;
		if (GetDict(PP_SCORES_SOLO_GPGS_KEY).TryGetValue(floor.ToString(), out value))
			return Convert.ToBoolean(value);
		return false;
	}

	public void setBestScoreSoloForFloorGPGSSent(int floor, bool sent)
	{
		GetDict(PP_SCORES_SOLO_GPGS_KEY)[floor.ToString()] = sent;
		Write();
	}

	public bool IsFloorUnlocked(int floor)
	{
		List<RoundInfo> rounds = GameParameters.GetInstance().roundLists;
		// Floors outside 1 to the round count are locked. Floor 1 is unlocked whenever rounds
		// exist. Example: floor 3 requires floors 1 and 2 to have reached their bronze scores.
		if (floor < 1 || floor > rounds.Count)
			return false;
		for (int previousFloor = 1; previousFloor < floor; previousFloor++)
		{
			if (getBestScoreSoloForFloor(previousFloor) < rounds[previousFloor - 1].bronzeScore)
				return false;
		}
		return true;
	}

	public bool DidPlayerMakePerfectFlow(int floor)
	{
		return DidPlayerMakePerfectFlow(floor.ToString());
	}

	public bool DidPlayerMakePerfectFlow(string floor)
	{
		// Only the presence of the key is tested; the stored value is not read.
		return floor != null && GetDict(PP_PERFECT_FLOW_KEY).ContainsKey(floor);
	}

	public void PerfectFlow(int floor)
	{
		GetDict(PP_PERFECT_FLOW_KEY)[floor.ToString()] = true;
		Write();
		GameEventManager.PerfectFlow(floor);
	}

	public void PerfectFlow(string floor)
	{
		int floorNumber;
		// A string that does not parse as an int is ignored: nothing is written and no event is
		// raised.
		if (int.TryParse(floor, out floorNumber))
		{
			PerfectFlow(floorNumber);
		}
	}

	public long getBestScoreForMulti()
	{
		return GetLong(PP_SCORE_MULTI_KEY, 0);
	}

	public string getBestScoreCharacterForMulti()
	{
		return GetString(PP_SCORE_MULTI_CHARACTER_KEY, string.Empty);
	}

	public void setBestScoreForMulti(long score, string characterName)
	{
		// Overwrites without comparing and marks the score as not sent to GPGS.
		pp[PP_SCORE_MULTI_KEY] = score;
		pp[PP_SCORE_MULTI_CHARACTER_KEY] = characterName ?? string.Empty;
		pp[PP_SCORE_MULTI_GPGS_KEY] = false;
		Write();
		GameEventManager.SetBestScoreForMulti(score);
	}

	public bool getBestScoreForMultiGPGSSent()
	{
		return GetBool(PP_SCORE_MULTI_GPGS_KEY);
	}

	public void setBestScoreForMultiGPGSSent(bool sent)
	{
		pp[PP_SCORE_MULTI_GPGS_KEY] = sent;
		Write();
	}

	public long getBestScoreForDuo()
	{
		return GetLong(PP_SCORE_DUO_KEY, 0);
	}

	public void setBestScoreForDuo(long score)
	{
		pp[PP_SCORE_DUO_KEY] = score;
		Write();
	}

	public int GetBestFloorMulti()
	{
		return GetInt(PP_BEST_FLOOR_KEY, 0);
	}

	public void SetBestFloorMulti(int floor)
	{
		pp[PP_BEST_FLOOR_KEY] = floor;
		// Resets the GPGS sent flag, so the new floor counts as unsent.
		pp[PP_BEST_FLOOR_GPGS_KEY] = false;
		Write();
		GameEventManager.SetBestFloorMulti(floor);
	}

	public bool GetBestFloorMultiGPGSSent()
	{
		return GetBool(PP_BEST_FLOOR_GPGS_KEY);
	}

	public void SetBestFloorMultiGPGSSent(bool sent)
	{
		pp[PP_BEST_FLOOR_GPGS_KEY] = sent;
		Write();
	}

	/////////////////////////
	// KING OF THE TOWER, CHAPTERS, COMBO CREW MODE
	/////////////////////////
	public int GetCurrentKOTTLevel()
	{
		return GetInt(PP_CURRENT_KOT_LEVEL_KEY, 1);
	}

	public void SetCurrentKOTTLevel(int floor)
	{
		pp[PP_CURRENT_KOT_LEVEL_KEY] = floor;
		// Example: with a highest floor of 5, setting 3 makes the current level 3 and leaves the
		// highest at 5; setting 7 makes both 7.
		if (floor > GetHighestKotFloorPlayed())
		{
			pp[PP_HIGHEST_KOT_FLOOR_KEY] = floor;
		}
		Write();
	}

	public int GetHighestKotFloorPlayed()
	{
		return GetInt(PP_HIGHEST_KOT_FLOOR_KEY, 0);
	}

	public void SetHighestKotLevelPlayed(int floor)
	{
		// Writes without comparing, so unlike SetCurrentKOTTLevel it can lower the record.
		pp[PP_HIGHEST_KOT_FLOOR_KEY] = floor;
		Write();
	}

	public int GetJustUnlockedChapter()
	{
		return GetInt(PP_JUST_UNLOCKED_CHAPTER_KEY, 0);
	}

	public void PlayerJustUnlockedChapter(int chapter)
	{
		pp[PP_JUST_UNLOCKED_CHAPTER_KEY] = chapter;
		Write();
	}

	public void PlayerJustSawUnlockedChapter()
	{
		// 0 means no chapter is waiting to be shown, which is also the value read when the key is
		// missing.
		pp[PP_JUST_UNLOCKED_CHAPTER_KEY] = 0;
		Write();
	}

	public bool DidPlayerJusteUnlockCCMode()
	{
		return GetBool(PP_JUST_UNLOCKED_CC_KEY);
	}

	public void PlayerJustUnlockedCCMode()
	{
		pp[PP_JUST_UNLOCKED_CC_KEY] = true;
		Write();
	}

	public void PlayerJustSawUnlockedCCMode()
	{
		pp[PP_JUST_UNLOCKED_CC_KEY] = false;
		Write();
	}

	// Flags kept only once set: the online merge tests the presence of their keys.
	public bool DidPlayerLaunchACCGame()
	{
		return pp.ContainsKey(PP_LAUNCHED_CC_KEY);
	}

	public void PlayerLaunchedACCGame()
	{
		SetFlag(PP_LAUNCHED_CC_KEY);
	}

	public bool DidPlayerSeeKOTExplanation()
	{
		return pp.ContainsKey(PP_KOT_EXPLANATION_KEY);
	}

	public void PlayerSawKOTExplanation()
	{
		SetFlag(PP_KOT_EXPLANATION_KEY);
	}

	public bool DidPlayerSeeCCExplanation()
	{
		return pp.ContainsKey(PP_CC_EXPLANATION_KEY);
	}

	public void PlayerSawCCExplanation()
	{
		SetFlag(PP_CC_EXPLANATION_KEY);
	}

	public bool DidPlayerSeeTwoHelpTuto()
	{
		return pp.ContainsKey(PP_HELP_TUTO_KEY);
	}

	public void PlayerSawTwoHelpTuto()
	{
		SetFlag(PP_HELP_TUTO_KEY);
	}

	private void SetFlag(string key)
	{
		// SetFlag only ever writes true. The getters above test ContainsKey, so they do not read
		// the stored value.
		pp[key] = true;
		Write();
	}

	/////////////////////////
	// CHALLENGES, TUTOS, HIDDEN REWARDS
	/////////////////////////
	/// <summary>
	/// The saved state of a challenge ({"curOcc":..,"statLock":..}), or string.Empty.
	/// </summary>
	public string GetJsonChallenge(string challengeName)
	{
		object value;
		// A stored value that is not a string counts as absent.
		if (GetDict(PP_CHALLENGES_KEY).TryGetValue(challengeName, out value) && value is string)
			return (string)value;
		return string.Empty;
	}

	public void SaveChallenge(string challengeName, string challengeJson)
	{
		GetDict(PP_CHALLENGES_KEY)[challengeName] = challengeJson;
		Write();
	}

	public void SaveChallenge(Challenge challenge)
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		// The keys come from Challenge constants, and the status is stored as the enum number.
		dict[Challenge.CH_CURRENT_OCCURENCES_KEY] = challenge.currentOccurences;
		dict[Challenge.CH_STATUS_LOCKED_KEY] = (int)challenge.statusLocked;
		SaveChallenge(challenge.challengeName, Json.Serialize(dict));
	}

	public bool hasTutoBeenCompleted(string tutoName)
	{
		object value;
		// A tuto stored as false counts as not completed.
		return GetDict(PP_TUTOS_KEY).TryGetValue(tutoName, out value) && Convert.ToBoolean(value);
	}

	public void tutoHasBeenCompleted(string tutoName)
	{
		GetDict(PP_TUTOS_KEY)[tutoName] = true;
		Write();
	}

	public bool DidPlayerEarnHiddenReward(string rewardId)
	{
		object value;
		return GetDict(PP_HIDDEN_REWARDS_KEY).TryGetValue(rewardId, out value) && Convert.ToBoolean(value);
	}

	public void EarnedHiddenReward(string rewardId)
	{
		GetDict(PP_HIDDEN_REWARDS_KEY)[rewardId] = true;
		Write();
	}

	/// <summary>
	/// Hidden rewards earned by tapping welcome elements (ids "we" + name).
	/// </summary>
	public int GetEarnedHiddenRewardWelcomeElementCount()
	{
		int count = 0;
		foreach (KeyValuePair<string, object> pair in GetDict(PP_HIDDEN_REWARDS_KEY))
		{
			// Entries stored as false are not counted.
			if (pair.Key.StartsWith("we") && Convert.ToBoolean(pair.Value))
				count++;
		}
		return count;
	}

	/////////////////////////
	// NEWS, VOLUMES, CONTROLS
	/////////////////////////
	public string GetNews()
	{
		return GetString(PP_NEWS_KEY, string.Empty);
	}

	public void SetNews(string news)
	{
		// null is stored as an empty string. NewsChanged is raised after the write even when the
		// text did not change.
		pp[PP_NEWS_KEY] = news ?? string.Empty;
		Write();
		if (NewsChanged != null)
			NewsChanged();
	}

	public float GetVolumeMusic()
	{
		return GetFloat(PP_VOLUME_MUSIC_KEY, 1f);
	}

	public float GetVolumeSound()
	{
		return GetFloat(PP_VOLUME_SOUND_KEY, 1f);
	}

	private void OnAudioVolumeChange(VolumeSetter.AudioType audioType, float volumeRatio)
	{
		// Older instances that are still subscribed return here without touching their own
		// profile.
		if (instance != this)
			return;
		// Any audio type other than Music is stored as the sound volume.
		string key = (audioType == VolumeSetter.AudioType.Music) ? PP_VOLUME_MUSIC_KEY : PP_VOLUME_SOUND_KEY;
		// Exact float comparison; repeated events with the same ratio cause no write.
		if (GetFloat(key, 1f) != volumeRatio)
		{
			pp[key] = volumeRatio;
			Write();
		}
	}

	/// <summary>
	/// Switches between thumb and finger controls.
	/// </summary>
	public void SwitchControlMode()
	{
		// Tweakables and the profile are toggled together. No event is raised.
		Tweakables.useThumbControls = !Tweakables.useThumbControls;
		pp[PP_THUMB_CONTROLS_KEY] = Tweakables.useThumbControls;
		Write();
	}

	/////////////////////////
	// ONLINE ACCOUNT
	/////////////////////////
	public string getDeviceUniqueId()
	{
		string deviceId = GetString(PP_DEVICE_ID_KEY, string.Empty);
		// An empty or missing id is replaced by a new GUID and written immediately, so later calls
		// return the same id.
		if (string.IsNullOrEmpty(deviceId))
		{
			deviceId = Guid.NewGuid().ToString("N");
			pp[PP_DEVICE_ID_KEY] = deviceId;
			Write();
		}
		return deviceId;
	}

	public string getCloudBuilderLogin()
	{
		return GetString(PP_CB_LOGIN_KEY, string.Empty);
	}

	public void setCloudBuilderLogin(string login)
	{
		// null is stored as an empty string, which the getter also returns when the key is
		// missing.
		pp[PP_CB_LOGIN_KEY] = login ?? string.Empty;
		Write();
	}

	public string getCloudBuilderPassword()
	{
		return GetString(PP_CB_PASSWORD_KEY, string.Empty);
	}

	public void setCloudBuilderPassword(string password)
	{
		pp[PP_CB_PASSWORD_KEY] = password ?? string.Empty;
		Write();
	}

	public string getCloudBuilderEmail()
	{
		return GetString(PP_CB_EMAIL_KEY, string.Empty);
	}

	public void setCloudBuilderEmail(string email)
	{
		pp[PP_CB_EMAIL_KEY] = email ?? string.Empty;
		Write();
	}

	public string getCloudBuilderDisplayName()
	{
		return GetString(PP_CB_DISPLAY_NAME_KEY, string.Empty);
	}

	public void setCloudBuilderDisplayName(string displayName)
	{
		pp[PP_CB_DISPLAY_NAME_KEY] = displayName ?? string.Empty;
		Write();
	}

	public bool didCloudBuilderLoginWithCurrentLoginAndPassword()
	{
		return GetBool(PP_CB_LOGGED_WITH_LP_KEY);
	}

	public bool didCloudBuilderLoginWithFB()
	{
		return GetBool(PP_CB_LOGGED_WITH_FB_KEY);
	}

	public bool didCloudBuilderLoginWithGP()
	{
		return GetBool(PP_CB_LOGGED_WITH_GP_KEY);
	}

	// The last way of logging in is the one used at the next start.
	public void cloudBuilderDidLoginWithCurrentLoginAndPassword()
	{
		SetLoginMethod(PP_CB_LOGGED_WITH_LP_KEY);
	}

	public void cloudBuilderDidLoginWithFB()
	{
		SetLoginMethod(PP_CB_LOGGED_WITH_FB_KEY);
	}

	public void cloudBuilderDidLoginWithGP()
	{
		SetLoginMethod(PP_CB_LOGGED_WITH_GP_KEY);
	}

	private void SetLoginMethod(string key)
	{
		// Afterwards exactly one of the three login flags is true when called with one of these
		// three keys.
		pp[PP_CB_LOGGED_WITH_LP_KEY] = (key == PP_CB_LOGGED_WITH_LP_KEY);
		pp[PP_CB_LOGGED_WITH_FB_KEY] = (key == PP_CB_LOGGED_WITH_FB_KEY);
		pp[PP_CB_LOGGED_WITH_GP_KEY] = (key == PP_CB_LOGGED_WITH_GP_KEY);
		Write();
	}

	public bool DidUserLinkAccountToFB()
	{
		return GetBool(PP_LINKED_FB_KEY);
	}

	public void UserDidLinkAccountToFB()
	{
		pp[PP_LINKED_FB_KEY] = true;
		Write();
	}

	public bool DidUserLinkAccountToGP()
	{
		return GetBool(PP_LINKED_GP_KEY);
	}

	public void UserDidLinkAccountToGP()
	{
		pp[PP_LINKED_GP_KEY] = true;
		Write();
	}

	public bool HasAppWarnedUserForNewerRemoteVersion(int remoteVersion)
	{
		// A missing key reads as 0. Example: warned version 3 gives true for remote 3 and false
		// for remote 4.
		return GetInt(PP_WARNED_VERSION_KEY, 0) >= remoteVersion;
	}

	public void UserWasWarnedForNewerRemoteVersion(int remoteVersion)
	{
		pp[PP_WARNED_VERSION_KEY] = remoteVersion;
		Write();
	}

	/////////////////////////
	// FRIENDS
	/////////////////////////
	public List<object> GetRecentFriendsArray()
	{
		// Returns a copy. Changing it does not alter the profile until SetRecentFriendsArray is
		// called.
		return new List<object>(GetList(PP_LAST_FRIENDS_KEY));
	}

	public void SetRecentFriendsArray(List<object> friends)
	{
		// Stores a copy of the caller's list. A null list throws ArgumentNullException from the
		// List constructor.
		pp[PP_LAST_FRIENDS_KEY] = new List<object>(friends);
		Write();
	}

	public List<object> GetAlreadyInvitedNetworkFriends()
	{
		return new List<object>(GetList(PP_INVITED_NETWORK_FRIENDS_KEY));
	}

	public void AddAutomaticallyInvitedNetworkFriends(List<object> friends)
	{
		// This is the list held inside pp, so adding to it changes the profile directly.
		// Duplicates are skipped through object equality, and the profile is written even when
		// nothing was added.
		List<object> invited = GetList(PP_INVITED_NETWORK_FRIENDS_KEY);
		foreach (object friend in friends)
		{
			if (!invited.Contains(friend))
				invited.Add(friend);
		}
		Write();
	}

	/////////////////////////
	// GAMES
	/////////////////////////
	public string getGame(string gameId)
	{
		object value;
		// A value that is not a string yields null, the same as a missing game.
		if (GetDict(PP_GAMES_KEY).TryGetValue(gameId, out value))
			return value as string;
		return null;
	}

	/// <summary>
	/// The JSON of every saved game (see MenuGame.menuGameFromJson).
	/// </summary>
	public List<string> GetGamesJsonList()
	{
		List<string> games = new List<string>();
		foreach (object value in GetDict(PP_GAMES_KEY).Values)
		{
			if (value is string)
				games.Add((string)value);
		}
		return games;
	}

	public void saveGame(MenuGame game)
	{
		GetDict(PP_GAMES_KEY)[game.id] = game.getGameJson();
		Write();
	}

	/// <summary>
	/// Removes a finished game from the saved games and remembers it as ended.
	/// </summary>
	public void endGame(string gameId)
	{
		// Removing an id that is not stored does nothing, but the id is still recorded as ended.
		GetDict(PP_GAMES_KEY).Remove(gameId);
		List<object> ended = GetList(PP_ENDED_GAMES_KEY);
		if (!ended.Contains(gameId))
			ended.Add(gameId);
		Write();
	}

	/// <summary>
	/// Removes a cancelled game from the saved games and remembers it as cancelled.
	/// </summary>
	public void cancelGame(string gameId)
	{
		GetDict(PP_GAMES_KEY).Remove(gameId);
		List<object> cancelled = GetList(PP_CANCELLED_GAMES_KEY);
		if (!cancelled.Contains(gameId))
			cancelled.Add(gameId);
		Write();
	}

	public bool hasGameEnded(string gameId)
	{
		return GetList(PP_ENDED_GAMES_KEY).Contains(gameId);
	}

	public bool HasGameBeenCancelled(string gameId)
	{
		return GetList(PP_CANCELLED_GAMES_KEY).Contains(gameId);
	}

	public void removeAllGames()
	{
		// Only the saved games go. The ended and cancelled lists stay, so hasGameEnded and
		// HasGameBeenCancelled keep answering for old ids.
		pp.Remove(PP_GAMES_KEY);
		Write();
	}

	/////////////////////////
	// APPIRATER AND RESCUES
	/////////////////////////
	public void AppiraterShouldBeShown()
	{
		// Once the user has answered the rating prompt, further requests are ignored.
		if (!IsUserDoneWithAppirater())
		{
			pp[PP_APPIRATER_SHOULD_SHOW_KEY] = true;
			Write();
		}
	}

	/// <summary>
	/// True once after AppiraterShouldBeShown, until the user answered the rating prompt.
	/// </summary>
	public bool ShouldAppiraterBeShown()
	{
		if (GetBool(PP_APPIRATER_SHOULD_SHOW_KEY) && !IsUserDoneWithAppirater())
		{
			// Reading consumes the request: the flag is cleared and written before returning true,
			// so each AppiraterShouldBeShown call yields at most one true.
			pp[PP_APPIRATER_SHOULD_SHOW_KEY] = false;
			Write();
			return true;
		}
		return false;
	}

	public bool IsUserDoneWithAppirater()
	{
		return GetBool(PP_APPIRATER_DONE_KEY);
	}

	public void UserDeclinedOrAcceptedAppirater()
	{
		// Both flags are set, so a pending request is dropped along with the answer.
		pp[PP_APPIRATER_DONE_KEY] = true;
		pp[PP_APPIRATER_SHOULD_SHOW_KEY] = false;
		Write();
	}

	public int GetRescueSuccessCount()
	{
		return GetInt(PP_RESCUE_SUCCESS_COUNT_KEY, 0);
	}

	public void SetRescueSuccessCount(int count)
	{
		pp[PP_RESCUE_SUCCESS_COUNT_KEY] = count;
		Write();
		GameEventManager.SetRescueSuccessCount(count);
	}

	public int GetAskRescueCount()
	{
		return GetInt(PP_ASK_RESCUE_COUNT_KEY, 0);
	}

	public void SetAskRescueCount(int count)
	{
		pp[PP_ASK_RESCUE_COUNT_KEY] = count;
		Write();
		GameEventManager.SetAskRescueCount(count);
	}

	/////////////////////////
	// JSON HELPERS
	/////////////////////////
	private Dictionary<string, object> GetDict(string key)
	{
		object value;
		Dictionary<string, object> dict = null;
		// The returned dictionary is the live one inside pp, so callers can write into it and then
		// call Write. A value of another type under this key is replaced by an empty dictionary,
		// and the old value is lost on the next write.
		if (pp.TryGetValue(key, out value))
			dict = value as Dictionary<string, object>;
		if (dict == null)
		{
			dict = new Dictionary<string, object>();
			pp[key] = dict;
		}
		return dict;
	}

	private List<object> GetList(string key)
	{
		object value;
		List<object> list = null;
		// Same rule as GetDict: a live list inside pp, and a value of another type is replaced by
		// an empty list.
		if (pp.TryGetValue(key, out value))
			list = value as List<object>;
		if (list == null)
		{
			list = new List<object>();
			pp[key] = list;
		}
		return list;
	}

	private string GetString(string key, string defaultValue)
	{
		object value;
		// Uses ToString on whatever is stored, so a number comes back as its text.
		if (pp.TryGetValue(key, out value) && value != null)
			return value.ToString();
		return defaultValue;
	}

	private int GetInt(string key, int defaultValue)
	{
		object value;
		// Convert accepts the long parsed from JSON and the int stored in code. A numeric string
		// also converts, while a non-numeric one throws FormatException.
		if (pp.TryGetValue(key, out value) && value != null)
			return Convert.ToInt32(value);
		return defaultValue;
	}

	private long GetLong(string key, long defaultValue)
	{
		object value;
		if (pp.TryGetValue(key, out value) && value != null)
			return Convert.ToInt64(value);
		return defaultValue;
	}

	private float GetFloat(string key, float defaultValue)
	{
		object value;
		// Values parsed from JSON arrive as double and are narrowed to float here.
		if (pp.TryGetValue(key, out value) && value != null)
			return Convert.ToSingle(value);
		return defaultValue;
	}

	private bool GetBool(string key)
	{
		object value;
		// Convert.ToBoolean treats any non-zero number as true. A string converts only when it is
		// "True" or "False".
		return pp.TryGetValue(key, out value) && value != null && Convert.ToBoolean(value);
	}

	private static object GetData(Dictionary<string, object> data, string key)
	{
		object value;
		// A missing key leaves value null, which every Data helper turns into its default.
		data.TryGetValue(key, out value);
		return value;
	}

	private static string DataString(Dictionary<string, object> data, string key)
	{
		object value = GetData(data, key);
		return (value != null) ? value.ToString() : string.Empty;
	}

	private static int DataInt(Dictionary<string, object> data, string key, int defaultValue)
	{
		object value = GetData(data, key);
		return (value != null) ? Convert.ToInt32(value) : defaultValue;
	}

	private static bool DataBool(Dictionary<string, object> data, string key)
	{
		object value = GetData(data, key);
		return value != null && Convert.ToBoolean(value);
	}

	/// <summary>
	/// A lock status written as its name ("Unlocked") or as its number.
	/// </summary>
	private static EStatusLocked ParseStatusLocked(object value, EStatusLocked defaultValue)
	{
		// Names are matched ignoring case, so "unlocked" gives Unlocked, and Enum.TryParse also
		// accepts numeric text such as "1". An unknown name returns the default. A non-string
		// value is cast from its number directly, so 1 gives Locked.
		if (value is string)
		{
			EStatusLocked status;
			if (Enum.TryParse<EStatusLocked>((string)value, true, out status))
				return status;
			return defaultValue;
		}
		if (value != null)
			return (EStatusLocked)Convert.ToInt32(value);
		return defaultValue;
	}
}
