/*
 * Drives the player pawn's attacks from the tag info that FightManager shares, where the tag info
 * holds a tagged enemy and a pending attack input. On each frame the pawn is idle on the ground,
 * or a Counter is tagged with counter-anytime enabled, Update picks the attack info, swapping in
 * bridge or short variants, starts the attack and then replaces or clears the tag. Awake fills the
 * pawn's power-move tables, and Start subscribes to GameEventManager events that OnDestroy
 * unsubscribes. Charging builds a 0 to 1 ratio frame by frame. Variable speed motion switches
 * Time.timeScale at move end and hit trigger, and OnAnimEnd restores it.
 */
using UnityEngine;
using System.Collections.Generic;

public class PawnPlayerController : PawnController
{
	private bool _isAttackCharged;

	public PawnPlayer playerPawn { get; set; }

	public Hitable lastHitable { get; set; }
	public PawnTagInfo pawnTagInfo { get; set; }
	public Pawn.AttackInput currentAttackInput { get; set; }

	/// <summary>
	/// The setter acts only on a real change. Switching to false raises AttackChargeEnd for the
	/// player pawn, which comes back to OnAttackChargeEnd here and zeroes the ratio; switching to
	/// true raises nothing.
	/// </summary>
	public bool isAttackCharged
	{
		get
		{
			return _isAttackCharged;
		}
		set
		{
			if (_isAttackCharged != value)
			{
				if (value)
				{
				}
				else
				{
					GameEventManager.AttackChargeEnd(playerPawn);
				}

				_isAttackCharged = value;
			}
		}
	}
	/// <summary>
	/// Fraction of playerPawn.fullChargeTime charged so far, capped at 1 in Update and reset to 0
	/// on charge start and end.
	/// </summary>
	public float attackChargeRatio { get; set; }

	/// <summary>
	/// Queue of super move targets copied when execution starts; Update pops from its front.
	/// </summary>
	public List<Hitable> superMoveList { get; set; }
	public bool shouldPlayVictoryAnim { get; set; }
	public bool shouldDoVariableSpeedMotion { get; set; }
	public bool speedMotionSlow { get; set; }

	void Awake()
	{
		playerPawn = GetComponent<PawnPlayer>();

		// The tables must exist before SetupPowerMove writes into them, and after the four calls
		// each of the four power-move inputs has an entry.
		playerPawn.powerMoveAvailable = new Dictionary<Pawn.AttackInput, bool>();
		playerPawn.powerMoveName = new Dictionary<Pawn.AttackInput, string>();
		playerPawn.moveDamage = new Dictionary<Pawn.AttackInput, int>();

		SetupPowerMove(playerPawn, Pawn.AttackInput.PowerMoveA1, PlayerAttack.EPowerMoveTouchType.DownDown);
		SetupPowerMove(playerPawn, Pawn.AttackInput.PowerMoveA2, PlayerAttack.EPowerMoveTouchType.UpUp);
		SetupPowerMove(playerPawn, Pawn.AttackInput.PowerMoveB1, PlayerAttack.EPowerMoveTouchType.LeftRight);
		SetupPowerMove(playerPawn, Pawn.AttackInput.PowerMoveB2, PlayerAttack.EPowerMoveTouchType.RightLeft);
	}

	/// <summary>
	/// Looks up the attack the character assigned to this touch type. If one exists with a
	/// non-empty animId, it copies the animId into the AttackInfo for this input and records
	/// availability, name and damage in playerPawn's tables. In every other case it nulls the
	/// animId and records the move as unavailable with damage 0.
	/// </summary>
	public void SetupPowerMove(PawnPlayer pawnPlayer_, Pawn.AttackInput attackInput, PlayerAttack.EPowerMoveTouchType powerMoveTouchType)
    {
        PlayerCharacter currentPlayer = PlayerParameters.getInstance().getCharacter(pawnPlayer_.pawnName);

        PlayerAttack playerPowerMove;
        AttackInfo attackInfo = GameParameters.GetInstance().GetAttackInfoForInput(pawnPlayer_.pawnName, attackInput);
        bool valid = false;

		if ( currentPlayer.assignedAttackDict.TryGetValue(powerMoveTouchType, out playerPowerMove) == true )
		{ 
			if (playerPowerMove != null && ( string.IsNullOrEmpty(playerPowerMove.animId) == false ) )
			{
				attackInfo.animId = playerPowerMove.animId;
				
				playerPawn.powerMoveAvailable[attackInput] = true;
				playerPawn.powerMoveName[attackInput] = playerPowerMove.attackName;

				playerPawn.moveDamage[attackInput] = playerPawn.GetDamageForAttackInput(attackInput);

				valid = true;
			}
		}

        if (valid == false)
        {
            attackInfo.animId = null;
			playerPawn.powerMoveAvailable[attackInput] = false;
			playerPawn.powerMoveName[attackInput] = "unavailable";
			playerPawn.moveDamage[attackInput] = 0;
        }
    }

