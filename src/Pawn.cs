/*
 * Holds the shared fighting state of one character: its current PawnState, dizzy timer, hit and
 * propulsion flags, enemy level, and an HP view that forwards to a Hitable component on the same
 * object. Static tables turn the attack-input, attack-type, combo and state enums into strings and
 * colors by their integer value, and two dictionaries map strings back to enums. Awake loads
 * effect prefabs and caches the Hitable and sensor radius; Start gives the pawn an id, resets its
 * values, announces the spawn and subscribes to GameEventManager; OnDestroy unsubscribes. The
 * pawnState, currentEnemy and isDizzy setters raise GameEventManager events, and Update advances
 * the timers and clears the flags that last only until the next frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Pawn : MonoBehaviour {
	/// <summary>
	/// The declaration order is load-bearing: attackInputStrings and attackInputColors are indexed
	/// by (int)AttackInput, and the power-move checks compare ranges (PowerMoveA1..PowerMoveA2,
	/// PowerMoveB1..PowerMoveB2), so inserting a value means updating both tables and those range
	/// checks.
	/// </summary>
	public enum AttackInput {
		Normal,
		NormalShort,
		NormalBridge,
		Counter,
		CounterMiss,
		PowerMoveA1,
		PowerMoveA2,
		PowerMoveB1,
		PowerMoveB2,
		Air,
		SuperMove,
		Rush,	// distance attack
		Jump,	// distance attack
		Projectile,	// distance attack
		None,
	}

	/// <summary>
	/// Order must match attackTypeStrings, which GetAttackTypeString indexes by (int)AttackType.
	/// </summary>
	public enum AttackType {
		Normal,
		Counter,
		PowerMove,
		Air,
		None,
	}

	/// <summary>
	/// Count doubles as the "no match" result of ConvertAttackInputToAttackTypeCombo;
	/// attackTypeComboStrings has ten entries, so Count maps to "none".
	/// </summary>
	public enum AttackTypeCombo {
		Normal,
		Counter,
		Charged,
		Air,
		PowerMoveA1,
		PowerMoveA2,
		PowerMoveB1,
		PowerMoveB2,
		SuperMove,
		Count
	}

	/// <summary>
	/// Order must match pawnStateStrings, with twenty entries on each side; a state added without a
	/// string makes GetPawnStateString throw IndexOutOfRangeException.
	/// </summary>
	public enum PawnState {
		Idle,
		Moving,
		MoveToAttack,
		Attack,
		ReceiveHit,
		ReceiveHitDead,
		ReceiveHitPropulsed,
		IdleGround,
		GettingUp,
		Guard,
		GuardEnd,
		Dizzy,
		CounterGuard,
		DistanceAttackAnticipationRush,
		DistanceAttackAnticipationJump,
		DistanceAttackAnticipationProjectile,
		Victory,
		TreasureDead,
		Morph,
		None,
	}

	private static string[] pawnStateStrings = {"idle", "move", "move_to_attack", "attack", "receive_hit", "receive_hit_dead", "receive_hit_propulsed",
		"idle_ground", "getting_up", "guard", "guard_end", "dizzy", "counter_guard", "distance_attack_anticipation_rush",
		"distance_attack_anticipation_jump", "distance_attack_anticipation_projectile", "victory", "treasure_dead", "morph", "none"};

	// Attack type == kind of damage modifier
	private static string[] attackTypeStrings = {"normal", "counter", "power_move", "air", "none"};
	/// <summary>
	/// Reverse lookup used by GetAttackTypeFromString; because it goes through the indexer, an
	/// unknown string throws KeyNotFoundException instead of returning a default.
	/// </summary>
	private static Dictionary<string, AttackType> attackTypeDict = new Dictionary<string, AttackType>() {
		{attackTypeStrings[0], AttackType.Normal},
		{attackTypeStrings[1], AttackType.Counter},
		{attackTypeStrings[2], AttackType.PowerMove},
		{attackTypeStrings[3], AttackType.Air},
		{attackTypeStrings[4], AttackType.None}
	};

	// Attack combo type == input + state dependent rule to determine the animation ID to use
	private static string[] attackTypeComboStrings = {"normal", "counter", "charge", "air", "power move 1", "power move 2", "power move 3", "power move 4",
		"super_move", "none"};

	private static string[] attackInputStrings = {"normal", "normal_short", "normal_bridge", "counter", "counter_miss", "power_move_a1", "power_move_a2", "power_move_b1", "power_move_b2",
		"air", "super_move", "rush", "jump", "projectile", "none"};
	/// <summary>
	/// Reverse lookup for GetAttackInputFromString; as with attackTypeDict, an unknown string
	/// throws KeyNotFoundException.
	/// </summary>
	private static Dictionary<string, AttackInput> attackInputDict = new Dictionary<string, AttackInput>() {
		{attackInputStrings[0], AttackInput.Normal},
		{attackInputStrings[1], AttackInput.NormalShort},
		{attackInputStrings[2], AttackInput.NormalBridge},
		{attackInputStrings[3], AttackInput.Counter},
		{attackInputStrings[4], AttackInput.CounterMiss},
		{attackInputStrings[5], AttackInput.PowerMoveA1},
		{attackInputStrings[6], AttackInput.PowerMoveA2},
		{attackInputStrings[7], AttackInput.PowerMoveB1},
		{attackInputStrings[8], AttackInput.PowerMoveB2},
		{attackInputStrings[9], AttackInput.Air},
		{attackInputStrings[10], AttackInput.SuperMove},
		{attackInputStrings[11], AttackInput.Rush},
		{attackInputStrings[12], AttackInput.Jump},
		{attackInputStrings[13], AttackInput.Projectile},
		{attackInputStrings[14], AttackInput.None}
	};

	/// <summary>
	/// Key for the GameParameters and PlayerParameters lookups in ResetVariables and
	/// GetDamageForAttackInput; Start replaces null or empty with "default" before ResetVariables
	/// runs.
	/// </summary>
	public string pawnName = null;
	/// <summary>
	/// Key into animationEventDictionary in HasTrigger and GetDamageForAttackInput. Awake reads it,
	/// so it must already be set when the component wakes.
	/// </summary>
	public string pawnType = null; // constant name

	public bool isGamingPawn = true;

	/// <summary>
	/// Change it only through currentEnemy so that the set and unset events fire.
	/// </summary>
	private Hitable _currentEnemy = null;

	public SoundManager.CharacterVoiceType characterVoiceType {get; set;}

	private PawnState _pawnState = PawnState.Idle;
	private bool _isDizzy = false;

	public Hitable hitable {get; set;}

	public int hpMaxBonus {get; set;}
	/// <summary>
	/// Reads base plus bonus but writes only the base, so reading back after a write gives value +
	/// hpMaxBonus. For example, a base of 100 with a bonus of 20 reads as 120. Without a Hitable it
	/// reads 0 and discards writes.
	/// </summary>
	public int hpMax {
		get {
			int hpMax_ = 0;
			if (hitable) {
				hpMax_ = hitable.hpMax + hpMaxBonus;
			}
			return hpMax_;
		}
		set {
			if (hitable) {
				hitable.hpMax = value;
			}
		}
	}

	/// <summary>
	/// Forwards straight to Hitable with no clamping here; without a Hitable it reads 0 and ignores
	/// writes.
	/// </summary>
	public int hp {
		get {
			int hp_ = 0;
			if (hitable) {
				hp_ = hitable.hp;
			}
			return hp_;
		}
		set {
			if (hitable) {
				hitable.hp = value;
			}
		}
	}

	// Enemy leveling
	public int currentLevel {get; set;}

	public void SetBaseLevel(int baseLevel) {
		int currentPlaythrough_ = 1;

		// currentPlaythrough_ is fixed at 1, so the increment term is zero: a baseLevel of 3 gives
		// 3 + 0 * increment = 3.
		currentLevel = baseLevel + (currentPlaythrough_ - 1) * Tweakables.levelIncrementPerPlaythrough;
	}

	public bool isEnemy {get; set;}
	public bool shouldFlipFacingDirection {get; set;}

	public Hitable currentEnemy {
		get {
			return _currentEnemy;
		}
		// Does nothing when the value is unchanged. Otherwise it raises CurrentEnemyUnset for the
		// old target before replacing it and CurrentEnemySet for the new one. Unity's bool
		// conversion treats a destroyed object as absent, so no event is raised for it.
		set {
			if (_currentEnemy != value) {
				if (_currentEnemy) {
					GameEventManager.CurrentEnemyUnset(_currentEnemy, this);
				}

				_currentEnemy = value;

				if (_currentEnemy) {
					GameEventManager.CurrentEnemySet(_currentEnemy, this);
				}
			}
		}
	}

	public bool isCurrentEnemy {get; set;}

	public PawnState pawnState
	{
		get {
			return _pawnState;
		}
		set
		{
			// PawnStateChange fires on every assignment, even when the state is the same; the
			// remaining steps run only on an actual change.
			GameEventManager.PawnStateChange(this, _pawnState, value);

			if (value != _pawnState)
			{
				// We invalidate the current target if exit state attack and if it's the current enemy
				if (IsAttackState(_pawnState) && !IsAttackState(value) && currentEnemy) {
					currentEnemy = null;
				}

				if (IsAttackState(_pawnState) && !IsAttackState(value)) {
					GameEventManager.AttackStateEnd(this);
				}

				_pawnState = value;

				// Tests the new state, so moving from one attack state to another (MoveToAttack to
				// Attack, for example) raises AttackStateStart again without an AttackStateEnd in
				// between.
				if (IsAttackState(pawnState)) {
					GameEventManager.AttackStateStart(this);
				}
			}
		}
	}

	/// <summary>
	/// Counts as attacking: Attack, MoveToAttack, CounterGuard and the three distance-anticipation
	/// states. The last group drives the attack start and end events in the pawnState setter.
	/// </summary>
	public static bool IsAttackState(PawnState pawnState) {
		bool isAttackState_ = false;

		if (pawnState == PawnState.Attack || pawnState == PawnState.MoveToAttack || pawnState == PawnState.CounterGuard ||
			IsDistanceAttackAnticipationState(pawnState)) {
			isAttackState_ = true;
		}

		return isAttackState_;
	}

	public static bool IsReceivingHitState(PawnState pawnState) {
		bool isReceivingHit_ = false;

		if (pawnState == PawnState.ReceiveHit || pawnState == PawnState.ReceiveHitDead || pawnState == PawnState.ReceiveHitPropulsed)
			isReceivingHit_ = true;

		return isReceivingHit_;
	}

	public static bool IsDistanceAttackAnticipationState(PawnState pawnState) {
		bool isAnticipationState_ = false;

		if (pawnState == PawnState.DistanceAttackAnticipationJump || pawnState == PawnState.DistanceAttackAnticipationProjectile ||
			pawnState == PawnState.DistanceAttackAnticipationRush) {
			isAnticipationState_ = true;
		}

		return isAnticipationState_;
	}

	/// <summary>
	/// Any input that is not Rush or Projectile, including non-distance inputs, yields the Jump
	/// anticipation state.
	/// </summary>
	public static PawnState GetPawnStateForDistanceAttackInput(AttackInput attackInput) {
		PawnState pawnState_ = PawnState.DistanceAttackAnticipationJump;

		if (attackInput == AttackInput.Jump) {
			pawnState_ = PawnState.DistanceAttackAnticipationJump;
		} else if (attackInput == AttackInput.Rush) {
			pawnState_ = PawnState.DistanceAttackAnticipationRush;
		} else if (attackInput == AttackInput.Projectile) {
			pawnState_ = PawnState.DistanceAttackAnticipationProjectile;
		}

		return pawnState_;
	}

	/// <summary>
	/// Grows by deltaTime in Update, so it holds the seconds elapsed since it was last assigned; in
	/// this class only ResetVariables assigns it, setting it to 0.
	/// </summary>
	public float lastReceivedHitTime {get; set;}
	public float timeSinceSpawned {
		get; set;
	}

	public bool isLocked {get; set;}

	public static string GetPawnStateString(PawnState pawnState) {
		return pawnStateStrings[(int)pawnState];
	}

	public static string GetAttackTypeString(AttackType attackType) {
		return attackTypeStrings[(int)attackType];
	}

	public static AttackType GetAttackTypeFromString(string attackTypeString) {
		return attackTypeDict[attackTypeString];
	}

	public static string GetStringForAttackTypeCombo(AttackTypeCombo atc) {
		return attackTypeComboStrings[(int)atc];
	}

	/// <summary>
	/// A charge takes priority over the input: Counter with isCharged true yields Charged.
	/// CounterMiss, Rush, Jump, Projectile and None produce no match and yield Count.
	/// </summary>
	public static AttackTypeCombo ConvertAttackInputToAttackTypeCombo(AttackInput attackInput, bool isCharged) {
		AttackTypeCombo atc = AttackTypeCombo.Count;

		if (isCharged) {
			atc = AttackTypeCombo.Charged;
		} else if (attackInput == AttackInput.Normal || attackInput == AttackInput.NormalShort || attackInput == AttackInput.NormalBridge) {
			atc = AttackTypeCombo.Normal;
		} else if (attackInput == AttackInput.Counter) {
			atc = AttackTypeCombo.Counter;
		} else if (attackInput == AttackInput.Air) {
			atc = AttackTypeCombo.Air;
		} else if (attackInput == AttackInput.PowerMoveA1) {
			atc = AttackTypeCombo.PowerMoveA1;
		} else if (attackInput == AttackInput.PowerMoveA2) {
			atc = AttackTypeCombo.PowerMoveA2;
		} else if (attackInput == AttackInput.PowerMoveB1) {
			atc = AttackTypeCombo.PowerMoveB1;
		} else if (attackInput == AttackInput.PowerMoveB2) {
			atc = AttackTypeCombo.PowerMoveB2;
		} else if (attackInput == AttackInput.SuperMove) {
			atc = AttackTypeCombo.SuperMove;
		}

		return atc;
	}

	public bool ShouldUseBaseDamageModifier(AttackType attackType) {
		bool useBaseDamageModifier_ = true;

		// A power move returns before FightManager is consulted, so the singleton is read only for
		// other attack types.
		if (attackType == AttackType.PowerMove) {
			// Power moves are not affected by leveling
			useBaseDamageModifier_ = false;
		} else if (FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.Execution) {
			// When execution is launched, we want to spare our enemy. Therefore we will not use the leveling modifier, in order to finish him/her with a very little damage.
			useBaseDamageModifier_ = false;
		}

		return useBaseDamageModifier_;
	}

	public static string GetAttackInputString(AttackInput attackInput) {
		return attackInputStrings[(int)attackInput];
	}

	public static AttackInput GetAttackInputFromString(string attackInputString) {
		return attackInputDict[attackInputString];
	}

	// Is dizzy
	public bool isDizzy
	{
		get {
			return _isDizzy;
		}
		set
		{
			// The start and end events fire only on real transitions, so setting the same value
			// twice raises nothing.
			if (_isDizzy != value) {
				_isDizzy = value;

				if (isDizzy) {
					GameEventManager.PawnDizzyStart(this);
				} else {
					GameEventManager.PawnDizzyEnd(this);
				}
			}
		}
	}

	public float dizzyTimer {get; set;}

	// Attack info
	public AttackInfo attackInfo {get; set;}
		/// <summary>
		/// Update clears this flag on the pawn's next frame, so readers must check it within the
		/// frame in which it was set; willBeKnockedDown works the same way.
		/// </summary>
		public bool willBePropulsed {get; set;}
	/// <summary>
	/// Update keeps this set only while pawnState is ReceiveHitPropulsed and clears it in any other
	/// state.
	/// </summary>
	public bool propulsedInitiatedByPlayer {get; set;}
	public bool willBeKnockedDown {get; set;}

	// Is outside camera
	public bool isOutsideCamera {get; set;}
	public bool outRightSide {get; set;}
	public float arenaBorderMultiplier {get; set;}

	public GameObject hitInstanceFront {get; set;}
	public GameObject hitInstanceBack {get; set;}

	private static string sfxPrefabFolder = "SFX Prefabs/";

	public bool isJuggled {get; set;}
	public Pawn juggledEnemy {get; set;}

	public int pawnId { get; set; }

	/// <summary>
	/// Shared by every pawn and never reset here, so ids keep increasing across restarts;
	/// OnGameRestart does not reassign them.
	/// </summary>
	public static int nextId = 0;

	public float radiusSensor{ get; set; }

	/// <summary>
	/// Creates a shadow and two hit-sprite instances under this transform. If the
	/// PawnColliderSensor child is missing, radiusSensor keeps its default of 0; the 5.0 fallback
	/// applies only when the child exists but has no CapsuleCollider.
	/// </summary>
	protected virtual void Awake() {
		LoadSfx("ShadowSprite", this.transform);
		hitInstanceFront = LoadSfx("HitSprite", this.transform);
		hitInstanceBack = LoadSfx("HitSprite", this.transform);

		LoadAnimationEventSfx();

		// Set radiusSensor
		Transform playerSensor_ = this.transform.Find("PawnColliderSensor");
		if (playerSensor_) {
			CapsuleCollider capsuleCollider_ = playerSensor_.GetComponent<CapsuleCollider>();

			if (capsuleCollider_) {
				radiusSensor = capsuleCollider_.radius;
			} else {
				radiusSensor = 5.0f;
				Debug.LogWarning(ToString() + " missing PawnColliderSensor");
			}
		}

		// This runs in Awake, before any hp or hpMax access in Start's ResetVariables, which
		// depends on the cached reference.
		hitable = GetComponent<Hitable>();
		if (hitable == null) {
			Debug.LogWarning(ToString() + " missing component Hitable");
		}
	}

	// At the beginning of the level
	protected virtual void Start() {
		if (pawnName == null || pawnName == string.Empty) {
			pawnName = "default";
		}

		// The id is set in Start, so ToString in Awake (including its warnings) shows the default
		// 0.
		pawnId = nextId++;
		ResetVariables();

		GameEventManager.PawnSpawned(this);

		// Every pawn subscribes to these events, so each handler receives events for all pawns and
		// filters by comparing game objects.
		GameEventManager.OnCurrentEnemySet += OnCurrentEnemySet;
		GameEventManager.OnCurrentEnemyUnset += OnCurrentEnemyUnset;
		GameEventManager.OnGameRestart += OnGameRestart;
		GameEventManager.OnHpZero += OnHpZero;
	}

	protected virtual void OnDestroy() {
		GameEventManager.OnCurrentEnemySet -= OnCurrentEnemySet;
		GameEventManager.OnCurrentEnemyUnset -= OnCurrentEnemyUnset;
		GameEventManager.OnGameRestart -= OnGameRestart;
		GameEventManager.OnHpZero -= OnHpZero;

		GameEventManager.PawnDestroyed(this);
	}

	public virtual void OnGameRestart() {
		ResetVariables();
	}

	/// <summary>
	/// Enemy maximum HP is the configured base, raised by level and then capped only when the cap
	/// is positive. For example, a base of 100 at level 3 with a power of 2 gives 100 + 4 = 104,
	/// and a cap of 102 lowers it to 102. Players are forced to level 1 and use the player
	/// configuration.
	/// </summary>
	public virtual void ResetVariables() {
		if (isEnemy) {

			hpMax = GameParameters.GetInstance().getMaxHealthForCharacter(pawnName, isEnemy);

			hpMax = GetLevelModifiedHp(hpMax, currentLevel);

			int hpMaxCap_ = GameParameters.GetInstance().getMaxHealthCapForCharacter(pawnName, isEnemy);
			if (hpMaxCap_ > 0) {
				hpMax = Mathf.Min(hpMax, hpMaxCap_);
			}
		} else {
			currentLevel = 1;

			hpMax = PlayerParameters.getInstance().getMaxHealthForCharacter(pawnName);
		}

		{
			string characterVoiceTypeString = (string)GameParameters.GetInstance().GetObjectForCharacter(pawnName, isEnemy, "voice_type");

			characterVoiceType = SoundManager.GetVoiceTypeFromString(characterVoiceTypeString);
		}

		MenuGame menuGame =  MenuManager.getInstance().currentMenuGame;
		// The bonus is zeroed before hp is set, so the hpMax used below carries no bonus. Current
		// HP comes from the menu's saved health only when its played character equals this
		// pawnName.
		hpMaxBonus = 0;
		if ( menuGame != null && menuGame.GetEffectivelyPlayedCurrentCharacter().CompareTo( pawnName ) == 0 ) {
			hp = menuGame.currentHealth;
		} else {
			hp = hpMax;
		}

		// Set isCurrentEnemy
		isCurrentEnemy = false;
		// Going through the setter raises CurrentEnemyUnset when a target was set, and that
		// target's OnCurrentEnemyUnset then clears its isCurrentEnemy and isLocked.
		currentEnemy = null;
		isCurrentEnemy = false;

		shouldFlipFacingDirection = false;

		lastReceivedHitTime = 0.0f;
		timeSinceSpawned = 0.0f;
		isLocked = false;

		// isDizzy
		isDizzy = false;
		dizzyTimer = 0.0f;

		// attackInfo
		attackInfo = null;
		propulsedInitiatedByPlayer = false;
		willBePropulsed = false;
		willBeKnockedDown = false;

		// Is outside camera
		isOutsideCamera = false;
		arenaBorderMultiplier = 0.0f;

		// juggled
		isJuggled = false;
		juggledEnemy = null;
	}

	/// <summary>
	/// Loads from the Resources folder under "SFX Prefabs/", instantiated at the world origin and
	/// tilted about the X axis by the camera angle. Assigning transform.parent keeps that world
	/// pose. A missing prefab logs a warning and returns null.
	/// </summary>
	public static GameObject LoadSfx(string prefabName, Transform t) {
		GameObject sfx = null;

		string prefabPath = sfxPrefabFolder + prefabName;
		UnityEngine.Object resource_ = Resources.Load(prefabPath);
		if (resource_) {
			sfx = (GameObject)Instantiate(resource_, Vector3.zero, Quaternion.AngleAxis(Tweakables.cameraAngle, Vector3.right));
			sfx.transform.parent = t.transform;
		} else {
			Debug.LogWarning("Can't load prefab " + prefabPath + ", check that it exists");
		}
		return sfx;
	}

	/// <summary>
	/// Each trigger name found among pawnType's animation events adds its matching effect prefab(s)
	/// under this pawn; the charge trigger adds three colored variants.
	/// </summary>
	private void LoadAnimationEventSfx() {
		if (HasTrigger(pawnType, RailgunAnimatedSprite.sfxTriggerName)) {
			LoadSfx("RailgunAnimation", this.transform);
		}

		if (HasTrigger(pawnType, PhantomPunchAnimatedSprite.sfxTriggerName)) {
			LoadSfx("PhantomPunchAnimation", this.transform);
		}

		if (HasTrigger(pawnType, ImpactGroundAnimatedSprite.sfxTriggerName)) {
			LoadSfx("ImpactGroundAnimation", this.transform);
			LoadSfx("ImpactGroundGroundAnimation", this.transform);
		}

		if (HasTrigger(pawnType, SmokeAnimatedSprite.sfxTriggerName)) {
			LoadSfx("SmokeAnimation", this.transform);
		}

		if (HasTrigger(pawnType, LesterGunSfxAnimatedSprite.sfxTriggerName)) {
			LoadSfx("LesterGunSfxAnimations", this.transform);
		}

		if (HasTrigger(pawnType, HadokenChargeSfxAnimatedSprite.sfxTriggerName)) {
			LoadSfx("HadokenChargeBlueAnimation", this.transform);
			LoadSfx("HadokenChargeRedAnimation", this.transform);
			LoadSfx("HadokenChargePurpleAnimation", this.transform);
		}

		if (HasTrigger(pawnType, ShoryukenSfx.sfxTriggerName)) {
			LoadSfx("ShoryukenSfx", this.transform);
		}

		if (HasTrigger(pawnType, LightningKickSfx.sfxTriggerName)) {
			LoadSfx("LightningKickSfx", this.transform);
		}

		if (HasTrigger(pawnType, ElectricThunderAnimatedSprite.sfxTriggerName)) {
			LoadSfx("ElectricThunderAnimation", this.transform);
		}
	}

	/// <summary>
	/// Linear search of pawnType's event list for an exact, case-sensitive trigger name; a type
	/// with no dictionary entry returns false.
	/// </summary>
	private bool HasTrigger(string pawnType_, string triggerName) {
		bool hasTrigger_ = false;

		List<AnimationEventInfo> animEventInfoList;
		if (GameParameters.GetInstance().animationEventDictionary.TryGetValue(pawnType_, out animEventInfoList)) {
			foreach (AnimationEventInfo animEventInfo in animEventInfoList) {
				if (string.Equals(animEventInfo.triggerName, triggerName)) {
					hasTrigger_ = true;
					break;
				}
			}
		}
		return hasTrigger_;
	}

	/// <summary>
	/// Levels of 1 or below return the base unchanged. Above that, the code adds (level - 1) raised
	/// to hpModifierPower, truncated to an int: level 3 with a power of 2 adds 4.
	/// </summary>
	private int GetLevelModifiedHp(int baseHp, int level_) {
		int hp_ = baseHp;
		if (level_ > 1) {
			int hpModifier_ = (int)Mathf.Pow((float)(level_ - 1), Tweakables.hpModifierPower);
			hp_ = baseHp + hpModifier_;
		}

		return hp_;
	}

	/// <summary>
	/// The base version ignores attackType and uses only currentLevel.
	/// </summary>
	public virtual float GetDamageModifier(AttackType attackType) { return GetDamageModifierForLevel(currentLevel); }

	/// <summary>
	/// Grows linearly from 1.0 at level 1: with a slope of 0.1, level 3 gives 1 + 2 * 0.1 = 1.2.
	/// </summary>
	protected float GetDamageModifierForLevel(int level_) {
		float damageModifier_ = 1.0f;
		if (level_ > 1) {
			damageModifier_ = 1.0f + (level_ - 1) * Tweakables.damageModifierSlope;
		}

		return damageModifier_;
	}

	private void OnEnable() {
	}

	private void OnDisable() {
	}

	public override string ToString() {
		return base.ToString() + ": " + pawnId;
	}

	// At every frame
	protected virtual void Update() {
		lastReceivedHitTime += Time.deltaTime;
		timeSinceSpawned += Time.deltaTime;

		// Dizziness
		if (dizzyTimer > 0.0f) {
			dizzyTimer -= Time.deltaTime;

			if (dizzyTimer <= 0.0f) {
				dizzyTimer = 0.0f;
				isDizzy = false;
			}
		}

		// Will be propulsed
		if (willBePropulsed) {
			willBePropulsed = false;
		}

		if (propulsedInitiatedByPlayer && pawnState != PawnState.ReceiveHitPropulsed) {
			propulsedInitiatedByPlayer = false;
		}

		// Will be knocked down
		if (willBeKnockedDown) {
			willBeKnockedDown = false;
		}
	}

	/// <summary>
	/// A point with the same x as the pawn counts as being to the left and sets the flip.
	/// </summary>
	public void FacePoint(Vector3 point) {
		if (point.x > this.transform.position.x) {
			shouldFlipFacingDirection = false;
		} else {
			shouldFlipFacingDirection = true;
		}
	}

	/// <summary>
	/// Receives every CurrentEnemySet event and acts only when this pawn's object is the target.
	/// </summary>
	public void OnCurrentEnemySet(Hitable hitableTarget, Pawn instigatorPawn) {
		if (hitableTarget.gameObject == this.gameObject) {
			isCurrentEnemy = true;
		}
	}

	public void OnCurrentEnemyUnset(Hitable hitableTarget, Pawn instigatorPawn) {
		if (hitableTarget.gameObject == this.gameObject) {
			isCurrentEnemy = false;
			isLocked = false;
		}
	}

	/// <summary>
	/// Fifteen colors for the fifteen AttackInput values, indexed by (int)attackInput.
	/// </summary>
	private static Color[] attackInputColors = { Color.red, Color.red, Color.red, Color.green, Color.white, Color.blue, Color.yellow, Color.magenta, new Color(1f, 0.2f, 0.2f), Color.black, Color.black, Color.white, Color.white, Color.white, Color.white};

	public static Color GetAttackInputColor(AttackInput attackInput) {
		return attackInputColors[(int)attackInput];
	}

	public static bool IsAttackInputPowerMoveA(AttackInput attackInput) {
		bool isPowerMove_ = false;

		if (attackInput >= AttackInput.PowerMoveA1 && attackInput <= AttackInput.PowerMoveA2) {
			isPowerMove_ = true;
		}

		return isPowerMove_;
	}

	public static bool IsAttackInputPowerMoveB(AttackInput attackInput) {
		bool isPowerMove_ = false;

		if (attackInput >= AttackInput.PowerMoveB1 && attackInput <= AttackInput.PowerMoveB2) {
			isPowerMove_ = true;
		}

		return isPowerMove_;
	}

	public static bool IsAttackInputPowerMove(AttackInput attackInput) {
		bool isPowerMove_ = false;

		if (IsAttackInputPowerMoveA(attackInput) || IsAttackInputPowerMoveB(attackInput)) {
			isPowerMove_ = true;
		}

		return isPowerMove_;
	}

	public static bool IsAttackInputPowerMove1(AttackInput attackInput) {
		bool isPowerMove1_ = false;

		if (attackInput == AttackInput.PowerMoveA1 || attackInput == AttackInput.PowerMoveB1) {
			isPowerMove1_ = true;
		}

		return isPowerMove1_;
	}

	public static bool IsAttackInputPowerMove2(AttackInput attackInput) {
		bool isPowerMove2_ = false;

		if (attackInput == AttackInput.PowerMoveA2 || attackInput == AttackInput.PowerMoveB2) {
			isPowerMove2_ = true;
		}

		return isPowerMove2_;
	}

	public static bool IsAttackInputDistanceAttack(AttackInput attackInput) {
		bool isDistanceAttack = false;

		if (attackInput == AttackInput.Rush || attackInput == AttackInput.Jump || attackInput == AttackInput.Projectile) {
			isDistanceAttack = true;
		}

		return isDistanceAttack;
	}

	// Calling the Hitable's applyDamage function
	public void applyDamage(int damage) {
		// Looks up the Hitable again on each call instead of using the cached property; this local
		// variable shadows that property.
		Hitable hitable = GetComponent<Hitable>();
		hitable.applyDamage(damage);
	}

	public bool IsInAir() {
		bool isInAir_ = false;

		// 0.0f is the ground
		if (this.transform.position.y > 0.0f) {
			isInAir_ = true;
		}

		return isInAir_;
	}

	public bool IsGuarded() {
		bool isGuarded_ = false;

		// GuardEnd does not count as guarded.
		if (pawnState == PawnState.Guard || pawnState == PawnState.CounterGuard) {
			isGuarded_ = true;
		}
		
		return isGuarded_;
	}

	public virtual bool IsRepulsiveCounterGuard() {
		return false;
	}

	public void SetDizzy(float timer) {
		isDizzy = true;
		dizzyTimer = timer;
	}

	public virtual bool IsCounterable() { return false; }

	public void OnHpZero(GameObject go) {
		if (go == this.gameObject) {
			// EnemyZeroHp is raised before the god-mode check. God mode refills only non-enemies,
			// and everyone else gets the KO sound.
			if (isEnemy) {
				GameEventManager.EnemyZeroHp(this);
			}
			
			bool neverDie = Tweakables.godMode;
			if (neverDie && !isEnemy) {
				RefillHp();
			} else {
				SoundManager.TriggerSound(SoundManager.GetKoSoundEvent(characterVoiceType));
			}
		}
	}

	public void RefillHp() {
		hp = hpMax;
	}

	public bool IsRushing() {
		bool isRushing_ = false;

		// Requires both a Rush attackInfo and the Attack state, so the Rush anticipation state
		// returns false here; IsJumping and IsThrowing follow the same rule.
		if (attackInfo != null && attackInfo.attackInput == AttackInput.Rush &&
			pawnState == Pawn.PawnState.Attack) {
			isRushing_ = true;
		}

		return isRushing_;
	}

	public bool IsJumping() {
		bool isJumping_ = false;

		if (attackInfo != null && attackInfo.attackInput == AttackInput.Jump &&
			pawnState == Pawn.PawnState.Attack) {
			isJumping_ = true;
		}

		return isJumping_;
	}

	public bool IsThrowing() {
		bool isThrowing_ = false;

		if (attackInfo != null && attackInfo.attackInput == AttackInput.Projectile &&
			pawnState == Pawn.PawnState.Attack) {
			isThrowing_ = true;
		}

		return isThrowing_;
	}


	public bool IsDistanceAttackAnticipation() {
		bool isDistanceAttackAnticipation_ = false;

		// Also requires attackInfo, so an anticipation state without attackInfo returns false.
		if (attackInfo != null && IsDistanceAttackAnticipationState(pawnState)) {
			isDistanceAttackAnticipation_ = true;
		}

		return isDistanceAttackAnticipation_;
	}

	////// Generic functions used to override behaviour
	// virtual to override in children
	public virtual bool canAttack() { return true; }

	public virtual bool IsVulnerable() { return true; }
	public virtual bool CanBlink() { return true; }

	/// <summary>
	/// Adds up the damage of every "Hit" event on every clip listed for the attack's animId. Only
	/// triggers with a non-zero rangeX or rangeZ count, and each addend is truncated separately.
	/// For example, two hits of 10 with a multiplier of 1.5 and a modifier of 1.2 give (int)18 +
	/// (int)18 = 36. Missing configuration yields 0.
	/// </summary>
	public int GetDamageForAttackInput(Pawn.AttackInput attackInput) {
		int damage_ = 0;

		// This local shadows the attackInfo property, so the damage comes from configuration
		// rather than from the pawn's current attack.
		AttackInfo attackInfo = GameParameters.GetInstance().GetAttackInfoForInput(this.pawnName, attackInput);
		if (attackInfo != null) {
			string animId = attackInfo.animId;

			List<AnimInfo> animNameList_ = null;
			GameParameters.GetInstance().GetAnimNameList(this.pawnName, animId, out animNameList_);

			List<AnimationEventInfo> animEventInfoList;
			if (animNameList_ != null && GameParameters.GetInstance().animationEventDictionary.TryGetValue(pawnType, out animEventInfoList)) {
				string eventName = "Hit";

				foreach (AnimInfo animInfo in animNameList_) {
					foreach (AnimationEventInfo animEventInfo in animEventInfoList) {
						if (string.Equals(animEventInfo.clipName, animInfo.animClipName) &&
							string.Equals(animEventInfo.eventName, eventName)) {

							TriggerInfo triggerInfo = GameParameters.GetInstance().GetTriggerInfo(animEventInfo.triggerName);

							if (triggerInfo != null) {
								if (triggerInfo.rangeX != 0.0f || triggerInfo.rangeZ != 0.0f) {

									int damageAddendum_ = (int)(animInfo.damageMultiplier * animEventInfo.damage * GetDamageModifier(attackInfo.attackType));
									damage_ += damageAddendum_;
								}
							}
						}
					}
				}
			}
		}

		return damage_;
	}
}
