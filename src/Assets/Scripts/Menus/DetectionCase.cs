/*
 * Turns a string key into one detection type, subscribes to the matching fight, menu, shop or
 * money events, and exposes whether that condition currently holds through isValid. Event handlers
 * call Validate, Unvalidate or Reset. Validate raises a counter and Unvalidate lowers it, so
 * isValid drops only when the count reaches zero, which lets overlapping causes such as several
 * enemies keep the case true. Instant cases validate and then unvalidate at once, giving a
 * true-then-false pulse. Subscription happens in the constructor, and UnregisterFromEvent removes
 * the same handlers by checking type and achieveCase again.
 */
using UnityEngine;
using System;

public class DetectionCase
{
    public enum EDetectionCaseType
    {
        EnemyOnScreen,
        AttackingEnemyOnScreen,
        EnemyAboutToAttack,
        EnemyGuards,
    
        ChargeAttack,
        SuperFull,
        SuperAttack,
    
        SwipeEnemy,
        Counter,
        GuardBreak,
        PowerMove,

        MoveWithJuggle,
        AirAttack,
        ComboStreak,
        SuperX2,
        HitEnemyDuringSuperInput,
        PowerMoveWhileTargeted,
        SuperNoInput,

        /// <summary>
        /// These last types are driven by menu navigation, the player's coin balance and shop or
        /// move-panel events rather than by fight events.
        /// </summary>
        HasCoins,
        Menu,
        PowerMoveBought,
        AssignedMovePanelOpen,
        PowerMoveEquipped,
    }

    /// <summary>
    /// Receives the value just assigned to isValid, passed on every assignment.
    /// </summary>
    public delegate void DetectionCaseEvent(bool valid);
    public DetectionCaseEvent ChangedState;

    public EDetectionCaseType type;
    protected bool _isValid;
    public bool isValid
    {
        get
        {
            return _isValid;
        }
        // Raises ChangedState on every assignment, even when the value does not change. For
        // example, Validate on a case that is already valid raises true again, and a clamped
        // Unvalidate at zero raises false again.
        set
        {
            _isValid = value;
            if (ChangedState != null)
            {
                ChangedState(_isValid);
            }
        }
    }

    /// <summary>
    /// Number of outstanding validations not yet undone. Unvalidate clamps it so it never goes
    /// below zero, and Reset sets it back to zero.
    /// </summary>
    private int validAmount;
    /// <summary>
    /// Set in the constructor only for the charge attack, super attack, swipe, counter, guard
    /// break, power move, air attack and hit-during-super-input keys. For these, Validate
    /// unvalidates immediately, so listeners see true and then false within the same call.
    /// </summary>
    private bool instantCase;
    
    /// <summary>
    /// Only affects the Menu type, where it chooses between the will-arrive and has-arrived menu
    /// events, both at registration and at unregistration.
    /// </summary>
    private bool achieveCase;
    
    /// <summary>
    /// Used only by the SuperNoInput type. It is armed when the super move starts waiting for
    /// input, and cleared by any other super state, by an enemy touch during super input, or by
    /// Reset.
    /// </summary>
    private bool readyToBeValidated;

    /// <summary>
    /// Assigned only for the three menu keys. For every other type it keeps the enum's default
    /// value and is not read.
    /// </summary>
    public MenuManager.EMenuState destMenu;

    #region Construction