	protected override void Start()
	{
		base.Start();

		// The events are reached through the GameEventManager class, so OnDestroy removes these
		// same handlers to stop them firing on a destroyed controller.
		GameEventManager.OnTouchReleased += this.OnTouchReleased;
		GameEventManager.OnAttackAnimEnd += this.OnAttackAnimEnd;
		GameEventManager.OnTargetCounterHit += this.OnTargetCounterHit;
		GameEventManager.OnAttackChargeStart += this.OnAttackChargeStart;
		GameEventManager.OnAttackChargeEnd += this.OnAttackChargeEnd;
		GameEventManager.OnGameWin += this.OnGameWin;
	}
	protected override void OnDestroy()
	{
		base.OnDestroy();

		GameEventManager.OnTouchReleased -= this.OnTouchReleased;
		GameEventManager.OnAttackAnimEnd -= this.OnAttackAnimEnd;
		GameEventManager.OnTargetCounterHit -= this.OnTargetCounterHit;
		GameEventManager.OnAttackChargeStart -= this.OnAttackChargeStart;
		GameEventManager.OnAttackChargeEnd -= this.OnAttackChargeEnd;
		GameEventManager.OnGameWin -= this.OnGameWin;
	}
	public override void ResetVariables()
	{
		base.ResetVariables();

		lastHitable = null;
		pawnTagInfo = null;

		// Assigning false here raises AttackChargeEnd only if a charge was in progress.
		isAttackCharged = false;
		attackChargeRatio = 0.0f;
		currentAttackInput = Pawn.AttackInput.None;

		if (superMoveList != null)
		{
			superMoveList.Clear();
			superMoveList = null;
		}

		shouldPlayVictoryAnim = false;
		shouldDoVariableSpeedMotion = false;
		speedMotionSlow = false;
	}
	/// <summary>
	/// Only a non-pawn target or an enemy pawn becomes lastHitable, and a juggled enemy other than
	/// the new target is dropped.
	/// </summary>
	public override void OnCurrentEnemySet(Hitable hitableTarget, Pawn instigatorPawn)
	{
		base.OnCurrentEnemySet(hitableTarget, instigatorPawn);

		Pawn pawn = hitableTarget.gameObject.GetComponent<Pawn>();
		if (!pawn || pawn.isEnemy)
		{
			lastHitable = hitableTarget;

			if (this.pawn.juggledEnemy && (pawn != this.pawn.juggledEnemy))
			{
				this.pawn.juggledEnemy = null;
			}
		}
	}
	public void OnAttackChargeStart(Pawn pawn_, AnimationEventInfo animationEventInfo)
	{
		// These events fire for every pawn, so only the controller's own pawn is handled.
		if (pawn_ == pawn)
		{
			attackChargeRatio = 0.0f;
			GameEventManager.CameraShake(Tweakables.chargeCameraShakeIndex);
		}
	}
	public void OnAttackChargeEnd(Pawn pawn_)
	{
		if (pawn_ == pawn)
		{
			attackChargeRatio = 0.0f;
		}
	}

