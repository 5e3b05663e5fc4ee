/*
 * Coordinates enemy behaviour in a fight as a scene singleton. It decides when and which enemy
 * attacks the player, tracks the player's target and the one pending attack on the player, spawns
 * waves, and lays out rings of placement points that enemies can claim. Start subscribes handlers
 * to static GameEventManager events; these handlers keep the shared fields below current, and
 * Update reads those fields each frame to time the next attack. A three-state super move machine
 * runs while enemy attacks are suspended. A difficulty mode can restrict enemy attacks to the
 * player's power moves.
 */
using UnityEngine;
using System.Collections.Generic;

public class FightManager : MonoBehaviour {
		/// <summary>
		/// Set in Awake, so GetInstance returns null until this component has awoken; if several
		/// exist, the last one to wake wins.
		/// </summary>
		private static FightManager instance = null;

		private Hitable currentPlayerTargetHitable_ = null;
		public Hitable currentPlayerTargetHitable
		{
			get{ return currentPlayerTargetHitable_; }
			set{ currentPlayerTargetHitable_ = value; }
		}

		/// <summary>
		/// While non-null, Update sends no new attack. It is set by an active ballistic projectile
		/// or by an enemy targeting the player, and cleared by attack animation end, projectile
		/// deactivation, death or target unset.
		/// </summary>
		private Hitable willAttackPlayerHitable_ = null;  // use to prevent more than one attack at a time
		public Hitable willAttackPlayerHitable
		{
			get{ return willAttackPlayerHitable_; }
			set{ willAttackPlayerHitable_ = value; }
		}

		/// <summary>
		/// Enemy already given its next attack, waiting for enemyAttackTimer to drop below
		/// nextPotentialAttackerAttackTime before it moves in.
		/// </summary>
		private Pawn nextPotentialAttacker_ = null;
		public Pawn nextPotentialAttacker
		{
			get{ return nextPotentialAttacker_; }
			set{ nextPotentialAttacker_ = value; }
		}

		/// <summary>
		/// Seconds from the start of the candidate's attack animation to its hit, from
		/// GetTimeToHit; compared with the remaining enemyAttackTimer so the hit lands about when
		/// that timer runs out.
		/// </summary>
		private float nextPotentialAttackerAttackTime_ = 0;
		public float nextPotentialAttackerAttackTime
		{
			get{ return nextPotentialAttackerAttackTime_; }
			set{ nextPotentialAttackerAttackTime_ = value; }
		}
	
		/// <summary>
		/// Armed by PlayerAttackingTime to the player's attack duration plus a buffer, lengthened
		/// by OnChargeAnimTrigger, and counted down in Update.
		/// </summary>
		private float enemyAttackTimer_ = 0;
		public float enemyAttackTimer
		{
			get{ return enemyAttackTimer_; }
			set{ enemyAttackTimer_ = value; }
		}

		private bool enemyAttackTimerIsPowerMove_ = false;
		public bool enemyAttackTimerIsPowerMove
		{
			get{ return enemyAttackTimerIsPowerMove_; }
			set{ enemyAttackTimerIsPowerMove_ = value; }
		}

		/// <summary>
		/// When true, the armed timer came from a normal attack, and the candidate is held back
		/// until chargeTriggerPassed is set.
		/// </summary>
		private bool enemyAttackTimerIsNormal_ = false;
		public bool enemyAttackTimerIsNormal
		{
			get{ return enemyAttackTimerIsNormal_; }
			set{ enemyAttackTimerIsNormal_ = value; }
		}

		/// <summary>
		/// Seconds accumulated after enemyAttackTimer reached zero; once this exceeds
		/// minAttackInterval, Update sends an attack.
		/// </summary>
		private float enemyAttackTimerOver_ = 0;
		public float enemyAttackTimerOver
		{
			get{ return enemyAttackTimerOver_; }
			set{ enemyAttackTimerOver_ = value; }
		}

		private float spawnTimer_ = 0;
		public float spawnTimer
		{
			get{ return spawnTimer_; }
			set{ spawnTimer_ = value; }
		}

		/**
		 * true if the player has started charging
		 */
		private bool chargeTriggerPassed_ = false;
		public bool chargeTriggerPassed
		{
			get{ return chargeTriggerPassed_; }
			set{ chargeTriggerPassed_ = value; }
		}

		/// <summary>
		/// Arena bounds in the ground plane: the Rect's x maps to world x and its y maps to world
		/// z.
		/// </summary>
		public Rect arenaLimits;

		//difficulty level!
		private bool attackDuringPowerMovesOnly_ = false;
		public bool attackDuringPowerMovesOnly
		{
			get{ return attackDuringPowerMovesOnly_; }
			set{ attackDuringPowerMovesOnly_ = value; }
		}
		
		private float enemyAttackOnlyDuringPowerMovesTimerEffective_ = 0;
		public float enemyAttackOnlyDuringPowerMovesTimerEffective
		{
			get{ return enemyAttackOnlyDuringPowerMovesTimerEffective_; }
			set{ enemyAttackOnlyDuringPowerMovesTimerEffective_ = value; }
		}