    /// <summary>
    /// Matches the key with CompareTo, where 0 means equal. A key that matches none of the branches
    /// leaves type at its default, the first enum member EnemyOnScreen, and registers the handlers
    /// for that type. A null key throws when CompareTo is called on it.
    /// </summary>
    public DetectionCase(string _type, bool _achieveCase = false)
    {
        achieveCase = _achieveCase;

        if (_type.CompareTo("enemyOnScreen") == 0)
        {
            type = EDetectionCaseType.EnemyOnScreen;
        }
        else if (_type.CompareTo("attackingEnemyOnScreen") == 0)
        {
            type = EDetectionCaseType.AttackingEnemyOnScreen;
        }
        else if (_type.CompareTo("enemyAboutToAttack") == 0)
        {
            type = EDetectionCaseType.EnemyAboutToAttack;
        }
        else if (_type.CompareTo("enemyGuards") == 0)
        {
            type = EDetectionCaseType.EnemyGuards;
        }
        else if(_type.CompareTo("chargeAttack") == 0)
        {
            type = EDetectionCaseType.ChargeAttack;
            instantCase = true;
        }
        else if (_type.CompareTo("superFull") == 0)
        {
            type = EDetectionCaseType.SuperFull;
        }
        else if (_type.CompareTo("superAttack") == 0)
        {
            type = EDetectionCaseType.SuperAttack;
            instantCase = true;
        }
        else if (_type.CompareTo("swipeEnemy") == 0)
        {
            type = EDetectionCaseType.SwipeEnemy;
            instantCase = true;
        }
        else if (_type.CompareTo("counter") == 0)
        {
            type = EDetectionCaseType.Counter;
            instantCase = true;
        }
        else if (_type.CompareTo("guardBreak") == 0)
        {
            type = EDetectionCaseType.GuardBreak;
            instantCase = true;
        }
        else if (_type.CompareTo("powerMove") == 0)
        {
            type = EDetectionCaseType.PowerMove;
            instantCase = true;
        }
        else if (_type.CompareTo("moveWithJuggle") == 0)
        {
            type = EDetectionCaseType.MoveWithJuggle;
        }
        else if (_type.CompareTo("airAttack") == 0)
        {
            type = EDetectionCaseType.AirAttack;
            instantCase = true;
        }
        else if (_type.CompareTo("comboStreak50") == 0)
        {
            // The key carries the threshold in its name, but the value 50 is actually applied in
            // OnComboStreakChanged, which does not read the key.
            type = EDetectionCaseType.ComboStreak;
        }
        else if (_type.CompareTo("superX2") == 0)
        {
            type = EDetectionCaseType.SuperX2;
        }
        else if (_type.CompareTo("hitEnemyDuringSuperInput") == 0)
        {
            type = EDetectionCaseType.HitEnemyDuringSuperInput;
            instantCase = true;
        }
        else if (_type.CompareTo("powerMoveWhileTargeted") == 0)
        {
            type = EDetectionCaseType.PowerMoveWhileTargeted;
        }
        else if (_type.CompareTo("superNoInput") == 0)
        {
            type = EDetectionCaseType.SuperNoInput;
        }
        else if (_type.CompareTo("mainMenu") == 0)
        {
            // All three menu keys share the Menu type and differ only in destMenu, which
            // OnArrivedInMenu compares against.
            type = EDetectionCaseType.Menu;
            destMenu = MenuManager.EMenuState.MainMenuScene;
        }
        else if (_type.CompareTo("fightersMenu") == 0)
        {
            type = EDetectionCaseType.Menu;
            destMenu = MenuManager.EMenuState.FightersScene;
        }
        else if (_type.CompareTo("trainMenu") == 0)
        {
            type = EDetectionCaseType.Menu;
            destMenu = MenuManager.EMenuState.TrainScene;
        }

        else if (_type.CompareTo("moneyCoin") == 0)
        {
            // The key "moneyCoin" maps to HasCoins. Registration below also checks the current
            // balance.
            type = EDetectionCaseType.HasCoins;
        }

        else if (_type.CompareTo("powerMoveBought") == 0)
        {
            type = EDetectionCaseType.PowerMoveBought;
        }
        else if (_type.CompareTo("openAssignedMovesPanel") == 0)
        {
            type = EDetectionCaseType.AssignedMovePanelOpen;
        }
        else if(_type.CompareTo("powerMoveEquipped") == 0)
        {
            type = EDetectionCaseType.PowerMoveEquipped;
        }

        // Registration runs last because the handlers it picks depend on type and achieveCase, and
        // the HasCoins branch may call Validate straight away.
        RegisterToEvent();
    }