	public override void OnSuperMoveStateChange(FightManager.SuperMoveState newSuperMoveState)
	{
		base.OnSuperMoveStateChange(newSuperMoveState);
		
		// Entering a new state
		if (newSuperMoveState == FightManager.SuperMoveState.WaitingInput)
		{
		}
		else if (newSuperMoveState == FightManager.SuperMoveState.Execution)
		{
			// The list is copied, so the queue is separate from the fight's list. Clearing the
			// tagged input leaves the queued targets to drive the next attacks.
			if (FightManager.GetInstance().pawnTagInfo.superMoveList.Count > 0)
			{
				superMoveList = new List<Hitable>(FightManager.GetInstance().pawnTagInfo.superMoveList);
				FightManager.GetInstance().pawnTagInfo.taggedAttackInput = Pawn.AttackInput.None;
			}
		}
		else if(newSuperMoveState == FightManager.SuperMoveState.Off)
		{
		}
	}

	protected override void Update()
	{
		base.Update();

		if (((pawn.pawnState == Pawn.PawnState.Idle) && !pawn.IsInAir()) ||
			(Tweakables.enableCounterAnytime && FightManager.GetInstance().pawnTagInfo.taggedEnemy &&
			(FightManager.GetInstance().pawnTagInfo.taggedAttackInput == Pawn.AttackInput.Counter) &&
			(!pawn.IsInAir())))
		{
			if ((superMoveList != null) && (superMoveList.Count > 0))
			{
				// Entries are discarded until one with hp above 0 is found and tagged with a
				// Normal input; if all are dead the list ends empty and the tag is left as it was.
				while (superMoveList.Count > 0)
				{
					Hitable nextEnemy = superMoveList[0];
					superMoveList.RemoveRange(0, 1);

					if (nextEnemy.hp > 0)
					{
						FightManager.GetInstance().pawnTagInfo.taggedEnemy = nextEnemy;
						FightManager.GetInstance().pawnTagInfo.taggedAttackInput = Pawn.AttackInput.Normal;
						break;
					}
				}
			}

			Hitable taggedEnemyHitable = FightManager.GetInstance().pawnTagInfo.taggedEnemy;
			Pawn taggedEnemyPawn = null;

			if (taggedEnemyHitable)
			{
				taggedEnemyPawn = taggedEnemyHitable.gameObject.GetComponent<Pawn>();
			}

			// An enemy in the air can only be hit by an Air input.
			bool taggedEnemyVulnerable = true;
			if (taggedEnemyPawn && taggedEnemyPawn.IsInAir() && (FightManager.GetInstance().pawnTagInfo.taggedAttackInput != Pawn.AttackInput.Air))
			{
				taggedEnemyVulnerable = false;
			}
			
			// A dead tagged enemy is dropped and its input cleared, except for an Air input, which
			// still proceeds.
			if (taggedEnemyHitable && (taggedEnemyHitable.hp <= 0) && 
                (FightManager.GetInstance().pawnTagInfo.taggedAttackInput != Pawn.AttackInput.Air))
			{
				taggedEnemyHitable = null;
				FightManager.GetInstance().pawnTagInfo.taggedAttackInput = Pawn.AttackInput.None;
			}
			
			if (taggedEnemyHitable && taggedEnemyVulnerable)
			{
                Pawn.AttackInput taggedAttackInput = FightManager.GetInstance().pawnTagInfo.taggedAttackInput;

				AttackInfo attackInfo = GameParameters.GetInstance().GetAttackInfoForInput(pawn.pawnName, taggedAttackInput);

				if (attackInfo != null)
				{
					currentAttackInput = taggedAttackInput;

					PawnTagInfo newPawnTagInfo = null;
					bool callResetOperations = true;
					// A non-basic attack, such as a power move, on a target other than lastHitable
					// first plays NormalBridge. The tag info is cloned before touchRelease is set
					// on the live copy, so the clone keeps the original input. Installed below
					// with the reset skipped, the clone makes the real attack fire on a later
					// Update.
					if (attackInfo.attackType != Pawn.AttackType.Normal &&
						attackInfo.attackType != Pawn.AttackType.Counter &&
						attackInfo.attackType != Pawn.AttackType.Air &&
						taggedEnemyHitable != lastHitable)
					{
						currentAttackInput = Pawn.AttackInput.NormalBridge;
						attackInfo = GameParameters.GetInstance().GetAttackInfoForInput(pawn.pawnName, Pawn.AttackInput.NormalBridge);
						newPawnTagInfo = FightManager.GetInstance().pawnTagInfo.DeepClone();

                        FightManager.GetInstance().pawnTagInfo.touchRelease = true;
					}

					// When the target is closer than distanceForShortVersion, the short variant's
					// info replaces the chosen one, and currentAttackInput becomes NormalShort
					// whatever the original input was.
					if (attackInfo.attackInputShort != Pawn.AttackInput.None)
					{
						float distanceToTargetEnemy = (taggedEnemyHitable.transform.position - transform.position).magnitude;
						if (distanceToTargetEnemy < Tweakables.distanceForShortVersion)
						{
							currentAttackInput = Pawn.AttackInput.NormalShort;
							attackInfo = GameParameters.GetInstance().GetAttackInfoForInput(pawn.pawnName, attackInfo.attackInputShort);
						}
					}

					attackInfo.ProcessAnimIdRandomRange();
					playerPawn.attackInfo = attackInfo;

					// Attacking time is reported only when the attack is not a bridge, using the
					// animation's sequence duration, or 0 without an anim controller.
					if (newPawnTagInfo == null)
					{
						float animationTime = 0.0f;

						PawnAnimController pawnAnimController = GetComponent<PawnAnimController>();
						if (pawnAnimController != null)
						{
							animationTime = pawnAnimController.GetAnimationSequenceDuration(playerPawn.attackInfo.animIdUsed);
						}

						FightManager.GetInstance().PlayerAttackingTime(animationTime, attackInfo.attackType);
					}

					if ((attackInfo.attackType == Pawn.AttackType.Normal) ||
						(attackInfo.attackType == Pawn.AttackType.PowerMove) ||
						(attackInfo.attackType == Pawn.AttackType.Air))
					{
						// The consumed tag info is kept here because ShouldChargePause and
						// OnTouchReleased read its touch state. The fight then gets either a fresh
						// tag info carrying only the enemy, or the bridge clone.
						pawnTagInfo = FightManager.GetInstance().pawnTagInfo;
						if (newPawnTagInfo == null)
						{
							FightManager.GetInstance().pawnTagInfo = new PawnTagInfo();
							FightManager.GetInstance().pawnTagInfo.taggedEnemy = pawnTagInfo.taggedEnemy;
						}
						else
						{
							FightManager.GetInstance().pawnTagInfo = newPawnTagInfo;
							callResetOperations = false;
						}

						shouldDoVariableSpeedMotion = ShouldDoVariableSpeedMotion(attackInfo.attackInput, taggedEnemyPawn);
						if (shouldDoVariableSpeedMotion)
						{
							speedMotionSlow = false;
						}

						AttackEnemy(taggedEnemyHitable);
					}
					else if (attackInfo.attackType == Pawn.AttackType.Counter)
					{
						currentAttackInput = Pawn.AttackInput.Counter;
						CounterEnemy();
					}

					// Skipped for a bridge, so the installed clone keeps its pending input.
					if (callResetOperations)
					{
						FightManager.GetInstance().pawnTagInfo.taggedAttackInput = Pawn.AttackInput.None;
					}
				}
			}

			// OnGameWin only sets the flag; the animation waits for the same idle condition as
			// attacks.
			if (shouldPlayVictoryAnim)
			{
				shouldPlayVictoryAnim = false;

				PawnAnimController pawnAnimController = GetComponent<PawnAnimController>();
				pawn.shouldFlipFacingDirection = false;
				pawnAnimController.PlayAnim(Pawn.PawnState.Victory);
			}
		}

		if (isAttackCharged)
		{
			// The ratio is turned back into seconds so each frame adds real time. For example,
			// with fullChargeTime 2, ratio 0.5 and deltaTime 0.016, the elapsed time is 1.016 and
			// the new ratio is 0.508.
			float chargeTimeElapsed = attackChargeRatio * playerPawn.fullChargeTime;
			chargeTimeElapsed += Time.deltaTime;

			attackChargeRatio = Mathf.Min(chargeTimeElapsed / playerPawn.fullChargeTime, 1.0f);
		}
	}

