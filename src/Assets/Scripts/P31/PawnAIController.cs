using UnityEngine;

/// <summary>
/// AI side of the pawn controller: approach and attack, guard timing, counter guard and counter
/// attack, bystander relocation and exit, and boss escape or morph at zero hp.
/// </summary>
public class PawnAIController : PawnController {

	public float moveAttackTimer {get; set;}

	public float guardTimer {get; set;}

	public PawnAI pawnAI {get; set;}			//store this too so we don't have to cast every frame

	public Pawn.AttackInput nextAttackInput {get; set;}		//the next attack we should put out when we reach our attack position

	public int nextAttackIndex {get; set;}	//index of the attack input we should play

	public bool shouldGuard {get; set;}		//if this is true, we should guard asap (not for counter guard)

	public bool repulsiveGuard {get; set;}	//normal guard that repulses player hits, so we should guard back too (same timer as counter guard for simplicity)
	
	public float bystandSameLocationTimer {get; set;}
	
	public bool bystandExiting {get; set;}
	
	public bool shouldPlayTreasureDead {get; set;}
	
	public bool canEscape {get; set;}
	
	public bool shouldMorph {get; set;}
	
	public float blinkDelay {get; set;}	//delay before we start blinking
	
	public bool distanceCounterSet {get; set;}	//use this so we don't set counterable on each frame while distance attacking

	protected override void Start() {
		base.Start();
		pawnAI = GetComponent<PawnAI>();
		// Each subscription here has a matching removal in OnDestroy; keep the two lists in step.
		GameEventManager.OnAttackStateEnd += OnAttackStateEnd;
		GameEventManager.OnTargetCounterHit += OnTargetCounterHit;
		GameEventManager.OnAnimHitTrigger += OnAnimHitTrigger;
	}
	
	//unsubscribe from event on destroy
	protected override void OnDestroy() {
		base.OnDestroy();
		GameEventManager.OnAttackStateEnd -= OnAttackStateEnd;
		GameEventManager.OnTargetCounterHit -= OnTargetCounterHit;
		GameEventManager.OnAnimHitTrigger -= OnAnimHitTrigger;
	}

	public override void ResetVariables() {
		base.ResetVariables();
		moveAttackTimer = 0.0f;
		guardTimer = 0.0f;
		nextAttackInput = Pawn.AttackInput.Normal;
		shouldGuard = false;
		repulsiveGuard = false;
		// Starts full rather than at zero, so a bystander waits one whole switch period before its
		// first relocation.
		bystandSameLocationTimer = Tweakables.bystandSwitchLocationTime;
		bystandExiting = false;
		shouldPlayTreasureDead = false;
		// Zero means no pending countdown; the blink countdown only runs while this is above 0.
		blinkDelay = 0.0f;
		canEscape = false;
		shouldMorph = false;
	}

