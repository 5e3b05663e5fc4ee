/*
 * Represents one game challenge, built from a configuration dictionary plus a saved JSON progress
 * string, and tracks its progress across game sessions. GetChallenge parses the condition type and
 * builds the matching subclass, or a plain Challenge when no branch matches. The constructor fills
 * the fields and restores saved occurrences and lock status. Activate subscribes listeners when
 * the current game matches the challenge's character and round, and RoundEnded undoes it.
 * Subclasses call OnValidOccurence each time their condition is met; once stored plus session
 * occurrences reach totalOccurences, the challenge unlocks, pays rewards and notifies
 * ChallengesManager.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

/************************************************************************/
/* Base challenge class                                                 */
/************************************************************************/
public class Challenge
{
    /// <summary>
    /// Condition kinds, each parsed from the "conditionType" string. Default is what unknown
    /// strings map to. CallForRescue, SaveYourPartner and Default have no branch in GetChallenge,
    /// so they yield a plain Challenge whose SubscribeToEvent listens to nothing.
    /// </summary>
    public enum EChallengeConditionType
    {
        Default,
        Defeat,
        CallForRescue,
        SaveYourPartner,
        Combo,
        ScoreXFloorY,
        ChargedAttack,
        HitXEnemies,
        AirHit,
        CounterXHits,
        DefeatSimultaneous,
        GainNCoins,
        Launch,
        ThrowGround,
        Dizzy,
        Juggle,
        UseBooster,
        NoHit,
        ReachVariety,
        OneSuperDefeat,
        GroundHit,
        ReachFloor,
        PerfectFlow,
        TriggerSuperMultiX,
        BombCounter,
        DodgeByAirAttack,
        CounterBattle,
        HitFrontAndBack,
        PreventJumpByLaunch,
        GameTotalScore,
        MultiTouchSuper,
        SuperTargetCount,
        SuperComboMultiplierIncrease,
        DodgeByGroundAttack,
        BreakGuardFromBehind,
        CounterBombs,
        AirAttackMultiHit,
        NoCounter,
        NoConsecutivePowerMove,
        EndRoundSuperMove,
        VarietyForSuper,
    }

    //===== Json Variables =====//
    public string challengeName;

    //===== Custom variables =====//
    protected PlayerParameters.EStatusLocked _statusLocked;
    /// <summary>
    /// Sort key used by compare; read from "item_number".
    /// </summary>
    public int itemNumber;
    /// <summary>
    /// Set only in the constructor. When it is Any, GetInOneRoundEnding and
    /// GetInParticularRoundEnding add no suffix.
    /// </summary>
    public readonly MenuGame.EMenuGameMode mode;
    protected EChallengeConditionType conditionType;
    /// <summary>
    /// Read from "parameter" and interpreted by subclasses, for example as "enemy" or a pawn type
    /// in ChallengeHitXEnemies.
    /// </summary>
    protected string additionnalParameter;
    /// <summary>
    /// The base constructor never sets this; subclasses that need it read their own key.
    /// </summary>
    protected int additionnalIntParameter;
    /// <summary>
    /// 0 accepts any round; any other value must equal the menu game's round for Activate to
    /// succeed.
    /// </summary>
    public int round;
    /// <summary>
    /// Null or empty accepts any character; otherwise it must match the effectively played
    /// character.
    /// </summary>
    public string character;
    /// <summary>
    /// Threshold that currentOccurences plus playedOccurences must reach to unlock.
    /// </summary>
    public int totalOccurences;
    public int currentOccurences; // Loaded from JSON and cumul to the different sessions played
    public int playedOccurences; // Counter of the occurences for a game session 
    /// <summary>
    /// When true, session progress is never folded into currentOccurences. The threshold must then
    /// be met within one session counter on top of the loaded value.
    /// </summary>
    protected bool oneRound;

    /// <summary>
    /// Granted once, in OnValidOccurence, at the moment of unlock.
    /// </summary>
    public int goldReward;
	public int fistReward;

    /// <summary>
    /// Guards Activate and RoundEnded so listeners are subscribed and removed only once.
    /// </summary>
    public bool active;
	