	/// <summary>
	/// Counters the enemy FightManager reports as about to attack. A projectile makes the pawn move
	/// to the distance-attack location and clears the tagged enemy. For a pawn not anticipating a
	/// distance attack, the target is that same location if the enemy is jumping, the current
	/// position if it is rushing, and otherwise its attack position. If neither case applies,
	/// nothing happens.
	/// </summary>
	public void CounterEnemy()
	{
		bool counterEnemyValid = false;
		Hitable openCounterEnemy = FightManager.GetInstance().willAttackPlayerHitable;
		if (openCounterEnemy)
		{
			Vector3 targetPosition = Vector3.zero;
			if (openCounterEnemy.type == Hitable.Type.Projectile)
			{
                playerPawn.currentEnemy = openCounterEnemy;
                targetPosition = playerPawn.enemyDistanceAttackTargetLocation;
				counterEnemyValid = true;
				FightManager.GetInstance().pawnTagInfo.taggedEnemy = null;
			}
			else
			{
				Pawn enemyPawn = openCounterEnemy.GetComponent<Pawn>();
				if ((enemyPawn != null) && !enemyPawn.IsDistanceAttackAnticipation())
				{
                    playerPawn.currentEnemy = openCounterEnemy;
                    if (enemyPawn.IsJumping())
                    {
                        targetPosition = playerPawn.enemyDistanceAttackTargetLocation;
                    }
                    else if (enemyPawn.IsRushing())
                    {
                        targetPosition = transform.position;
                    }
					else
					{
						targetPosition = openCounterEnemy.GetAttackPositionFromPos(transform.position, GetComponent<Hitable>());
					}

					counterEnemyValid = true;
				}
			}

			if (counterEnemyValid)
			{
				float timeToMove = 0.1f;

				// The move stays on the ground plane.
				targetPosition = new Vector3(targetPosition.x, 0.0f, targetPosition.z);
				MoveTo(targetPosition, timeToMove);

				playerPawn.FacePoint(openCounterEnemy.transform.position);

				PawnAnimController pawnAnimController = GetComponent<PawnAnimController>();
				pawnAnimController.PlayAnim(Pawn.PawnState.CounterGuard);
			}
		}
	}