		/// <summary>
		/// Seconds since the last enemy attack launch or player power move; Update advances it only
		/// while the super move is Off.
		/// </summary>
		private float enemyAttackOnlyDuringPowerMovesTime_ = 0;
		public float enemyAttackOnlyDuringPowerMovesTime
		{
			get{ return  enemyAttackOnlyDuringPowerMovesTime_; }
			set{  enemyAttackOnlyDuringPowerMovesTime_ = value; }
		}

		/// <summary>
		/// True only while the mode is on and the clock has not passed the limit. Example: limit 5,
		/// clock 6 gives false, so normal timing resumes until an attack or power move resets the
		/// clock.
		/// </summary>
		public bool attackDuringPowerMovesOnlyEffective
		{
			get
			{
				bool res = attackDuringPowerMovesOnly;
				if ( res )
				{
					if( enemyAttackOnlyDuringPowerMovesTime > enemyAttackOnlyDuringPowerMovesTimerEffective )
					{
						res = false;
					}
				}
				return res;
			}
		}

		private List<EnemyPlacementPoint> placementPointArray_;
		public List<EnemyPlacementPoint> placementPointArray
		{
			get{ return placementPointArray_; }
			set{ placementPointArray_ = value; }
		}

		/// <summary>
		/// Created in Start; ResetVariables and the superMoveState setter call Reset on it, so both
		/// need Start to have run.
		/// </summary>
		private PawnTagInfo pawnTagInfo_;
		public PawnTagInfo pawnTagInfo
		{
			get{ return pawnTagInfo_; }
			set{ pawnTagInfo_ = value; }
		}

		//wave index (current wave number)
		private int currentWave_ = 0;
		/// <summary>
		/// Number of waves already spawned this round, 0 meaning none; Update increments it before
		/// indexing, so waveInfoList[currentWave-1] is the wave just started.
		/// </summary>
		public int currentWave
		{
			get{ return currentWave_; }
			set{ currentWave_ = value; }
		}


		
		
		// -- superMove --
		public bool enableSuperMove = false;

		private float superMoveTimer_ = 0;
		public float superMoveTimer
		{
			get{ return superMoveTimer_; }
			set{ superMoveTimer_ = value; }
		}
		public float superMoveTimerMax;

		/// <summary>
		/// Remaining share of the input window: 1 right after entering WaitingInput, falling to 0
		/// as Update counts down.
		/// </summary>
		public float GetSuperMoveTimeRatio()
		{
			return superMoveTimer/superMoveTimerMax;
		}

		public enum SuperMoveState
		{
			Off,
			WaitingInput,
			Execution
		}

		private SuperMoveState _superMoveState = SuperMoveState.Off;
		public SuperMoveState superMoveState
		{
			get{ return _superMoveState; }
			// Entering WaitingInput refills the timer and retags pawnTagInfo with the SuperMove
			// input. Every assignment, including one that repeats the current state, raises
			// SuperMoveStateChange.
			set
			{
				_superMoveState = value;
				if( _superMoveState == SuperMoveState.WaitingInput )
				{
					superMoveTimer = superMoveTimerMax;
					//display other choices
					pawnTagInfo.Reset();
					pawnTagInfo.taggedAttackInput = Pawn.AttackInput.SuperMove;
				}
				GameEventManager.SuperMoveStateChange( _superMoveState );
			}
		}
		// -- end superMove --

		private bool speedMotionActive_ = false;
		public bool speedMotionActive
		{
			get{ return speedMotionActive_; }
			set{ speedMotionActive_ = value; }
		}

		private bool _gameStarted = false;
		public bool gameStarted
		{
			get{ return _gameStarted; }
			set
			{
				_gameStarted = value;
			}
		}

		//allow to start directly without the wave system
		public bool startAutomatically { get; set; }

		private float minAttackInterval_;
		public float minAttackInterval
		{
			get{ return minAttackInterval_; }
			set{ minAttackInterval_ = value; }
		}

		private int successiveCounter_ = 0;
		public int successiveCounter
		{
			get{ return successiveCounter_; }
			// Counts consecutive successful player counters; past the threshold, enemies wait
			// comboTimer+1 instead of the normal interval. Example: threshold 3 and a counter of 4
			// gives comboTimer+1.
			set
			{
				successiveCounter_ = value;
				if( successiveCounter_ > Tweakables.maxSuccessiveCounterForNormalTiming )
				{
					minAttackInterval = Tweakables.comboTimer+1;
				}
				else
				{
					minAttackInterval = Tweakables.enemyAttackInterval;
				}
			}
		}

		/*--------------------------------------------------
				BASE
		----------------------------------------------------*/
		public void Awake()
		{
			// gameStarted is set back to false so the fight only begins once the menu state or
			// startAutomatically allows it.
			instance = this;
			gameStarted = false;
		}

		public static FightManager GetInstance()
		{
			return instance;
		}