	/// <summary>
	/// Keys of the persisted JSON written by GetJson and read back by the constructor.
	/// </summary>
	public const string CH_CURRENT_OCCURENCES_KEY = "curOcc";
	public const string CH_STATUS_LOCKED_KEY = "statLock";


    /************************************************************************/
    /* INIT                                                                 */
    /************************************************************************/
    public Challenge(string _challengeName, Dictionary<string, object> challengeDict)
    {
        this.challengeName = _challengeName;
        // An empty string means nothing was saved for this name yet.
        string jsonString = PlayerParameters.getInstance().GetJsonChallenge(_challengeName);

        // MiniJSON returns integers as long, hence the double cast. A missing key throws
        // KeyNotFoundException, and "oneRound" must be a JSON boolean.
        this.itemNumber = (int)(long)challengeDict["item_number"];
        this.additionnalParameter = (string)challengeDict["parameter"];
        this.totalOccurences = (int)(long)challengeDict["occurrences"];
        this.character = (string)challengeDict["character"];
        this.round = (int)(long)challengeDict["round"];
        this.goldReward = (int)(long)challengeDict["gold_reward"];
        this.fistReward = (int)(long)challengeDict["fist_reward"];
		this.oneRound = (bool)challengeDict["oneRound"];
        this.playedOccurences = 0;

        this.mode = GetModeEnumFromString((string)challengeDict["mode"]);
        this.conditionType = GetConditionTypeEnumFromString((string)challengeDict["conditionType"]);

        // Defaults for a challenge with no saved record: zero progress and Locked.
        this.currentOccurences = 0;
        this._statusLocked = PlayerParameters.EStatusLocked.Locked;

        // The saved record is parsed only when present; it must contain both keys.
        if (jsonString.CompareTo(string.Empty) != 0)
        {
            Dictionary<string, object> jsonDict = (Dictionary<string, object>)Json.Deserialize(jsonString);
            currentOccurences = (int)(long)jsonDict[CH_CURRENT_OCCURENCES_KEY];
            int statLock = (int)(long)jsonDict[CH_STATUS_LOCKED_KEY];
            // The lock status is stored as an int and cast back to the enum.
            this._statusLocked = (PlayerParameters.EStatusLocked)statLock;
        }

        // Always starts inactive; only Activate sets it.
        this.active = false;
    }

    /// <summary>
    /// Plain accessor. Setting it does not save anything.
    /// </summary>
    public PlayerParameters.EStatusLocked statusLocked
    {
        get
        {
            return this._statusLocked;
        }
        set
        {
            this._statusLocked = value;
        }
    }

