/*
 * Loads the game's JSON configuration files from Unity Resources once and exposes them as typed
 * lookup tables and raw dictionaries for characters, enemies, attacks, animations, triggers,
 * rounds, chapters, texture swaps, scores, shop and skins. GetInstance builds the single shared
 * object on first use, and the constructor runs LoadStats. LoadStats reads every file through
 * LoadDictionaryFromFile and passes most of them to a Load* method that turns the MiniJSON output
 * into AttackInfo, AnimSequence, TriggerInfo, RoundInfo and similar objects. The query methods
 * read those loaded tables and resolve links between them at call time, such as attack inputs to
 * animation sequences or animation events to triggers. GetRoundInfoForEndlessMode builds new data
 * on each call rather than returning a loaded table.
 */
using UnityEngine;
using MiniJSON;
using System.Collections.Generic;

public class GameParameters {
	/// <summary>
	/// Shared instance. The constructor sets it only after loading finishes, so it stays null while
	/// LoadStats runs.
	/// </summary>
	private static GameParameters instance;
    /// <summary>
    /// Key names looked up inside the deserialized JSON dictionaries. The JSON files must use
    /// exactly these spellings, because reads go through the dictionary indexer and a missing key
    /// throws.
    /// </summary>
    public const string GP_ID_KEY = "id";
    public const string GP_HEALTH_KEY = "hp";
    public const string GP_HEALTH_CAP_KEY = "hp_cap";
    public const string GP_STATUS_LOCKED_KEY = "status_locked";
    public const string GP_BUYING_COST_KEY = "cost";
    public const string GP_DEFAULT_SKIN_KEY = "default_skin";
    public const string GP_COSTS_FISTS_KEY = "fists";
    public const string GP_REAL_MONEY_KEY = "real_money";
    public const string GP_INDEX_KEY = "index";
    public const string GP_ATTACK_INITIAL_SETTING_KEY = "initial_setting";
    /// <summary>
    /// Shared by attackAnimSettings entries and pawnStateSettings entries, which both store their
    /// animation id under this key.
    /// </summary>
    public const string GP_ATTACK_ANIM_ID_KEY = "anim_id";
    public const string GP_CHARGE_TIME = "charge_time";
    public const string GP_VOICE_TYPE = "voice_type";
    public const string GP_REVEAL_CONDITION_CHALLENGE_KEY = "reveal_condition_challenge";
    public const string GP_REVEAL_CONDITION_CHAPTER_KEY = "reveal_condition_chapter";
    /// <summary>
    /// The three chapter keys below name fields of the dictionaries that LoadChaptersSettings
    /// builds itself. They are not keys read from the chapter JSON.
    /// </summary>
    public const string GP_CHAPTER_NAME = "name";
    public const string GP_CHAPTER_BEGINNING = "chBeginning";
    public const string GP_CHAPTER_END = "chEnd";
    public const string GP_FIGHTERS_ATLAS = "fighters_atlas";
    public const string GP_MESSAGES_ATLAS = "message_atlas";
    public const string GP_SPECIAL_UNLOCK_CONDITION = "unlock_condition";
    public const string GP_APPLE_ID = "apple_id";
    public const string GP_ANDROID_ID = "android_id";
    public const string GP_AMAZON_ID = "amazon_id";
    
    // FROM HERE OLD
    public const string GP_MOVE_SPEED_KEY = "move_speed";
    public const string GP_MOVE_SPEED_ATTACK_KEY = "move_speed_attack";
    public const string GP_CAN_GUARD_KEY = "can_guard";
    public const string GP_GUARD_RATIO_KEY = "guard_ratio";
    public const string GP_GUARD_TIME_KEY = "guard_time";
    public const string GP_HAS_REPULSIVE_COUNTER_GUARD_KEY = "repulsive_counter_guard";
    public const string GP_IS_BYSTANDER_KEY = "is_bystander";
    public const string GP_BYSTAND_TIME_KEY = "bystand_time";
    public const string GP_ESCAPES_WHEN_DEAD = "escapes_when_dead";
    public const string GP_MORPH_WHEN_DEAD = "morph_when_dead";
    public const string GP_IS_BOSS = "is_boss";
    public const string GP_TRANSFORM_WHEN_DEAD = "transforms_when_dead";
    public const string GP_CAN_COUNTER_GUARD_KEY = "counter_guard";
    public const string GP_COUNTER_GUARD_RATIO_KEY = "counter_guard_ratio";
    public const string GP_CAN_COUNTER_ATTACK_KEY = "counter_attack";
    public const string GP_COUNTER_ATTACK_RATIO_KEY = "counter_attack_ratio";

    // ENDLESS
    public const string GP_ENDLESS_SPAWN_MAX_PER_WAVE_KEY = "endless_spawn_max_per_wave";
    /// <summary>
    /// Endless-mode keys read from each enemy entry by GetRoundInfoForEndlessMode. All three must
    /// be JSON integers, and a zero in any of them keeps the enemy out of endless waves.
    /// </summary>
    public const string GP_ENDLESS_FLOOR_MIN_KEY = "endless_floor_min";
    public const string GP_ENDLESS_WEIGHT_KEY = "endless_weight";

    // BACKGROUNDS
    static string[] backgroundNames = { "BackgroundArcade", "BackgroundBar", "BackgroundBoss", "BackgroundCell", "BackgroundDojo", "BackgroundGarage", "BackgroundLabo" };
    /// <summary>
    /// GetRoundInfoForEndlessMode picks from these two arrays with literal Random.Range upper
    /// bounds of 7 and 2. Changing either array's length needs the matching bound changed too.
    /// </summary>
    static string[] musicNames      = { "AudioSourceMusicGameplay01", "AudioSourceMusicGameplay02" };