    #endregion

    #region Event registration

    private void RegisterToEvent()
    {
        switch (type)
        {
            // Each enemy spawn adds one and each enemy death removes one. With two enemies alive,
            // killing one leaves the count at 1 and the case valid. Any game end, restart or quit
            // zeroes it.
            case EDetectionCaseType.EnemyOnScreen:
                GameEventManager.OnSpawnEnemy += ValidateEnemy;
                GameEventManager.OnPawnDead += UnvalidateEnemy;
                GameEventManager.OnGameLose += Reset;
                GameEventManager.OnGameWin += Reset;
                GameEventManager.OnGameRestart += Reset;
                GameEventManager.OnGameQuit += Reset;
                break;

            case EDetectionCaseType.AttackingEnemyOnScreen:
                GameEventManager.OnSpawnEnemy += ValidateAttackingEnemy;
                GameEventManager.OnPawnDead += UnvalidateAttackingEnemy;
                GameEventManager.OnGameLose += Reset;
                GameEventManager.OnGameWin += Reset;
                GameEventManager.OnGameRestart += Reset;
                GameEventManager.OnGameQuit += Reset;
                break;

            case EDetectionCaseType.SwipeEnemy:
                GameEventManager.OnHitableSwiped += ValidateHitEnemy;
                break;

            // Validates on each enemy attack start, but any enemy's attack end calls Reset. One
            // enemy finishing its attack therefore clears the case even if another enemy is still
            // attacking.
            case EDetectionCaseType.EnemyAboutToAttack:
                GameEventManager.OnAttackStateStart += ValidateEnemy;
                GameEventManager.OnAttackStateEnd += UnvalidateEnemyCounter;
                break;

            case EDetectionCaseType.Counter:
                GameEventManager.OnTargetCounterHit += ValidatePawnPair;
                break;

            // Both handlers share one event and run in the order they were added. A Guard-to-Guard
            // change adds one and then removes one, leaving the count as it was.
            case EDetectionCaseType.EnemyGuards:
                GameEventManager.OnPawnStateChange += ValidateGuard;
                GameEventManager.OnPawnStateChange += UnvalidateGuard;
                break;

            case EDetectionCaseType.ChargeAttack:
                GameEventManager.OnTargetHit += OnChargeHit;
                break;

            case EDetectionCaseType.GuardBreak:
                GameEventManager.OnTargetHit += OnChargeHitBreakGuard;
                break;

            case EDetectionCaseType.SuperFull:
                GameEventManager.OnSuperAvailable += Validate;
                GameEventManager.OnSuperNotAvailable += Reset;
                GameEventManager.OnGameLose += Reset;
                GameEventManager.OnGameWin += Reset;
                GameEventManager.OnGameRestart += Reset;
                GameEventManager.OnGameQuit += Reset;
                break;

            case EDetectionCaseType.SuperAttack:
                GameEventManager.OnSuperMoveStateChange += ValidateSuperAttack;
                break;

            case EDetectionCaseType.PowerMove:
                GameEventManager.OnPawnStateChange += OnPlayerHitPowerMove;
                break;

            case EDetectionCaseType.MoveWithJuggle:
                GameEventManager.OnGameStart += OnPlayerWithJuggleMove;
                GameEventManager.OnGameLose += OnEndPlayerWithJuggleMove;
                GameEventManager.OnGameWin += OnEndPlayerWithJuggleMove;
                GameEventManager.OnGameQuit += OnEndPlayerWithJuggleMove;
                break;

            case EDetectionCaseType.AirAttack:
                GameEventManager.OnTargetHit += OnPlayerHitAirAttack;
                break;

            case EDetectionCaseType.ComboStreak:
                GameEventManager.OnComboStreakChanged += OnComboStreakChanged;
                break;

            case EDetectionCaseType.SuperX2:
                GameEventManager.OnSuperMoveMultiplierChanged += OnSuperMultiplierChanged;
                break;

            case EDetectionCaseType.HitEnemyDuringSuperInput:
                GameEventManager.OnEnemyTouchedDuringSuperInput += Validate;
                break;

            // Not an instant case, so each counterable power move adds to the count until a game
            // end, restart or quit resets it.
            case EDetectionCaseType.PowerMoveWhileTargeted:
                GameEventManager.OnPawnStateChange += OnPowerMoveWhileTargeted;
                GameEventManager.OnGameLose += Reset;
                GameEventManager.OnGameWin += Reset;
                GameEventManager.OnGameRestart += Reset;
                GameEventManager.OnGameQuit += Reset;
                break;

            // Three handlers cooperate here. The super state arms or disarms the case, an enemy
            // touch during super input disarms it, and a drop in the super ratio validates it
            // while it is armed.
            case EDetectionCaseType.SuperNoInput:
                GameEventManager.OnSuperMoveStateChange += SuperNoInputStateChanged;
                GameEventManager.OnEnemyTouchedDuringSuperInput += SuperNoInputReset;
                GameEventManager.OnSuperMoveRatioDecreased += SuperMoveRatioDecreased;
                GameEventManager.OnGameLose += Reset;
                GameEventManager.OnGameWin += Reset;
                GameEventManager.OnGameRestart += Reset;
                GameEventManager.OnGameQuit += Reset;
                break;
            // With achieveCase set, the case reacts when a menu transition is about to happen;
            // otherwise it reacts after arrival.
            case EDetectionCaseType.Menu:
                if (achieveCase)
                {
                    MenuManager.getInstance().OnWillArriveInState += OnArrivedInMenu;
                }
                else
                {
                    MenuManager.getInstance().OnArrivedInState += OnArrivedInMenu;
                }
                break;
            case EDetectionCaseType.HasCoins:
                PlayerParameters.getInstance().MoneyCoinChanged += OnMoneyCoinChanged;
                // Checks the current balance at registration, so a player who already has coins
                // starts valid without waiting for a change event.
                if (PlayerParameters.getInstance().getMoneyCoin() > 0)
                {
                    Validate();
                }
                break;
            case EDetectionCaseType.PowerMoveBought:
                GameEventManager.OnPowerMoveBought += Validate;
                break;
            case EDetectionCaseType.AssignedMovePanelOpen:
                GameEventManager.OnAssignedMovesPanelOpened += Validate;
                break;
            case EDetectionCaseType.PowerMoveEquipped:
                GameEventManager.OnPowerMoveEquipped += Validate;
                break;
        }
    }

