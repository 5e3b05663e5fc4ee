/*
 * Drives a fighting pawn's movement, attack resolution and recovery from the ground, on top of
 * PawnControllerBase. MoveTo, MoveWithSpeed and AttackEnemy store a destination and a countdown.
 * FixedUpdate turns these into a horizontal velocity until the pawn snaps onto the spot and
 * OnMoveEnd runs. Animation triggers arrive through OnAnimTrigger, which hits opposing hitables in
 * range, passes propulsions on to nearby enemies, and arms an air attack that FixedUpdate fires
 * once a juggled target is at the right height. Event handlers subscribed in Start and removed in
 * OnDestroy adjust this state, while Update counts down the time spent lying on the ground to
 * choose between getting up and deactivation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PawnController : PawnControllerBase 
{
    /// <summary>
    /// Seconds left in the current scripted move. A positive value is what makes FixedUpdate steer
    /// the pawn toward destination, and zero means no move is running.
    /// </summary>
    protected float moveTimer { get; set; }
    /// <summary>
    /// Target of the current move, already converted to Unity coordinates by MoveTo or
    /// MoveWithSpeed.
    /// </summary>
    public Vector3 destination { get; set; }
	/// <summary>
	/// Seconds the pawn still lies on the ground before Update makes it get up or deactivates it.
	/// It is set by OnPawnStateChange and OnCurrentEnemyUnset.
	/// </summary>
	public float groundIdleTimer { get; set; }
    /// <summary>
    /// Time gathered while a propelled pawn is grounded and nearly still. It is cleared only on
    /// entering ReceiveHitPropulsed, not by faster frames.
    /// </summary>
    public float hitPropulsedTimer { get; set; }

    private bool _airAttack;
    /// <summary>
    /// Acts only on a real change. Turning the attack on re-arms it by clearing airAttackTriggered,
    /// and turning it off drops the collected juggled targets, so assigning the same value twice
    /// does nothing.
    /// </summary>
    public bool airAttack
    {
        get { return _airAttack; }
        set
        {
            if (_airAttack != value)
            {
                if (value)
                    airAttackTriggered = false;
                else
                    juggledHitables.Clear();
                _airAttack = value;
            }
        }
    }
    /// <summary>
    /// Set once FixedUpdate has fired the armed air attack, so one arming produces at most one
    /// manual air hit.
    /// </summary>
    public bool airAttackTriggered { get; set; }
    /// <summary>
    /// One-shot request: Update clears it and starts the blink coroutine. It is set when a dead,
    /// grounded pawn stops being someone's enemy.
    /// </summary>
    public bool shouldBlink { get; set; }
    /// <summary>
    /// Targets for the current air attack. The list is created in Start and emptied whenever
    /// airAttack turns false.
    /// </summary>
    public List<Hitable> juggledHitables { get; set; }
    /// <summary>
    /// Attack sound that may need stopping if the attack is interrupted. MaxCount serves as the "no
    /// sound" marker.
    /// </summary>
    public SoundManager.SoundEvent lastSoundEvent { get; set; }

	// Use this for initialization
	protected override void Start()
	{
        base.Start();
        // Created before ResetVariables and before any handler is subscribed, so every later use
        // finds a list.
        juggledHitables = new List<Hitable>();
        ResetVariables();
        // Each subscription has a matching removal in OnDestroy, so these static events stop
        // calling this controller once it is destroyed.
        GameEventManager.OnTargetHit += OnTargetHit;
        GameEventManager.OnCurrentEnemySet += OnCurrentEnemySet;
        GameEventManager.OnGameRestart += OnGameRestart;
        GameEventManager.OnCurrentEnemyUnset += OnCurrentEnemyUnset;
        GameEventManager.OnPawnStateChange += OnPawnStateChange;
        GameEventManager.OnSuperMoveStateChange += OnSuperMoveStateChange;
        GameEventManager.OnGoOutScreen += OnGoOutScreen;
	}

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GameEventManager.OnTargetHit -= OnTargetHit;
        GameEventManager.OnCurrentEnemySet -= OnCurrentEnemySet;
        GameEventManager.OnGameRestart -= OnGameRestart;
        GameEventManager.OnCurrentEnemyUnset -= OnCurrentEnemyUnset;
        GameEventManager.OnPawnStateChange -= OnPawnStateChange;
        GameEventManager.OnSuperMoveStateChange -= OnSuperMoveStateChange;
        GameEventManager.OnGoOutScreen -= OnGoOutScreen;
    }
	
    /// <summary>
    /// A restart reuses the same object, so only the per-fight state is reset.
    /// </summary>
    public virtual void OnGameRestart()
    {
        ResetVariables();
    }

    public override void ResetVariables()
    {
        moveTimer = 0;
        destination = Vector3.zero;
        groundIdleTimer = 0;
        lastTriggerInfo = null;
        lastAnimInfo = null;
        lastAnimationEventInfo = null;

        // If an air attack was active, going through the property also clears the juggled list.
        airAttack = false;
        shouldBlink = false;
        hitPropulsedTimer = 0f;
		
		// Stops any motion left over from a throw or move, so the pawn starts the fight at rest.
		rigidbody.velocity = Vector3.zero;
        // Guarded because the list only exists once Start has run.
        if (juggledHitables != null)
            juggledHitables.Clear();
        // Restoring the sentinel means OnPawnStateChange has no sound to stop.
        lastSoundEvent = SoundManager.SoundEvent.MaxCount;
        }
    
	// Update is called once per frame
	protected override void Update()
	{
        base.Update();

        // While a super move waits for input, the ground countdown below is frozen, so downed
        // pawns stay down.
        bool superMoveExecution = false;
        if (FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.WaitingInput)
            superMoveExecution = true;

        if (shouldBlink)
        {
            shouldBlink = false;
            StartCoroutine(BlinkPawn());
        }

        if (!superMoveExecution)
        {
            if (pawn.pawnState == Pawn.PawnState.IdleGround || pawn.pawnState == Pawn.PawnState.TreasureDead)
            {
                groundIdleTimer -= Time.deltaTime;
                // Example: with 1.5 s left at about 60 frames per second, this fires after roughly
                // 90 frames. A living pawn, or one whose subclass returns true from
                // ShouldGetUpWhenHpZero, plays the getting-up animation; otherwise PawnManager
                // deactivates it.
                if (groundIdleTimer <= 0)
                {
                    groundIdleTimer = 0;
                    if (pawn.hp > 0 || ShouldGetUpWhenHpZero())
                    {
                        PawnAnimController animController = GetComponent<PawnAnimController>();
                        animController.PlayAnim(Pawn.PawnState.GettingUp);
                    }
                    else
                        PawnManager.GetInstance().DeactivatePawn(pawn);
                }
            }
        }
        // A landed propelled pawn moving slower than 1 unit per second for more than 0.02 s in
        // total returns to IdleGround with a wall-impact sound.
        if (pawn.pawnState == Pawn.PawnState.ReceiveHitPropulsed && !pawn.IsInAir())
        {
            if (rigidbody.velocity.magnitude < 1)
            {
                hitPropulsedTimer += Time.deltaTime;
                if (hitPropulsedTimer > 0.02f)
                {
                    PawnAnimController animController = GetComponent<PawnAnimController>();
                    animController.PlayAnim(Pawn.PawnState.IdleGround);
                    SoundManager.TriggerSound(SoundManager.SoundEvent.ImpactWall);
                }
            }
        }
    }

	protected override void FixedUpdate()
	{
        base.FixedUpdate();
        // Steering runs only on the ground and outside ReceiveHit. An airborne or hit pawn keeps
        // its remaining timer but is not driven.
        if (pawn.pawnState != Pawn.PawnState.ReceiveHit && !pawn.IsInAir() && moveTimer > 0)
        {
            // When the remaining time fits in one physics step, the pawn snaps onto the
            // destination instead of overshooting it, stops, and OnMoveEnd is called.
            if (moveTimer <= Time.fixedDeltaTime)
            {
                rigidbody.velocity = Vector3.zero;
                transform.position = destination;
                moveTimer = 0;
                OnMoveEnd();
            }
            else
            {
                // The velocity is recomputed every step as remaining offset over remaining time,
                // which corrects drift. Example: 3 units left on x with 0.5 s left gives 6 units
                // per second. The vertical part is dropped, so gravity and jumps are left alone.
                Vector3 vector = destination - transform.position;
                Vector3 dv = vector / moveTimer;
                rigidbody.velocity = new Vector3(dv.x, 0, dv.z);
                // Enemies switch from Idle to Moving while steered, and OnMoveEnd switches them
                // back.
                if (pawn.isEnemy && pawn.pawnState == Pawn.PawnState.Idle)
                {
                    PawnAnimController animController = GetComponent<PawnAnimController>();
                    animController.PlayAnim(Pawn.PawnState.Moving);
                }
            }
            // Inside FixedUpdate, Unity's Time.deltaTime returns the fixed step, so this counts
            // down in physics steps.
            moveTimer -= Time.deltaTime;
        }

        // The armed attack fires as soon as any juggled target is within airAttackVerticalRange
        // vertically. ApplyManualAirTrigger then handles every airborne target in the list, not
        // just the one that matched.
        if (airAttack && !airAttackTriggered && juggledHitables.Count > 0)
        {
            foreach (Hitable h in juggledHitables)
            {
                float delta = Mathf.Abs(transform.position.y - h.transform.position.y);

                if (delta <= Tweakables.airAttackVerticalRange)
                {
                    GameEventManager.AnimHitTrigger(pawn);
                    // Uses the trigger data stored by the most recent OnAnimTrigger.
                    ApplyManualAirTrigger(lastTriggerInfo, lastAnimationEventInfo, juggledHitables);
                    airAttackTriggered = true;
                    break;
                }
            }
        }
	}
	
	/// <summary>
	/// Cancels the current move immediately. The OnStopMove hook, by default, also drops the
	/// current enemy.
	/// </summary>
	public void StopMove()
	{
        moveTimer = 0;
        rigidbody.velocity = Vector3.zero;
        OnStopMove();
	}

    virtual protected void OnStopMove()
    {
        pawn.currentEnemy = null;
    }

    /// <summary>
    /// Only an enemy still in Moving goes back to Idle, so an attack or hit animation that has
    /// already started is not overridden.
    /// </summary>
    virtual protected void OnMoveEnd()
    {
        if (pawn.isEnemy && pawn.pawnState == Pawn.PawnState.Moving)
        {
            PawnAnimController animController = GetComponent<PawnAnimController>();
            animController.PlayAnim(Pawn.PawnState.Idle);
        }
    }
    /// <summary>
    /// moveTime_ is a duration, so a longer distance means a faster move. Only the player gets the
    /// move sound, and only when the converted distance exceeds distanceForShortVersion.
    /// </summary>
    public void MoveTo(Vector3 destination_, float moveTime_)
    {
        destination = CoordinateManager.ConvertToUnity(destination_);
        moveTimer = moveTime_;
        pawn.FacePoint(destination);
        if (!pawn.isEnemy)
        {
            if ((destination - transform.position).magnitude > Tweakables.distanceForShortVersion)
                SoundManager.TriggerSound(SoundManager.SoundEvent.Move);
        }
    }

    /// <summary>
    /// Turns a speed into a duration. Example: 8 units at speed 4 gives a moveTimer of 2 s.
    /// </summary>
    public void MoveWithSpeed(Vector3 destination_, float speed)
    {
        destination = CoordinateManager.ConvertToUnity(destination_);
        Vector3 vector = destination - transform.position;
        float magnitude = vector.magnitude;
        moveTimer = (magnitude / speed);
        pawn.FacePoint(destination);
    }

    /// <summary>
    /// Sets the target, picks a spot to strike from, moves there within attackInfo.timeToPosition,
    /// and faces the enemy. The Attack animation plays even when enemy is null.
    /// </summary>
    virtual public void AttackEnemy(Hitable enemy)
    {
        pawn.currentEnemy = enemy;
        Pawn enemyPawn = enemy ? enemy.gameObject.GetComponent<Pawn>() : null;

        if (enemy)
        {
            Vector3 enemyPosition = enemy.transform.position;

            if (pawn.isEnemy && enemyPawn && enemyPawn.currentEnemy && enemyPawn.currentEnemy.gameObject == pawn.gameObject) // don't go towards another pawn that attacks you
            {
                // pawn chooses not to go toward his current enemy
            }
            else
            {
                Vector3 attackPosition;
                // A player facing a rushing or jumping enemy uses the location precomputed by
                // PawnPlayer. The cast relies on a non-enemy pawn being a PawnPlayer.
                if (!pawn.isEnemy && enemyPawn &&
                    (enemyPawn.IsRushing() || enemyPawn.IsJumping()))
                {
                    PawnPlayer player = (PawnPlayer)pawn;
                    attackPosition = player.enemyDistanceAttackTargetLocation;
                }
                else
                    attackPosition = enemy.GetAttackPositionFromPos(transform.position, GetComponent<Hitable>());
                // If the spot lies outside the arena and the enemy has a nonzero
                // arenaBorderMultiplier, the spot is recomputed from the enemy's x shifted by the
                // multiplier, using this pawn's y and z. Facing aims at this pawn's x shifted the
                // opposite way. Example: with multiplier 1, enemy at x 10 and self at x 4, the
                // attack spot is computed from x 11 and the pawn faces x 3.
                bool valid = FightManager.GetInstance().IsPointInsideArena(attackPosition);
                if (!valid && enemyPawn && enemyPawn.arenaBorderMultiplier != 0)
                {
                    float enemyPos = enemy.transform.position.x + enemyPawn.arenaBorderMultiplier * 1;
                    Vector3 alternateEnemyPosition = new Vector3(enemyPos,
                                                                       transform.position.y,
                                                                       transform.position.z);
                    attackPosition = enemy.GetAttackPositionFromPos(alternateEnemyPosition,
                                                                           GetComponent<Hitable>());

                    float pawnPosition = transform.position.x + enemyPawn.arenaBorderMultiplier * -1;
                    enemyPosition = new Vector3(pawnPosition,
                                                      transform.position.y,
                                                      transform.position.z);
                }

                // During super-move execution the positioning time is divided by
                // superMoveSpeedModifier. Example: 0.4 s with a modifier of 2 gives 0.2 s.
                float timeToPosition = pawn.attackInfo.timeToPosition;
                if (FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.Execution)
                    timeToPosition /= Tweakables.superMoveSpeedModifier;

                MoveTo(attackPosition, timeToPosition);
            }
            pawn.FacePoint(enemyPosition);
        }
        PawnAnimController animController = GetComponent<PawnAnimController>();
        animController.PlayAnim(Pawn.PawnState.Attack);
    }

    /// <summary>
    /// Stores the trigger data for later air hits. Air triggers only arm airAttack. Other triggers
    /// that are neither rush nor repulsive counter guard are applied to every valid opposing
    /// hitable in range. The instigator's impulse or stop then follows, and finally the
    /// OnHitTrigger hook.
    /// </summary>
    virtual public void OnAnimTrigger(TriggerInfo triggerInfo, AnimInfo animInfo, bool lastTriggerInSequence, AnimationEventInfo animationEventInfo)
    {
        lastTriggerInfo = triggerInfo;
        lastAnimInfo = animInfo;
        lastAnimationEventInfo = animationEventInfo;
        if (triggerInfo.isAir)
            airAttack = true;
        if (!triggerInfo.isAir && !triggerInfo.isRush)
            GameEventManager.AnimHitTrigger(pawn);
        Hitable instigatorHitable = pawn.GetComponent<Hitable>();
        bool applyTriggerImpulseInstigator = false;

        if (!triggerInfo.isAir && !triggerInfo.isRush && !triggerInfo.isRepulsiveCounterGuard)
        {
            var hitableList = HitableManager.GetInstance().hitableList;
            bool frontTarget = false;
            bool backTarget = false;
            Pawn propulsedPawn = null;
            foreach (var hitable in hitableList)
            {
                if (hitable == null) continue;
                Pawn targetPawn = hitable.GetComponent<Pawn>();
                // Hitables without a Pawn component are not filtered out here.
                if (targetPawn && targetPawn.isEnemy == pawn.isEnemy) // pawn is player == target is enemy or vice versa, otherwise ignore the target
                    continue;
                if (triggerInfo.IsTargetValid(hitable))
                {
                    // Besides geometric range, a player's locked current enemy is hit anyway when
                    // it is a projectile or when the current attack is a counter.
                    if (IsInRange(hitable.transform, triggerInfo) ||
                        (!pawn.isEnemy && pawn.currentEnemy == hitable && hitable.type == Hitable.Type.Projectile) ||
                        (!pawn.isEnemy && pawn.currentEnemy == hitable && pawn.attackInfo != null && pawn.attackInfo.attackInput == Pawn.AttackInput.Counter)) // auto hit enemy locked, our last chance
                    {
                        bool appliedTrigger = triggerInfo.ApplyTrigger(instigatorHitable, hitable, animInfo, lastTriggerInSequence, animationEventInfo, pawn.GetDamageModifier(pawn.attackInfo.attackType));

                        // If any target accepts the trigger, the instigator's own impulse is
                        // applied further down.
                        applyTriggerImpulseInstigator = applyTriggerImpulseInstigator || appliedTrigger;
                        if (appliedTrigger)
                        {
                            // Facing sorts accepted targets into front and back. Finding both
                            // raises HitFrontAndBack once.
                            if (!frontTarget && IsFacingPoint(hitable.transform.position))
                                frontTarget = true;
                            else if (!backTarget && !IsFacingPoint(hitable.transform.position))
                                backTarget = true;
                        }
                        // Among enemies propelled by the player, the first one found is kept
                        // unless a later one is the current enemy.
                        if (targetPawn && targetPawn.isEnemy && targetPawn.propulsedInitiatedByPlayer)
                        {
                            if (propulsedPawn == null || (propulsedPawn != null && targetPawn.isCurrentEnemy))
                                propulsedPawn = targetPawn;
                        }
                    }
                    // An enemy whose own target is out of range counts as a dodge, air or ground
                    // depending on whether the target is airborne.
                    if (pawn.isEnemy && pawn.currentEnemy == hitable && !IsInRange(hitable.transform, triggerInfo))
                    {
                        if (targetPawn.IsInAir())
                            GameEventManager.DodgeByAirAttack();
                        else
                            GameEventManager.DodgeByGroundAttack();
                    }
                }
            }
            // The chosen propelled pawn passes the same trigger on to enemies touching it.
            if (propulsedPawn)
            {
                List<Pawn> interTwinedEnemyPawns;
                CheckIntertwinedPawns(propulsedPawn, out interTwinedEnemyPawns);
                if (interTwinedEnemyPawns != null)
                {
                    foreach (Pawn interTwinedEnemyPawn in interTwinedEnemyPawns)
                        triggerInfo.ApplyTrigger(instigatorHitable, interTwinedEnemyPawn.GetComponent<Hitable>(), animInfo, lastTriggerInSequence, animationEventInfo, pawn.GetDamageModifier(pawn.attackInfo.attackType));
                }
            }

            if (frontTarget && backTarget)
                GameEventManager.HitFrontAndBack(pawn);
        }
        // The instigator's impulse applies when a hit landed, for air triggers, or for triggers
        // with zero range that only move the attacker. An upward impulse also plays the jump
        // sound.
        if (applyTriggerImpulseInstigator || triggerInfo.isAir ||
            (triggerInfo.rangeX == 0 && triggerInfo.rangeZ == 0) // no need to check target, just move the guy (basically for the move toward enemy by X unit)
            )
        {
            if (triggerInfo.impulseInstigatorY > 0)
                SoundManager.TriggerSound(SoundManager.SoundEvent.Jump);
            TriggerInfo.ApplyTriggerImpulse(triggerInfo.impulseInstigatorX, triggerInfo.impulseInstigatorY, null, instigatorHitable);
        }
        else if (rigidbody && !applyTriggerImpulseInstigator)
        {
            // reset physics if no new impulse and not moving to the hit player
            if (triggerInfo.impulseInstigatorX != 0 || triggerInfo.impulseInstigatorY != 0)
                rigidbody.velocity = Vector3.zero;
        }

        // OnHitTrigger is an empty hook here.
        if (triggerInfo.IsHitTrigger())
        {
            OnHitTrigger();
        }
    }

    /// <summary>
    /// The out list stays null when there is no pawn or no collider overlaps. Otherwise it holds
    /// enemy pawns within the propelled pawn's radiusSensor, excluding that pawn, duplicates, and
    /// pawns already marked willBePropulsed.
    /// </summary>
    private void CheckIntertwinedPawns(Pawn propulsedPawn, out List<Pawn> interTwinedPawns)
    {
        interTwinedPawns = null;
        if (propulsedPawn == null)
            return;

        Vector3 sensorPosition = propulsedPawn.transform.position;
        float sensorRadius = propulsedPawn.radiusSensor;
    
        Collider[] neighborColliders = Physics.OverlapSphere(sensorPosition, sensorRadius); // array of all colliders that are in sphere parameters
        if (neighborColliders.Length > 0)
        {
            interTwinedPawns = new List<Pawn>();
            for (int cptNeighborColliders = 0; cptNeighborColliders < neighborColliders.Length; ++cptNeighborColliders)
            {
                // The Pawn is looked up on the collider's parent, so a collider with no parent is
                // skipped.
                if (neighborColliders[cptNeighborColliders].transform.parent)
                {
                    Pawn pawn = neighborColliders[cptNeighborColliders].transform.parent.GetComponent<Pawn>();
                    if (pawn && pawn.isEnemy && pawn != propulsedPawn && // is ennemy pawn that is not us that we aren't already trying to throw
                        !pawn.willBePropulsed && !interTwinedPawns.Contains(pawn)) // is not already part of another chain throw
                    {
                        interTwinedPawns.Add(pawn);
                    }
                }
            }
        }
    }

    virtual public void OnHitTrigger()
    { }

    /// <summary>
    /// Facing is passed as the angle check, so targets behind the pawn can be rejected by
    /// TriggerInfo.
    /// </summary>
    public bool IsInRange(Transform targetTransform, TriggerInfo triggerInfo_)
    {
        bool angleCheck = IsFacingPoint(targetTransform.position);
        return (triggerInfo_.IsInRange(transform, targetTransform, angleCheck));
    }

    /// <summary>
    /// For each airborne opposing pawn in the list, damage is the stored animation multiplier times
    /// the event damage times the air modifier, truncated. Example: 1.5 × 10 × 1.2 gives 18. Each
    /// such pawn also receives the impulse and a TargetHit event. The count event and sound fire
    /// once per call.
    /// </summary>
    public void ApplyManualAirTrigger(TriggerInfo triggerInfo_, AnimationEventInfo animationEventInfo, List<Hitable> juggledHitables_)
    {
        bool applied = false;
        int counterJuggledHitable = 0;
        foreach (Hitable hitable in juggledHitables_)
        {
            if (hitable == null)
                continue;
            Pawn targetPawn = hitable.GetComponent<Pawn>();
            if (targetPawn && targetPawn.isEnemy == pawn.isEnemy)
                continue;
            // Hitables with no Pawn are skipped, since only pawns can be checked for being
            // airborne.
            if (targetPawn && targetPawn.IsInAir())
            {
                applied = true;
                counterJuggledHitable++;
                int animDamage = (int)(lastAnimInfo.damageMultiplier * animationEventInfo.damage * pawn.GetDamageModifier(Pawn.AttackType.Air));

                hitable.applyDamage(animDamage);

                TriggerInfo.ApplyTriggerImpulse(triggerInfo_.impulseTargetX, triggerInfo_.impulseTargetY, pawn.GetComponent<Hitable>(), hitable);
                GameEventManager.TargetHit(GetComponent<Hitable>(), hitable, true, false, lastAnimationEventInfo, animDamage);
                // The tag is cleared only for air triggers whose target died.
                if (triggerInfo_.isAir && hitable.hp <= 0 && hitable == FightManager.GetInstance().pawnTagInfo.taggedEnemy) // if the enemy tagged is dead, untag it
                {
                    FightManager.GetInstance().pawnTagInfo.taggedEnemy = null;
                }
            }
        }
        if (counterJuggledHitable > 0)
            GameEventManager.AirAttackHit(counterJuggledHitable);
        if (applied)
            triggerInfo_.PlayAnimTriggerSound(animationEventInfo);
    }

    /// <summary>
    /// When this pawn is the target, it turns toward the attacker and its lastReceivedHitTime goes
    /// back to 0.
    /// </summary>
    virtual public void OnTargetHit(Hitable instigator, Hitable target, bool lastTriggerInSequence, bool isCharged, AnimationEventInfo animationEventInfo, int damage)
    {
        if (target.gameObject == pawn.gameObject)
        {
            pawn.FacePoint(instigator.transform.position);
            pawn.lastReceivedHitTime = 0;
        }
    }

    /// <summary>
    /// Only x is compared. An unflipped pawn faces +x and a flipped one faces -x, and a point at
    /// the same x counts as faced. Example: an unflipped pawn at x 5 does not face a point at x 3.
    /// </summary>
    public bool IsFacingPoint(Vector3 point)
    {
        bool angleCheck = true;
        if (!pawn.shouldFlipFacingDirection)
        {
            if (transform.position.x > point.x)
                angleCheck = false;
        }
        else
        {
            if (transform.position.x < point.x)
                angleCheck = false;
        }
        return (angleCheck);
    }

    virtual public void OnCurrentEnemySet(Hitable hitableTarget, Pawn instigatorPawn)
    { }

    /// <summary>
    /// Charge hooks: the base controller never charges.
    /// </summary>
    virtual public bool IsCurrentAttackCharged()
    {
        return (false);
    }

    virtual public float GetAttackChargeRatio()
    {
        return (0);
    }

    /// <summary>
    /// When a dead pawn lying on the ground stops being anyone's target, it may start blinking. Its
    /// ground timer restarts with the dead duration, after which Update deactivates it unless
    /// ShouldGetUpWhenHpZero returns true.
    /// </summary>
    public void OnCurrentEnemyUnset(Hitable hitableTarget, Pawn instigatorPawn)
    {
        if (hitableTarget.gameObject == gameObject)
        {
            if (pawn.hp <= 0 && pawn.pawnState == Pawn.PawnState.IdleGround)
            {
                if (pawn.CanBlink())
                    shouldBlink = true;
                groundIdleTimer = GetGroundIdleGroundTimeDead();
            }
        }
    }

    virtual public void OnPawnStateChange(Pawn pawn_, Pawn.PawnState oldState, Pawn.PawnState newState)
    {
        if (pawn_ == pawn)
        {
            if (newState == Pawn.PawnState.IdleGround)
            {
                // A living pawn waits groundIdleTime. A dead one gets the dead duration and its
                // Hitable is deactivated as soon as it lands.
                if (pawn.hp > 0)
                    groundIdleTimer = Tweakables.groundIdleTime;
                else
                {
                    groundIdleTimer = GetGroundIdleGroundTimeDead();
                    Hitable hitable = GetComponent<Hitable>();
                    if (hitable)
                        hitable.Deactivate();
                }
            }
            else if (newState == Pawn.PawnState.ReceiveHitPropulsed)
                hitPropulsedTimer = 0f;

            // Leaving propulsion ends the juggled status.
            if (oldState == Pawn.PawnState.ReceiveHitPropulsed)
            {
                pawn.isJuggled = false;
            }

            // The stored sound is stopped once, and the sentinel is restored afterwards.
            if (Pawn.IsAttackState(oldState))
            {
                if (Pawn.IsReceivingHitState(newState) || newState == Pawn.PawnState.CounterGuard)
                {
                    // Ptit hack pour couper le son des attaques lorsque l'on est frappé ou contregardé
                    if (lastSoundEvent != SoundManager.SoundEvent.MaxCount)
                    {
                        SoundManager.StopSound(lastSoundEvent);
                        lastSoundEvent = SoundManager.SoundEvent.MaxCount;
                    }
                }
            }
        }
        else if (pawn_ == pawn.juggledEnemy && oldState == Pawn.PawnState.ReceiveHitPropulsed)
            pawn.juggledEnemy = null;
    }

    /// <summary>
    /// WaitingInput freezes living pawns: the move is cancelled and the idle animation is set to
    /// speed zero. Execution replays idle for living pawns, and Off replays it for pawns in Idle.
    /// </summary>
    virtual public void OnSuperMoveStateChange(FightManager.SuperMoveState newSuperMoveState)
    {
        if (newSuperMoveState == FightManager.SuperMoveState.WaitingInput)
        {
            if (pawn.hp > 0)
            {
                StopMove();
                PawnAnimController animController = GetComponent<PawnAnimController>();
                animController.PlayIdleAnim();
                animController.SetAnimationSpeed(0f);
            }
        }
        else if (newSuperMoveState == FightManager.SuperMoveState.Execution)
        {
            if (pawn.hp > 0)
            {
                PawnAnimController animController = GetComponent<PawnAnimController>();
                animController.PlayIdleAnim();
            }
        }
        else if (newSuperMoveState == FightManager.SuperMoveState.Off && pawn.pawnState == Pawn.PawnState.Idle)
        {
            PawnAnimController animController = GetComponent<PawnAnimController>();
            animController.PlayIdleAnim();
        }
    }

    /// <summary>
    /// Toggles visibility every deathBlinkInterval, using the first SkinnedMeshRenderer in the
    /// children when there is no renderer. It keeps looping for as long as Unity runs the
    /// coroutine.
    /// </summary>
    private IEnumerator BlinkPawn()
    {
        while (true)
        {
            yield return new WaitForSeconds(Tweakables.deathBlinkInterval);
            if (renderer)
                renderer.enabled = !renderer.enabled;
            else
            {
                SkinnedMeshRenderer skin = GetComponentInChildren<SkinnedMeshRenderer>();
                if (skin)
                    skin.enabled = !skin.enabled;
            }
        }
    }

    /// <summary>
    /// Only fast exits are stopped: above 10 units per second horizontally, or above 1 while dizzy.
    /// Such a pawn is pinned at limitX with its velocity cleared, and slower pawns are left alone.
    /// </summary>
    void OnGoOutScreen(GameObject go, float limitX)
    {
        if (go == gameObject)
        {
            if (Mathf.Abs(rigidbody.velocity.x) > 10 ||
                (pawn.isDizzy && Mathf.Abs(rigidbody.velocity.x) > 1))
            {
                rigidbody.velocity = Vector3.zero;
                transform.position = new Vector3(limitX, transform.position.y, transform.position.z);
            }
        }
    }

    /// <summary>
    /// The base returns false, so a dead pawn is deactivated rather than getting up.
    /// </summary>
    virtual public bool ShouldGetUpWhenHpZero()
    {
        return (false);
    }

    virtual public void OnAnimEnd()
    {  }
    /// <summary>
    /// Enemies and the player use separate Tweakables for how long a dead pawn lies on the ground.
    /// </summary>
    public float GetGroundIdleGroundTimeDead()
    {
        float time = 0;
        if (pawn.isEnemy)
            time = Tweakables.groundIdleTimeDead;
        else
            time = Tweakables.groundIdleTimeDeadPlayer;
        return (time);
    }
}