		// Use this for initialization
		void Start () {
				// Must come before ResetVariables, which calls pawnTagInfo.Reset.
				pawnTagInfo = new PawnTagInfo();

				ResetVariables();

				// Each subscription is mirrored in OnDestroy so the static events drop this
				// instance when it is destroyed.
				GameEventManager.OnAttackAnimEnd += OnAttackAnimEnd;

				GameEventManager.OnCurrentEnemySet += OnCurrentEnemySet;
				GameEventManager.OnCurrentEnemyUnset += OnCurrentEnemyUnset;
		
				GameEventManager.OnHpZero += OnHpZero;
				GameEventManager.OnPawnDead += OnPawnDead;

				GameEventManager.OnGameRestart += OnGameRestart;

				GameEventManager.OnGUIStateChanged += OnGUIStateChanged;

				GameEventManager.OnSlowMotionEvent += OnSlowMotionEvent;

				GameEventManager.OnHitableActivate += OnHitableActivate;
				GameEventManager.OnHitableDeactivate += OnHitableDeactivate;

				GameEventManager.OnPlayerTargetHitSuccess += OnPlayerTargetHitSuccess;
				GameEventManager.OnTargetHit += OnTargetHit;
				
				GameEventManager.OnChargeAnimTrigger += OnChargeAnimTrigger;

				GameEventManager.OnTargetCounterHit += OnTargetCounterHit;

				InitEnemyPlacementPoint();

				// Single-player tweakables are the defaults; Multi mode replaces all four with the
				// CC variants.
				bool enemyAttackOnlyDuringPowerMoves = Tweakables.enemyAttackOnlyDuringPowerMoves;
				int enemyAttackOnlyDuringPowerMovesLevelStart = Tweakables.enemyAttackOnlyDuringPowerMovesLevelStart;
				int enemyAttackOnlyDuringPowerMovesLevelEnd = Tweakables.enemyAttackOnlyDuringPowerMovesLevelEnd;
				enemyAttackOnlyDuringPowerMovesTimerEffective = Tweakables.enemyAttackOnlyDuringPowerMovesTimer;

				startAutomatically = false;
				MenuGame mg = MenuManager.getInstance().currentMenuGame;
				// Without a current menu game there is no wave or menu flow, so Update starts the
				// fight on its first frame.
				if( mg == null )
				{
						//if no menu let the enemies attack directly, without waiting the wave state
						startAutomatically = true;
				}
				else if( mg.mode == MenuGame.EMenuGameMode.Multi )
				{
						enemyAttackOnlyDuringPowerMoves = Tweakables.enemyAttackOnlyDuringPowerMovesCC;
						enemyAttackOnlyDuringPowerMovesLevelStart = Tweakables.enemyAttackOnlyDuringPowerMovesLevelStartCC;
						enemyAttackOnlyDuringPowerMovesLevelEnd = Tweakables.enemyAttackOnlyDuringPowerMovesLevelEndCC;
						enemyAttackOnlyDuringPowerMovesTimerEffective = Tweakables.enemyAttackOnlyDuringPowerMovesTimerCC;
				}
		
				attackDuringPowerMovesOnly = false;
				if( enemyAttackOnlyDuringPowerMoves )
				{
						// currentRound is zero-based, and adding 1 gives the level compared with
						// the inclusive start/end range. Example: round index 2 gives level 3,
						// which falls within a 3..5 range and turns the restriction on. This local
						// hides the currentWave property.
						int currentWave = PawnManager.GetInstance().currentRound+1;
						if( currentWave >= enemyAttackOnlyDuringPowerMovesLevelStart && currentWave <= enemyAttackOnlyDuringPowerMovesLevelEnd )
						{
								attackDuringPowerMovesOnly = true;
						}
				}
		}

		void OnDestroy()
		{
				
				GameEventManager.OnAttackAnimEnd -= OnAttackAnimEnd;

				GameEventManager.OnCurrentEnemySet -= OnCurrentEnemySet;
				GameEventManager.OnCurrentEnemyUnset -= OnCurrentEnemyUnset;
		
				GameEventManager.OnHpZero -= OnHpZero;
				GameEventManager.OnPawnDead -= OnPawnDead;

				GameEventManager.OnGameRestart -= OnGameRestart;

				GameEventManager.OnGUIStateChanged -= OnGUIStateChanged;

				GameEventManager.OnSlowMotionEvent -= OnSlowMotionEvent;

				GameEventManager.OnHitableActivate -= OnHitableActivate;
				GameEventManager.OnHitableDeactivate -= OnHitableDeactivate;
				
				GameEventManager.OnPlayerTargetHitSuccess -= OnPlayerTargetHitSuccess;
				GameEventManager.OnTargetHit -= OnTargetHit;
				
				GameEventManager.OnChargeAnimTrigger -= OnChargeAnimTrigger;

				GameEventManager.OnTargetCounterHit -= OnTargetCounterHit;	
		}