    /// <summary>
    /// Mirrors RegisterToEvent case by case, using the current type and achieveCase. It removes
    /// subscriptions only and leaves validAmount and isValid untouched.
    /// </summary>
    public void UnregisterFromEvent()
    {
        switch (type)
        {
            case EDetectionCaseType.EnemyOnScreen:
                GameEventManager.OnSpawnEnemy -= ValidateEnemy;
                GameEventManager.OnPawnDead -= UnvalidateEnemy;
                GameEventManager.OnGameLose -= Reset;
                GameEventManager.OnGameWin -= Reset;
                GameEventManager.OnGameRestart -= Reset;
                GameEventManager.OnGameQuit -= Reset;
                break;

            case EDetectionCaseType.AttackingEnemyOnScreen:
                GameEventManager.OnSpawnEnemy -= ValidateAttackingEnemy;
                GameEventManager.OnPawnDead -= UnvalidateAttackingEnemy;
                GameEventManager.OnGameLose -= Reset;
                GameEventManager.OnGameWin -= Reset;
                GameEventManager.OnGameRestart -= Reset;
                GameEventManager.OnGameQuit -= Reset;
                break;

            case EDetectionCaseType.SwipeEnemy:
                GameEventManager.OnHitableSwiped -= ValidateHitEnemy;
                break;

            case EDetectionCaseType.EnemyAboutToAttack:
                GameEventManager.OnAttackStateStart -= ValidateEnemy;
                GameEventManager.OnAttackStateEnd -= UnvalidateEnemyCounter;
                break;

            case EDetectionCaseType.Counter:
                GameEventManager.OnTargetCounterHit -= ValidatePawnPair;
                break;

            case EDetectionCaseType.EnemyGuards:
                GameEventManager.OnPawnStateChange -= ValidateGuard;
                GameEventManager.OnPawnStateChange -= UnvalidateGuard;
                break;

            case EDetectionCaseType.ChargeAttack:
                GameEventManager.OnTargetHit -= OnChargeHit;
                break;

            case EDetectionCaseType.GuardBreak:
                GameEventManager.OnTargetHit -= OnChargeHitBreakGuard;
                break;

            case EDetectionCaseType.SuperFull:
                GameEventManager.OnSuperAvailable -= Validate;
                GameEventManager.OnSuperNotAvailable -= Reset;
                GameEventManager.OnGameLose -= Reset;
                GameEventManager.OnGameWin -= Reset;
                GameEventManager.OnGameRestart -= Reset;
                GameEventManager.OnGameQuit -= Reset;
                break;

            case EDetectionCaseType.SuperAttack:
                GameEventManager.OnSuperMoveStateChange -= ValidateSuperAttack;
                break;

            case EDetectionCaseType.PowerMove:
                GameEventManager.OnPawnStateChange -= OnPlayerHitPowerMove;
                break;

            case EDetectionCaseType.MoveWithJuggle:
                GameEventManager.OnGameStart -= OnPlayerWithJuggleMove;
                GameEventManager.OnGameLose -= OnEndPlayerWithJuggleMove;
                GameEventManager.OnGameWin -= OnEndPlayerWithJuggleMove;
                GameEventManager.OnGameQuit -= OnEndPlayerWithJuggleMove;
                break;

            case EDetectionCaseType.AirAttack:
                GameEventManager.OnTargetHit -= OnPlayerHitAirAttack;
                break;

            case EDetectionCaseType.ComboStreak:
                GameEventManager.OnComboStreakChanged -= OnComboStreakChanged;
                break;

            case EDetectionCaseType.SuperX2:
                GameEventManager.OnSuperMoveMultiplierChanged -= OnSuperMultiplierChanged;
                break;

            case EDetectionCaseType.HitEnemyDuringSuperInput:
                GameEventManager.OnEnemyTouchedDuringSuperInput -= Validate;
                break;

            case EDetectionCaseType.PowerMoveWhileTargeted:
                GameEventManager.OnPawnStateChange -= OnPowerMoveWhileTargeted;
                GameEventManager.OnGameLose -= Reset;
                GameEventManager.OnGameWin -= Reset;
                GameEventManager.OnGameRestart -= Reset;
                GameEventManager.OnGameQuit -= Reset;
                break;

            case EDetectionCaseType.SuperNoInput:
                GameEventManager.OnSuperMoveStateChange -= SuperNoInputStateChanged;
                GameEventManager.OnEnemyTouchedDuringSuperInput -= SuperNoInputReset;
                GameEventManager.OnSuperMoveRatioDecreased -= SuperMoveRatioDecreased;
                GameEventManager.OnGameLose -= Reset;
                GameEventManager.OnGameWin -= Reset;
                GameEventManager.OnGameRestart -= Reset;
                GameEventManager.OnGameQuit -= Reset;
                break;
            case EDetectionCaseType.Menu:
                if (achieveCase)
                {
                    MenuManager.getInstance().OnWillArriveInState -= OnArrivedInMenu;
                }
                else
                {
                    MenuManager.getInstance().OnArrivedInState -= OnArrivedInMenu;
                }
                break;
            case EDetectionCaseType.HasCoins:
                PlayerParameters.getInstance().MoneyCoinChanged -= OnMoneyCoinChanged;
                break;
            case EDetectionCaseType.PowerMoveBought:
                GameEventManager.OnPowerMoveBought -= Validate;
                break;
            case EDetectionCaseType.AssignedMovePanelOpen:
                GameEventManager.OnAssignedMovesPanelOpened -= Validate;
                break;
            case EDetectionCaseType.PowerMoveEquipped:
                GameEventManager.OnPowerMoveEquipped -= Validate;
                break;
        }
    }
    #endregion

