/*
 * Resolves a single attack hit: it holds the hit area and effect flags, tests whether a target
 * qualifies and lies in range, then applies the hit. IsTargetValid and IsInRange are separate
 * tests, and ApplyTrigger does not call them itself. ApplyTrigger first settles whether the
 * target's guard holds, then either deals damage, knockback, status flags, events and sounds, or
 * runs the blocked-by-guard path. Knockback goes through ApplyTriggerImpulse, which writes Pawn
 * flags (willBePropulsed, propulsedInitiatedByPlayer, isJuggled) and rigidbody velocity that later
 * hits read back. A full charge (charge ratio exactly 1) raises damage, breaks guard, forces
 * camera shake and a minimum impulse.
 */
using UnityEngine;

public class TriggerInfo
{
    /// <summary>
    /// Leaves every property at its default: null name, zero impulses and ranges, all flags false.
    /// </summary>
    public TriggerInfo()
    {
    }

    /// <summary>
    /// Copies each argument into the property of the same name, with no checks or clamping.
    /// </summary>
    public TriggerInfo(string triggerName_, float impulseInstigatorX_, float impulseInstigatorY_, float impulseTargetX_, float impulseTargetY_, float rangeX_, float rangeZ_, bool affectsFront_, bool affectsBack_, bool affectsStanding_, bool affectsGround_, bool guardBreaker_, bool causeDizzy_, bool knockdown_, bool isAir_, bool isRush_, bool isRepulsiveCounterGuard_)
    {
        triggerName = triggerName_;
        impulseInstigatorX = impulseInstigatorX_;
        impulseInstigatorY = impulseInstigatorY_;
        impulseTargetX = impulseTargetX_;
        impulseTargetY = impulseTargetY_;
        rangeX = rangeX_;
        rangeZ = rangeZ_;
        affectsFront = affectsFront_;
        affectsBack = affectsBack_;
        affectsStanding = affectsStanding_;
        affectsGround = affectsGround_;
        guardBreaker = guardBreaker_;
        causeDizzy = causeDizzy_;
        knockdown = knockdown_;
        isAir = isAir_;
        isRush = isRush_;
        isRepulsiveCounterGuard = isRepulsiveCounterGuard_;
    }

    public string triggerName { get; set; }
    public float impulseInstigatorX { get; set; }
    public float impulseInstigatorY { get; set; }
    public float impulseTargetX { get; set; }
    public float impulseTargetY { get; set; }
    /// <summary>
    /// in a "fan" range
    /// </summary>
    public float rangeX { get; set; }

    /// <summary>
    /// on a "horizontal" range
    /// </summary>
    public float rangeZ { get; set; }
    public bool affectsFront { get; set; }
    public bool affectsBack { get; set; }
    public bool affectsStanding { get; set; }
    public bool affectsGround { get; set; }
    public bool guardBreaker { get; set; }
    public bool causeDizzy { get; set; }
    public bool knockdown { get; set; }
    public bool isAir { get; set; }
    public bool isRush { get; set; }
	public bool isRepulsiveCounterGuard { get; set; }

    #region Trigger application test
    /// <summary>
    /// A pawn in ReceiveHitPropulsed fails both pawn tests, so it can be hit again only during
    /// speed motion. A pawn may pass through either flag, and any hitable without a Pawn always
    /// passes.
    /// </summary>
    public bool IsTargetValid(Hitable target)
    {
        bool isTargetValid = false;

        Pawn pawnTarget = target.GetComponent<Pawn>();
        if (FightManager.GetInstance().speedMotionActive)
        {
            isTargetValid = true;
        }
        else if (pawnTarget)
        {
            // A pawn lying in IdleGround is reachable only by triggers flagged affectsGround.
            if (affectsGround && pawnTarget.pawnState == Pawn.PawnState.IdleGround)
            {
                isTargetValid = true;
            }
            if (affectsStanding && pawnTarget.pawnState != Pawn.PawnState.IdleGround && pawnTarget.pawnState != Pawn.PawnState.ReceiveHitPropulsed)
            {
                isTargetValid = true;
            }
        }
        else
        {
            isTargetValid = true;
        }

        return isTargetValid;
    }