	public void ResetVariables()
	{
				// Clears the attack bookkeeping only; placement points, superMoveState and
				// pawnTagInfo's instance are kept. Assigning successiveCounter also reapplies
				// minAttackInterval through its setter.
				currentPlayerTargetHitable = null;
				willAttackPlayerHitable = null;
				nextPotentialAttacker = null;

				pawnTagInfo.Reset();
				enemyAttackTimer = 0;
				enemyAttackTimerIsPowerMove = false;
				enemyAttackTimerIsNormal = false;
				chargeTriggerPassed = false;
				enemyAttackTimerOver = 0;
				spawnTimer = 0;
				currentWave = 0;
				gameStarted = false;
				minAttackInterval = Tweakables.enemyAttackInterval;
				successiveCounter = 0;

				enemyAttackOnlyDuringPowerMovesTime = 0;

				speedMotionActive = false;
	}

	public void OnGameRestart()
	{
				ResetVariables();
	}

	void OnTargetCounterHit( Hitable instigator, Hitable target )
	{
			// When a counter lands on the player, there is a successiveCounterRatio chance to send
			// another enemy at once, skipping the timers.
			if( target )
			{
					Pawn p = target.GetComponent<Pawn>  ();
					if( p && !p.isEnemy && (Random.Range(0.0f,1.0f) < Tweakables.successiveCounterRatio) )
					{
							SendEnemyToAttack();
					}
			}
	}

	void OnGUIStateChanged(GUIManager.MenuState menuState)
	{
			// Only starts the fight; leaving these states does not clear gameStarted, which
			// ResetVariables does.
			if( menuState == GUIManager.MenuState.GameRunning ||
					menuState == GUIManager.MenuState.TempBeforeTuto )
			{
					if( ! gameStarted )
					{
							gameStarted = true;
					}
			}
	}

	public void OnPawnDead( Pawn pawn )
	{
		// Drops every reference to the dying pawn so Update and the selection code do not act on
		// it afterwards.
		if( currentPlayerTargetHitable == pawn.hitable )
		{
			currentPlayerTargetHitable = null;
		}
		if (willAttackPlayerHitable == pawn.hitable) {
				willAttackPlayerHitable = null;
		}
		if ( nextPotentialAttacker == pawn )
		{
				nextPotentialAttacker = null;
		}
		if (pawnTagInfo != null && pawnTagInfo.taggedEnemy)
		{
			if( pawnTagInfo.taggedEnemy.gameObject == pawn.gameObject )
			{
				pawnTagInfo.taggedEnemy = null;
			}
		}
	}
	
	public void OnHpZero( GameObject go )
	{
		// Untags the enemy as soon as its hp reaches zero, before OnPawnDead.
		Pawn pawn = go.GetComponent<Pawn>();
		if (pawn != null && pawnTagInfo != null )
		{
			if (pawnTagInfo.taggedEnemy)
			{
				if( pawnTagInfo.taggedEnemy.gameObject == pawn.gameObject )
				{
					pawnTagInfo.taggedEnemy = null;
				}
			}
		}
	}

	void OnHitableActivate( Hitable hitable )
	{
		// A ballistic projectile counts as the pending attack on the player, which blocks new
		// attacks until it deactivates.
		if (hitable.type == Hitable.Type.Projectile) {
			ProjectileBallistic pb =  hitable.GetComponent<ProjectileBallistic> ();
			if( pb )
			{
				willAttackPlayerHitable = hitable;
			}
		}
	}

	void OnHitableDeactivate( Hitable hitable )
	{
		// Clears only if the deactivating projectile is the one recorded, so another pending
		// attack is kept.
		if (hitable == willAttackPlayerHitable && hitable.type == Hitable.Type.Projectile) {
			ProjectileBallistic pb = hitable.GetComponent<ProjectileBallistic> ();
			if (pb) {
					willAttackPlayerHitable = null;
			}
		}
	}

	public void OnCurrentEnemySet( Hitable hitableTarget, Pawn instigatorPawn )
	{
		// hitableTarget is the pawn being targeted and instigatorPawn the attacker. An enemy
		// targeted by the player stops being the attack candidate.
		Pawn pawn = hitableTarget.GetComponent<Pawn>();
		if (nextPotentialAttacker == pawn) {
			nextPotentialAttacker = null;
		}
		if (pawn != null && pawn.isEnemy == true)
		{
			currentPlayerTargetHitable = hitableTarget;
		}
		// The player being targeted means an enemy has committed; the planned timed attack is
		// dropped, and the instigator becomes the pending attack.
		if( pawn != null && ! pawn.isEnemy )
		{
			//planned attack interrupted/cancelled by an attack from the player
			enemyAttackTimer = 0;
			enemyAttackTimerIsPowerMove = false;
			enemyAttackTimerIsNormal = false;
			chargeTriggerPassed = false;
			enemyAttackTimerOver = 0;
		}

		if( pawn != null && ! pawn.isEnemy )
		{
			willAttackPlayerHitable = instigatorPawn.hitable;
		}
	}