	protected override void Update() {
		base.Update();
		//move towards enemy until appropriate before we attack
		if(pawn.currentEnemy && pawn.pawnState == Pawn.PawnState.MoveToAttack) {
			Vector3 attackPosition = pawn.currentEnemy.GetAttackPositionFromPos(pawn.transform.position, GetComponent<Hitable>());
			
			float distanceToPosition = (CoordinateManager.ConvertToArena(pawn.transform.position) - attackPosition).magnitude;
			moveAttackTimer -= Time.deltaTime;
			// The attack fires either when in range or when moveAttackTimer runs out, so a pawn
			// that cannot reach its position still attacks. OnStopMove zeroes the timer, so a
			// stopped approach still in MoveToAttack attacks on the next frame.
			if(distanceToPosition > Tweakables.pawnAttackPositionOffset && moveAttackTimer > 0) {
				MoveWithSpeed(attackPosition, pawnAI.moveSpeedAttack);
				pawn.FacePoint(pawn.currentEnemy.transform.position);
			} else {
				//we're close enough, play attack
				AttackEnemy(pawn.currentEnemy);
			}
		}
		
		//update guard state
		if(pawn.pawnState == Pawn.PawnState.Guard) {
			guardTimer -= Time.deltaTime;
			if(guardTimer <= 0) {
				guardTimer = 0;
				PawnAnimController pawnAnimController = GetComponent<PawnAnimController>();
				pawnAnimController.PlayAnim(Pawn.PawnState.GuardEnd);
			//if we're outside the camera, we don't want to guard until we get there!
			} else if(pawn.isOutsideCamera) {
				// Zeroing the timer makes the next frame play GuardEnd, so guards outside the
				// camera end at once.
				guardTimer = 0;
			}
		}
		
		//set current attack as counterable by distance if we are close enough
		if(pawn.currentEnemy 
		&& Pawn.IsAttackState(pawn.pawnState) 
		&& !pawnAI.counterable
		&& (pawn.attackInfo == null || !Pawn.IsAttackInputDistanceAttack(pawn.attackInfo.attackInput)) //don't do it if attack is distance attack; those are handled elsewhere
		&& Tweakables.useDistanceForCounterable)
		{
			float distance = (transform.position - pawn.currentEnemy.transform.position).magnitude;
			if(pawn.attackInfo != null && distance < pawn.attackInfo.counterDistance) {
				pawnAI.counterable = true;
			}
		}
		
		//trigger guard if we need to
		if(shouldGuard) {
			//if we are already guarding, cancel this
			//if we have no hp left cancel this too
			if(pawn.hp <= 0 || pawn.pawnState == Pawn.PawnState.Guard) {
				// A guard request stays pending across frames until the pawn is Idle or Moving and
				// CheckBasicGuardCondition passes; it is only dropped here on zero hp or when
				// already guarding.
				shouldGuard = false;
			} else if(CheckBasicGuardCondition() && (pawn.pawnState == Pawn.PawnState.Idle || pawn.pawnState == Pawn.PawnState.Moving)) {
				StopMove();			//gotta prevent bug where you can guard, then still move to attack, and techinically guard at the same time
				shouldGuard = false;
				PawnAnimController pawnAnimController = GetComponent<PawnAnimController>();
				pawnAnimController.PlayAnim(Pawn.PawnState.Guard);
			}
		}


		//---------- BYSTANDER STUFF BELOW -----------
		if(pawnAI.isBystander) {
			// Bystanders only advance their timers while free to move, untargeted, unlocked, and
			// outside slow motion and super moves.
			if((pawn.pawnState == Pawn.PawnState.Idle || pawn.pawnState == Pawn.PawnState.Moving) && !pawn.isLocked 
			&& !pawn.isCurrentEnemy && !FightManager.GetInstance().speedMotionActive 
			&& FightManager.GetInstance().superMoveState != FightManager.SuperMoveState.WaitingInput && FightManager.GetInstance().superMoveState != FightManager.SuperMoveState.Execution) {		//don't do this if the fight's in slow motion
				//if we have a bystander timer going, decrement it
				if(pawnAI.bystanderTimer > 0) {
					pawnAI.bystanderTimer -= Time.deltaTime;
					// Once the timer hits 0 the exit branch below takes over from the next frame.
					if(pawnAI.bystanderTimer <= 0) {
						pawnAI.bystanderTimer = 0;
					} else if(pawn.pawnState == Pawn.PawnState.Idle && bystandSameLocationTimer > 0){
						//if we're still alive, count down our timer to change to a new location
						//we should be sure that our new location is available, so we should do this verification until it is
						bystandSameLocationTimer -= Time.deltaTime;
						
						//when timer is done, find a new location
						if(bystandSameLocationTimer <= 0) {
							// The timer is refilled only when a placement point is returned.
							bystandSameLocationTimer = 0;
							EnemyPlacementPoint enemyPlacementPoint = FightManager.GetInstance().GetBestPlacementPointForBystander(pawn);
							if(enemyPlacementPoint) {
								pawnAI.placementPoint = enemyPlacementPoint;
								bystandSameLocationTimer = Tweakables.bystandSwitchLocationTime;		//reset this
							}
						}
					}
						
						
				//if no timer, exit the arena
				} else {
					if(pawn.pawnState == Pawn.PawnState.Idle) {
						// Fixed exit point, shared with the boss escape below. bystandExiting
						// makes OnMoveEnd deactivate the pawn instead of running the normal move
						// end.
						Vector3 exitPosition = new Vector3(4, 0, -2.5f);
								
						MoveWithSpeed(exitPosition, pawnAI.moveSpeedAttack);
						bystandExiting = true;
					}
				}	
			}
			
			//trigger treasure dead if needed
			if(shouldPlayTreasureDead) {
				shouldPlayTreasureDead = false;
				PawnAnimController pawnAnimController = GetComponent<PawnAnimController>();
				pawnAnimController.PlayAnim(Pawn.PawnState.TreasureDead);
			}
			
			//blink after some time in idle ground if necessary
			if(pawn.pawnState == Pawn.PawnState.TreasureDead && blinkDelay > 0) {
				blinkDelay -= Time.deltaTime;
				if(blinkDelay <= 0) {
					blinkDelay = 0;
					shouldBlink = true;
				}
			}
		} else {
			//check if boss should escape or morph
			if(pawnAI.escapesWhenDead && canEscape)
			{
				// Exact hp of 0 is required. canEscape is cleared so BossEscape is broadcast once,
				// and the return skips the placement point logic for this frame.
				if((pawn.pawnState == Pawn.PawnState.Idle || pawn.pawnState == Pawn.PawnState.Moving) && pawnAI.hp == 0) {
					Vector3 exitPosition = new Vector3(4, 0, -2.5f);
					
					MoveWithSpeed(exitPosition, pawnAI.moveSpeedAttack);
					bystandExiting = true;
					canEscape = false;
					GameEventManager.BossEscape();
					return;
				}
			}

			//we should make sure our pawn has a placement point to go to
			//don't do this if we're knocked back
			if(!pawnAI.placementPoint && pawnAI.pawnState == Pawn.PawnState.Idle) {
				pawnAI.placementPoint = FightManager.GetInstance().GetBestPlacementPointForPawn(pawn);
			}
		}
	}