    /// <summary>
    /// Three tests run in turn, each only if the one before passed: depth, horizontal distance with
    /// facing, then height. Example: rangeX 2, rangeZ 0.5, instigator at (0,0,0), target at
    /// (1.5,0,0.3): depth 0.3 is within 0.5 and 1.5 is under 2, so the result rests on affectsFront
    /// or affectsBack and then on the height test.
    /// </summary>
    public bool IsInRange(Transform instigatorTransform, Transform targetTransform, bool isFacing)
    {
        bool isTargetWithinRange = true;

        float instigatorZ = instigatorTransform.position.z;
        float targetZ = targetTransform.position.z;
        // Depth fails only when strictly beyond rangeZ, so a gap equal to rangeZ still passes.
        if (Mathf.Abs(targetZ - instigatorZ) > rangeZ)
        {
            isTargetWithinRange = false;
        }

        if ( isTargetWithinRange )
        {
            float instigatorX = instigatorTransform.position.x;
            float targetX = targetTransform.position.x;
            float distX = Mathf.Abs(targetX - instigatorX);
            // Strict comparison: a rangeX of 0 rejects every target, even one at the same X.
            if (distX < rangeX)
            {
                if (isFacing)
                {
                    if (!affectsFront)
                    {
                        isTargetWithinRange = false;
                    }
                }
                else
                {
                    if (!affectsBack)
                    {
                        isTargetWithinRange = false;
                    }
                }
            }
            else
            {
                isTargetWithinRange = false;
            }
        }

        // test with Y
        if (isTargetWithinRange)
        {
            float instigatorY = instigatorTransform.position.y;
            float targetY = targetTransform.position.y;
            float distY = Mathf.Abs(targetY - instigatorY);

            // Mathf.Sin works in radians. The height gap is scaled by this angle before it is
            // compared with hitRangeY, and a gap that reaches hitRangeY exactly fails.
            float diffScaled = distY * Mathf.Sin(Tweakables.verticalPlanAngle);

            if( diffScaled >= Tweakables.hitRangeY )
            {
                isTargetWithinRange = false;
            }
        }
        
        return isTargetWithinRange;
    }
    #endregion