	public void OnCurrentEnemyUnset( Hitable hitableTarget, Pawn instigatorPawn )
	{
		GameObject pGo = hitableTarget.gameObject;
		Pawn pawn = pGo.GetComponent<Pawn> ();
		// When the player stops being targeted, the pending attack is cleared only if it came from
		// this instigator. Any other target being dropped clears the player's target.
		if( pawn != null && ! pawn.isEnemy)
		{
			//if there is an instigator
			if(  instigatorPawn )
			{
				Hitable instigatorHitable = instigatorPawn.GetComponent<Hitable> ();
				//is going to attack the player with the dropped target
				//cancel this attack!
				if (instigatorHitable != null) {
						if (willAttackPlayerHitable == instigatorHitable) {
							willAttackPlayerHitable = null;
						}
				}
			}
		}
		else
		{
			currentPlayerTargetHitable = null;
		}
	}

	public void AddPlacementPoint( Vector3 position )
	{
		// Loads the prefab from Resources on each call; the position is world space, and the
		// instance is parented under this manager. placementPointArray must already exist.
		GameObject anObject = (GameObject)Instantiate( Resources.Load( "GPE/EnemyPlacementPoint" ), position, Quaternion.identity );
		anObject.transform.parent = this.transform;
		EnemyPlacementPoint aPoint = anObject.GetComponent<EnemyPlacementPoint>();
		placementPointArray.Add(aPoint);
	}

	/// <summary>
	/// Returns the nearest point whose pawn is unset, by straight distance; null when the list is
	/// empty or every point is taken.
	/// </summary>
	public EnemyPlacementPoint GetClosestAvailablePlacementPointForPawn( Pawn pawn )
	{
		float maxDistance = 9999999.0f;
		EnemyPlacementPoint retPoint = null;
		foreach( EnemyPlacementPoint point in placementPointArray )
		{
			if( ! point.pawn )
			{
				float curDistance = ( point.transform.position - pawn.transform.position ).magnitude;
				if( curDistance < maxDistance )
				{
					maxDistance = curDistance;
					retPoint = point;
				}
			}
		}
		return retPoint;
	}

	public EnemyPlacementPoint GetBestPlacementPointForPawn( Pawn pawn )
	{
		// Cost is the squared distance to the player plus the squared distance to the pawn, using
		// flattened player and pawn positions. In-arena points win: the first one replaces any
		// outside candidate whatever its cost, and later outside points are skipped. Example:
		// outside cost 10 is kept, then an inside cost of 50 replaces it. Returns null when there
		// is no player.
		float maxWeight = 9999.0f;
		EnemyPlacementPoint retPoint = null;
		PawnPlayer player = PawnManager.GetInstance().GetPlayerPawn();
		if( player )
		{
				bool inArenaPointFound = false;
				Vector3 playerPos2 = new Vector3( player.transform.position.x, 0, player.transform.position.z );
				Vector3 pawnPos2 = new Vector3( pawn.transform.position.x, 0, pawn.transform.position.z );
				foreach( EnemyPlacementPoint point in placementPointArray )
				{
					if( ! point.pawn )
					{
						bool isInArena = false;
						bool validPoint = false;
						isInArena = IsPointInsideArena( point.transform.position );
						if ( inArenaPointFound )
						{
							if ( isInArena )
								validPoint = true;
						}
						else
							validPoint = true;
						if ( validPoint )
						{
							float dist1 = (point.transform.position - playerPos2).sqrMagnitude;
							float dist2 = (point.transform.position - pawnPos2).sqrMagnitude;
							float curDistance = dist1+dist2;
							if( curDistance < maxWeight || (! inArenaPointFound && isInArena) )
							{
								maxWeight = curDistance;
								retPoint = point;
								inArenaPointFound = isInArena;
							}
						}
					}
				}		
		}
		return retPoint;
	}

	/// <summary>
	/// Picks the free point farthest from the pawn, with the same preference for in-arena points as
	/// GetBestPlacementPointForPawn.
	/// </summary>
	public EnemyPlacementPoint GetBestPlacementPointForBystander( Pawn pawn )
	{
		float maxDistance = 0.0f;
		EnemyPlacementPoint retPoint = null;
		bool inArenaPointFound = false;
		foreach( EnemyPlacementPoint point in placementPointArray )
		{
			if( ! point.pawn )
			{
				bool isInArena = false;
				bool validPoint = false;
				isInArena = IsPointInsideArena( point.transform.position );
				
				if ( inArenaPointFound )
				{
					if ( isInArena )
						validPoint = true;
				}
				else
					validPoint = true;
				
				if ( validPoint )
				{
					float curDistance = ( point.transform.position - pawn.transform.position ).magnitude;
					if( curDistance > maxDistance || (! inArenaPointFound && isInArena) )
					{
						maxDistance = curDistance;
						retPoint = point;
						inArenaPointFound = isInArena;
					}
				}
			}
		}
		return retPoint;
	}