	/// <summary>
	/// Hits on the player clear the tag. Hits by the player or a player-owned projectile report
	/// success once, on the last trigger of the sequence.
	/// </summary>
	public override void OnTargetHit(Hitable instigator, Hitable target, bool lastTriggerInSequence, bool isCharged, AnimationEventInfo animationEventInfo, int damage)
	{
		bool instigatorFromPlayer = false;

		if (instigator.type == Hitable.Type.Projectile)
		{
			Projectile projectile = instigator.GetComponent<Projectile>();
			if (projectile && !projectile.owner.isEnemy)
			{
				instigatorFromPlayer = true;
			}
		}

		if (target.gameObject == pawn.gameObject)
		{
			FightManager.GetInstance().pawnTagInfo.taggedEnemy = null;
			FightManager.GetInstance().pawnTagInfo.taggedAttackInput = Pawn.AttackInput.None;
		}
		else if (instigator.gameObject == pawn.gameObject || instigatorFromPlayer)
		{
			if (lastTriggerInSequence)
			{
				GameEventManager.PlayerTargetHitSuccess(currentAttackInput, isCharged, damage);
			}
		}

		base.OnTargetHit(instigator, target, lastTriggerInSequence, isCharged, animationEventInfo, damage);
	}
	
	/// <summary>
	/// Returns true only outside super moves, when the consumed tag has a touch id of 0 or more and
	/// that touch has not been released.
	/// </summary>
	public bool ShouldChargePause()
	{
		bool chargePause = false;

		if ((FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.Off) &&
			(pawnTagInfo != null) && (pawnTagInfo.touchId >= 0) && !pawnTagInfo.touchRelease)
		{
			chargePause = true;
		}
		else
		{
		}
		
		return chargePause;
	}
	
	public void OnTouchReleased(int touchReleaseId)
	{
		// Only the release of the touch that started the current attack counts.
		if ((pawnTagInfo != null) && (pawnTagInfo.touchId == touchReleaseId))
		{
			PawnAnimController pawnAnimController = GetComponent<PawnAnimController>();
			pawnAnimController.ResetAnimationToDefaultSpeed();
			
			if (isAttackCharged)
			{
				GameEventManager.AttackChargeReleased(pawn);
			}
		}
	}