    #region apply trigger
    /// <summary>
    /// Returns true only when a pawn target is hit, takes trigger impulses, and the border-adjusted
    /// push at the computed impulse step is zero or positive. Every other outcome, including a
    /// guarded hit, returns false.
    /// </summary>
    public virtual bool ApplyTrigger(Hitable instigator, Hitable target, AnimInfo animInfo, bool lastTriggerInSequence, AnimationEventInfo animationEventInfo, float damageModifier)
    {
        bool blocked = false;
        Pawn pawnTarget = target.GetComponent<Pawn>();
        Pawn instigatorPawn = instigator.GetComponent<Pawn>();

        float chargeRatio = 0.0f;
        if (instigatorPawn)
        {
            PawnController ctrler = instigatorPawn.GetComponent<PawnController>();
            // A charge ratio of exactly 1.0 counts as a full charge here and in every later test.
            // Non-pawn instigators keep 0.
            chargeRatio = ctrler.GetAttackChargeRatio();
        }
        // test if guarded
        bool guarded = false;
        bool instigatorFacingOutsideTargetDirection = false;
        if (pawnTarget && pawnTarget.IsGuarded())
        {
            guarded = true;
            PawnController ctrler = pawnTarget.GetComponent<PawnController>();
            // Guard counts only while the target faces the instigator. A hit from behind clears it
            // and is reported later through HitGuardedFromBack.
            if (ctrler && !ctrler.IsFacingPoint(instigator.transform.position))
            {
                // instigator attack from behind
                guarded = false;
                instigatorFacingOutsideTargetDirection = true;
            }
        }

        // The hit lands on a non-pawn target, an unguarded pawn, a guardBreaker trigger, a full
        // charge, or any target during speed motion. Otherwise the guarded branch runs.
        if (!pawnTarget || (pawnTarget && (!guarded || guardBreaker || chargeRatio == 1.0f)) || FightManager.GetInstance().speedMotionActive)
        {
            #region target ok
            int cameraShakeIndex = animationEventInfo.cameraShakeIndex;
            // A full-charge hit always shakes the camera: a missing index (-1) becomes 0.
            if (cameraShakeIndex == -1 && chargeRatio == 1.0f)
            {
                cameraShakeIndex = 0;
            }

            // Truncates toward zero. Example: multiplier 1.5, damage 10 and modifier 1 give 15.
            // With a charge modifier of 1.5 that becomes (int)22.5 = 22.
            int dmg = (int)(animInfo.damageMultiplier * animationEventInfo.damage * damageModifier);
            if (chargeRatio == 1.0f)
            {
                dmg = (int)((float)dmg * Tweakables.chargeDamageModifier);
            }

            target.applyDamage(dmg);

            if (!target.IgnoreTriggerImpulse())
            {
                bool applyImpulse = true;
                if (pawnTarget)
                {
                    // The sign flip and border multiplier here only decide whether the impulse is
                    // used. ApplyTriggerImpulse still receives the unsigned impulseTargetX and
                    // picks its own direction.
                    float impulseProp = impulseTargetX;
                    if (!pawnTarget.shouldFlipFacingDirection)
                    {
                        impulseProp = -impulseProp;
                    }

                    // Example: impulseTargetX 3 on a pawn with shouldFlipFacingDirection false
                    // gives -3. With a multiplier of 1 the product is negative, so the impulse
                    // applies only if 3 reaches impulsePropulseValue or the hit is fully charged.
                    float computedImpulse = pawnTarget.arenaBorderMultiplier * impulseProp;
                    if (computedImpulse < 0)
                    {
                        // case apply hit while "on" the border
                        if (Mathf.Abs(impulseProp) >= Tweakables.impulsePropulseValue || chargeRatio == 1.0f)
                        {
                            applyImpulse = true;
                        }
                        else
                        {
                            applyImpulse = false;
                        }
                        blocked = false;
                    }
                    else
                    {
                        blocked = true;
                    }
                }

                if (applyImpulse)
                {
                    #region apply impulse
                    // apply impulse
                    ApplyTriggerImpulse(impulseTargetX, impulseTargetY, instigator, target, chargeRatio);
                    #endregion
                }
                else
                {
                    // impulses are not applied but stop inertia if any!
                    if (target.rigidbody)
                    {
                        // Velocity is zeroed only for triggers that carry an impulse. Triggers
                        // with none leave the target's motion alone.
                        if (impulseTargetX != 0.0f || impulseTargetY != 0.0f)
                        {
                            target.rigidbody.velocity = Vector3.zero;
                        }
                    }
                }
            }

            if (pawnTarget && instigatorPawn && instigatorPawn.currentEnemy && pawnTarget.gameObject == instigatorPawn.currentEnemy.gameObject)
            {
                // Locks the target only when it is the instigator's current enemy.
                pawnTarget.isLocked = true;
            }

            if (pawnTarget && causeDizzy)
            {
                pawnTarget.SetDizzy(Tweakables.dizzyTime);
            }

            if (pawnTarget && this.knockdown)
            {
                pawnTarget.willBeKnockedDown = true;
            }

            if (pawnTarget)
            {
                // TargetHit receives the full-charge flag and the truncated damage.
                GameEventManager.TargetHit(instigator, target, lastTriggerInSequence, chargeRatio == 1.0f, animationEventInfo, dmg);
            }
            else
            {
                GameEventManager.NonPawnHit(instigator, target);
            }

            // play sound
            if ( instigatorPawn && !instigatorPawn.isEnemy && instigatorPawn.attackInfo!=null && instigatorPawn.attackInfo.attackType == Pawn.AttackType.Counter)
            {
                // exception for counter attack triggered by player
                SoundManager.TriggerSound(SoundManager.SoundEvent.ImpactCounter);
            }
            else if (animationEventInfo)
            {
                PlayAnimTriggerSound(animationEventInfo);

                if (pawnTarget)
                {
                    PlayOuchSound(animationEventInfo, pawnTarget);
                }
            }
            // A negative index means no shake.
            if (cameraShakeIndex >= 0)
            {
                GameEventManager.CameraShake(cameraShakeIndex);
            }
            
            if (instigatorFacingOutsideTargetDirection)
            {
                GameEventManager.HitGuardedFromBack(instigator, target);
            }
            #endregion
        }
        else if (guarded)
        {
            // The instigator impulse values are applied nowhere here. They only decide whether the
            // instigator's velocity is stopped on a guarded hit.
            if ( instigator!=null && instigator.rigidbody)
            {
                if (impulseInstigatorX != 0.0f || impulseInstigatorY != 0.0f)
                {
                    instigator.rigidbody.velocity = Vector3.zero;
                }
            }

            // A repulsive counter guard plays no blocked impact, but TargetCounterHit is still
            // raised either way.
            if (!pawnTarget.IsRepulsiveCounterGuard())
            {
                SoundManager.TriggerSound(SoundManager.SoundEvent.ImpactBlocked);
            }

            GameEventManager.TargetCounterHit(instigator, target);
        }

        return blocked;
    }