    #region Utils

    /// <summary>
    /// isValid is set before the counter rises, so ChangedState listeners still see the old
    /// validAmount. For an instant case the count goes 0 to 1 and back to 0, ending false.
    /// </summary>
    private void Validate()
    {
        isValid = true;
        ++validAmount;

        if (instantCase)
        {
            Unvalidate();
        }
    }

    private void Unvalidate()
    {
        // Example: a count of 2 drops to 1 and the case stays valid; the next call drops it to 0
        // and sets isValid false. A call made at 0 stays at 0 and still assigns false.
        validAmount = Mathf.Max(validAmount - 1, 0);

        if (validAmount == 0)
        {
            isValid = false;
        }
    }

    /// <summary>
    /// Clears every outstanding validation at once, whatever the count, and also disarms the
    /// SuperNoInput wait.
    /// </summary>
    private void Reset()
    {
        validAmount = 0;
        isValid = false;
        readyToBeValidated = false;
    }

    /// <summary>
    /// Each arrival at destMenu adds one and each arrival elsewhere removes one. Arriving at the
    /// destination twice and then leaving once leaves the count at 1, so the case is still valid.
    /// </summary>
    private void OnArrivedInMenu(MenuManager.EMenuState newState)
    {
        if (newState == destMenu)
        {
            Validate();
        }
        else
        {
            Unvalidate();
        }
    }