    /************************************************************************/
    /* Static Factory                                                       */
    /************************************************************************/
    public static Challenge GetChallenge(string _challengeName, Dictionary<string, object> challengeDict)
    {
        // The condition string is parsed here to choose the subclass, and again in the constructor
        // to fill conditionType.
        EChallengeConditionType conditionType = GetConditionTypeEnumFromString((string)challengeDict["conditionType"]);
        if (conditionType == EChallengeConditionType.Defeat)
        {
            return new ChallengeDefeat(_challengeName, challengeDict);
        }
        else if (conditionType == EChallengeConditionType.Combo)
        {
            return new ChallengeCombo(_challengeName, challengeDict);
        }
        else if (conditionType == EChallengeConditionType.ScoreXFloorY)
        {
            return new ChallengeScoreXFloorY(_challengeName, challengeDict);
        }
        else if (conditionType == EChallengeConditionType.ChargedAttack)
        {
            return new ChallengeChargedAttack(_challengeName, challengeDict);
        }
        else if (conditionType == EChallengeConditionType.HitXEnemies)
        {
            return new ChallengeHitXEnemies(_challengeName, challengeDict);
        }
        else if (conditionType == EChallengeConditionType.AirHit)
        {
            return new ChallengeAirHit(_challengeName, challengeDict);
        }
        else if (conditionType == EChallengeConditionType.CounterXHits)
        {
            return new ChallengeCounterXHits(_challengeName, challengeDict);
        }
        else if (conditionType == EChallengeConditionType.DefeatSimultaneous)
        {
            return new ChallengeDefeatSimultaneous(_challengeName, challengeDict);
        }
        else if (conditionType == EChallengeConditionType.GainNCoins)
        {
            return new ChallengeGainNCoins(_challengeName, challengeDict);
        }
        else if (conditionType == EChallengeConditionType.Launch)
        {
            return new ChallengeLaunch(_challengeName, challengeDict);
        }
        else if (conditionType == EChallengeConditionType.ThrowGround)
        {
            return new ChallengeThrowGround(_challengeName, challengeDict);
        }
        else if (conditionType == EChallengeConditionType.Dizzy)
        {
            return new ChallengeDizzy(_challengeName, challengeDict);
        }
        else if (conditionType == EChallengeConditionType.Juggle)
        {
            return new ChallengeJuggle(_challengeName, challengeDict);
        }
        else if (conditionType == EChallengeConditionType.UseBooster)
        {
            return new ChallengeUseBooster(_challengeName, challengeDict);
        }
        else if (conditionType == EChallengeConditionType.NoHit)
        {
            return new ChallengeNoHit(_challengeName, challengeDict);
        }
        else if (conditionType == EChallengeConditionType.ReachVariety)
        {
            return new ChallengeReachVariety(_challengeName, challengeDict);
        }
        else if (conditionType == EChallengeConditionType.OneSuperDefeat)
        {
            return new ChallengeOneSuperDefeat(_challengeName, challengeDict);
        }
        else if (conditionType == EChallengeConditionType.GroundHit)
        {
            return new ChallengeGroundHit(_challengeName, challengeDict);
        }
        else if (conditionType == EChallengeConditionType.ReachFloor)
        {
            return new ChallengeReachFloor(_challengeName, challengeDict);
        }
        else if (conditionType == EChallengeConditionType.PerfectFlow)
        {
            return new ChallengePerfectFlow(_challengeName, challengeDict);
        }
        else if (conditionType == EChallengeConditionType.TriggerSuperMultiX)
        {
            return new ChallengeTriggerSuperMultiX(_challengeName, challengeDict);
        }
        else if (conditionType == EChallengeConditionType.BombCounter)
        {
            return new ChallengeBombCounter(_challengeName, challengeDict);
        }
        else if (conditionType == EChallengeConditionType.DodgeByAirAttack)
        {
            return new ChallengeDodgeByAirAttack(_challengeName, challengeDict);
        }
        else if (conditionType == EChallengeConditionType.CounterBattle)
        {
            return new ChallengeCounterBattle(_challengeName, challengeDict);
        }
        else if (conditionType == EChallengeConditionType.HitFrontAndBack)
        {
            return new ChallengeHitFrontAndBack(_challengeName, challengeDict);
        }
        else if (conditionType == EChallengeConditionType.PreventJumpByLaunch)
        {
            return new ChallengePreventJumpByLaunch(_challengeName, challengeDict);
        }
        else if (conditionType == EChallengeConditionType.GameTotalScore)
        {
            return new ChallengeGameTotalScore(_challengeName, challengeDict);
        }
        else if (conditionType == EChallengeConditionType.MultiTouchSuper)
        {
            return new ChallengeMultiTouchSuper(_challengeName, challengeDict);
        }
        else if (conditionType == EChallengeConditionType.SuperTargetCount)
        {
            return new ChallengeSuperTargetCount(_challengeName, challengeDict);
        }
        else if (conditionType == EChallengeConditionType.SuperComboMultiplierIncrease)
        {
            return new ChallengeSuperComboMultiplierIncrease(_challengeName, challengeDict);
        }
        else if (conditionType == EChallengeConditionType.DodgeByGroundAttack)
        {
            return new ChallengeDodgeByGroundAttack(_challengeName, challengeDict);
        }
        else if (conditionType == EChallengeConditionType.BreakGuardFromBehind)
        {
            return new ChallengeBreakGuardFromBehind(_challengeName, challengeDict);
        }
        else if (conditionType == EChallengeConditionType.CounterBombs)
        {
            return new ChallengeCounterBombs(_challengeName, challengeDict);
        }
        else if (conditionType == EChallengeConditionType.AirAttackMultiHit)
        {
            return new ChallengeAirAttackMultiHit(_challengeName, challengeDict);
        }
        else if (conditionType == EChallengeConditionType.NoCounter)
        {
            return new ChallengeNoCounter(_challengeName, challengeDict);
        }
        else if (conditionType == EChallengeConditionType.NoConsecutivePowerMove)
        {
            return new ChallengeNoConsecutivePowerMove(_challengeName, challengeDict);
        }
        else if (conditionType == EChallengeConditionType.EndRoundSuperMove)
        {
            return new ChallengeEndRoundSuperMove(_challengeName, challengeDict);
        }
        else if (conditionType == EChallengeConditionType.VarietyForSuper)
        {
            return new ChallengeVarietyForSuper(_challengeName, challengeDict);
        }

        // Fallback for Default and for types without a dedicated subclass.
        return new Challenge(_challengeName, challengeDict);
    }