	protected override void OnStopMove() {
		moveAttackTimer = 0.0f;
	}

	protected override void OnMoveEnd() {
		// A rush ends straight into Idle, a jump waits for its animation, and an exiting pawn is
		// deactivated.
		if(pawn.IsRushing()) {
			PawnAnimController pawnAnimController = GetComponent<PawnAnimController>();
			pawnAnimController.PlayAnim(Pawn.PawnState.Idle);
		} else if(pawn.IsJumping()) {
			//do nothing; it should wait for the jump animation end			
		} else {
			if(bystandExiting) {
				PawnManager.GetInstance().DeactivatePawn(pawn);
				
	        } else {
				base.OnMoveEnd();
			}
		}
	}
	
	public void MoveAndAttackEnemy(Pawn enemy) {
		// This local shadows the pawnAI property; the cast throws if the pawn is not a PawnAI.
		PawnAI pawnAI = (PawnAI)pawn;
		pawnAI.placementPoint = null;
		Hitable hitableEnemy = enemy.gameObject.GetComponent<Hitable>();
		pawn.currentEnemy = hitableEnemy;
		pawn.attackInfo = GameParameters.GetInstance().GetAttackInfoForInput(pawn.pawnName, nextAttackInput);
		pawn.attackInfo.SetAnimIdWithIndex(nextAttackIndex);
		// Inputs that are neither Normal nor a distance attack start no movement or animation
		// here.
		if(pawn.attackInfo.attackInput == Pawn.AttackInput.Normal) {
			Vector3 attackPosition = hitableEnemy.GetAttackPositionFromPos(pawn.transform.position, GetComponent<Hitable>());
			moveAttackTimer = Tweakables.enemyMoveAttackMaxTime;
			
			MoveWithSpeed(attackPosition, pawnAI.moveSpeedAttack);
			pawn.FacePoint(enemy.transform.position);
		
			PawnAnimController pawnAnimController = GetComponent<PawnAnimController>();
			pawnAnimController.PlayAnim(Pawn.PawnState.MoveToAttack);
		} else if(Pawn.IsAttackInputDistanceAttack(pawn.attackInfo.attackInput) ) {
			StopMove();
			pawn.FacePoint(enemy.transform.position);
			
			PawnAnimController pawnAnimController = GetComponent<PawnAnimController>();
			pawnAnimController.PlayAnim(Pawn.GetPawnStateForDistanceAttackInput(pawn.attackInfo.attackInput));
		}
	}
	