    /// <summary>
    /// On a full charge, when both components are at or below impulsePropulseValue, X is raised to
    /// that value so the hit reaches the propel threshold. Example: threshold 5 and impulse (2,1)
    /// give (5,1). A negative X is raised too, and Y stays unchanged.
    /// </summary>
    public void ApplyTriggerImpulse(float impulseX, float impulseY, Hitable instigator, Hitable target, float chargeRatio)
    {
        if (chargeRatio == 1.0f)
        {
            if (impulseX <= Tweakables.impulsePropulseValue && impulseY <= Tweakables.impulsePropulseValue)
            {
                impulseX = Tweakables.impulsePropulseValue;
            }
        }

        ApplyTriggerImpulse(impulseX, impulseY, instigator, target);
    }

    /// <summary>
    /// Needs a rigidbody on the target, or nothing happens. A zero impulse only stops the target
    /// controller's movement.
    /// </summary>
    public static void ApplyTriggerImpulse(float impulseX, float impulseY, Hitable instigator, Hitable target)
    {
        if (!target.rigidbody)
        {
            return;
        }

        if (impulseX != 0.0f || impulseY != 0.0f)
        {
            Pawn pawnTarget = target.GetComponent<Pawn>();
            Pawn pawnInstigator = null;
            if (instigator)
            {
                pawnInstigator = instigator.GetComponent<Pawn>();
                // flip impulse if hit with other side
                if (pawnInstigator && pawnInstigator.propulsedInitiatedByPlayer)
                {
                    // case pawn hit is instigator: special flip mecanism
                    if (pawnInstigator.rigidbody.velocity.x < 0.0f)
                    {
                        // A pawn launched by the player keeps pushing along its own travel
                        // direction when it strikes others, so the sign follows its X velocity.
                        impulseX = -impulseX;
                    }
                }
                else if (target.transform.position.x < instigator.transform.position.x)
                {
                    // The positive X impulse points away from the instigator: a target on its left
                    // gets a negative push.
                    impulseX = -impulseX;
                }

                // short term solution: stop move of the attacked pawn!
                if (pawnTarget)
                {
                    PawnController pawnCtrlr = pawnTarget.GetComponent<PawnController>(); 
                    pawnCtrlr.StopMove();
                }
            }
            else
            {
                // Without an instigator, the target's own facing flag chooses the direction.
                if (pawnTarget && pawnTarget.shouldFlipFacingDirection)
                {
                    impulseX = -impulseX;
                }
            }


            if (pawnTarget)
            {
                // set to willBePropulsed flag if enough impulse
                if (Mathf.Abs(impulseX) >= Tweakables.impulsePropulseValue || Mathf.Abs(impulseY) >= Tweakables.impulsePropulseValue)
                {

                    // Either component reaching the threshold marks the pawn as propelled. The
                    // sign is ignored.
                    pawnTarget.willBePropulsed = true;

                    if (pawnInstigator && !pawnInstigator.isEnemy && impulseX != 0.0f)
                    {
                        // Marks the launch as player-made, which the sign test for a propelled
                        // instigator reads when this pawn hits others.
                        pawnTarget.propulsedInitiatedByPlayer = true;
                    }
                }
            }


            bool ignoreVelocityImpulseApplication = false;
            if ( pawnTarget )
            {
                // A pawn outside the camera still has its velocity zeroed below, but receives no
                // force.
                ignoreVelocityImpulseApplication = pawnTarget.isOutsideCamera;
            }

            Vector3 localForce = new Vector3(impulseX, impulseY, 0.0f);


            // reset velocity before applying the backward force (because it is additive)
            target.rigidbody.velocity = Vector3.zero;

            if (!ignoreVelocityImpulseApplication)
            {
                // Requires non-kinematic Rigidbody.
                target.rigidbody.AddForce(localForce, ForceMode.Impulse);
            }


            if (pawnTarget && pawnInstigator && !pawnInstigator.isEnemy)
            {
                // Only hits by a non-enemy pawn juggle, and only when vertical impulse reaches the
                // propel threshold.
                if (Mathf.Abs(impulseY) >= Tweakables.impulsePropulseValue )
                {
                    pawnTarget.isJuggled = true;
                    pawnInstigator.juggledEnemy = pawnTarget;

                    // add jugged enemy to list
                    PawnController pawnInstigatorCtrlr = pawnInstigator.GetComponent<PawnController>();
                    // The instigator's controller keeps every juggled target in this list.
                    pawnInstigatorCtrlr.juggledHitables.Add(target);
                }
            }

        }
        else
        {
            //stop inertia
            PawnController pawnCtrlr = target.GetComponent<PawnController>();
            if (pawnCtrlr)
            {
                pawnCtrlr.StopMove();
            }
        }
    }
    #endregion