    /// <summary>
    /// Exact, case-sensitive names. Any unrecognised name falls back to Any, and a null name
    /// throws.
    /// </summary>
    private static MenuGame.EMenuGameMode GetModeEnumFromString(string modeName)
    {
        if (modeName.CompareTo("any") == 0)
        {
            return MenuGame.EMenuGameMode.Any;
        }
        else if (modeName.CompareTo("multi") == 0)
        {
            return MenuGame.EMenuGameMode.Multi;
        }
        else if (modeName.CompareTo("duo") == 0)
        {
            return MenuGame.EMenuGameMode.Duo;
        }
        else if (modeName.CompareTo("solo") == 0)
        {
            return MenuGame.EMenuGameMode.Solo;
        }

        return MenuGame.EMenuGameMode.Any;
    }

    /// <summary>
    /// Maps the configuration string to the enum. Note that "scoreXfloorY" has a lowercase f, and
    /// unmatched strings give Default.
    /// </summary>
    private static EChallengeConditionType GetConditionTypeEnumFromString(string conditionTypeName)
    {
        if (conditionTypeName.CompareTo("defeat") == 0)
        {
            return EChallengeConditionType.Defeat;
        }
        else if (conditionTypeName.CompareTo("callForRescue") == 0)
        {
            return EChallengeConditionType.CallForRescue;
        }
        else if (conditionTypeName.CompareTo("saveYourPartner") == 0)
        {
            return EChallengeConditionType.SaveYourPartner;
        }
        else if (conditionTypeName.CompareTo("combo") == 0)
        {
            return EChallengeConditionType.Combo;
        }
        else if (conditionTypeName.CompareTo("scoreXfloorY") == 0)
        {
            return EChallengeConditionType.ScoreXFloorY;
        }
        else if (conditionTypeName.CompareTo("chargedAttack") == 0)
        {
            return EChallengeConditionType.ChargedAttack;
        }
        else if (conditionTypeName.CompareTo("hitXEnemies") == 0)
        {
            return EChallengeConditionType.HitXEnemies;
        }
        else if (conditionTypeName.CompareTo("airHit") == 0)
        {
            return EChallengeConditionType.AirHit;
        }
        else if (conditionTypeName.CompareTo("counterXHits") == 0)
        {
            return EChallengeConditionType.CounterXHits;
        }
        else if (conditionTypeName.CompareTo("defeatSimultaneous") == 0)
        {
            return EChallengeConditionType.DefeatSimultaneous;
        }
        else if (conditionTypeName.CompareTo("gainNCoins") == 0)
        {
            return EChallengeConditionType.GainNCoins;
        }
        else if (conditionTypeName.CompareTo("launch") == 0)
        {
            return EChallengeConditionType.Launch;
        }
        else if (conditionTypeName.CompareTo("dizzy") == 0)
        {
            return EChallengeConditionType.Dizzy;
        }
        else if (conditionTypeName.CompareTo("throwGround") == 0)
        {
            return EChallengeConditionType.ThrowGround;
        }
        else if (conditionTypeName.CompareTo("juggle") == 0)
        {
            return EChallengeConditionType.Juggle;
        }
        else if (conditionTypeName.CompareTo("useBooster") == 0)
        {
            return EChallengeConditionType.UseBooster;
        }
        else if (conditionTypeName.CompareTo("noHit") == 0)
        {
            return EChallengeConditionType.NoHit;
        }
        else if (conditionTypeName.CompareTo("reachVariety") == 0)
        {
            return EChallengeConditionType.ReachVariety;
        }
        else if (conditionTypeName.CompareTo("oneSuperDefeat") == 0)
        {
            return EChallengeConditionType.OneSuperDefeat;
        }
        else if (conditionTypeName.CompareTo("groundHit") == 0)
        {
            return EChallengeConditionType.GroundHit;
        }
        else if (conditionTypeName.CompareTo("reachFloor") == 0)
        {
            return EChallengeConditionType.ReachFloor;
        }
        else if (conditionTypeName.CompareTo("perfectFlow") == 0)
        {
            return EChallengeConditionType.PerfectFlow;
        }
        else if (conditionTypeName.CompareTo("triggerSuperMultiX") == 0)
        {
            return EChallengeConditionType.TriggerSuperMultiX;
        }
        else if (conditionTypeName.CompareTo("bombCounter") == 0)
        {
            return EChallengeConditionType.BombCounter;
        }
        else if (conditionTypeName.CompareTo("dodgeByAirAttack") == 0)
        {
            return EChallengeConditionType.DodgeByAirAttack;
        }
        else if (conditionTypeName.CompareTo("counterBattle") == 0)
        {
            return EChallengeConditionType.CounterBattle;
        }
        else if (conditionTypeName.CompareTo("hitFrontAndBack") == 0)
        {
            return EChallengeConditionType.HitFrontAndBack;
        }
        else if (conditionTypeName.CompareTo("preventJumpByLaunch") == 0)
        {
            return EChallengeConditionType.PreventJumpByLaunch;
        }
        else if (conditionTypeName.CompareTo("gameTotalScore") == 0)
        {
            return EChallengeConditionType.GameTotalScore;
        }
        else if (conditionTypeName.CompareTo("multiTouchSuper") == 0)
        {
            return EChallengeConditionType.MultiTouchSuper;
        }
        else if (conditionTypeName.CompareTo("superTargetCount") == 0)
        {
            return EChallengeConditionType.SuperTargetCount;
        }
        else if (conditionTypeName.CompareTo("superComboMultiplierIncrease") == 0)
        {
            return EChallengeConditionType.SuperComboMultiplierIncrease;
        }
        else if (conditionTypeName.CompareTo("dodgeByGroundAttack") == 0)
        {
            return EChallengeConditionType.DodgeByGroundAttack;
        }
        else if (conditionTypeName.CompareTo("breakGuardFromBehind") == 0)
        {
            return EChallengeConditionType.BreakGuardFromBehind;
        }
        else if (conditionTypeName.CompareTo("counterBombs") == 0)
        {
            return EChallengeConditionType.CounterBombs;
        }
        else if (conditionTypeName.CompareTo("airAttackMultiHit") == 0)
        {
            return EChallengeConditionType.AirAttackMultiHit;
        }
        else if (conditionTypeName.CompareTo("noCounter") == 0)
        {
            return EChallengeConditionType.NoCounter;
        }
        else if (conditionTypeName.CompareTo("noConsecutivePowerMove") == 0)
        {
            return EChallengeConditionType.NoConsecutivePowerMove;
        }
        else if (conditionTypeName.CompareTo("endRoundSuperMove") == 0)
        {
            return EChallengeConditionType.EndRoundSuperMove;
        }
        else if (conditionTypeName.CompareTo("varietyForSuper") == 0)
        {
            return EChallengeConditionType.VarietyForSuper;
        }

        return EChallengeConditionType.Default;
    }