	public void OnAttackStateEnd(Pawn instigator) {
		if(instigator == pawn) {
			distanceCounterSet = false;		//should we cancel our attack before hit, the distance counterable should also be cancelled here
		}
	}
	
	public override void AttackEnemy(Hitable enemy) {
		
		base.AttackEnemy(enemy);
	}
	
	public void OnDistanceAttackAnticipationEnd() {
		
		//change speed and direction depending on distance attack type	
		if(pawn.attackInfo != null && pawn.attackInfo.attackInput == Pawn.AttackInput.Rush) {
			Vector3 destination = FindRushDestination(pawn.currentEnemy.GetComponent<Pawn>());
			MoveWithSpeed(destination, Tweakables.enemyRushSpeed);
			
		} else if(pawn.attackInfo != null && pawn.attackInfo.attackInput == Pawn.AttackInput.Jump) {
			Vector3 attackPosition = pawn.currentEnemy.GetAttackPositionFromPos(pawn.transform.position, GetComponent<Hitable>());
			MoveTo(attackPosition, pawn.attackInfo.timeToPosition);
			pawn.FacePoint(pawn.currentEnemy.transform.position);
			
		} else if(pawn.attackInfo != null && pawn.attackInfo.attackInput == Pawn.AttackInput.Projectile) {
			//nothing special for now
		}
		
		//save our target Vector3 here in case target jumps
		PawnPlayer playerEnemy = pawn.currentEnemy.GetComponent<PawnPlayer>();
		if(playerEnemy) {
			// y is flattened to 0 so the stored target stays on the ground even if the player
			// jumps.
			playerEnemy.enemyDistanceAttackTargetLocation = new Vector3(playerEnemy.transform.position.x, 0, playerEnemy.transform.position.z);
		}

		//play anim
		PawnAnimController pawnAnimController = GetComponent<PawnAnimController>();
		pawnAnimController.PlayAnim(Pawn.PawnState.Attack);
	}