	public void OnAttackAnimEnd(Pawn pawn_)
	{
		if (pawn == pawn_)
		{
			isAttackCharged = false;
		}

		// The end of any enemy's attack animation returns a guarding player to Idle.
		if (pawn_.isEnemy && (pawn.pawnState == Pawn.PawnState.CounterGuard))
		{
			PawnAnimController pawnAnimController = GetComponent<PawnAnimController>();
			pawnAnimController.PlayAnim(Pawn.PawnState.Idle);
		}
	}

	public override bool IsCurrentAttackCharged()
	{
		return isAttackCharged;
	}
	
	public override float GetAttackChargeRatio()
	{
		return attackChargeRatio;
	}

	/// <summary>
	/// When the player is the one counter-hit, the combo timer is refreshed and the player attacks
	/// the instigator with its Counter attack info.
	/// </summary>
	public void OnTargetCounterHit(Hitable instigator, Hitable target)
	{
		if (target.gameObject == pawn.gameObject)
		{
			ScoreManager.GetInstance().comboTimer = Tweakables.comboTimer;
			playerPawn.attackInfo = GameParameters.GetInstance().GetAttackInfoForInput(pawn.pawnName, Pawn.AttackInput.Counter);
			AttackEnemy(instigator);
		}
	}

	private void OnGameWin()
	{
		shouldPlayVictoryAnim = true;
	}
	
	/// <summary>
	/// Returns true only when the feature is enabled, a single enemy remains, and the input has a
	/// moveDamage entry, which SetupPowerMove writes. That damage must reach the target's hp on a
	/// vulnerable target. For example, damage 30 against hp 25 returns true, and against hp 35
	/// returns false.
	/// </summary>
	public bool ShouldDoVariableSpeedMotion(Pawn.AttackInput attackInput, Pawn target)
	{
		bool variableSpeedMotion = false;
		
		if (Tweakables.enableVariableSpeedMotion && PawnManager.GetInstance().IsOnlyLastEnemyRemaining())
		{
			int moveDamage = 0;
			if ((playerPawn.moveDamage.TryGetValue(attackInput, out moveDamage)) && (target != null) && (moveDamage >= target.hp) && target.IsVulnerable())
			{
				variableSpeedMotion = true;
			}
			else
			{
				// Move will not kill
			}
		}
		
		return variableSpeedMotion;
	}
	
	protected override void OnMoveEnd()
	{
		base.OnMoveEnd();
		
		if (shouldDoVariableSpeedMotion)
		{
			ToggleSpeedMotion();
		}
	}
	
	public override void OnHitTrigger()
	{
		base.OnHitTrigger();
		
		if (shouldDoVariableSpeedMotion)
		{
			ToggleSpeedMotion();
		}
	}
	
	/// <summary>
	/// The first call marks the motion active and raises its start event. Calls then alternate the
	/// scale: Update leaves speedMotionSlow false, so the move end sets the slow scale and the hit
	/// trigger sets the fast one.
	/// </summary>
	public void ToggleSpeedMotion()
	{
		if (!FightManager.GetInstance().speedMotionActive)
		{
			FightManager.GetInstance().speedMotionActive = true;
			GameEventManager.VariableMotionStart();
		}
		
		if (speedMotionSlow)
		{
			Time.timeScale = Tweakables.speedMotionFast;
		}
		else
		{
			Time.timeScale = Tweakables.speedMotionSlow;
		}
		
		speedMotionSlow = !speedMotionSlow;
	}
	
	/// <summary>
	/// Restores normal time and ends any active speed motion after each animation.
	/// </summary>
	public override void OnAnimEnd()
	{
		base.OnAnimEnd();
		
		shouldDoVariableSpeedMotion = false;
		Time.timeScale = 1.0f;
		
		if (FightManager.GetInstance().speedMotionActive)
		{
			FightManager.GetInstance().speedMotionActive = false;
			GameEventManager.VariableMotionEnd();
		}
	}
}