    void ValidateEnemy(Pawn pawn)
    {
        if (pawn.isEnemy)
        {
            Validate();
        }
    }

    void UnvalidateEnemy(Pawn pawn)
    {
        if (pawn.isEnemy)
        {
            Unvalidate();
        }
    }

    /// <summary>
    /// Used for attack end. Unlike UnvalidateEnemy it discards the whole count rather than one
    /// validation.
    /// </summary>
    void UnvalidateEnemyCounter(Pawn pawn)
    {
        if (pawn.isEnemy)
        {
            Reset();
        }
    }

    void ValidateEnemyHitable(Hitable hitable)
    {
        Validate();
    }

    void UnvalidateEnemyHitable(Hitable hitable)
    {
        if (hitable.pawn != null && hitable.pawn.isEnemy)
        {
            Reset();
        }
    }

    /// <summary>
    /// Counts only enemies that have a PawnAI whose HasAttack is true. The death handler below
    /// applies the same test, so deaths of other pawns do not lower the count.
    /// </summary>
    void ValidateAttackingEnemy(Pawn pawn)
    {
        PawnAI ai = pawn.gameObject.GetComponent<PawnAI>();
        if (pawn.isEnemy && ai != null && ai.HasAttack())
        {
            Validate();
        }
    }

    void UnvalidateAttackingEnemy(Pawn pawn)
    {
        PawnAI ai = pawn.gameObject.GetComponent<PawnAI>();
        if (pawn.isEnemy && ai != null && ai.HasAttack())
        {
            Unvalidate();
        }
    }

    void ValidateHitEnemy(Hitable hitable)
    {
        if (hitable.type == Hitable.Type.Enemy)
        {
            Validate();
        }
    }

    /// <summary>
    /// Validates only when the first hitable belongs to an enemy and the second to a non-enemy
    /// pawn. Both pawn references are null-checked first.
    /// </summary>
    void ValidatePawnPair(Hitable aPawn, Hitable otherPawn)
    {
        if (aPawn.pawn != null && otherPawn.pawn != null
            && aPawn.pawn.isEnemy && !otherPawn.pawn.isEnemy)
        {
            Validate();        
        }
    }