	public override void OnPawnStateChange(Pawn pawn_, Pawn.PawnState oldState, Pawn.PawnState newState) {
		base.OnPawnStateChange(pawn_, oldState, newState);
		if(pawn_ == pawn) {
			if(newState == Pawn.PawnState.Attack 
			&& pawn.attackInfo != null 
			&& (pawn.attackInfo.attackInput == Pawn.AttackInput.Rush || pawn.attackInfo.attackInput == Pawn.AttackInput.Jump)) {
				// distanceCounterSet keeps counterable from being set again on each Attack entry;
				// OnAttackStateEnd clears it.
				if(!distanceCounterSet) {
					distanceCounterSet = true;
					pawnAI.counterable = true;
				}
				
				//check if we're close enough to the target, in which case we should just trigger the damages and stop moving
				if(pawn.attackInfo.attackInput == Pawn.AttackInput.Rush 
				&& pawn.currentEnemy && pawn.currentEnemy.pawn) {
					float distance = (transform.position - pawn.currentEnemy.transform.position).magnitude;
					// Rush already touching the target: the hit is applied now when the gap is
					// under the sum of both sensor radii, e.g. radii 0.5 and 0.7 apply it below
					// 1.2.
					if(distance < pawn.radiusSensor + pawn.currentEnemy.pawn.radiusSensor) {
						lastTriggerInfo.ApplyTrigger(pawn.GetComponent<Hitable>(), pawn.currentEnemy, lastAnimInfo, false, lastAnimationEventInfo, pawn.GetDamageModifier(Pawn.AttackType.Normal));
					}
				}
			}

			//check if closeby enemy should counter guard on distance attack (rush and jump), as we don't want to this when attack is hit
			//for others we should wait until we hit
			else if(pawn.currentEnemy 
			&& Pawn.IsAttackState(newState)
			&& !pawnAI.counterable
			&& (pawn.attackInfo == null || !Pawn.IsAttackInputDistanceAttack(pawn.attackInfo.attackInput)) //don't do it if attack is distance attack; those are handled elsewhere
			&& !Tweakables.useDistanceForCounterable)
			{
				pawnAI.counterable = true;
			}
			
			if(newState == Pawn.PawnState.Guard) {
				
				//reset guard timer
				PawnAI guardingPawnAI = (PawnAI)pawn;
				if(repulsiveGuard) {
					// A repulsive guard always lasts 1 second, whatever the pawn's guardTime.
					guardTimer = 1.0f;
				} else {
					guardTimer = guardingPawnAI.guardTime;
				}
			}
			
			if(oldState == Pawn.PawnState.Guard) {
				repulsiveGuard = false;		//if our repulsive guard was countered by a distance attack, we should reset this here when guard ends for real
			}
			
			// Random guard after recovering from a hit: a guardRatio of 0.3 guards about 30% of
			// the time.
			if(oldState == Pawn.PawnState.ReceiveHit && newState == Pawn.PawnState.Idle && !shouldGuard && CheckBasicGuardCondition() && !pawn.isOutsideCamera) {
				//percentage change to guard after being hit
				float guardRatio = pawnAI.guardRatio;
				float random = Random.Range(0.0f, 1.0f);
				if(random <= guardRatio) {
					shouldGuard = true;
				}
			}
			
			//when pawn hp hits 0, pawn should be removed from the stage
			if(newState == Pawn.PawnState.IdleGround && pawn.hp <= 0) {
				//make sure to deactivate its Hitable so the count is ok on next turn
				Hitable thisHitable = GetComponent<Hitable>();
				if(thisHitable) {
					thisHitable.Deactivate();
				}
				
				if(pawnAI.isBystander && pawnAI.canPlayTreasureDead) {
					shouldPlayTreasureDead = true;
					
					//set delay before blinking if applicable
					if(pawnAI.CanBlink()) {
						// Blinking starts halfway through the ground idle time, e.g. 4 s on the
						// ground gives a 2 s delay.
						blinkDelay = GetGroundIdleGroundTimeDead() / 2.0f;
					}
				} else if(pawnAI.escapesWhenDead) {
					canEscape = true;
				} else if(pawnAI.morphWhenDead) {
					shouldMorph = true;
				} else if(!pawn.isLocked && pawn.CanBlink()) {
					shouldBlink = true;
				}
			}
			
			//expression needs to change when morphing
			//sfx needs to be played on getting up, after turn
			if(newState == Pawn.PawnState.GettingUp && shouldMorph) {
				pawnAI.shouldFlipFacingDirection = false;		//prevent temporary flip so the boss turns around for real on present going up
				AnimationEventInfo aura = ScriptableObject.CreateInstance<AnimationEventInfo>();
				aura.eventName = "SFX";
				aura.triggerName = "AuraBossStart";
				GameEventManager.AnimSfxEvent(gameObject, aura);
			}
		}
		
		//on counter guard, we should attack player immediately
		//last-minute modif; don't do this if our current action is attacking or throwing (because pawn launch would be hard meaning)
		//might need to play a sfx when we get knocked out of an action like this
		if(newState == Pawn.PawnState.CounterGuard && pawn.currentEnemy && pawn_.gameObject == pawn.currentEnemy.gameObject) {
			if(pawn.pawnState != Pawn.PawnState.Attack) {
				
				//play counter attack
				pawn.attackInfo = GameParameters.GetInstance().GetAttackInfoForInput(pawn.pawnName, Pawn.AttackInput.Normal);
				AttackEnemy(pawn.currentEnemy);
			}
			
			//little trick to make the attack come faster
			if(!pawn.IsJumping() && !pawn.IsThrowing() && !pawn.IsRushing()) {
				PawnAnimController pawnAnimController = GetComponent<PawnAnimController>();
				// Triples animation speed to shorten the counter attack, except during jump, throw
				// or rush.
				pawnAnimController.SetAnimationSpeed(3.0f);
			}
		}
	}
	