	public void InitEnemyPlacementPoint()
	{
		placementPointArray = new List<EnemyPlacementPoint>();

		int ringCount = Tweakables.enemyRingCount;
		for(int i=0;i<ringCount;i++)
		{
			// Ring i lies at base distance plus i times the interval. Example: base 3, interval 2
			// gives rings at 3, 5 and 7.
			float distance = Tweakables.enemyRingDistanceFromPlayer + i*Tweakables.enemyRingDistanceInterval;

			Vector3 pos = new Vector3( distance, 0, 0 );
			Vector3 pos2;

			int pointPerRing = Tweakables.enemyPointPerRing;
			// Points are spread evenly around the world origin on the Y axis, and each ring is
			// rotated by its offset. Example: 8 points gives 45 degrees apart; an offset of 10
			// starts ring 2 at 20 degrees.
			float deltaAngle = 360.0f/pointPerRing;
			float ringOffset = Tweakables.enemyRingDegreesOffsetPerLayer * i;
			for(int j=0;j<pointPerRing;j++)
			{
				float angle = ringOffset + deltaAngle*j;
				pos2 = Quaternion.AngleAxis( angle, Vector3.up )*pos;
				AddPlacementPoint( pos2 );
			}
		}

	}

		// Update is called once per frame
		void Update () {
				// Frames do nothing until the fight starts and the menu is in GameRunning or
				// TempBeforeTuto.
				if ( startAutomatically == true && gameStarted == false )
				{
					gameStarted = true;
				}
				if ( ! gameStarted )
				{
					return;
				}

			if (GUIManager.GetInstance ().menuState != GUIManager.MenuState.GameRunning && GUIManager.GetInstance ().menuState != GUIManager.MenuState.TempBeforeTuto)
					return;

			PawnPlayer player = PawnManager.GetInstance().GetPlayerPawn();

			// WaitingInput counts down and forces Execution at zero. Execution ends once the
			// player controller has no super moves left and the player is idle. The power-move
			// clock advances only while the super move is Off.
			if( superMoveState == SuperMoveState.WaitingInput )
			{
				superMoveTimer -= Time.deltaTime;
				if (superMoveTimer <= 0)
				{
					superMoveTimer = 0;
					//triggers the supermove no matter what
					superMoveState = SuperMoveState.Execution;
				}
			}
			else
			if( superMoveState == SuperMoveState.Execution )
			{
				PawnPlayerController pC = player.GetComponent<PawnPlayerController>();
				if ( pC.superMoveList == null || (pC.superMoveList.Count == 0 && player.pawnState == Pawn.PawnState.Idle))
				{
						SuperMoveFinished();
				}
			}
			else
			{
				enemyAttackOnlyDuringPowerMovesTime += Time.deltaTime;
			}

			if( superMoveState == SuperMoveState.Off && player && player.hp > 0 )
			{
				// Enemy attacks are decided only when the super move is Off, the player is alive
				// and no attack is already pending.
				if ( ! willAttackPlayerHitable )
				{
					if( !Tweakables.disableEnemiesAttacking ) {
						// An idle player is punished at once unless the power-move restriction
						// applies; otherwise the armed timer path runs.
						if( !attackDuringPowerMovesOnlyEffective && player.idleTime > minAttackInterval )
						{
							SendEnemyToAttack();
						}
						else
						{
								if( enemyAttackTimer > 0 )
								{
										// Under the restriction, the timer counts down only during
										// a power move; in other cases it freezes.
										if( !attackDuringPowerMovesOnlyEffective || (attackDuringPowerMovesOnlyEffective && enemyAttackTimerIsPowerMove) )
										{
												enemyAttackTimer -= Time.deltaTime;
												if( nextPotentialAttacker )
												{
														// Example: timer 0.8 and a time to hit of 0.5 means
														// the candidate is released once the timer drops
														// below 0.5. After a normal attack it also waits for
														// the charge trigger.
														if( enemyAttackTimer < nextPotentialAttackerAttackTime )
														{
																if( ! enemyAttackTimerIsNormal || (enemyAttackTimerIsNormal && chargeTriggerPassed) )
																{
																		if( nextPotentialAttacker.canAttack() )
																		{
																				PawnAIController ctrl = nextPotentialAttacker.GetComponent<PawnAIController>();
																				ctrl.MoveAndAttackEnemy( player );
																				nextPotentialAttacker = null;
																				enemyAttackOnlyDuringPowerMovesTime = 0;
																		}
																		else
																		{
																				// The candidate can no longer attack, so another is
																				// chosen and primed.
																				nextPotentialAttacker = null;
																				ChooseNextPotentialAttacker();
																		}
																}
														}
												}
												else
												{
														ChooseNextPotentialAttacker();
												}
										}
								}
								else if( !attackDuringPowerMovesOnlyEffective )
								{
										enemyAttackTimerOver += Time.deltaTime;
										if( enemyAttackTimerOver > minAttackInterval )
										{
												SendEnemyToAttack();
										}
								}
						}
					}
				}

				int enemyCount = PawnManager.GetInstance().enemyPawns.Count;
				// Spawns the next wave once at most one enemy remains. Example: with 3 waves,
				// currentWave goes 0 to 1 and spawns waveInfoList[0]; when it reaches 3, no more
				// waves spawn.
				if( enemyCount <= 1 )
				{
					RoundInfo ri = PawnManager.GetInstance().currentRoundInfo;
					if( currentWave < ri.waveInfoList.Count )
					{
						currentWave++;
						WaveInfo wi = ri.waveInfoList[currentWave-1];
						foreach( WaveEnemyInfo wei in wi.enemyInfoList )
						{
							for( int j = 0; j < wei.count; j++ )
							{
								SpawnEnemy( wei.type, wei.level );
							}
						}

						GameEventManager.NewEnnemyWave( currentWave, ri.waveInfoList.Count );
					}

				}
			}
		}