    /// <summary>
    /// Only charged hits count. The other hit details are ignored.
    /// </summary>
    void OnChargeHit(Hitable instigator, Hitable target, bool lastTriggerInSequence, bool isCharged, AnimationEventInfo animationEventInfo, int damage)
    {
        if (isCharged)
        {
            Validate();
        }
    }

    void ValidateGuard(Pawn pawn, Pawn.PawnState oldState, Pawn.PawnState newState)
    {
        if (pawn.isEnemy && newState == Pawn.PawnState.Guard)
        {
            Validate();
        }
    }

    void UnvalidateGuard(Pawn pawn, Pawn.PawnState oldState, Pawn.PawnState newState)
    {
        if (pawn.isEnemy && oldState == Pawn.PawnState.Guard)
        {
            Unvalidate();
        }
    }

    /// <summary>
    /// Reads the target pawn's state at the moment of the hit. The hit must be charged and must
    /// land on a pawn that is guarding.
    /// </summary>
    void OnChargeHitBreakGuard(Hitable instigator, Hitable target, bool lastTriggerInSequence, bool isCharged, AnimationEventInfo animationEventInfo, int damage)
    {
        Pawn pawn = target.GetComponent<Pawn>();
        if (pawn && pawn.pawnState == Pawn.PawnState.Guard && isCharged)
        {
            Validate();
        }
    }

    /// <summary>
    /// Pulses once each time the super move enters WaitingInput.
    /// </summary>
    void ValidateSuperAttack(FightManager.SuperMoveState newSuperMoveState)
    {
        if (newSuperMoveState == FightManager.SuperMoveState.WaitingInput)
        {
            Validate();
        }
    }

    /// <summary>
    /// Validates for any pawn entering Attack with a PowerMove attack type. The pawn's isEnemy flag
    /// is not checked here.
    /// </summary>
    void OnPlayerHitPowerMove(Pawn pawn, Pawn.PawnState oldState, Pawn.PawnState newState)
    {
        if (newState == Pawn.PawnState.Attack && pawn.attackInfo.attackType == Pawn.AttackType.PowerMove)
        {
            Validate();
        }
    }

    void OnPowerMoveWhileTargeted(Pawn pawn, Pawn.PawnState oldState, Pawn.PawnState newState)
    {
        if (newState == Pawn.PawnState.Attack && pawn.attackInfo.attackType == Pawn.AttackType.PowerMove)
        {
            // Validates at most once per attack: the loop stops at the first enemy for which
            // IsCounterable is true.
            foreach(Pawn enemy in PawnManager.GetInstance().enemyPawns)
            {
                if (enemy.IsCounterable()){
                    Validate();
                    break;
                }
            }
        }
    }


    void OnMoneyCoinChanged()
    {
        if (PlayerParameters.getInstance().getMoneyCoin() > 0)
        {
            Validate();
        }
        else
        {
            Reset();
        }
    }

    /// <summary>
    /// At game start, looks up the character actually played and scans its assigned attacks'
    /// animations for any trigger with a juggle effect. validAmount can end up above one here,
    /// which is why the end handler undoes validations by the stored count.
    /// </summary>
    void OnPlayerWithJuggleMove()
    {
        MenuGame game = MenuManager.getInstance().currentMenuGame;
        if (game != null)
        {

            // The lookup into charactersDict is guarded by ContainsKey, so an unknown character
            // validates nothing.
            string chosenCharacter = game.GetEffectivelyPlayedCurrentCharacter();

            if (PlayerParameters.getInstance().charactersDict.ContainsKey(chosenCharacter))
            {
                bool hasPowerMove = false;
                PlayerCharacter character = PlayerParameters.getInstance().charactersDict[chosenCharacter];
                foreach (System.Collections.Generic.KeyValuePair<PlayerAttack.EPowerMoveTouchType, PlayerAttack> attack in character.assignedAttackDict)
                {
                    foreach (AnimInfo animInfo in attack.Value.animSequence.animPairList)
                    {
                        System.Collections.Generic.List<TriggerInfo> triggerListFull;
                        GameParameters.GetInstance().GetTriggerList(chosenCharacter,
                                                                    animInfo.animClipName,
                                                                    out triggerListFull);
                        // Animations with no trigger list are skipped rather than stopping the
                        // scan.
                        if (triggerListFull != null)
                        {
                            foreach (TriggerInfo trigger in triggerListFull)
                            {
                                if (trigger.HasJuggleEffect())
                                {
                                    Validate();
                                    hasPowerMove = true;
                                    break;
                                }
                            }
                        }
                        // Once a juggle trigger is found, this leaves the animation loop for the
                        // current attack.
                        if (hasPowerMove)
                        {
                            break;
                        }
                    }
                }
            }
        }
    }