	//called when we choose a new enemy for our AI
	public override void OnCurrentEnemySet(Hitable hitableTarget, Pawn instigatorPawn) {

		//we should make our pawn guard randomly, or guard for sure if possible if the enemy is of the right attack input
		if(hitableTarget.gameObject == pawn.gameObject && !pawn.IsRushing() && !pawn.IsJumping()) {
			if(!pawn.IsDistanceAttackAnticipation()) {
				StopMove();
				// The repulsive counter guard is certain and comes first; the random guard roll
				// below only runs if no guard is requested yet.
				if(pawnAI.hasRepulsiveCounterGuard && CheckBasicGuardCondition() && !Pawn.IsAttackState(pawnAI.pawnState)) {
					shouldGuard = true;
					repulsiveGuard = true;
				}
				
				//chance to guard out of so many when enemy gets locked onto
				if(!shouldGuard && Tweakables.enableEnemyGuardOnFirstHit && CheckBasicGuardCondition()) {
					if(Random.Range(0.0f, 1.0f) < pawnAI.guardRatio) {
						shouldGuard = true;
					} 
				}
				
				// If no guard is coming, a moving pawn stops in Idle facing whoever targeted it.
				if(!shouldGuard && pawn.pawnState == Pawn.PawnState.Moving) {
					PawnAnimController pawnAnimController = GetComponent<PawnAnimController>();
					pawnAnimController.PlayAnim(Pawn.PawnState.Idle);
					pawn.FacePoint(instigatorPawn.transform.position);
				}
			}
		}

		base.OnCurrentEnemySet(hitableTarget, instigatorPawn);
	}
	
	/// <summary>
	/// Shared preconditions for any guard; true only when every check passes.
	/// </summary>
	private bool CheckBasicGuardCondition() {
		bool shouldGuard = false;
		if(pawnAI.canGuard 
		&& !pawn.isDizzy 
		&& pawn.hp > 0 
		&& FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.Off 
		&& !pawn.IsInAir() 
		&& !pawn.isLocked		//no need to guard if locked out in a move
		&& pawn.pawnState != Pawn.PawnState.Guard) {
			shouldGuard = true;
		}
		return shouldGuard;
	}
	
	private void OnTriggerEnter(Collider other) {
		//pawns without a currentEnemy that collide with this one should be knocked out of their current state
		//we do this to avoid pawns hitting this rusher as it comes for the hero and disrupting its flow
		
		if(other.transform.parent && other.transform.parent.gameObject) {
			//enemies
			Hitable hitableOther = other.transform.parent.gameObject.GetComponent<Hitable>();
			if(hitableOther) {
				//we want to check for the class here because a lot of pawns collide with this pawn as it rushes in
				//but distance counterable doesn't actually apply
				Pawn pawnOther = hitableOther.GetComponent<Pawn>();
				if(pawn.propulsedInitiatedByPlayer
				&& pawn.pawnState == Pawn.PawnState.ReceiveHitPropulsed
				&& pawnOther 
				&& pawnOther.isEnemy)
				{
					// Only the x component of velocity is checked; sideways speed above 10 counts
					// as a launch.
					if(Mathf.Abs(pawn.rigidbody.velocity.x) > 10.0f) {
						if(pawnOther.pawnState == Pawn.PawnState.DistanceAttackAnticipationJump 
						|| (pawnOther.pawnState == Pawn.PawnState.Attack && pawnOther.attackInfo != null && pawnOther.attackInfo.attackInput == Pawn.AttackInput.Jump)) {
							GameEventManager.PreventJumpByLaunch();
						}
						int damage = Tweakables.pawnPropulsedPawnDamage;
						hitableOther.applyDamage(damage);
						TriggerInfo.ApplyTriggerImpulse(Tweakables.impulsePropulseValue, 0, pawn.GetComponent<Hitable>(), hitableOther);
						GameEventManager.TargetHit(GetComponent<Hitable>(), hitableOther, false, false, null, damage);		//broadcast for visual effects and possible counter events
						// Returning here skips the rush damage below, so a launched pawn deals one
						// hit per contact.
						return;
					}
				}
				
				//if we rush at a target, we should apply damages to back to the victim
				if(pawn.IsRushing() && pawnOther) {
					lastTriggerInfo.ApplyTrigger(pawn.GetComponent<Hitable>(), hitableOther, lastAnimInfo, false, lastAnimationEventInfo, pawn.GetDamageModifier(Pawn.AttackType.Normal));
				}
			}
		}
	}