    #region sound
    public void PlayAnimTriggerSound(AnimationEventInfo animationEventInfo_)
    {
        // MaxCount serves as the "no sound" value for an animation event.
        if (animationEventInfo_.sound != SoundManager.SoundEvent.MaxCount)
        {
            SoundManager.TriggerSound(animationEventInfo_.sound);
        }
    }


    public void PlayOuchSound(AnimationEventInfo animationEventInfo_, Pawn pawnTarget)
    {
        // Example: a ratio of 0.25 voices roughly a quarter of eligible hits. Only light and
        // strong impacts have an ouch voice, chosen by the target's voice type.
        if (Random.Range(0.0f, 1.0f) < Tweakables.ouchSoundRatio)
        {
            if (animationEventInfo_.sound == SoundManager.SoundEvent.ImpactLight)
            {
                SoundManager.TriggerSound(SoundManager.GetOuchSoundEvent(pawnTarget.characterVoiceType));
            }
            else if (animationEventInfo_.sound == SoundManager.SoundEvent.ImpactStrong)
            {
                SoundManager.TriggerSound(SoundManager.GetOuchBigSoundEvent(pawnTarget.characterVoiceType));
            }
        }
    }

    #endregion

    public bool HasLaunchEffect()
    {
        bool hasLaunchEffect = false;
        // Tests the signed value, so a negative X impulse never counts as a launch.
        if (impulseTargetX >= Tweakables.impulsePropulseValue)
        {
            hasLaunchEffect = true;
        }
        return hasLaunchEffect;
    }
    public bool HasJuggleEffect()
    {
        bool hasJuggleEffect = false;
        // Uses its own juggle threshold, separate from the impulsePropulseValue used when the
        // impulse is applied.
        if (impulseTargetY>=Tweakables.minImpulseTargetYToJuggle)
        {
            hasJuggleEffect = true;
        }
        return hasJuggleEffect;
    }

    public bool HasLongRangeEffect()
    {
        bool longRange = false;
        if (rangeX >= Tweakables.minLongRange)
        {
            longRange = true;
        }
        return longRange;
    }

    public bool IsHitTrigger()
    {
        bool isHitTrigger = true;
        // Only a trigger with both ranges at zero is not a hit trigger. With rangeX at zero alone,
        // IsInRange already rejects every target.
        if (rangeX == 0.0f && rangeZ == 0.0f)
        {
            isHitTrigger = false;
        }

        return isHitTrigger;
    }
}
