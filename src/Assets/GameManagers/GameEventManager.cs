/*
 * Gives gameplay, menu, tutorial, audio, shop and online-service code one static hub for
 * announcing things to each other without holding references to one another. Each notification
 * pairs three things: a delegate type for its arguments, a public static event that listeners
 * attach handlers to, and a static method that raises the event only when at least one handler is
 * attached. C# lets only the declaring class invoke an event, so code elsewhere can only add or
 * remove handlers and must call the matching method to fire it. All shared state sits in the
 * static event fields, so a subscription lasts for the life of the program until it is removed
 * with -=. Most raise methods only forward their arguments; ChangeScene also loads a scene,
 * EnemyZeroHp filters on the pawn, and OpenedAssignedMovesPanel also writes a log line.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Handlers run synchronously on the thread that calls a raise method, in the order they were
/// added; if one throws, the later ones are skipped and the exception reaches the caller. Adding
/// the same handler twice makes it run twice per raise, and one -= removes only one of the copies.
/// A static event keeps each subscribed object reachable, so a listener that never unsubscribes is
/// still called after it is gone from the scene.
/// </summary>
public static class GameEventManager
{
    /// <summary>
    /// Each delegate type fixes the argument list for one group of events below, and a handler must
    /// match that list. Several events share one delegate type when they carry the same kinds of
    /// data.
    /// </summary>
    public delegate void GameEvent();
    public delegate void GUIEvent(GUIManager.MenuState state);
    public delegate void PawnEvent(Pawn pawn);
    public delegate void PawnAnimationEventInfoEvent(Pawn pawn, AnimationEventInfo animationEventInfo);
    public delegate void GameObjectEvent(GameObject gameObject);
    public delegate void GameObjectFloatEvent(GameObject gameObject, float floatValue);
    public delegate void GameObjectPairEvent(GameObject gameObject1, GameObject gameObject2);
    public delegate void HitableEvent(Hitable hitable);
    public delegate void HitableIntEvent(Hitable hitable, int intValue);
    public delegate void HitablePawnEvent(Hitable hitable, Pawn pawn);
    public delegate void HitablePairEvent(Hitable instigator, Hitable target);
    /// <summary>
    /// The arguments are, in order: the hitter, the one hit, two flags (last trigger in a sequence,
    /// charged), the animation event data, and the damage amount. TargetHit forwards them in
    /// exactly this order, so callers and handlers must agree on which bool is which.
    /// </summary>
    public delegate void HitableHitableIntBoolIntEvent(Hitable instigator, Hitable target, bool lastTriggerInSequence, bool isCharged, AnimationEventInfo animationEventInfo, int damage);
    public delegate void IntEvent(int intValue);
    /// <summary>
    /// The value is a long even though the parameter is called intValue. A score above int.MaxValue
    /// (2,147,483,647) therefore still arrives intact, for example 3,000,000,000.
    /// </summary>
    public delegate void Int64Event(long intValue);
    public delegate void IntIntEvent(int intValue1, int intValue2);
    /// <summary>
    /// The long comes first and the int second. The score-per-floor events below use this shape,
    /// with the score first and the floor second.
    /// </summary>
    public delegate void Int64IntEvent(long intValue1, int intValue2);
    public delegate void ScoreElementsEvent(ScoreElements scoreElements);
    public delegate void AttackTypeEvent(Pawn.AttackType attackType);
    public delegate void AttackInputBoolIntEvent(Pawn.AttackInput attackInput, bool isCharged, int damage);
    public delegate void PawnIntEvent(Pawn pawn, int value1);
    /// <summary>
    /// Handlers receive the pawn, then its previous state, then its new state, so the transition
    /// can be inspected without reading the pawn afterwards.
    /// </summary>
    public delegate void PawnPawnStatePawnStateEvent(Pawn pawn, Pawn.PawnState oldState, Pawn.PawnState newState);
    public delegate void SuperMoveStateEvent(FightManager.SuperMoveState newSuperMoveState);
    public delegate void ChallengeEvent(string parameter);
    public delegate void TutoEvent(Tuto tuto);
    public delegate void PawnMenuAnimControllerEvent(PawnMenuAnimController controller);
    public delegate void GameObjectAnimationEventInfoEvent(GameObject gameObject, AnimationEventInfo aei);
    public delegate void AudioVolumeChangeEvent(VolumeSetter.AudioType audioType, float volumeRatio);
    public delegate void BoosterTypeEvent(BoostersManager.BoosterType boosterType);
    public delegate void ShopTypeStringEvent(MenuManager.EShopType shopType, string item);
    public delegate void MusicEvent(SoundManager.MusicType musicType, string prefabName);
    public delegate void HitableTouchEvent(Hitable hitable, TouchInput touchInput);
    public delegate void IntVectorEvent(int index, Vector3 point);
    public delegate void FloatEvent(float floatArg);
    public delegate void BoolEvent(bool boolParam);
    public delegate void PlayerCharacterEvent(PlayerCharacter playerCharacter);
    public delegate void StringStringEvent(string string1, string string2);
    /// <summary>
    /// Handlers receive the List by reference, so every handler and the caller share one list
    /// instance.
    /// </summary>
    public delegate void ListGPGSAchievement(List<GPGSAchievement> achievementGPList);
    public delegate void StringBoolEvent(string string_, bool bool_);

    /// <summary>
    /// Argument-free events for the start, outcome, restart and exit of a game. Each has a raise
    /// method below with the same name minus the On prefix.
    /// </summary>
    public static event GameEvent OnGameStart;
    public static event GameEvent OnGameLose;
    public static event GameEvent OnGameWin;
    public static event GameEvent OnGameEnd;
    public static event GameEvent OnGameRestart;
    public static event GameEvent OnGameQuit;

    /// <summary>
    /// Raised by ChangeScene just before it asks Unity to load the next scene.
    /// </summary>
    public static event GameEvent OnChangeScene;

    /// <summary>
    /// Argument-free notifications for the super move, power-move shop, dodges, achievements,
    /// saving, tutorial freezing and similar moments. A handler learns only that the moment
    /// happened, so any detail must be read from elsewhere.
    /// </summary>
    public static event GameEvent OnSuperAvailable;
    public static event GameEvent OnSuperNotAvailable;
    public static event GameEvent OnPowerMoveBought;
    public static event GameEvent OnAssignedMovesPanelOpened;
    public static event GameEvent OnPowerMoveEquipped;
    public static event GameEvent OnCurrencyPackAnimationEnd;
    public static event GameEvent OnEnemyTouchedDuringSuperInput;
    public static event GameEvent OnBombCountered;
    public static event GameEvent OnDodgeByAirAttack;
    public static event GameEvent OnDodgeByGroundAttack;
    public static event GameEvent OnPreventJumpByLaunch;
    public static event GameEvent OnShowAchievements;
    public static event GameEvent OnShowLeaderboards;
    public static event GameEvent OnResetAchievements;
    public static event GameEvent OnSaveAttack;
    public static event GameEvent OnSaveCharacter;
    public static event GameEvent OnTrophyUnlocked;
    public static event GameEvent OnInteractiveWelcomeElementEarned;
    public static event GameEvent OnVariableMotionStart;
    public static event GameEvent OnVariableMotionEnd;
    public static event GameEvent OnBossEscape;
    public static event GameEvent OnReadyScreenEnd;
    public static event GameEvent OnGameOverSceneReady;
    public static event GameEvent OnTutoFreezeGame;
    public static event GameEvent OnTutoUnfreezeGame;

    /// <summary>
    /// Carries the menu state that the GUI has switched to.
    /// </summary>
    public static event GUIEvent OnGUIStateChanged;

    /// <summary>
    /// Notifications about one pawn's life cycle, attacks, tagging, dizziness, charging and throws.
    /// The pawn passed in is the one the caller names, and it is not checked for null before
    /// handlers receive it.
    /// </summary>
    public static event PawnEvent OnPawnSpawned;
    public static event PawnEvent OnPawnDestroyed;
    public static event PawnEvent OnAttackStateStart;
    public static event PawnEvent OnAttackStateEnd;
    public static event PawnEvent OnPawnDead;
    public static event PawnEvent OnSpawnEnemy;
    public static event PawnEvent OnPawnTagSet;
    public static event PawnEvent OnPawnTagUnset;
    public static event PawnEvent OnAttackAnimEnd;
    public static event PawnEvent OnPawnDizzyStart;
    public static event PawnEvent OnPawnDizzyEnd;
    public static event PawnEvent OnAttackChargeEnd;
    public static event PawnEvent OnAttackChargeReleased;
    public static event PawnEvent OnAnimHitTrigger;
    public static event PawnEvent OnThrowGround;
    public static event PawnEvent OnHitFrontAndBack;

    /// <summary>
    /// Unlike the other charge events, this one also carries the animation event data that started
    /// the charge.
    /// </summary>
    public static event PawnAnimationEventInfoEvent OnAttackChargeStart;

    /// <summary>
    /// Notifications about one Hitable, which may be a pawn or another hittable object. Both
    /// OnNonPawnHit and TargetHit deal in Hitable, not Pawn.
    /// </summary>
    public static event HitableEvent OnHitableActivate;
    public static event HitableEvent OnHitableDeactivate;
    public static event HitableEvent OnCounterableSet;
    public static event HitableEvent OnCounterableUnset;
    public static event HitableEvent OnHitableSwiped;
    public static event HitableEvent OnAddForSuperMove;

    /// <summary>
    /// Both events pass the target Hitable first and the Pawn that set or cleared it second.
    /// </summary>
    public static event HitablePawnEvent OnCurrentEnemySet;
    public static event HitablePawnEvent OnCurrentEnemyUnset;

    public static event HitableIntEvent OnPawnTagActionChange;

    /// <summary>
    /// These carry a plain GameObject. Handlers must work out for themselves which component they
    /// need.
    /// </summary>
    public static event GameObjectEvent OnHpZero;
    public static event GameObjectEvent OnBombExplode;
    public static event GameObjectEvent OnBombExplodeSfxEnd;
    public static event GameObjectEvent OnPawnMeshAttached;

    /// <summary>
    /// The float is passed through as the caller gives it; GoOutScreen and GoInScreen name it
    /// limitX.
    /// </summary>
    public static event GameObjectFloatEvent OnGoOutScreen;
    public static event GameObjectFloatEvent OnGoInScreen;
    public static event GameObjectPairEvent OnFaceSetup;

    /// <summary>
    /// Two-party hit notifications; every raise method for them passes instigator first and target
    /// second.
    /// </summary>
    public static event HitablePairEvent OnTargetCounterHit;
    public static event HitablePairEvent OnNonPawnHit;
    public static event HitablePairEvent OnEnemyCounterAttack;
    public static event HitablePairEvent OnEnemyCounterAttackEnd;
    public static event HitablePairEvent OnHitGuardedFromBack;

    public static event HitableHitableIntBoolIntEvent OnTargetHit;

    /// <summary>
    /// Counters and indices passed as an int: combo streak, kills, released touch id, camera-shake
    /// index, and so on. Each raise method sends the value exactly as given, with no range check.
    /// </summary>
    public static event IntEvent OnComboStreakChanged;
    public static event IntEvent OnKillsChanged;
    public static event IntEvent OnTouchReleased;
    public static event IntEvent OnCameraShake;
    public static event IntEvent OnAttackMovesUsedChanged;
    public static event IntEvent OnPerfectFlow;
    public static event IntEvent OnSetBestFloorMulti;
    public static event IntEvent OnFirstOnFloor;
    public static event IntEvent OnSetRescueSuccessCount;
    public static event IntEvent OnSetAskRescueCount;
    public static event IntEvent OnAirAttackHit;

    /// <summary>
    /// Scores travel as long, matching the Int64 parameters of ScoreChanged and
    /// SetBestScoreForMulti.
    /// </summary>
    public static event Int64Event OnScoreChanged;
    public static event Int64Event OnSetBestScoreForMulti;

    /// <summary>
    /// Two ints per raise. NewEnnemyWave sends the wave number and the wave total;
    /// SuperMoveMultiplierChanged sends the new multiplier and a variety-attack count.
    /// </summary>
    public static event IntIntEvent OnNewEnnemyWave;
    public static event IntIntEvent OnSuperMoveMultiplierChanged;

    /// <summary>
    /// Each sends a long score and an int floor, in that order.
    /// </summary>
    public static event Int64IntEvent OnSetBestScoreForFloor;
    public static event Int64IntEvent OnSetScoreVictorySolo;
    public static event Int64IntEvent OnSetScoreVictoryMulti;

    public static event ScoreElementsEvent OnLastScoreChanged;

    public static event AttackTypeEvent OnNewAttackTypeExecuted;

    /// <summary>
    /// Reports a successful player hit by input kind, charged flag and damage, without naming
    /// either party.
    /// </summary>
    public static event AttackInputBoolIntEvent OnPlayerTargetHitSuccess;

    /// <summary>
    /// Reward events: the pawn tied to the reward and an int amount.
    /// </summary>
    public static event PawnIntEvent OnCoinsReward;
    public static event PawnIntEvent OnPaddosReward;
    public static event PawnIntEvent OnBoosterReward;

    public static event PawnPawnStatePawnStateEvent OnPawnStateChange;

    public static event SuperMoveStateEvent OnSuperMoveStateChange;

    /// <summary>
    /// Challenge events carry one string; EnemyZeroHp and BoosterUse are the only raise methods
    /// that feed them.
    /// </summary>
    public static event ChallengeEvent ChallengeDeadEnemy;
    public static event ChallengeEvent ChallengeBoosterUse;

    /// <summary>
    /// Tutorial events all hand over the Tuto object whose step, completion, reset, active or ready
    /// state changed.
    /// </summary>
    public static event TutoEvent OnTutoStepCompleted;
    public static event TutoEvent OnTutoCompleted;
    public static event TutoEvent OnTutoResetted;
    public static event TutoEvent OnTutoActiveStateChanged;
    public static event TutoEvent OnTutoReadyStateChanged;

    public static event PawnMenuAnimControllerEvent OnAnimationEnded;

    public static event GameObjectAnimationEventInfoEvent OnAnimSfxEvent;
    public static event GameObjectAnimationEventInfoEvent OnSlowMotionEvent;

    /// <summary>
    /// Carries which audio channel changed and its new volume ratio as a float.
    /// </summary>
    public static event AudioVolumeChangeEvent OnAudioVolumeChange;

    public static event BoosterTypeEvent OnUseBooster;
    /// <summary>
    /// Purchase and obtain share one signature: the shop type and the item's name.
    /// </summary>
    public static event ShopTypeStringEvent OnItemPurchased;
    public static event ShopTypeStringEvent OnItemObtained;

    public static event MusicEvent OnPlayMusic;

    public static event IntVectorEvent OnSuperMoveTouchPoint;

    public static event FloatEvent OnSuperMoveRatioDecreased;

    public static event BoolEvent OnChargeAnimTrigger;

    /// <summary>
    /// A skin change arrives first as a request by two names; OnEquipSkin carries a PlayerCharacter
    /// instead.
    /// </summary>
    public static event StringStringEvent OnSkinChangeRequest;
    public static event PlayerCharacterEvent OnEquipSkin;

    public static event HitableTouchEvent OnSuperMoveTagged;

    /// <summary>
    /// Online-service results: the loaded achievement list, and a leaderboard id with a success
    /// flag.
    /// </summary>
    public static event ListGPGSAchievement OnAchievementsGPLoaded;
    public static event StringBoolEvent OnDidSubmitScore;


    /// <summary>
    /// Every raise method follows this pattern. The null check turns a raise with no handlers into
    /// a no-op; calling a null delegate would throw NullReferenceException.
    /// </summary>
    public static void GameStart()
    {
        if (OnGameStart != null)
        {
            OnGameStart();
        }
    }

    public static void GameRestart()
    {
        if (OnGameRestart != null)
        {
            OnGameRestart();
        }
    }
    
    public static void GameQuit()
    {
        if (OnGameQuit != null)
        {
            OnGameQuit();
        }
    }

    public static void GameLose()
    {
        if (OnGameLose != null)
        {
            OnGameLose();
        }
    }

    public static void GameWin()
    {
        if (OnGameWin != null)
        {
            OnGameWin();
        }
    }

    public static void GameEnd()
    {
        if (OnGameEnd != null)
        {
            OnGameEnd();
        }
    }

    /// <summary>
    /// Raises OnChangeScene, then loads the scene by name. The load happens whether or not anyone
    /// listens. Handlers run while the current scene's objects still exist, because they are called
    /// before the load is requested. If a handler throws, the exception leaves this method before
    /// Application.LoadLevel is reached, so the scene is not changed.
    /// </summary>
    public static void ChangeScene(string sceneName)
    {
        if (OnChangeScene != null)
        {
            OnChangeScene();
        }

        Application.LoadLevel(sceneName);
    }

    public static void SuperAvailable()
    {
        if (OnSuperAvailable != null)
        {
            OnSuperAvailable();
        }
    }

    public static void SuperNotAvailable()
    {
        if (OnSuperNotAvailable != null)
        {
            OnSuperNotAvailable();
        }
    }

    public static void BoughtPowerMove()
    {
        if (OnPowerMoveBought != null)
        {
            OnPowerMoveBought();
        }
    }

    /// <summary>
    /// The log line is written only when a handler is attached. With no subscribers this method
    /// does nothing at all, not even logging.
    /// </summary>
    public static void OpenedAssignedMovesPanel()
    {
        if (OnAssignedMovesPanelOpened != null)
        {
            Debug.Log("OpenedAssignedMovesPanel.");

            OnAssignedMovesPanelOpened();
        }
    }

    public static void EquippedPowerMove()
    {
        if (OnPowerMoveEquipped != null)
        {
            OnPowerMoveEquipped();
        }
    }

    public static void CurrencyPackAnimationEnded()
    {
        if (OnCurrencyPackAnimationEnd != null)
        {
            OnCurrencyPackAnimationEnd();
        }
    }

    public static void EnemyTouchedDuringSuperInput()
    {
        if (OnEnemyTouchedDuringSuperInput != null)
        {
            OnEnemyTouchedDuringSuperInput();
        }
    }    

    /// <summary>
    /// MenuState is passed through unchanged; every handler sees the same value.
    /// </summary>
    public static void GUIStateChanged(GUIManager.MenuState state)
    {
        if (OnGUIStateChanged != null)
        {
            OnGUIStateChanged(state);
        }
    }

    public static void PawnSpawned(Pawn pawn)
    {
        if (OnPawnSpawned!=null)
        {
            OnPawnSpawned(pawn);
        }
    }

    public static void PawnDestroyed(Pawn pawn)
    {
        if (OnPawnDestroyed != null)
        {
            OnPawnDestroyed(pawn);
        }
    }

    /// <summary>
    /// The target goes first and the instigator pawn second. Swapping them at a call site would
    /// compile only if the types happened to allow it, so keep this order.
    /// </summary>
    public static void CurrentEnemySet(Hitable hitableTarget, Pawn instigatorPawn)
    {
        if (OnCurrentEnemySet != null)
        {
            OnCurrentEnemySet(hitableTarget, instigatorPawn);
        }
    }

    public static void CurrentEnemyUnset(Hitable hitableTarget, Pawn instigatorPawn)
    {
        if (OnCurrentEnemyUnset != null)
        {
            OnCurrentEnemyUnset(hitableTarget, instigatorPawn);
        }
    }

    public static void AttackStateStart(Pawn pawn)
    {
        if (OnAttackStateStart != null)
        {
            OnAttackStateStart(pawn);
        }
    }

    public static void AttackStateEnd(Pawn pawn)
    {
        if (OnAttackStateEnd != null)
        {
            OnAttackStateEnd(pawn);
        }
    }    

    public static void PawnDead(Pawn pawn)
    {
        if (OnPawnDead != null)
        {
            OnPawnDead(pawn);
        }
    }

    public static void SpawnEnemy(Pawn pawn)
    {
        if (OnSpawnEnemy != null)
        {
            OnSpawnEnemy(pawn);
        }
    }

    /// <summary>
    /// Raises ChallengeDeadEnemy only when a handler is attached and the pawn is an enemy, passing
    /// the pawn's pawnType as the challenge parameter. It does not raise OnHpZero or OnPawnDead.
    /// Because &amp;&amp; stops at the first false test, pawn is read only when a handler exists. A
    /// null pawn is ignored with no subscribers but throws NullReferenceException once there is
    /// one.
    /// </summary>
    public static void EnemyZeroHp(Pawn pawn)
    {
        if (ChallengeDeadEnemy != null && pawn.isEnemy)
        {
            ChallengeDeadEnemy(pawn.pawnType);
        }
    }

    /// <summary>
    /// The name is forwarded as given; String is the same type as string.
    /// </summary>
    public static void BoosterUse(String boosterName)
    {
        if (ChallengeBoosterUse != null)
        {
            ChallengeBoosterUse(boosterName);
        }
    }

    /// <summary>
    /// All six arguments are forwarded in their declared order, so each handler sees exactly what
    /// the caller passed.
    /// </summary>
    public static void TargetHit(Hitable instigator, Hitable target, bool lastTriggerInSequence, bool isCharged, AnimationEventInfo animationEventInfo, int damage)
    {
        if (OnTargetHit != null)
        {
            OnTargetHit(instigator, target, lastTriggerInSequence, isCharged, animationEventInfo, damage);
        }
    }

    public static void TargetCounterHit(Hitable instigator, Hitable target)
    {
        if (OnTargetCounterHit != null)
        {
            OnTargetCounterHit(instigator, target);
        }
    }

    public static void NonPawnHit(Hitable instigator, Hitable target)
    {
        if (OnNonPawnHit != null)
        {
            OnNonPawnHit(instigator, target);
        }
    }

    public static void ComboStreakChanged(int intValue)
    {
        if (OnComboStreakChanged != null)
        {
            OnComboStreakChanged(intValue);
        }
    }

    public static void PawnTagSet(Pawn pawn)
    {
        if (OnPawnTagSet != null)
        {
            OnPawnTagSet(pawn);
        }
    }

    public static void PawnTagUnset(Pawn pawn)
    {
        if (OnPawnTagUnset != null)
        {
            OnPawnTagUnset(pawn);
        }
    }
    
    public static void PawnTagActionChange(Hitable hitable, int value1)
    {
        if (OnPawnTagActionChange != null)
        {
            OnPawnTagActionChange(hitable, value1);
        }
    }

    public static void CoinsReward(Pawn pawn, int value1)
    {
        if (OnCoinsReward != null)
        {
            OnCoinsReward(pawn, value1);
        }
    }

    public static void PaddosReward(Pawn pawn, int value1)
    {
        if (OnPaddosReward != null)
        {
            OnPaddosReward(pawn, value1);
        }
    }

    public static void BoosterReward(Pawn pawn, int value1)
    {
        if (OnBoosterReward != null)
        {
            OnBoosterReward(pawn, value1);
        }
    }

    public static void AttackAnimEnd(Pawn pawn)
    {
        if (OnAttackAnimEnd != null)
        {
            OnAttackAnimEnd(pawn);
        }
    }

    public static void PlayerTargetHitSuccess(Pawn.AttackInput attackInput, bool isCharged, int damage)
    {
        if (OnPlayerTargetHitSuccess != null)
        {
            OnPlayerTargetHitSuccess(attackInput, isCharged, damage);
        }
    }

    /// <summary>
    /// Int64 is long, so this matches OnScoreChanged's delegate; for example
    /// ScoreChanged(5000000000) reaches handlers as 5,000,000,000 with no truncation.
    /// </summary>
    public static void ScoreChanged(Int64 score)
    {
        if (OnScoreChanged != null)
        {
            OnScoreChanged(score);
        }
    }

    public static void KillsChanged(int kills)
    {
        if (OnKillsChanged != null)
        {
            OnKillsChanged(kills);
        }
    }

    public static void NewAttackTypeExecuted(Pawn.AttackType attackType)
    {
        if (OnNewAttackTypeExecuted != null)
        {
            OnNewAttackTypeExecuted(attackType);
        }
    }

    public static void LastScoreChanged(ScoreElements scoreElements)
    {
        if (OnLastScoreChanged != null)
        {
            OnLastScoreChanged(scoreElements);
        }
    }

    /// <summary>
    /// The id identifies which touch ended and is forwarded as is.
    /// </summary>
    public static void TouchReleased(int touchId)
    {
        if (OnTouchReleased != null)
        {
            OnTouchReleased(touchId);
        }
    }

    public static void PawnDizzyStart(Pawn pawn)
    {
        if (OnPawnDizzyStart != null)
        {
            OnPawnDizzyStart(pawn);
        }
    }

    public static void PawnDizzyEnd(Pawn pawn)
    {
        if (OnPawnDizzyEnd != null)
        {
            OnPawnDizzyEnd(pawn);
        }
    }

    /// <summary>
    /// Only the charge start carries AnimationEventInfo; AttackChargeEnd and AttackChargeReleased
    /// pass just the pawn.
    /// </summary>
    public static void AttackChargeStart(Pawn pawn, AnimationEventInfo animationEventInfo)
    {
        if (OnAttackChargeStart != null)
        {
            OnAttackChargeStart(pawn, animationEventInfo);
        }
    }

    public static void AttackChargeEnd(Pawn pawn)
    {
        if (OnAttackChargeEnd != null)
        {
            OnAttackChargeEnd(pawn);
        }
    }

    public static void AttackChargeReleased(Pawn pawn)
    {
        if (OnAttackChargeReleased != null)
        {
            OnAttackChargeReleased(pawn);
        }
    }

    /// <summary>
    /// Both states are given by the caller; this method neither checks that they differ nor changes
    /// the pawn.
    /// </summary>
    public static void PawnStateChange(Pawn pawn, Pawn.PawnState oldState, Pawn.PawnState newState)
    {
        if (OnPawnStateChange != null)
        {
            OnPawnStateChange(pawn, oldState, newState);
        }
    }

    public static void CameraShake(int cameraShakeIndex)
    {
        if (OnCameraShake != null)
        {
            OnCameraShake(cameraShakeIndex);
        }
    }

    public static void AttackMovesUsedChanged(int newValue)
    {
        if (OnAttackMovesUsedChanged != null)
        {
            OnAttackMovesUsedChanged(newValue);
        }
    }

    /// <summary>
    /// The multiplier comes first and the variety-attack count second, both sent as given.
    /// </summary>
    public static void SuperMoveMultiplierChanged(int newValue, int varietyAttackCount)
    {
        if (OnSuperMoveMultiplierChanged != null)
        {
            OnSuperMoveMultiplierChanged(newValue, varietyAttackCount);
        }
    }

    /// <summary>
    /// CounterableSet and CounterableUnset form a pair, so a listener that keeps state on the first
    /// should also subscribe to the second.
    /// </summary>
    public static void CounterableSet(Hitable hitable)
    {
        if (OnCounterableSet != null)
        {
            OnCounterableSet(hitable);
        }
    }

    public static void CounterableUnset(Hitable hitable)
    {
        if (OnCounterableUnset != null)
        {
            OnCounterableUnset(hitable);
        }
    }

    public static void HitableActivate(Hitable hitable)
    {
        if (OnHitableActivate != null)
        {
            OnHitableActivate(hitable);
        }
    }

    public static void HitableDeactivate(Hitable hitable)
    {
        if (OnHitableDeactivate != null)
        {
            OnHitableDeactivate(hitable);
        }
    }

    public static void HitableSwiped(Hitable hitable)
    {
        if (OnHitableSwiped != null)
        {
            OnHitableSwiped(hitable);
        }
    }

    public static void AddForSuperMove(Hitable hitable)
    {
        if (OnAddForSuperMove != null)
        {
            OnAddForSuperMove(hitable);
        }
    }

    /// <summary>
    /// Takes a GameObject, while PawnDead and EnemyZeroHp take a Pawn; each is a separate event,
    /// and raising one does not raise the others.
    /// </summary>
    public static void HpZero(GameObject gameObject)
    {
        if (OnHpZero != null)
        {
            OnHpZero(gameObject);
        }
    }

    public static void SuperMoveStateChange(FightManager.SuperMoveState newSuperMoveState)
    {
        if (OnSuperMoveStateChange != null)
        {
            OnSuperMoveStateChange(newSuperMoveState);
        }
    }

    public static void TutoStepCompleted(Tuto tuto)
    {
        if (OnTutoStepCompleted != null)
        {
            OnTutoStepCompleted(tuto);
        }
    }

    public static void TutoCompleted(Tuto tuto)
    {
        if (OnTutoCompleted != null)
        {
            OnTutoCompleted(tuto);
        }
    }

    public static void TutoResetted(Tuto tuto)
    {
        if (OnTutoResetted != null)
        {
            OnTutoResetted(tuto);
        }
    }

    public static void TutoActiveStateChanged(Tuto tuto)
    {
        if (OnTutoActiveStateChanged != null)
        {
            OnTutoActiveStateChanged(tuto);
        }
    }

    public static void TutoReadyStateChanged(Tuto tuto)
    {
        if(OnTutoReadyStateChanged != null)
        {
            OnTutoReadyStateChanged(tuto);
        }
    }

    public static void AnimationEnded(PawnMenuAnimController controller)
    {
        if (OnAnimationEnded != null)
        {
            OnAnimationEnded(controller);
        }
    }

    /// <summary>
    /// GoOutScreen and GoInScreen share a signature; the caller's limitX value reaches handlers
    /// unchanged.
    /// </summary>
    public static void GoOutScreen(GameObject gameObject, float limitX)
    {
        if (OnGoOutScreen != null)
        {
            OnGoOutScreen(gameObject, limitX);
        }
    }

    public static void GoInScreen(GameObject gameObject, float limitX)
    {
        if (OnGoInScreen != null)
        {
            OnGoInScreen(gameObject, limitX);
        }
    }

    public static void FaceSetup(GameObject meshObject, GameObject faceObject)
    {
        if (OnFaceSetup != null)
        {
            OnFaceSetup(meshObject, faceObject);
        }
    }

    /// <summary>
    /// AnimSfxEvent and SlowMotionEvent take the same arguments but go to separate events, so a
    /// handler hears only the one it subscribed to.
    /// </summary>
    public static void AnimSfxEvent(GameObject gameObject, AnimationEventInfo aei)
    {
        if (OnAnimSfxEvent != null)
        {
            OnAnimSfxEvent(gameObject, aei);
        }
    }

    public static void SlowMotionEvent(GameObject gameObject, AnimationEventInfo aei)
    {
        if (OnSlowMotionEvent != null)
        {
            OnSlowMotionEvent(gameObject, aei);
        }
    }

    public static void AnimHitTrigger(Pawn pawn)
    {
        if (OnAnimHitTrigger != null)
        {
            OnAnimHitTrigger(pawn);
        }
    }

    public static void ThrowGround(Pawn pawn)
    {
        if (OnThrowGround != null)
        {
            OnThrowGround(pawn);
        }
    }

    public static void BombExplode(GameObject gameObject)
    {
        if (OnBombExplode != null)
        {
            OnBombExplode(gameObject);
        }
    }

    public static void BombExplodeSfxEnd(GameObject gameObject)
    {
        if(OnBombExplodeSfxEnd != null)
        {
            OnBombExplodeSfxEnd(gameObject);
        }
    }

    /// <summary>
    /// The float ratio is not clamped here, so handlers receive whatever the caller passes.
    /// </summary>
    public static void AudioVolumeChange(VolumeSetter.AudioType audioType, float volumeRatio)
    {
        if (OnAudioVolumeChange != null)
        {
            OnAudioVolumeChange(audioType, volumeRatio);
        }
    }

    public static void UseBooster(BoostersManager.BoosterType boosterType)
    {
        if (OnUseBooster != null)
        {
            OnUseBooster(boosterType);
        }
    }

    /// <summary>
    /// ItemPurchased and ItemObtained go to different events with the same arguments, so
    /// subscribing to one does not deliver the other.
    /// </summary>
    public static void ItemPurchased(MenuManager.EShopType shopType, string itemName)
    {
        if (OnItemPurchased != null)
        {
            OnItemPurchased(shopType, itemName);
        }
    }

    public static void ItemObtained(MenuManager.EShopType shopType, string itemName)
    {
        if (OnItemObtained != null)
        {
            OnItemObtained(shopType, itemName);
        }
    }

    /// <summary>
    /// Forwards the music type and prefab name as given; an empty or null name reaches handlers
    /// unchanged.
    /// </summary>
    public static void PlayMusic(SoundManager.MusicType musicType, string prefabName)
    {
        if (OnPlayMusic != null)
        {
            OnPlayMusic(musicType, prefabName);
        }
    }

    public static void PawnMeshAttached(GameObject gameObject)
    {
        if (OnPawnMeshAttached != null)
        {
            OnPawnMeshAttached(gameObject);
        }
    }

    /// <summary>
    /// Wave number first, total second; for example NewEnnemyWave(2, 5) reaches handlers as (2, 5).
    /// </summary>
    public static void NewEnnemyWave(int waveNumber, int waveTotal)
    {
        if (OnNewEnnemyWave != null)
        {
            OnNewEnnemyWave(waveNumber, waveTotal);
        }
    }

    public static void BombCountered()
    {
        if (OnBombCountered != null)
        {
            OnBombCountered();
        }
    }

    public static void DodgeByAirAttack()
    {
        if (OnDodgeByAirAttack != null)
        {
            OnDodgeByAirAttack();
        }
    }

    public static void DodgeByGroundAttack()
    {
        if (OnDodgeByGroundAttack != null)
        {
            OnDodgeByGroundAttack();
        }
    }

    /// <summary>
    /// EnemyCounterAttack and EnemyCounterAttackEnd form a start/end pair with the same argument
    /// order.
    /// </summary>
    public static void EnemyCounterAttack(Hitable instigator, Hitable target)
    {
        if (OnEnemyCounterAttack != null)
        {
            OnEnemyCounterAttack(instigator, target);
        }
    }

    public static void EnemyCounterAttackEnd(Hitable instigator, Hitable target)
    {
        if(OnEnemyCounterAttackEnd != null)
        {
            OnEnemyCounterAttackEnd(instigator, target);
        }    
    }

    public static void HitGuardedFromBack(Hitable instigator, Hitable target)
    {
        if (OnHitGuardedFromBack != null)
        {
            OnHitGuardedFromBack(instigator, target);
        }
    }    

    /// <summary>
    /// Unlike the other hit events here, this one passes only the instigator, typed as Pawn.
    /// </summary>
    public static void HitFrontAndBack(Pawn instigator)
    {
        if(OnHitFrontAndBack != null)
        {
            OnHitFrontAndBack(instigator);
        }
    }

    public static void PreventJumpByLaunch()
    {
        if (OnPreventJumpByLaunch != null)
        {
            OnPreventJumpByLaunch();
        }
    }

    public static void ShowAchievements()
    {
        if (OnShowAchievements != null)
        {
            OnShowAchievements();
        }
    }

    public static void ShowLeaderboards()
    {
        if (OnShowLeaderboards != null)
        {
            OnShowLeaderboards();
        }
    }

    public static void ResetAchievements()
    {
        if (OnResetAchievements != null)
        {
            OnResetAchievements();
        }
    }

    /// <summary>
    /// The best score and the floor it belongs to go out together, so a handler needs no separate
    /// lookup for the floor.
    /// </summary>
    public static void SetBestScoreForFloor(Int64 bestScore, int floor)
    {
        if (OnSetBestScoreForFloor != null)
        {
            OnSetBestScoreForFloor(bestScore, floor);
        }
    }

    public static void SetScoreVictorySolo(Int64 score, int floor)
    {
        if (OnSetScoreVictorySolo != null)
        {
            OnSetScoreVictorySolo(score, floor);
        }
    }

    public static void SetScoreVictoryMulti(Int64 score, int floor)
    {
        if (OnSetScoreVictoryMulti != null)
        {
            OnSetScoreVictoryMulti(score, floor);
        }
    }

    public static void PerfectFlow(int level)
    {
        if (OnPerfectFlow != null)
        {
            OnPerfectFlow(level);
        }
    }

    /// <summary>
    /// The multiplayer best score goes out alone; the best multiplayer floor is sent separately by
    /// SetBestFloorMulti.
    /// </summary>
    public static void SetBestScoreForMulti(Int64 score)
    {
        if (OnSetBestScoreForMulti != null)
        {
            OnSetBestScoreForMulti(score);
        }
    }

    public static void SetBestFloorMulti(int floor)
    {
        if (OnSetBestFloorMulti != null)
        {
            OnSetBestFloorMulti(floor);
        }
    }

    public static void SaveAttack()
    {
        if (OnSaveAttack != null)
        {
            OnSaveAttack();
        }
    }

    public static void SaveCharacter()
    {
        if (OnSaveCharacter != null)
        {
            OnSaveCharacter();
        }
    }

    public static void TrophyUnlocked()
    {
        if (OnTrophyUnlocked != null)
        {
            OnTrophyUnlocked();
        }
    }

    public static void FirstOnFloor(int floor)
    {
        if (OnFirstOnFloor != null)
        {
            OnFirstOnFloor(floor);
        }
    }

    /// <summary>
    /// Both rescue counts are forwarded as plain ints, with no check that they are zero or more.
    /// </summary>
    public static void SetRescueSuccessCount(int count)
    {
        if (OnSetRescueSuccessCount != null)
        {
            OnSetRescueSuccessCount(count);
        }
    }

    public static void SetAskRescueCount(int count)
    {
        if (OnSetAskRescueCount != null)
        {
            OnSetAskRescueCount(count);
        }
    }

    public static void AirAttackHit(int count)
    {
        if (OnAirAttackHit != null)
        {
            OnAirAttackHit(count);
        }
    }

    public static void InteractiveWelcomeElementEarned()
    {
        if (OnInteractiveWelcomeElementEarned != null)
        {
            OnInteractiveWelcomeElementEarned();
        }
    }

    /// <summary>
    /// Vector3 is a struct, so each handler gets a copy of the point and cannot change the caller's
    /// value.
    /// </summary>
    public static void SuperMoveTouchPoint(int index, Vector3 point)
    {
        if (OnSuperMoveTouchPoint != null)
        {
            OnSuperMoveTouchPoint(index, point);
        }
    }

    public static void VariableMotionStart()
    {
        if (OnVariableMotionStart != null)
        {
            OnVariableMotionStart();
        }
    }

    public static void VariableMotionEnd()
    {
        if (OnVariableMotionEnd != null)
        {
            OnVariableMotionEnd();
        }
    }

    public static void ReadyScreenEnd()
    {
        if (OnReadyScreenEnd != null)
        {
            OnReadyScreenEnd();
        }
    }

    public static void GameOverSceneReady()
    {
        if (OnGameOverSceneReady != null)
        {
            OnGameOverSceneReady();
        }
    }

    /// <summary>
    /// TutoFreezeGame and TutoUnfreezeGame are separate argument-free events; nothing here enforces
    /// that they alternate.
    /// </summary>
    public static void TutoFreezeGame()
    {
        if (OnTutoFreezeGame != null)
        {
            OnTutoFreezeGame();
        }
    }

    public static void TutoUnfreezeGame()
    {
        if (OnTutoUnfreezeGame != null)
        {
            OnTutoUnfreezeGame();
        }
    }

    public static void BossEscape()
    {
        if (OnBossEscape != null)
        {
            OnBossEscape();
        }
    }

    /// <summary>
    /// The new ratio is passed as given; this method does not compare it with an earlier value.
    /// </summary>
    public static void SuperMoveRatioDecreased(float newValue)
    {
        if (OnSuperMoveRatioDecreased != null)
        {
            OnSuperMoveRatioDecreased(newValue);
        }
    }
    
    /// <summary>
    /// true and false share one event, so handlers branch on playerCharging to tell the two apart.
    /// </summary>
    public static void ChargeAnimTrigger(bool playerCharging)
    {
        if (OnChargeAnimTrigger != null)
        {
            OnChargeAnimTrigger(playerCharging);
        }
    }

    /// <summary>
    /// The request names the pawn first and the skin second, both as plain strings.
    /// </summary>
    public static void SkinChangeRequest(string pawnName, string skinName)
    {
        if (OnSkinChangeRequest != null)
        {
            OnSkinChangeRequest(pawnName, skinName);
        }
    }

    public static void EquipSkin(PlayerCharacter playerCharacter)
    {
        if (OnEquipSkin != null)
        {
            OnEquipSkin(playerCharacter);
        }
    }

    public static void SuperMoveTagged(Hitable hitable, TouchInput touchInput)
    {
        if (OnSuperMoveTagged != null)
        {
            OnSuperMoveTagged(hitable, touchInput);
        }
    }

    /// <summary>
    /// Every handler receives the same List instance, so a handler that adds, removes or reorders
    /// items changes what later handlers and the caller see.
    /// </summary>
    public static void AchievementsGPLoaded(List<GPGSAchievement> achievementGPList)
    {
        if (OnAchievementsGPLoaded != null)
        {
            OnAchievementsGPLoaded(achievementGPList);
        }
    }

    /// <summary>
    /// The leaderboard id and the success flag are sent together, so failures are reported through
    /// this same event as successes.
    /// </summary>
    public static void DidSubmitScore(string leaderboardId, bool success)
    {
        if (OnDidSubmitScore != null)
        {
            OnDidSubmitScore(leaderboardId, success);
        }
    }
}