	public void SetNextAttack(Pawn.AttackInput attackInput, int index) {
		nextAttackInput = attackInput;
		nextAttackIndex = index;
	}

	//when we get hit by a distance attack (rush, jump), we want to guard if possible
	//otherwise we want to get ready to guard any other attack input too
	public void OnTargetCounterHit(Hitable instigator, Hitable target) {
		if(instigator.gameObject == pawn.gameObject) {
			Pawn targetPawn = target.GetComponent<Pawn>();
			if(targetPawn && !targetPawn.isEnemy) {
				
				//cancel rush
				if(pawn.IsRushing()) {
					StopMove();
				} else if(!shouldGuard && pawnAI.canCounterGuard && CheckBasicGuardCondition()) {
					float random = Random.Range(0.0f, 1.0f);
					if(random <= pawnAI.counterGuardRatio) {
						shouldGuard = true;
						//no need to set guard states here; it will be done at the end of the turn
					}
				}

				//any case, we want to end in idle mode from our distance attack anticipation or present, so our enemy is happy
				PawnAnimController pawnAnimController = GetComponent<PawnAnimController>();
				pawnAnimController.PlayAnim(Pawn.PawnState.Idle);
			}
		} else if(target.gameObject == pawn.gameObject && pawn.pawnState == Pawn.PawnState.Guard) {
			if(repulsiveGuard) {
				// ApplyTrigger needs currentEnemy to be the attacker, so it is set just for the
				// call and then left null, not restored to its previous value.
				pawn.currentEnemy = instigator;		//we need to set this for apply trigger to work
				lastTriggerInfo.ApplyTrigger(target, instigator, lastAnimInfo, false, lastAnimationEventInfo, pawn.GetDamageModifier(Pawn.AttackType.Normal));
				pawn.currentEnemy = null;
			} else {
				iTween.ShakePosition(gameObject, new Vector3(Tweakables.guardShakeIntensity, 0.0f, 0.0f), Tweakables.guardShakeDuration);
				// Counter attacks are only considered while FightManager's willAttackPlayerHitable
				// is null.
				if(pawnAI.canCounterAttack && FightManager.GetInstance().willAttackPlayerHitable == null) {
					Pawn instigatorPawn = instigator.GetComponent<Pawn>();
					if(instigatorPawn != null && instigatorPawn.currentEnemy == target) {		//we only have rules for counter guard if the attack was initiated by current enemy
						float random = Random.Range(0.0f, 1.0f);
						// Power moves are never counter attacked. A counter attack is rolled
						// against counterAttackRatio.
						if(instigatorPawn.attackInfo.attackType != Pawn.AttackType.PowerMove && random <= pawnAI.counterAttackRatio) {
							pawn.attackInfo = GameParameters.GetInstance().GetAttackInfoForInput(pawn.pawnName, Pawn.AttackInput.Counter);
							Hitable instigatorHitable = instigator.GetComponent<Hitable>();
							pawn.currentEnemy = instigatorHitable;
							AttackEnemy(instigatorHitable);
							//broadcast
							GameEventManager.EnemyCounterAttack(pawnAI.GetComponent<Hitable>(), instigatorHitable);
						} else {
							//broadcast
							Hitable instigatorHitable = instigator.GetComponent<Hitable>();
							GameEventManager.EnemyCounterAttackEnd(pawnAI.GetComponent<Hitable>(), instigatorHitable);
						}
					}
				}
			}
		}
	}