    void OnEndPlayerWithJuggleMove()
    {
        // The count is copied first because Unvalidate lowers validAmount during the loop. With a
        // count of 3, looping on the copy runs three times and ends at 0. Testing validAmount
        // directly would stop after two passes, leaving 1.
        int amount = validAmount;
        for (int i = 0; i < amount; ++i)
        {
            Unvalidate();              
        }
    }

    void OnPlayerHitAirAttack(Hitable instigator, Hitable target, bool lastTriggerInSequence, bool isCharged, AnimationEventInfo animationEventInfo, int damage)
    {
        Pawn playerPawn = instigator.GetComponent<Pawn>();
        Pawn enemyPawn = target.GetComponent<Pawn>();

        // Requires a trigger name and a Pawn on both the instigator and the target. Only hits by a
        // non-enemy instigator are considered.
        if (animationEventInfo != null && animationEventInfo.triggerName != null && playerPawn && enemyPawn)
        {
            if (!playerPawn.isEnemy)
            {
                // The trigger is looked up by the animation event's name, and its isAir flag
                // decides whether the hit counts.
                TriggerInfo trigger = GameParameters.GetInstance().GetTriggerInfo(animationEventInfo.triggerName);
                if (trigger.isAir)
                {
                    Validate();
                }
            }
        }
    }

    private void OnComboStreakChanged(int comboValue)
    {
        // Acts only on crossings of 50, so the count stays at most 1. Going 49 to 50 validates, 51
        // changes nothing, and 30 unvalidates.
        if (comboValue >= 50 && !isValid)
        {
            Validate();
        }
        else if (comboValue < 50 && isValid)
        {
            Unvalidate();
        }
    }

    private void OnSuperMultiplierChanged(int superMultiplierValue, int varietyAttackCount)
    {
        // Same crossing logic with a threshold of 2. Going 1 to 2 validates, 3 changes nothing,
        // and dropping back to 1 unvalidates.
        if (superMultiplierValue >= 2 && !isValid)
        {
            Validate();
        }
        else if (superMultiplierValue < 2 && isValid)
        {
            Unvalidate();
        }
    }

    /// <summary>
    /// WaitingInput arms the case. Any other super state disarms it and, through Reset, also clears
    /// any validation already earned.
    /// </summary>
    private void SuperNoInputStateChanged(FightManager.SuperMoveState state)
    {
        if (state == FightManager.SuperMoveState.WaitingInput)
        {
            readyToBeValidated = true;
        }
        else
        {
            readyToBeValidated = false;
            Reset();
        }
    }

    /// <summary>
    /// Disarms without touching the count, so a validation earned earlier in the same super move
    /// stays until the super state changes.
    /// </summary>
    private void SuperNoInputReset()
    {
        readyToBeValidated = false;
    }

    private void SuperMoveRatioDecreased(float newValue)
    {
        // Each decrease to 0.25 or below while armed validates again. For example, 0.3 does
        // nothing, then 0.25 and 0.2 each add one, leaving a count of 2.
        if (readyToBeValidated && newValue <= 0.25f)
        {
            Validate();
        }
    }

    #endregion //Utils
}