    /// <summary>
    /// Stores the combined count, so a save made mid-session includes session progress. For
    /// example, currentOccurences 3 and playedOccurences 2 give curOcc 5.
    /// </summary>
    public string GetJson()
    {
        Dictionary<string, object> jsonDict = new Dictionary<string, object>();
        jsonDict.Add(CH_CURRENT_OCCURENCES_KEY, currentOccurences + playedOccurences);
        jsonDict.Add(CH_STATUS_LOCKED_KEY, (int)_statusLocked);

        return Json.Serialize(jsonDict);
    }

    /// <summary>
    /// Orders challenges by itemNumber ascending and fits Comparison&lt;Challenge&gt;, so it can be
    /// used with List.Sort. Equal numbers give 0.
    /// </summary>
    public static int compare(Challenge aChallenge, Challenge otherChallenge)
    {
        if (aChallenge.itemNumber < otherChallenge.itemNumber)
        {
            return -1;
        }
        else if (aChallenge.itemNumber > otherChallenge.itemNumber)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }

    /************************************************************************/
    /* Activate/Desactivate the challenge                                   */
    /*    - Activate: Subscribes the occurence listeners                    */
    /*    - Desactivate: Increments the occurences for the session, save it */
    /*                   and then unsubscribes the occurence listeners      */
    /************************************************************************/
    public void Activate()
    {
        if (!active)
        {
            MenuGame menuGame = MenuManager.getInstance().currentMenuGame;

            // All three must hold: a current menu game exists, the character is unrestricted or
            // matches, and the round is unrestricted or matches. For example, round 2 while the
            // game is on round 3 leaves the challenge inactive with no listeners.
            if (menuGame != null && (string.IsNullOrEmpty(character) || character.Equals(menuGame.GetEffectivelyPlayedCurrentCharacter())) && (round == 0 || round == menuGame.round))
            {
                active = true;

                // Subclass hook that attaches the condition-specific listeners.
                SubscribeToEvent(true);
                
                // Lets a restart mid-session reset the per-session counters through OnGameRestart.
                GameEventManager.OnGameRestart += OnGameRestart;
            }
        }
    }