	/// <summary>
	/// Raw stat tables keyed by character or enemy name. Each value is itself a
	/// Dictionary&lt;string, object&gt; holding keys such as hp, hp_cap and cost.
	/// </summary>
	public Dictionary<string, object> characters;
    public Dictionary<string, object> enemies;
    public Dictionary<string, object> pawnStateSettings;
    /// <summary>
    /// Maps pawn name, then the attack input string used as the JSON key, to the parsed AttackInfo.
    /// Lookups go through Pawn.GetAttackInputString, so the JSON keys must match that string form.
    /// </summary>
    public Dictionary<string, Dictionary<string, AttackInfo>> attackAnimSettingsDictionary;
    /// <summary>
    /// Maps pawn name, then animation id, to the AnimSequence of clips played for that id.
    /// </summary>
    public Dictionary<string, Dictionary<string, AnimSequence>> animSettingsDictionary;
    /// <summary>
    /// Maps trigger name to its parsed TriggerInfo. The table is shared by all pawns.
    /// </summary>
    public Dictionary<string, TriggerInfo> triggerDictionaries;
    public Dictionary<string, object> attackList;
    /// <summary>
    /// Story rounds in the order the round settings dictionary is enumerated. The round keys are
    /// dropped, so a round's list index is its only identifier here.
    /// </summary>
    public List<RoundInfo> roundLists;
    /// <summary>
    /// One dictionary per chapter, holding its name, first round and last round under
    /// GP_CHAPTER_NAME, GP_CHAPTER_BEGINNING and GP_CHAPTER_END.
    /// </summary>
    public List<object> chaptersSettings;
    public Dictionary<string, object> animationsTexts;
    public Dictionary<string, PawnSwapTextureInfo> swapTextureDictionary;
    /// <summary>
    /// Maps pawn name to the score values from its "array" entries, in file order.
    /// </summary>
    public Dictionary<string, List<int>> scoreDicitonary;
    public Dictionary<string, object> shopSettings;
    public Dictionary<string, object> trophiesSettings;
    public Dictionary<string, object> challengesSettings;
    public Dictionary<string, object> tutosSettings;
    /// <summary>
    /// Maps pawn name to its animation events. An extra SoundWoosh event is inserted right after
    /// each qualifying Hit event.
    /// </summary>
    public Dictionary<string, List<AnimationEventInfo>> animationEventDictionary;
    /// <summary>
    /// Maps character name to its skins. In the DaldeTo setup it holds no entries for the four
    /// excluded characters.
    /// </summary>
    public Dictionary<string, List<SkinInfo>> skinSettingsDictionary;

	/////////////////////////
	// CONSTRUCTOR
	/////////////////////////
	private GameParameters() {
		// Loading happens before instance is assigned. Nothing reached from LoadStats may call
		// GameParameters.GetInstance, because it would still see null and start a second load.
		if (instance == null) {
			Debug.Log ("Creating instance of Game Parameters.");
            LoadStats();
			instance = this;
		}
	}

    public static GameParameters GetInstance()
    {
        if (instance == null)
        {
            // The first call pays for loading every settings file; later calls return the same
            // object.
            instance = new GameParameters();
        }
        return instance;
    }

    Dictionary<string, object> LoadDictionaryFromFile(string fileName)
    {
        // Requires a TextAsset with this name under a Resources folder. Resources.Load returns
        // null for a missing asset, and the .text access on the next line then throws.
        TextAsset txtAsset = (TextAsset)Resources.Load(fileName);
        string jsonString = txtAsset.text;

        // Line breaks are removed outright and form feeds become spaces before parsing. A newline
        // written inside a JSON string value therefore does not survive into the loaded text.
        jsonString = jsonString.Replace("\n", string.Empty);
        jsonString = jsonString.Replace('\f', ' ');
        jsonString = jsonString.Replace("\r", string.Empty);

        // MiniJSON gives Dictionary<string, object> for objects, List<object> for arrays, long for
        // numbers without a decimal point and double for numbers with one. That is why every
        // numeric read in this class casts through long or double first. A float field written as
        // 1 instead of 1.0 fails its double cast.
        Dictionary<string, object> toRet = (Dictionary<string, object>)Json.Deserialize(jsonString);

        // A null result is logged and returned as is. Callers use the result without their own
        // null check.
        if (toRet == null)
            Debug.Log("Error loading " + fileName + ", dict not created!!");

        return toRet;
    }

    void LoadStats()
    {
        // Parse json file
        characters = LoadDictionaryFromFile("charactersStats");
		// In the DaldeTo setup these four characters are taken out of the stats table.
		// LoadSkinSettings skips the same four names, so they end up with neither stats nor skins.
		// Remove on an absent key just returns false.
		if (BuildVersion.GetInstance().setupType == BuildVersion.SetupType.DaldeTo) {
			characters.Remove("ryu");
			characters.Remove("ken");
			characters.Remove("chunli");
			characters.Remove("blanka");
		}
        enemies = LoadDictionaryFromFile("enemiesStats");
        pawnStateSettings = LoadDictionaryFromFile("pawnStateSettings");
        // Each table is parsed on its own. Links between tables, such as animation ids in attack
        // settings or trigger names in animation events, are resolved only at query time, so the
        // order of these load calls does not change the results.
        Dictionary<string, object> attackAnimSettings = LoadDictionaryFromFile("attackAnimSettings");
        LoadAttackAnimSettings(attackAnimSettings);
        Dictionary<string, object> animSettings = LoadDictionaryFromFile("animSettings");
        LoadAnimSettings(animSettings);
        Dictionary<string, object> triggerSettings = LoadDictionaryFromFile("triggerSettings");
        LoadTriggerDictionaries(triggerSettings);
        attackList = LoadDictionaryFromFile("attackList");
        Dictionary<string, object> roundSettings = LoadDictionaryFromFile("roundSettings");
        LoadRoundSettings(roundSettings);
        Dictionary<string, object> chaptersSettings = LoadDictionaryFromFile("chaptersSettings");
        LoadChaptersSettings(chaptersSettings);
        Dictionary<string, object> swapTextureSettings = LoadDictionaryFromFile("swapTextureSettings");
        LoadSwapTextureSettings(swapTextureSettings);
        Dictionary<string, object> scoreSettings = LoadDictionaryFromFile("scoreSettings");
        LoadScoreSettings(scoreSettings);
        shopSettings = LoadDictionaryFromFile("shopSettings");
        trophiesSettings = LoadDictionaryFromFile("trophiesSettings");
        challengesSettings = LoadDictionaryFromFile("challengesSettings");
        tutosSettings = LoadDictionaryFromFile("tutosSettings");
        animationsTexts = LoadDictionaryFromFile("animationsTexts");
        Dictionary<string, object> animationEventSettings = LoadDictionaryFromFile("animationEventSettings");
        LoadAnimationEventSettings(animationEventSettings);
        Dictionary<string, object> skinSettings = LoadDictionaryFromFile("skins");
        LoadSkinSettings(skinSettings);
    }