	public override void OnTargetHit(Hitable instigator, Hitable target, bool lastTriggerInSequence, bool isCharged, AnimationEventInfo animationEventInfo, int damage) {
		if(target.gameObject == pawn.gameObject) {
			// Dizziness is applied only if the pawn is not already dizzy.
			if(pawnAI.hasRepulsiveCounterGuard && !pawnAI.isDizzy) {
				pawn.SetDizzy(Tweakables.dizzyTime);		//more feedback for the player to know that something changed after the counter
			}
		}
		
		base.OnTargetHit(instigator, target, lastTriggerInSequence, isCharged, animationEventInfo, damage);	
	}
	
	public override void OnAnimThrow(TriggerInfo triggerInfo, AnimInfo animInfo, AnimationEventInfo animationEventInfo) {
		base.OnAnimThrow(triggerInfo, animInfo, animationEventInfo);
		
		//find the shot position based on anim
		Vector3 thrownPosition = Helper.FindPawnSfxPosition(pawn, animationEventInfo.locatorName);
		
		//we fire on feet
		Vector3 thrownTarget = pawn.currentEnemy.transform.position;	
		pawn.currentEnemy = null;		//remove target
		
		GameObject projectileAnimation = (GameObject)Instantiate(Resources.Load("GPE/Ball"), thrownPosition, Quaternion.AngleAxis(Tweakables.cameraAngle, Vector3.right));
		// The velocity is solved for projectileAirTime and the same value is given to the
		// projectile, so both agree on the flight time.
		projectileAnimation.rigidbody.velocity = Helper.GetInitialVelocity(thrownPosition, thrownTarget, Tweakables.projectileAirTime);
		Projectile projectileScript = projectileAnimation.GetComponent<Projectile>();
		projectileScript.airTime = Tweakables.projectileAirTime;
        projectileScript.owner = pawn;
        projectileScript.triggerInfo = triggerInfo;
        projectileScript.animInfo = animInfo;
		projectileScript.animationEventInfo = animationEventInfo;
	}
	
	//find position to move to
	//we go past the target by an extra distance, unless that point would end up outside the arena
	public Vector3 FindRushDestination(Pawn target) {
		// Worked example: this pawn at (0,0,0), target at (3,0,4), extra distance 2 gives a
		// distance of 5, extended to 7, so the point is (4.2,0,5.6). The extended point keeps this
		// pawn's own y, while the fallback uses y 0.
		Vector3 destination = new Vector3(target.transform.position.x, 0.0f, target.transform.position.z);
		
		Vector3 direction = target.transform.position - transform.position;
		direction = new Vector3(direction.x, 0.0f, direction.z);
		float distance = direction.magnitude;
		direction.Normalize();
		Vector3 extendedDestination = transform.position + direction * (distance + Tweakables.rushExtendedDistanceFromTarget);
		if(FightManager.GetInstance().IsPointInsideArena(extendedDestination)) {
			destination = extendedDestination;
		}
		
		return destination;
	}
	
	//boss can escape if allowed
	public override bool ShouldGetUpWhenHpZero() {
		// Escaping and morphing pawns always get up at zero hp.
		bool shouldGetUp = false;
		if(pawnAI.escapesWhenDead || pawnAI.morphWhenDead) {
			shouldGetUp = true;
		} else {
			shouldGetUp = base.ShouldGetUpWhenHpZero();
		}
		return shouldGetUp;
	}
	
	//When a distance attack hits (or fails which is the same thing), we wanna disable counter, otherwise after it fails we might be able to counter it twice
	private void OnAnimHitTrigger(Pawn pawn_) {
		if(pawn == pawn_) {
			pawnAI.counterable = false;
		}
	}
}