    public void RoundEnded()
    {
        if (active)
        {
            active = false;

            // Multi-round challenges keep the session's progress and save it. A oneRound challenge
            // simply drops it.
            if (!this.oneRound && playedOccurences > 0)
            {
                currentOccurences += playedOccurences;
                PlayerParameters.getInstance().SaveChallenge(this);
            }

            // Zeroed before SubscribeToEvent(false). A subclass that calls ResetVariables there
            // would otherwise fold playedOccurences into currentOccurences a second time.
            playedOccurences = 0;

            SubscribeToEvent(false);

            GameEventManager.OnGameRestart -= OnGameRestart;
        }
    }

    /************************************************************************/
    /* Reset the internal variables *****************************************/
    /************************************************************************/
    protected virtual void ResetVariables()
    {
        // On restart, a multi-round challenge keeps progress in memory (not saved here). For
        // example, current 2 and played 1 become current 3 and played 0. A oneRound challenge
        // loses its session count.
        if (!this.oneRound)
        {
            currentOccurences += playedOccurences;
        }
        playedOccurences = 0;
    }

    /// <summary>
    /// Overridable so subclasses can clear their own state on restart.
    /// </summary>
    protected virtual void OnGameRestart()
    {
        ResetVariables();
    }

    /************************************************************************/
    /* (Un)Subscribe occurence listener *************************************/
    /************************************************************************/
    public virtual void SubscribeToEvent(bool subscribe)
    {
    }

    /************************************************************************/
    /* Is called by children classes when occurence is valid                */
    /************************************************************************/
    public void OnValidOccurence()
    {
        // Once unlocked, further occurrences are ignored and no rewards repeat.
        if (this._statusLocked != PlayerParameters.EStatusLocked.Unlocked)
        {
            playedOccurences++;

            // Example: total 5, current 3. The second valid occurrence in a session makes played
            // 2, and 2 + 3 >= 5 unlocks.
            if (playedOccurences + currentOccurences >= totalOccurences)
            {
                // Status is changed before SaveChallenge so the saved record already says
                // Unlocked.
                this._statusLocked = PlayerParameters.EStatusLocked.Unlocked;
                PlayerParameters.getInstance().SaveChallenge(this);

                PlayerParameters.getInstance().addMoneyCoin(goldReward);
                PlayerParameters.getInstance().addMoneyFist(fistReward);

                // Notifies the manager, then persists the player parameters, including the rewards
                // just added.
                ChallengesManager.instance.OnChallengeUnlocked(this);
                PlayerParameters.getInstance().Save();
            }
            else if (!oneRound)
            {
                // A multi-round challenge is saved on every occurrence; a oneRound challenge is
                // saved only on unlock.
                PlayerParameters.getInstance().SaveChallenge(this);
                PlayerParameters.getInstance().Save();
            }
        }
    }