    /// <summary>
    /// Reads hp from the enemy or character table. An unknown name makes the dictionary indexer
    /// throw before the check below, so the log runs only when the name maps to a JSON null. hp
    /// must be a JSON integer: 120 works, while 120.0 arrives as double and fails the long cast.
    /// </summary>
    public int getMaxHealthForCharacter(string characterName, bool isEnemy = false)
    {
        Dictionary<string, object> toRet;

        if (isEnemy)
        {
            toRet = (Dictionary<string, object>)enemies[characterName];
        }
        else
        {
            toRet = (Dictionary<string, object>)characters[characterName];

        }
        if (toRet == null)
            Debug.Log("Error: trying to get dictionary for character " + characterName + ", which is not in the game parameters.");

        //Stupid Mono C# long conversion to int...
        return (int)((long)toRet[GP_HEALTH_KEY]);
    }

    /// <summary>
    /// Same lookup as getMaxHealthForCharacter, but for hp_cap. The cap is its own stored value and
    /// is not derived from hp.
    /// </summary>
    public int getMaxHealthCapForCharacter(string characterName, bool isEnemy = false)
    {
        Dictionary<string, object> toRet;

        if (isEnemy)
        {
            toRet = (Dictionary<string, object>)enemies[characterName];
        }
        else
        {
            toRet = (Dictionary<string, object>)characters[characterName];

        }
        if (toRet == null)
            Debug.Log("Error: trying to get dictionary for character " + characterName + ", which is not in the game parameters.");

        //Stupid Mono C# long conversion to int...
        return (int)((long)toRet[GP_HEALTH_CAP_KEY]);
    }

    /// <summary>
    /// Reads characters only; there is no enemy cost lookup. The cost must be a JSON integer, and
    /// an unknown name throws from the indexer.
    /// </summary>
    public int getBuyingCostForCharacter(string characterName)
    {
        Dictionary<string, object> toRet = (Dictionary<string, object>)characters[characterName];

        if (toRet == null)
            Debug.Log("Error: trying to get dictionary for character " + characterName + ", which is not in the game parameters.");

        //Stupid Mono C# long conversion to int...
        return (int)((long)toRet[GP_BUYING_COST_KEY]);
    }

    /// <summary>
    /// Unlike the health getters, this tolerates an unknown character: it logs a warning and
    /// returns the default 1f. charge_time must be written with a decimal point, since a plain
    /// integer arrives as long and the double cast fails.
    /// </summary>
    public float getChargeTimeForCharacter(string characterName)
    {
        float time = 1f;
        object thisCharacterInfo;
        if (characters.TryGetValue(characterName, out thisCharacterInfo) == true)
        {
            Dictionary<string, object> thisCharacterDictionary = (Dictionary<string, object>)thisCharacterInfo;
            time = (float)((double)thisCharacterDictionary[GP_CHARGE_TIME]);
        }
        else
        {
            Debug.LogWarning("Error: trying to get dictionary for character " + characterName + ", which is not in the game parameters.");
        }

        return time;
    }

    /// <summary>
    /// Generic stat read for values that have no typed getter. The caller must cast the returned
    /// object to whatever MiniJSON produced (long, double, bool, string, list or dictionary). An
    /// unknown pawn logs an error and returns null, but an unknown key on a known pawn throws from
    /// the indexer.
    /// </summary>
    public object GetObjectForCharacter(string characterName, bool isEnemy, string key)
    {
        Dictionary<string, object> targetDict = null;
        object thisCharacterInfo;
        if (isEnemy == true)
        {
            if (enemies.TryGetValue(characterName, out thisCharacterInfo) == true)
            {
                targetDict = (Dictionary<string, object>)thisCharacterInfo;
            }
        }
        else
        {
            if (characters.TryGetValue(characterName, out thisCharacterInfo) == true)
            {
                targetDict = (Dictionary<string, object>)thisCharacterInfo;
            }
        }
        object toRet = null;
        if(targetDict == null)
        {
            Debug.LogError("Error: trying to get dictionary for character " + characterName + ", which is not in the game parameters.");
        }
        else
        {
            toRet = targetDict[key];
        }

        return toRet;
    }

    /// <summary>
    /// For PawnState.Attack this only logs and returns null, since attack animations are resolved
    /// per input through GetAttackInfoForInput. Every other state is looked up in pawnStateSettings
    /// by Pawn.GetPawnStateString, and a missing state entry also yields null, with a warning.
    /// </summary>
    public string GetAnimId(string pawnName, Pawn.PawnState pawnState)
    {
        string animId = null;
        if(pawnState != Pawn.PawnState.Attack)
        {
            object thisPawnState;
            if (pawnStateSettings.TryGetValue(Pawn.GetPawnStateString(pawnState), out thisPawnState) == true)
            {
                Dictionary<string, object> pawnStateDict = (Dictionary<string, object>)thisPawnState;
                animId = (string)pawnStateDict[GP_ATTACK_ANIM_ID_KEY];
            }
            else
            {
                Debug.LogWarning("Can't find dictionary for pawnState " + Pawn.GetPawnStateString(pawnState));
            }
        }
        else
        {
            Debug.Log("Requesting animId for " + pawnName + " pawnState " + pawnState.ToString());
        }
        
        return animId;
    }

    /// <summary>
    /// Builds the two-level attackAnimSettingsDictionary. Every attack entry must carry anim_id,
    /// attack_input_short, an integer anim_id_random_range, attack_type, and counter_distance and
    /// time_to_position with decimal points. A missing field throws and stops loading.
    /// </summary>
    public void LoadAttackAnimSettings(Dictionary<string, object> attackAnimSettings_)
    {
        attackAnimSettingsDictionary = new Dictionary<string, Dictionary<string, AttackInfo>>();

        foreach (KeyValuePair<string, object> pawnEntry in attackAnimSettings_)
        {
            Dictionary<string, AttackInfo> attackInfoDictionary = new Dictionary<string, AttackInfo>();

            Dictionary<string, object> attackInfoDict = (Dictionary<string, object>)pawnEntry.Value;
            foreach (KeyValuePair<string, object> entry in attackInfoDict)
            {
                // entry.Key is parsed into the AttackInput and is also kept verbatim as the inner
                // dictionary key.
                Dictionary<string, object> attackInfo = (Dictionary<string, object>)entry.Value;
                // Attack Input
                Pawn.AttackInput attackInput = Pawn.GetAttackInputFromString(entry.Key);
                // Anim Id
                string animId = (string)attackInfo[GP_ATTACK_ANIM_ID_KEY];
                // Attack Input Short
                Pawn.AttackInput attackInputShort = Pawn.GetAttackInputFromString((string)attackInfo["attack_input_short"]);
                // Anim Id Random Range
                int animIdRandomRange = (int)((long)attackInfo["anim_id_random_range"]);
                // Attack Type
                Pawn.AttackType attackType = Pawn.GetAttackTypeFromString((string)attackInfo["attack_type"]);
                // Counter Distance
                float counterDistance = (float)((double)attackInfo["counter_distance"]);
                // Time To Position
                float timeToPosition = (float)((double)attackInfo["time_to_position"]);

                // Create AttackInfo
                AttackInfo attackAnimSetting = new AttackInfo(attackInput, animId, attackInputShort, animIdRandomRange, attackType, counterDistance, timeToPosition);

                // Save AttackInfo
                attackInfoDictionary[entry.Key] = attackAnimSetting;
            }
            attackAnimSettingsDictionary[pawnEntry.Key] = attackInfoDictionary;
        }
    }