		/// <summary>
		/// Primes the nearest able enemy, other than the player's current target, with a random
		/// input and range index without moving it, and records its time to hit. The list is copied
		/// so Remove leaves PawnManager's list alone. The cast throws if the chosen pawn is not a
		/// PawnAI.
		/// </summary>
		void ChooseNextPotentialAttacker()
		{
			PawnPlayer player = PawnManager.GetInstance().GetPlayerPawn();
			if( player )
			{
				List<Pawn>enemyPawns = new List<Pawn>( PawnManager.GetInstance().enemyPawns );
				if( currentPlayerTargetHitable ) {
					enemyPawns.Remove(currentPlayerTargetHitable.GetComponent<Pawn>());
				}
				int enemyCount = enemyPawns.Count;

				if( enemyCount > 0 )
				{
					float minDist = 99999.0f;
					Pawn attacker = null;
					foreach (Pawn nmyPawn in enemyPawns)
					{
						if( nmyPawn.canAttack() )
						{
							float curDist = (player.transform.position - nmyPawn.transform.position).magnitude;
							if( curDist < minDist )
							{
								minDist = curDist;
								attacker = nmyPawn;
							}
						}
					}

					if( attacker )
					{
							PawnAIController ctrl = attacker.GetComponent< PawnAIController>();
							if( ctrl )
							{
									PawnAI paw = (PawnAI)attacker;
									Pawn.AttackInput input = paw.GetRandomPawnInput();
									AttackInfo info = GameParameters.GetInstance().GetAttackInfoForInput( attacker.pawnName, input );
									if( info != null )
									{
										int randomIndex = info.GetRandomRangeIndex();
										ctrl.SetNextAttack( input, randomIndex );
										nextPotentialAttacker = attacker;
										PawnAnimController animCtrl = attacker.GetComponent<PawnAnimController>();
										nextPotentialAttackerAttackTime = animCtrl.GetTimeToHit( input, randomIndex );
									}
							}
					}			
				}
			}
		}

		/// <summary>
		/// Same nearest-enemy selection as ChooseNextPotentialAttacker, but the enemy moves and
		/// attacks at once, and the power-move clock restarts.
		/// </summary>
		public void SendEnemyToAttack()
		{
				PawnPlayer player = PawnManager.GetInstance().GetPlayerPawn();
				if( player )
				{
						List<Pawn>enemyPawns = new List<Pawn>( PawnManager.GetInstance().enemyPawns );
						if( currentPlayerTargetHitable ) {
								enemyPawns.Remove(currentPlayerTargetHitable.GetComponent<Pawn>());
						}
						int enemyCount = enemyPawns.Count;

						if( enemyCount > 0 )
						{
								float minDist = 99999.0f;
								Pawn attacker = null;
								foreach (Pawn nmyPawn in enemyPawns)
								{
										if( nmyPawn.canAttack() )
										{
												float curDist = (player.transform.position - nmyPawn.transform.position).magnitude;
												if( curDist < minDist )
												{
														minDist = curDist;
														attacker = nmyPawn;
												}
										}
								}

								if( attacker )
								{
									PawnAIController ctrl = attacker.GetComponent< PawnAIController>();
									if( ctrl )
									{
											PawnAI paw = (PawnAI)attacker;
											Pawn.AttackInput input = paw.GetRandomPawnInput();
											AttackInfo info = GameParameters.GetInstance().GetAttackInfoForInput( attacker.pawnName, input );
											if( info != null )
											{
													int randomIndex = info.GetRandomRangeIndex();
													ctrl.SetNextAttack( input, randomIndex );
													ctrl.MoveAndAttackEnemy( player );
													enemyAttackOnlyDuringPowerMovesTime = 0;
											}
									}
								}
				
						}
				}
		}

		public void PlayerAttackingTime( float attackTime, Pawn.AttackType attackType )
		{
				// Called with the duration of the player's attack; any primed candidate is
				// dropped. The timer is armed only when no attack is pending. Example: attackTime
				// 1.2 and buffer 0.3 gives a 1.5 timer.
				nextPotentialAttacker = null;

				if ( ! willAttackPlayerHitable )
				{
						enemyAttackTimer = attackTime+Tweakables.attackTimeBuffer;
						if( attackType == Pawn.AttackType.PowerMove )
								{ enemyAttackTimerIsPowerMove = true; enemyAttackOnlyDuringPowerMovesTime = 0; }
						else
								{ enemyAttackTimerIsPowerMove = false; }
						if( attackType == Pawn.AttackType.Normal )
								{ enemyAttackTimerIsNormal = true; }
						else
								{ enemyAttackTimerIsNormal = false; }
						chargeTriggerPassed = false;
						enemyAttackTimerOver = 0;
				}
		}