    /************************************************************************/
    /* Localization related methods - Mostly virtual                        */
    /************************************************************************/
    public virtual string GetDescription()
    {
        // Shown by challenges that do not override GetDescription.
        return "Warning - Non localized challenge: " + this.challengeName;
    }

    public virtual string GetProgress()
    {
        // Session plus stored occurrences over the target, for example "3/5".
        return (this.playedOccurences + this.currentOccurences) + "/" + this.totalOccurences;
    }

    public virtual bool HasProgress()
    {
        return true;
    }

    /// <summary>
    /// Progress before the current session.
    /// </summary>
    public virtual int GetInitialProgress()
    {
        return this.currentOccurences;
    }

    /// <summary>
    /// Progress including the current session.
    /// </summary>
    public virtual int GetFinalProgress()
    {
        return this.currentOccurences + this.playedOccurences;
    }

    public virtual int GetMaxProgress()
    {
        return this.totalOccurences;
    }

    /// <summary>
    /// A name wrapped in ampersands marks where a sprite goes in the text, as GetLocEnemy does for
    /// specific enemies. An empty character gives no prefix.
    /// </summary>
    public string GetCharacterNameForSprite()
    {
        if (!string.IsNullOrEmpty(this.character))
        {
            return "&" + this.character + "&";
        }

        return string.Empty;
    }

    public string GetInOneRoundEnding()
    {
        // Appended only for oneRound challenges whose mode is not Any.
        if (this.oneRound && this.mode != MenuGame.EMenuGameMode.Any)
        {
            return " " + Localization.instance.Get("challenge_in_one_round_ending");
        }

        return string.Empty;
    }

    public string GetInParticularRoundEnding()
    {
        if (this.round != 0 && this.mode != MenuGame.EMenuGameMode.Any)
        {
            // Inserts the round number into the localized template.
            return " " + string.Format(Localization.instance.Get("challenge_on_particular_round_ending"), this.round.ToString());
        }

        return string.Empty;
    }

    /************************************************************************/
    /* Utilities for the localization *****************************************************/
    /************************************************************************/
    protected string GetLoc(string key)
    {
        return Localization.instance.Get(key);
    }

    /// <summary>
    /// For the generic "enemy", a localized word is chosen by amount: greater than 1 gives plural,
    /// -1 gives the "_from" form, and anything else (including 0 and 1) gives singular. For
    /// example, ("enemy", 3) reads key challenge_enemy_enemy_plural.
    /// </summary>
    protected string GetLocEnemy(string enemyName, int amount)
    {
        if (enemyName.CompareTo("enemy") == 0)
        {
            if (amount > 1)
            {
                return GetLoc("challenge_enemy_" + enemyName + "_plural");
            }
            else if (amount == -1)
            {
                return GetLoc("challenge_enemy_" + enemyName + "_from");
            }
            else
            {
                return GetLoc("challenge_enemy_" + enemyName + "_singular");
            }
        }
        else // We are targetting a specific enemy, we need to use a sprite in the string, not localization.
        {
            return "&" + enemyName + "&";
        }
    }

    /// <summary>
    /// Plural key only when amount exceeds 1; otherwise singular.
    /// </summary>
    protected string GetLocBooster(string boosterName, int amount)
    {
        if (amount > 1)
        {
            return GetLoc("challenge_booster_" + boosterName + "_plural");
        }
        else
        {
            return GetLoc("challenge_booster_" + boosterName + "_singular");
        }
    }

    /// <summary>
    /// Same plural rule as the booster key, for the word "round".
    /// </summary>
    protected string GetLocRound(int amount)
    {
        if (amount > 1)
        {
            return GetLoc("challenge_round_plural");
        }
        else
        {
            return GetLoc("challenge_round_singular");
        }
    }
}