    /// <summary>
    /// AttackInput.None returns null without logging. Otherwise a missing pawn logs at info level
    /// and a missing input logs a warning. Both cases return null, so callers must handle null.
    /// </summary>
    public AttackInfo GetAttackInfoForInput(string pawnName, Pawn.AttackInput attackInput)
    {
		if (attackInput == Pawn.AttackInput.None) 
		{
			return null;
		}

        AttackInfo toRet = null;
        Dictionary<string, AttackInfo> attackInfoDict;
        // Find entry for specific pawn name
        if (attackAnimSettingsDictionary.TryGetValue(pawnName, out attackInfoDict) == true)
        {  
            if(!attackInfoDict.TryGetValue(Pawn.GetAttackInputString(attackInput), out toRet))
            {
                Debug.LogWarning("Can't find attackInfoDict in attackAnimSettings for " + Pawn.GetAttackInputString(attackInput) + " in " + pawnName);
            }
        }
        else
        {
            Debug.Log("Can't find entry for " + pawnName + " in attackAnimSettings");
        }

        return toRet;
    }

    /// <summary>
    /// Collects the pawn's attack inputs whose attackType matches and whose animation ids all exist
    /// for that pawn in animSettingsDictionary. The list is created up front, so an unknown pawn or
    /// no match gives an empty list, never null. Order follows the inner dictionary's enumeration.
    /// </summary>
    public void GetAttackInputList(string pawnName, Pawn.AttackType attackType, out List<Pawn.AttackInput> attackInputList)
    {
        attackInputList = new List<Pawn.AttackInput>();

        Dictionary<string, AttackInfo> attackInfoDict;
        // Find entry for specific pawn name
        if (attackAnimSettingsDictionary.TryGetValue(pawnName, out attackInfoDict) == true)
        {
            foreach (KeyValuePair<string, AttackInfo> attackInfo in attackInfoDict)
            {
                if(attackInfo.Value.attackType == attackType)
                {
                    // Validate it
                    bool valid = ValidateAttackInfoForPawn(pawnName, attackInfo.Value);
                    if (valid == true)
                    {
                        attackInputList.Add(attackInfo.Value.attackInput);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true only when every animation id from GetAnimIdList is in the pawn's animation
    /// table; the first missing id ends the scan with false. An empty id list counts as valid. The
    /// pawn must exist in animSettingsDictionary, because the indexer is used rather than
    /// TryGetValue.
    /// </summary>
    private bool ValidateAttackInfoForPawn(string pawnName, AttackInfo attackInfo)
    {
        bool valid = true;
        // Get animIds
        List<string> animIdList;
        attackInfo.GetAnimIdList(out animIdList);
        foreach(string animId in animIdList)
        {
            Dictionary<string, AnimSequence> thisPawnAnimSequenceDictionary = animSettingsDictionary[pawnName];
            AnimSequence animSequence;
            if(!thisPawnAnimSequenceDictionary.TryGetValue(animId, out animSequence))
            {
                valid = false;
                break;
            }
        }
        return valid;
    }

    /// <summary>
    /// Each animation id in the JSON maps to an array of clip objects, and the array order becomes
    /// the AnimInfo order inside the AnimSequence. speed and damage_multiplier need decimal points,
    /// for example 1.0 rather than 1.
    /// </summary>
    public void LoadAnimSettings(Dictionary<string, object> animSettings_)
    {
        animSettingsDictionary = new Dictionary<string, Dictionary<string, AnimSequence>>();

        foreach (KeyValuePair<string, object> pawnEntry in animSettings_)
        {
            Dictionary<string, AnimSequence> animSettingsPerPawnDictionary = new Dictionary<string, AnimSequence>();

            Dictionary<string, object> animSettingPerPawn = (Dictionary<string, object>)pawnEntry.Value;

            // iterate over each AnimSetting
            foreach (KeyValuePair<string, object> entry in animSettingPerPawn)
            {
                List<AnimInfo> animInfoList = new List<AnimInfo>();
                List<object> animSetting = (List<object>)entry.Value;
                // iterate over each animSequence
                foreach(var animSequence in animSetting)
                {
                    Dictionary<string, object> animSequenceDict = (Dictionary<string, object>)animSequence;
                    // Anim Name
                    string animClipName = (string)animSequenceDict["anim_clip_name"];
                    // Speed
                    float speed = (float)((double)animSequenceDict["speed"]);
                    // Damage Multiplier
                    float damageMultiplier = (float)((double)animSequenceDict["damage_multiplier"]);
                    // Add AnimInfo
					animInfoList.Add(new AnimInfo(animClipName, speed, damageMultiplier));
                }

                // Create AnimSequence
                AnimSequence animSequenceForDictionary = new AnimSequence(animInfoList);

                // store in dictionary
                animSettingsPerPawnDictionary[entry.Key] = animSequenceForDictionary;
            }
            animSettingsDictionary[pawnEntry.Key] = animSettingsPerPawnDictionary;
        }
    }

    /// <summary>
    /// Returns the AnimSequence's animPairList for the id, or null when the id is missing. A pawn
    /// absent from animSettingsDictionary throws from the indexer.
    /// </summary>
    public void GetAnimNameList(string pawnName, string animId, out List<AnimInfo> animList)
    {
        Dictionary<string, AnimSequence> thisPawnAnimSequenceDictionary = animSettingsDictionary[pawnName];
        AnimSequence animSequenceForDictionary;
        if (thisPawnAnimSequenceDictionary.TryGetValue(animId, out animSequenceForDictionary))
        {
            animList = animSequenceForDictionary.animPairList;
        }
        else
        {
            animList = null;
        }
    }

    /// <summary>
    /// Resolves the state to an animation id first. For the Attack state, or a state with no
    /// configured entry, GetAnimId returns null and the list comes back null.
    /// </summary>
    public void GetAnimNameList(string pawnName, Pawn.PawnState pawnState, out List<AnimInfo> animList)
    {
        string animId = GetAnimId(pawnName, pawnState);
        if (animId == null)
        {
            animList = null;
            return;
        }
        GetAnimNameList(pawnName, animId, out animList);
    }

    /// <summary>
    /// Every trigger entry must hold all six float fields, with decimal points, and all ten
    /// booleans. The entry key becomes both the dictionary key and the name passed to TriggerInfo.
    /// </summary>
    public void LoadTriggerDictionaries(Dictionary<string, object> triggerSettings_)
    {
        triggerDictionaries = new Dictionary<string, TriggerInfo>();

        foreach (KeyValuePair<string, object> entry in triggerSettings_)
        {
            TriggerInfo triggerInfo = null;

            Dictionary<string, object> triggerInfoDict = (Dictionary<string, object>)entry.Value;
            // Impulse K
            float impulseInstigatorX = (float)((double)triggerInfoDict["impulse_instigator_x"]);
            float impulseInstigatorY = (float)((double)triggerInfoDict["impulse_instigator_y"]);
            float impulseTargetX = (float)((double)triggerInfoDict["impulse_target_x"]);
            float impulseTargetY = (float)((double)triggerInfoDict["impulse_target_y"]);
			// Range
			float rangeX			= (float)((double)triggerInfoDict["range_x"]);
			float rangeZ			= (float)((double)triggerInfoDict["range_z"]);
			
            // Affects Front
            bool affectsFront = (bool)triggerInfoDict["affects_front"];
            // Affects Back
            bool affectsBack = (bool)triggerInfoDict["affects_back"];
            // Affects Standing
            bool affectsStanding = (bool)triggerInfoDict["affects_standing"];
            // Affects Ground
            bool affectsGround = (bool)triggerInfoDict["affects_ground"];
            // Guard Breaker
            bool guardBreaker = (bool)triggerInfoDict["guard_breaker"];
            // Dizzy
            bool causeDizzy = (bool)triggerInfoDict["cause_dizzy"];
            // knockdown
            bool knockdown = (bool)triggerInfoDict["knockdown"];
            // is air
            bool isAir = (bool)triggerInfoDict["is_air"];
            // is rush
            bool isRush = (bool)triggerInfoDict["is_rush"];
            // is repulsive counter guard
            bool isRepulsiveCounterGuard = (bool)triggerInfoDict["is_repulsive_counter_guard"];

            // Create Trigger
            triggerInfo = new TriggerInfo(entry.Key, impulseInstigatorX, impulseInstigatorY, impulseTargetX, impulseTargetY, rangeX, rangeZ, affectsFront, affectsBack, affectsStanding, affectsGround, guardBreaker, causeDizzy, knockdown, isAir, isRush, isRepulsiveCounterGuard);

            // Save Trigger
            triggerDictionaries[entry.Key] = triggerInfo;
        }
    }

    /// <summary>
    /// A null or empty name returns null without logging, so events with no trigger pass through
    /// quietly. A non-empty unknown name returns null with a warning.
    /// </summary>
    public TriggerInfo GetTriggerInfo(string triggerName)
    {
        TriggerInfo toRet = null;

        if(!string.IsNullOrEmpty(triggerName))
        {
            if(!triggerDictionaries.TryGetValue(triggerName, out toRet))
            {
                Debug.LogWarning("TRIGGER ERROR, CAN'T FIND TRIGGER " + triggerName);
            }
        }

        return toRet;
    }

    /// <summary>
    /// Each round holds waves, and each wave holds a list of spawn groups with count, enemy_type
    /// and enemy_level. Wave keys are discarded and waves keep their enumeration order. Rounds also
    /// need integer bronze, silver and gold scores plus string background, music and dialog fields.
    /// </summary>
    public void LoadRoundSettings(Dictionary<string, object> roundSettings_)
    {
        roundLists = new List<RoundInfo>();

        foreach (KeyValuePair<string, object> entry in roundSettings_)
        {
            RoundInfo roundInfo = new RoundInfo();

            Dictionary<string, object> roundSetting = (Dictionary<string, object>)entry.Value;
            Dictionary<string, object> waves = (Dictionary<string, object>)roundSetting["waves"];
            foreach(KeyValuePair<string, object> wave in waves)
            {
                WaveInfo waveInfo = new WaveInfo();

                List<object> spawnList = (List<object>)wave.Value;
                foreach(object spawn in spawnList)
                {
                    Dictionary<string, object> spawnInfo = (Dictionary<string, object>)spawn;
                    // Count
                    int count = (int)((long)spawnInfo["count"]);
                    // Enemy Type
                    string enemyType = (string)spawnInfo["enemy_type"];
                    // Enemy Level
                    int enemyLevel = (int)((long)spawnInfo["enemy_level"]);

                    // Create WaveEnemyInfo
                    WaveEnemyInfo waveEnemyInfo = new WaveEnemyInfo(count, enemyType, enemyLevel);

                    // Save WaveEnemyInfo in WaveInfo
                    waveInfo.enemyInfoList.Add(waveEnemyInfo);
                }

                // Save WaveInfo in RoundInfo
                roundInfo.waveInfoList.Add(waveInfo);
            }

            // Read scores, background, music and dialog
            roundInfo.bronzeScore = (int)((long)roundSetting["bronze_score"]);
            roundInfo.silverScore = (int)((long)roundSetting["silver_score"]);
            roundInfo.goldScore = (int)((long)roundSetting["gold_score"]);

            roundInfo.backgroundPrefabName = (string)roundSetting["background"];
            roundInfo.musicPrefabName = (string)roundSetting["music"];
            roundInfo.dialog = (string)roundSetting["dialog"];
            roundLists.Add(roundInfo);
        }
    }

    /// <summary>
    /// Repackages each chapter into a plain dictionary, taking the name from the JSON key. The
    /// beginning and end round values are stored as MiniJSON produced them, so integer rounds
    /// arrive as boxed long and readers must cast through long.
    /// </summary>
    public void LoadChaptersSettings(Dictionary<string, object> chaptersSettings_)
    {
        chaptersSettings = new List<object>();
        foreach (KeyValuePair<string, object> entry in chaptersSettings_)
        {
            Dictionary<string, object> currChapter = new Dictionary<string, object>();
            currChapter.Add(GP_CHAPTER_NAME, entry.Key);
            currChapter.Add(GP_CHAPTER_BEGINNING, ((Dictionary<string, object>)entry.Value)["beginning_round"]);
            currChapter.Add(GP_CHAPTER_END, ((Dictionary<string, object>)entry.Value)["end_round"]);
            chaptersSettings.Add(currChapter);
        }
    }

    /// <summary>
    /// Stores each PawnSwapTextureInfo in the dictionary before filling it. The stored entry is the
    /// same object, so the swaps added below show up there. Each swap pairs a search atlas and
    /// texture with a replacement atlas and texture.
    /// </summary>
    public void LoadSwapTextureSettings(Dictionary<string, object> swapTextureSettings_)
    {
        swapTextureDictionary = new Dictionary<string, PawnSwapTextureInfo>();

        foreach(var entry in swapTextureSettings_)
        {
            PawnSwapTextureInfo thisSwapTextureInfoToSave = new PawnSwapTextureInfo();
            swapTextureDictionary[entry.Key] = thisSwapTextureInfoToSave;
            // foreach for each PawnName
            Dictionary<string, object> thisPawnSwapTextureInfo = (Dictionary<string, object>)entry.Value;
            List<object> thisPawnSwapTextureInfoBySceneList = (List<object>)thisPawnSwapTextureInfo["swapTexture"];
            foreach(object thisSwapTexture in thisPawnSwapTextureInfoBySceneList)
            {
                Dictionary<string, object> swapTextureInfoDict = (Dictionary<string, object>)thisSwapTexture;
                // Search Atlas
                string searchAtlas = (string)swapTextureInfoDict["search_atlas"];
                // Search Texture
                string searchTexture = (string)swapTextureInfoDict["search_texture"];
                // Replace Atlas
                string replaceAtlas = (string)swapTextureInfoDict["replace_atlas"];
                // Replace Texture
                string replaceTexture = (string)swapTextureInfoDict["replace_texture"];

                // Create Swap Texture Info
                SwapTextureInfo thisSwapTextureInfo = new SwapTextureInfo(searchAtlas, searchTexture, replaceAtlas, replaceTexture);

                thisSwapTextureInfoToSave.swapTextureList.Add(thisSwapTextureInfo);
            }
        }
    }

    /// <summary>
    /// Builds each pawn's event list from its animationEvents array. All ten fields are required
    /// per event: time and sound_woosh need decimal points, and damage and camera_shake_index must
    /// be integers.
    /// </summary>
    public void LoadAnimationEventSettings(Dictionary<string, object> animationEventSettings_)
    {
        animationEventDictionary = new Dictionary<string, List<AnimationEventInfo>>();

        foreach (KeyValuePair<string, object> pawnNameKvp in animationEventSettings_)
        {
            List<AnimationEventInfo> listOfAnimationEvents = new List<AnimationEventInfo>();
            animationEventDictionary[pawnNameKvp.Key] = listOfAnimationEvents;

            Dictionary<string, object> thisPawnEntry = (Dictionary<string, object>)pawnNameKvp.Value;

            List<object> animationEvents = (List<object>)thisPawnEntry["animationEvents"];

            foreach(object eventObj in animationEvents)
            {
                Dictionary<string, object> eventDict = (Dictionary<string, object>)eventObj;

                // Animation Clip
                string clipName = (string)eventDict["animation_clip"];
                // Event
                string eventName = (string)eventDict["event_name"];
                // Time
                float time = (float)((double)eventDict["time"]);
                // Locator Name
                string locatorName = (string)eventDict["locator_name"];
                // Locator Name Back
                string locatorNameBack = (string)eventDict["locator_name_back"];
                // Trigger Name
                string triggerName = (string)eventDict["trigger_name"];
                // Damage
                int damage = (int)((long)eventDict["damage"]);
                // Sound
                string sound = (string)eventDict["sound"];
                // Sound Woosh
                float soundWoosh = (float)((double)eventDict["sound_woosh"]);
                // Camera Shake Index
                int index = (int)((long)eventDict["camera_shake_index"]);

				// AnimationEventInfo is a ScriptableObject, so it is created with CreateInstance
				// rather than new.
				AnimationEventInfo animationEventInfo = ScriptableObject.CreateInstance<AnimationEventInfo>();
                
                // Copy
                animationEventInfo.clipName = clipName;
                animationEventInfo.eventName = eventName;
                animationEventInfo.time = time;
                animationEventInfo.locatorName = locatorName;
                animationEventInfo.locatorNameBack = locatorNameBack;
                animationEventInfo.triggerName = triggerName;
                animationEventInfo.damage = damage;
                // The sound name string is converted to a SoundManager sound event once, at load
                // time.
                animationEventInfo.sound = SoundManager.GetSoundEventFrontString(sound);
                animationEventInfo.soundWoosh = soundWoosh;
                animationEventInfo.cameraShakeIndex = index;
                // The event from the file is added first, so a generated woosh sits right after
                // its Hit. Example: a Hit at time 0.4 with sound_woosh 0.25 yields a Hit at 0.4
                // followed by a SoundWoosh at 0.25.
                listOfAnimationEvents.Add(animationEventInfo);
                
                // Check for sound woosh
                animationEventInfo = CheckForSoundSwoosh(animationEventInfo);

                // The variable now holds either the generated copy or null. The UnityEngine.Object
                // boolean test is false for null, so events that don't qualify add nothing more.
                if (animationEventInfo)
                {
                    // Add this animationEventInfo
                    listOfAnimationEvents.Add(animationEventInfo);
                }
            }
        }
    }

    /// <summary>
    /// Only Hit events with sound_woosh of zero or more produce a copy; a negative value such as -1
    /// turns the woosh off. The copy starts from Copy(aei), then takes sound_woosh as its time,
    /// SoundWoosh as its event name and the Woosh sound.
    /// </summary>
    private AnimationEventInfo CheckForSoundSwoosh(AnimationEventInfo aei)
    {
        AnimationEventInfo toRet = null;
        
        if (string.Equals(aei.eventName, "Hit") && aei.soundWoosh >= 0.0f)
        {
			toRet = ScriptableObject.CreateInstance<AnimationEventInfo>();
            // Copy
            toRet.Copy(aei);
            // Modify
            toRet.time = aei.soundWoosh;
            toRet.eventName = "SoundWoosh";
            toRet.sound = SoundManager.SoundEvent.Woosh;
        }
        return toRet;
    }

    /// <summary>
    /// Returns the triggers for the pawn's Hit and Throw events on one clip, in event order.
    /// Generated SoundWoosh entries fail the name test and are skipped. Empty or unknown trigger
    /// names are dropped, an unknown pawn gives an empty list, and a trigger named by several
    /// events appears once per event.
    /// </summary>
    public void GetTriggerList(string pawnName, string animClipName, out List<TriggerInfo> triggerList)
    {
        triggerList = new List<TriggerInfo>();

        List<AnimationEventInfo> listOfAnimationEvents;
        if (animationEventDictionary.TryGetValue(pawnName, out listOfAnimationEvents))
        {
            foreach (AnimationEventInfo animEvent in listOfAnimationEvents)
            {
                if (animEvent.clipName == animClipName)
                {
                    if(animEvent.eventName == "Hit" || animEvent.eventName == "Throw")
                    {
                        TriggerInfo toRet = GameParameters.GetInstance().GetTriggerInfo(animEvent.triggerName);
                        if (toRet != null)
                        {
                            triggerList.Add(toRet);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each pawn entry holds an "array" of objects, and their integer "score" values are copied in
    /// order.
    /// </summary>
    public void LoadScoreSettings(Dictionary<string, object> scoreSettings_)
    {
        scoreDicitonary = new Dictionary<string, List<int>>();

        foreach (KeyValuePair<string, object> pawnEntry in scoreSettings_)
        {
            List<int> scoreList = new List<int>();
            scoreDicitonary[pawnEntry.Key] = scoreList;

            Dictionary<string, object> thisPawnEntry = (Dictionary<string, object>)pawnEntry.Value;

            List<object> scoreParamList = (List<object>)thisPawnEntry["array"];
            
            foreach(object scoreParam in scoreParamList)
            {
                Dictionary<string, object> scoreParamDict = (Dictionary<string, object>)scoreParam;

                // Score
                int score = (int)((long)scoreParamDict["score"]);
                
                scoreList.Add(score);
            }
        }
    }

    /// <summary>
    /// Maps each shop type to its section of the shop settings. Any other enum value returns null,
    /// and a section key missing from the file throws.
    /// </summary>
    public Dictionary<string, object> GetShopDictionary(MenuManager.EShopType shopType)
    {
        switch (shopType)
        {
            case MenuManager.EShopType.Boosters:
                return (Dictionary<string, object>)shopSettings["items"];
            case MenuManager.EShopType.Perks:
                return (Dictionary<string, object>)shopSettings["perks"];
            case MenuManager.EShopType.Comfort:
                return (Dictionary<string, object>)shopSettings["comfort"];
            case MenuManager.EShopType.Skins:
                return (Dictionary<string, object>)shopSettings["skins"];
            case MenuManager.EShopType.CheatPacks:
                return (Dictionary<string, object>)shopSettings["cheat_packs"];
            default:
                return null;
        }
    }

	/// <summary>
	/// Gets the round info for endless mode.
	/// </summary>
	/// <returns>The round info for endless mode at the floor.</returns>
	public RoundInfo GetRoundInfoForEndlessMode(int floorNumber)
	{
        // Builds a fresh round on every call with nothing cached, so two calls for the same floor
        // give different backgrounds and waves.
        RoundInfo roundInfo = new RoundInfo();

        // Score
        roundInfo.bronzeScore = 1111;
        // The medal thresholds are the same on every floor.
        roundInfo.silverScore = 5555;
        roundInfo.goldScore = 15555;

        // Random things
        roundInfo.backgroundPrefabName = backgroundNames[Random.Range(0, 7)];
        // Random.Range with int arguments excludes its maximum, so 0..6 and 0..1 cover both arrays
        // fully.
        roundInfo.musicPrefabName = musicNames[Random.Range(0, 2)];

        // Get total weight sum in order to generate random enemies pseudo-randomly
        int totalWeightSum = 0;

        // Get the stage level
        int enemiesLevel = (int)(floorNumber * Tweakables.levelSlope) + 1;
        // The enemy level grows linearly with the floor. With a levelSlope of 0.5, floor 9 gives
        // (int)4.5 + 1 = 5, because the int cast truncates; floor 0 always gives level 1.
        roundInfo.enemyLevelEndless = enemiesLevel;

        // Get every enemy that spawns somewhere in endless
        List<Dictionary<string, object>> enemiesForEndless = new List<Dictionary<string, object>>();
        // An enemy qualifies when its max per wave, floor minimum and weight are all positive and
        // its floor minimum is at most the current floor. The weights of qualifying enemies are
        // summed for the weighted draw below.
        foreach (KeyValuePair<string, object> enemyKvp in enemies)
        {
            Dictionary<string, object> enemy = (Dictionary<string, object>)enemyKvp.Value;

            int isInEndless = (int)((long)enemy[GP_ENDLESS_SPAWN_MAX_PER_WAVE_KEY]);
            int endlessFloorMin = (int)((long)enemy[GP_ENDLESS_FLOOR_MIN_KEY]);
            int endlessWeight = (int)((long)enemy[GP_ENDLESS_WEIGHT_KEY]);

            if (isInEndless > 0 && endlessFloorMin > 0 && endlessFloorMin <= floorNumber && endlessWeight > 0)
            {
                enemiesForEndless.Add(enemy);
                totalWeightSum += endlessWeight;
            }
        }

        bool bossAlreadySpawned = false;

        // There should be a number of waves between min and max
        int wavesCount = Random.Range(Tweakables.endlessWaveMin, Tweakables.endlessWaveMax + 1);
        // The wave and enemy counts pass max + 1 because the int Random.Range excludes its upper
        // bound. That makes both Tweakables limits inclusive.
        for (int waveIdx = 0; waveIdx < wavesCount; waveIdx++)
        {
            WaveInfo waveInfo = new WaveInfo();

            // Each wave should have a number of enemies between min and max
            int enemiesCount = Random.Range(Tweakables.endlessEnemyPerWaveMin, Tweakables.endlessEnemyPerWaveMax + 1);
            // On floors divisible by endlessBossInterval, the first slot of the last wave becomes
            // the boss, and the flag keeps it to one. The rest of that wave is filled normally.
            // The boss ignores the weight table and the per-wave caps.
            for (int enemyIdx = 0; enemyIdx < enemiesCount; enemyIdx++)
            {
                // Is it time for a boss and it wasn't spawned yet and its the final wave
                if (!bossAlreadySpawned && floorNumber % Tweakables.endlessBossInterval == 0 && waveIdx + 1 == wavesCount)
	            {
                    // Spawn the boss
                    waveInfo.AddEnemy(Tweakables.endlessBossType, enemiesLevel);

                    // Raise the flag so we don't spawn more than 1 boss
                    bossAlreadySpawned = true;
	            }
                else
                {
                    // Select a new enemy for this spawn until its a valid one
                    bool enemyIsValid = false;
                    // Draws repeatedly until it lands on an enemy whose count in this wave is
                    // still below its endless_spawn_max_per_wave. Landing on a full type just
                    // triggers another draw.
                    while (!enemyIsValid)
                    {
                        string enemyId = null;

                        // Get a weighted random number between 1 and totalWeightSum(inclusive)
                        int rand = Random.Range(1, totalWeightSum + 1);

                        // Cumulative weight walk. With weights 3, 1 and 2 the total is 6 and rand
                        // falls in 1..6. A rand of 4 passes the first enemy (sum 3) and stops at
                        // the second (sum 4), while 5 or 6 would pick the third.
                        int sum = 0;
                        for (int i = 0; i < enemiesForEndless.Count; i++)
                        {
                            // Get enemy weight
                            int weight = (int)((long)enemiesForEndless[i][GP_ENDLESS_WEIGHT_KEY]);

                            // Increment accumulator
                            sum += weight;

                            // Check if this is the selected enemy
                            if (rand <= sum)
                            {
                                enemyId = (string)enemiesForEndless[i][GP_ID_KEY];

                                // Check if there is still room for this enemy
                                int maxPerWave = (int)((long)enemiesForEndless[i][GP_ENDLESS_SPAWN_MAX_PER_WAVE_KEY]);
                                // GetCountForType counts what this wave already holds, so the caps
                                // apply per wave, not per round.
                                int spawnsForType = waveInfo.GetCountForType(enemyId);
                                if (spawnsForType < maxPerWave)
                                {
                                    // Flag that it is valid
                                    enemyIsValid = true;
                                }

                                // The walk stops at the drawn enemy whether or not it had room.
                                break;
                            }
                        }

                        // If there is still room for this enemy, add it to the wave
                        if (enemyIsValid)
                        {
                            // Add enemy to the wave
                            waveInfo.AddEnemy(enemyId, enemiesLevel);
                        }
                    }
                }
            }

            // Add it to the round
            roundInfo.waveInfoList.Add(waveInfo);
        }

        return roundInfo;
	}

    /// <summary>
    /// In the DaldeTo setup, skips the four excluded names, matching their removal from the
    /// character table in LoadStats. For every other character, each key under "sets" becomes a
    /// SkinInfo named by that key, with textures taken from the texture_list entries in order.
    /// </summary>
    public void LoadSkinSettings(Dictionary<string, object> skinSettings_)
    {
        skinSettingsDictionary = new Dictionary<string, List<SkinInfo>>();

        foreach (KeyValuePair<string, object> settingPerCharacter in skinSettings_)
        {
			if (BuildVersion.GetInstance().setupType == BuildVersion.SetupType.DaldeTo && (string.Equals(settingPerCharacter.Key, "ryu") || string.Equals(settingPerCharacter.Key, "chunli") || string.Equals(settingPerCharacter.Key, "ken") || string.Equals(settingPerCharacter.Key, "blanka"))) { 
			} else {
				List<SkinInfo> currSkinInfoList = new List<SkinInfo>();

				foreach (KeyValuePair<string, object> settingList in (Dictionary<string, object>)((Dictionary<string, object>)settingPerCharacter.Value)["sets"])
				{
					Dictionary<string, object> setting = (Dictionary<string, object>)settingList.Value;

					List<string> currTextureList = new List<string>();

					List<object> textureList = (List<object>)(setting["texture_list"]);
					foreach (object textureName in textureList)
					{
						Dictionary<string, object> textureNameDict = (Dictionary<string, object>)textureName;
						string texName = (string)textureNameDict["texture_name"];
						currTextureList.Add(texName);
					}

					SkinInfo currSkinInfo = new SkinInfo(settingList.Key, currTextureList);

					// status_locked is stored as an integer and cast straight to
					// PlayerParameters.EStatusLocked, so its value must match that enum's
					// numbering.
					int initStatLck = (int)((long)setting[GP_STATUS_LOCKED_KEY]);
					currSkinInfo.initialStatusLocked = (PlayerParameters.EStatusLocked)initStatLck;
					currSkinInfo.cost = (int)((long)setting[GP_BUYING_COST_KEY]);
					// costsFists and costsRealMoney come from JSON booleans. The three store ids
					// are read as strings and must be present in every skin set.
					currSkinInfo.costsFists = (bool)setting[GP_COSTS_FISTS_KEY];
					currSkinInfo.costsRealMoney = (bool)setting[GP_REAL_MONEY_KEY];
					currSkinInfo.appleId = (string)setting[GP_APPLE_ID];
					currSkinInfo.androidId = (string)setting[GP_ANDROID_ID];
					currSkinInfo.amazonId = (string)setting[GP_AMAZON_ID];

					currSkinInfoList.Add(currSkinInfo);
				}
			
				skinSettingsDictionary[settingPerCharacter.Key] = currSkinInfoList;
			}
        }
    }

    /// <summary>
    /// Linear scan of the character's skins by exact, case-sensitive name; an unknown character
    /// returns false.
    /// </summary>
    public bool DoesSkinExistForCharacter(string character, string skinName)
    {
        if (skinSettingsDictionary.ContainsKey(character))
        {
            List<SkinInfo> skinInfoList = skinSettingsDictionary[character];
            foreach(SkinInfo skinInfo in skinInfoList)
            {
                if (skinInfo.name.Equals(skinName))
                {
                    return true;
                }
            }
            return false;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Returns the first skin whose name matches, or null when skins are not loaded, the pawn has
    /// no entry or no name matches. Unlike DoesSkinExistForCharacter, it tolerates a null
    /// skinSettingsDictionary.
    /// </summary>
    public SkinInfo GetSkinInfo(string pawnName, string skinName)
    {
        SkinInfo toRet = null;
        if (skinSettingsDictionary != null)
        {
            List<SkinInfo> skinInfoList = null;
            if (skinSettingsDictionary.TryGetValue(pawnName, out skinInfoList))
            {
                foreach (SkinInfo skinInfo in skinInfoList)
                {
                    // Check if this skin is equipped
                    if (string.Equals(skinInfo.name, skinName))
                    {
                        toRet = skinInfo;
                        break;
                    }
                }
            }
        }

        return toRet;
    }
}