		void OnChargeAnimTrigger( bool playerCharging )
		{
			// Any charge trigger releases candidates held after a normal attack. A charging player
			// also delays the attack by a random amount between the minimum increment and
			// fullChargeTime.
			chargeTriggerPassed = true;//always valid
			
			if( playerCharging )
			{
				PawnPlayer player = PawnManager.GetInstance().GetPlayerPawn();
				if( player )
				{
					float max = player.fullChargeTime;
					
					float inc = Random.Range(Tweakables.attackTimeMinIncrementIfPlayerCharing, max);
					
					enemyAttackTimer += inc;
				}
			}
		}

		public void OnAttackAnimEnd( Pawn pawn )
		{
			// The pending attack ends with its animation, which lets Update send the next one.
			if (willAttackPlayerHitable == pawn.hitable) {
				willAttackPlayerHitable = null;
			}
		}

		void OnPlayerTargetHitSuccess(Pawn.AttackInput attackInput, bool isCharged, int damage)
		{
				// Consecutive counters raise the count; any other successful hit resets it, which
				// restores normal timing.
				if (attackInput == Pawn.AttackInput.Counter) {
						successiveCounter ++;
				} else {
						successiveCounter = 0;
				}
		}

		public void OnTargetHit( Hitable instigator, Hitable target, bool lastTriggerInSequence, bool isCharged, AnimationEventInfo animationEventInfo, int damage )
		{
				PawnPlayer player = PawnManager.GetInstance().GetPlayerPawn();
				if (player) {
					if( target.gameObject == player.gameObject)
					{
						// The player being hit breaks the counter chain.
						successiveCounter = 0;
					}
				}
		}

		public Vector3 FindSpawnPoint()
		{
			List<Pawn>enemyPawns = PawnManager.GetInstance().enemyPawns;
			int countLeft = 0;
			int countRight = 0;
			float middleX = 0;
			// Splits enemies at x = 0 and spawns on the opposite side from the side with more
			// enemies; a tie spawns at +offset. z gets noise in [-noise, 0]. Example: two enemies
			// at x > 0 and one at x <= 0 gives x = -offset.
			foreach (Pawn nmyPawn in enemyPawns)
			{
				if (nmyPawn.transform.position.x > middleX)
				{
					countLeft ++;
				}
				else
				{
					countRight ++;
				}
			}
			//always spawning from the middle
			Vector3 playerPos = new Vector3(0,0,0);
			Vector3 spawnPos;
			if (countLeft > countRight)
			{
				spawnPos = new Vector3 (playerPos.x-Tweakables.enemySpawnPositionFromMiddle, 0, 0 );
			}
			else
			{
				spawnPos = new Vector3 (playerPos.x+Tweakables.enemySpawnPositionFromMiddle, 0, 0 );
			}
			spawnPos = new Vector3(spawnPos.x, 0, spawnPos.z+ Random.Range(-1.0f,0) * Tweakables.enemySpawnPositionNoise);
			// convert from designer space to unity space
			spawnPos = CoordinateManager.ConvertToUnity( spawnPos );
			return spawnPos;
		}

	//create a new ennemy
	public void SpawnEnemy( string pawnType, int level )
	{
		Vector3 spawnPos = FindSpawnPoint();
		PawnManager.GetInstance().SpawnEnemy(pawnType, level, spawnPos );
	}

	public bool IsPointInsideArena( Vector3 point )
	{
		Vector2 point2 = new Vector2( point.x, point.z );
		return arenaLimits.Contains( point2 );
	}

	/// <summary>
	/// Clamps x and z into the arena, inset by 0.1, and keeps y. Example: xMax 10 and x 12 gives
	/// 9.9.
	/// </summary>
	public Vector3 GetClosestPointInsideArena( Vector3 point )
	{
		float x = point.x;
		float z = point.z;
		float e = 0.1f;// epsilon for keeping not on the border limitd
		x = Mathf.Clamp( x, arenaLimits.xMin+e, arenaLimits.xMax-e );
		z = Mathf.Clamp( z, arenaLimits.yMin+e, arenaLimits.yMax-e );
		return new Vector3( x, point.y, z );
	}

	/// <summary>
	/// Goes through the setter, which refills the timer and retags input.
	/// </summary>
	public void SuperMoveTriggered()
	{
		superMoveState = SuperMoveState.WaitingInput;
	}
	
	//triggered after a super move
	public void SuperMoveFinished()
	{
		superMoveState = SuperMoveState.Off;
	}


		void OnSlowMotionEvent( GameObject go, AnimationEventInfo aei )
		{
						// Sets the global time scale from the event info, which scales every
						// deltaTime-based timer in Update.
						Time.timeScale = aei.soundWoosh;
		}
}
