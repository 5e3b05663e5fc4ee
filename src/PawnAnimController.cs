/*
 * Drives a pawn's animations from game events. Start subscribes to the target-hit, dizzy-end,
 * current-enemy-unset and restart events, and OnDestroy removes those subscriptions; each event
 * becomes a PlayAnim call for a matching pawn state. When this pawn's mesh is attached, the base
 * class loads the clips and their events, and this class then builds timeToHitDictionary, which
 * GetTimeToHit reads by variant index. Animation events forwarded from the model are checked
 * against the playing clip before they reach PawnController. Update keeps the model mirrored to
 * the facing direction and ends an air attack once the pawn falls near the ground.
 */
#define ENABLE_PROFILING

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This is the class in charge of the animations initialisation and trigger for the pawns.
/// </summary>
public class PawnAnimController : PawnAnimControllerBase
{
    protected override void Start()
    {
        base.Start();

        // These handlers are attached through the GameEventManager type, so each is removed in
        // OnDestroy to stop the events from calling into a destroyed pawn.
        GameEventManager.OnTargetHit += OnTargetHit;
        GameEventManager.OnPawnDizzyEnd += OnPawnDizzyEnd;
        GameEventManager.OnCurrentEnemyUnset += OnCurrentEnemyUnset;
        GameEventManager.OnGameRestart += OnGameRestart;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        GameEventManager.OnTargetHit -= OnTargetHit;
        GameEventManager.OnPawnDizzyEnd -= OnPawnDizzyEnd;
        GameEventManager.OnCurrentEnemyUnset -= OnCurrentEnemyUnset;
        GameEventManager.OnGameRestart -= OnGameRestart;
    }

    protected override void OnPawnMeshAttached(GameObject pawnGameObject)
    {
        // The base call must run first because it sets animationComponent and adds the clips that
        // CalculateAnimationHitTime measures. The event is raised for every pawn, so the
        // gameObject check keeps only this one.
        base.OnPawnMeshAttached(pawnGameObject);
        if (this.gameObject == pawnGameObject)
        {
            SkinnedMeshRenderer skinnedMeshRenderer = this.GetComponentInChildren<SkinnedMeshRenderer>();
            if (skinnedMeshRenderer != null)
            {
                CalculateAnimationHitTime();
            }
        }
    }

    /***=== Public functions ===***/
    public virtual void OnGameRestart()
    {
        this.ResetVariables();
    }

    public override void ResetVariables()
    {
        base.ResetVariables();
    }

    /// <summary>
    /// Returns the list held by the PawnManager singleton, so the record of mesh types whose events
    /// were already added is shared by every pawn.
    /// </summary>
    protected override List<string> meshAnimEvents()
    {
        return PawnManager.GetInstance().meshAnimEvents;
    }

    /// <summary>
    /// Enemies get only the basic clips. A player gets every power move clip when
    /// Tweakables.loadAllPowerMoveAnims is set, and otherwise gets the basics plus only the clips
    /// of its assigned power moves.
    /// </summary>
    protected override void LoadAnimations()
    {
        if (pawnModel.isEnemy)
        {
            AddAllCharacterAnims(false);
        }
        else
        {
            if (Tweakables.loadAllPowerMoveAnims)
            {
                AddAllCharacterAnims(true);
            }
            else
            {
                AddAllCharacterAnims(false);
                AddAssignedPowerMoveAnims();
            }
        }
    }

    private void CalculateAnimationHitTime()
    {
        Dictionary<string, AttackInfo> animSettingsForModel;
        // When the pawn name has no attack settings, nothing is built and timeToHitDictionary
        // keeps whatever it held before.
        if (GameParameters.GetInstance().attackAnimSettingsDictionary.TryGetValue(this.pawnModel.pawnName, out animSettingsForModel))
        {
            // A fresh dictionary replaces any earlier one, so attaching a mesh again recomputes
            // every time.
            timeToHitDictionary = new Dictionary<Pawn.AttackInput, List<float>>();
            foreach (KeyValuePair<string, AttackInfo> pair in animSettingsForModel)
            {
                string attackStateString = pair.Key;
                AttackInfo attackInfo = pair.Value;

				List<float> timeToHitList = new List<float>();

				if (!Pawn.IsAttackInputDistanceAttack(attackInfo.attackInput))
                {
					//Regular melee attack
					if (attackInfo.animIdRandomRange > 0)
                    {
						// Variants are numbered from 1 with two digits. For example, animId
						// "Punch" with animIdRandomRange 3 is measured as "Punch_01", "Punch_02"
						// and "Punch_03" at list indices 0, 1 and 2, which is why GetTimeToHit
						// reads randomIndex - 1.
						for (int i = 1; i <= attackInfo.animIdRandomRange; i++)
						{
							string animId = attackInfo.animId + "_" + i.ToString("00");
							float playDuration = GetTimeToHitForAnimId(animId);
							timeToHitList.Add(playDuration);
						}
                    }
                    else
                    {
	                    string animId = attackInfo.animId;
	                    float playDuration = GetTimeToHitForAnimId(animId);
	                    timeToHitList.Add(playDuration);
                    }
                }
                else
                {
                	//Distance attack has no timetoHit. Only total duration.
                    string animId = GameParameters.GetInstance().GetAnimId(pawnModel.pawnName, Pawn.GetPawnStateForDistanceAttackInput(attackInfo.attackInput));
					// A distance attack stores a single entry: the full duration of the sequence
					// played for its pawn state.
					float playDuration = GetAnimationSequenceDuration(animId);
					timeToHitList.Add(playDuration);
				}

                // The key is parsed from the settings key string, not taken from
                // attackInfo.attackInput. When two keys parse to the same input, the later one
                // overwrites the earlier list.
                timeToHitDictionary[Pawn.GetAttackInputFromString(attackStateString)] = timeToHitList;
            }
        }
    }

    public override void PlayAnim(Pawn.PawnState pawnState)
    {
        // Any new anim that starts while in Attack, including a repeated Attack, first raises
        // AttackAnimEnd for the attack being cut off. This runs before the base records the new
        // state.
        if (pawnModel.pawnState == Pawn.PawnState.Attack)
        {
            GameEventManager.AttackAnimEnd(this.pawnModel);
        }

        base.PlayAnim(pawnState);
    }

    /***=== Functions called by the pawn ===***/

    public virtual void PlayAttackEnemyAnim()
    {
        PlayAnim(Pawn.PawnState.Attack);
    }

    /***===  ===***/

    public override void OnAnimEventHit(AnimationEventInfo animationEventInfo)
    {
        TriggerInfo triggerInfo = null;
        AnimInfo animInfo = null;
        // ValidateAnimEvent rejects events from clips that are no longer playing. A null
        // triggerInfo means no trigger is registered under that name, and then the hit is not
        // forwarded.
        if (ValidateAnimEvent(animationEventInfo, out triggerInfo, out animInfo))
        {
            if (triggerInfo != null)
            {
                // This is always true here, so every hit event is reported as the last one in its
                // sequence.
                bool lastTriggerInSequence = true;
                PawnController pawnController = this.GetComponent<PawnController>();
                pawnController.OnAnimTrigger(triggerInfo, animInfo, lastTriggerInSequence, animationEventInfo);
            }
        }
    }

    public override void OnAnimEventCharging(AnimationEventInfo animationEventInfo)
    {
        string clipName = animationEventInfo.clipName;
        // The charge pause fires only while the clip is still playing and, when a sequence is
        // playing, only for its last clip. For example, with playingAnimList [start, loop], an
        // event from "start" is ignored. With an empty list, any playing clip qualifies.
        if (this.animationComponent.IsPlaying(clipName))
        {
            bool triggerEvent = true;
            if (this.playingAnimList.Count > 0)
            {
                if (clipName != this.playingAnimList[this.playingAnimList.Count - 1].animClipName)
                {
                    triggerEvent = false;
                }
            }
            if (triggerEvent)
            {
                OnAnimNotifChargePause(animationEventInfo);
            }
        }
    }

    public override void OnAnimEnd()
    {
        PawnController pawnController = this.GetComponent<PawnController>();
        // PawnController.OnAnimEnd runs with airAttack already false. After that, the base picks
        // the next anim through OnAnimEndNextAnim.
        if (pawnController.airAttack)
        {
            pawnController.airAttack = false;
        }

        pawnController.OnAnimEnd();            
        base.OnAnimEnd();
    }

    public override void OnAnimEndNextAnim()
    {
        // A pawn that was knocked down, or that has no hp left and is not locked, stays lying on
        // the ground: the next anim is IdleGround instead of the base's idle.
        if (pawnModel.pawnState == Pawn.PawnState.ReceiveHitDead || (pawnModel.hp <= 0 && !pawnModel.isLocked))
        {
            PlayAnim(Pawn.PawnState.IdleGround);

        }
        else
        {
            base.OnAnimEndNextAnim();
        }
    }

    public void OnCurrentEnemyUnset(Hitable hitableTarget, Pawn instigatorPawn)
    {
        // Reacts only when this pawn is the unset target and has no hp left. It drops to
        // IdleGround only from Idle or Dizzy, so any other anim plays to its end first.
        if (hitableTarget.gameObject == gameObject && hitableTarget.hp <= 0)
        {
            if (pawnModel.pawnState == Pawn.PawnState.Idle || pawnModel.pawnState == Pawn.PawnState.Dizzy)
                PlayAnim(Pawn.PawnState.IdleGround);
        }
    }

    public override void PlayIdleAnim()
    {
        // Dizziness replaces idle, so every path back to idle, including restarts and anim ends,
        // shows Dizzy while isDizzy is set.
        if (pawnModel.isDizzy)
        {
            PlayAnim(Pawn.PawnState.Dizzy);
        }
        else
        {
            base.PlayIdleAnim();
        }
    }

    public void OnPawnDizzyEnd(Pawn pawn)
    {
        // Ignores other pawns. It returns to idle only if the pawn is still Dizzy, not if another
        // anim has already taken over.
        if (pawn == pawnModel)
        {
            if (pawnModel.pawnState == Pawn.PawnState.Dizzy)
            {
                PlayIdleAnim();
            }
        }
    }

    public void PlayReceiveHitAnim()
    {
        // The cases are checked in priority order: propulsion, then knock-down, then already on
        // the ground, then a normal hit. Only the first two also raise ThrowGround. A locked pawn
        // at 0 hp still plays ReceiveHit, not ReceiveHitDead.
        if (pawnModel.willBePropulsed)
        {
            PlayAnim(Pawn.PawnState.ReceiveHitPropulsed);
            GameEventManager.ThrowGround(pawnModel);
        }
        else if (pawnModel.willBeKnockedDown)
        {
            PlayAnim(Pawn.PawnState.ReceiveHitDead);
            GameEventManager.ThrowGround(pawnModel);
        }
        else if (pawnModel.pawnState == Pawn.PawnState.IdleGround)
        {
            PlayAnim(Pawn.PawnState.IdleGround);
        }
        else
        {
            if (pawnModel.isLocked)
            {
                PlayAnim(Pawn.PawnState.ReceiveHit);
            }
            else if (pawnModel.hp > 0)
            {
                PlayAnim(Pawn.PawnState.ReceiveHit);
            }
            else
            {
                PlayAnim(Pawn.PawnState.ReceiveHitDead);
            }
        }
    }

    protected override void Update()
    {
        if (pawnModel.shouldFlipFacingDirection)
        {
            // When the mirror effect is disabled, facing is set by a yaw of plus or minus 90 and a
            // roll of the camera angle. Otherwise a z scale of -1 mirrors the model. Each branch
            // sets only one of the two transform properties.
            if (PawnManager.GetInstance().disableMirrorEffect)
            {
                animationComponent.transform.rotation = Quaternion.Euler(new Vector3(0, -90, -Tweakables.cameraAngle)); ;
            }
            else
            {
                animationComponent.transform.localScale = new Vector3(1, 1, -1);
            }
        }
        else
        {
            if (PawnManager.GetInstance().disableMirrorEffect)
            {
                animationComponent.transform.rotation = Quaternion.Euler(new Vector3(0, 90, Tweakables.cameraAngle));
            }
            else
            {
                animationComponent.transform.localScale = new Vector3(1, 1, 1);
            }
        }

        PawnController pawnController = this.GetComponent<PawnController>();
        if (pawnController.airAttack)
        {
            // While an air attack is falling below height 1, the anim is ended early and
            // base.Update is skipped for this frame. That keeps its nothing-playing check from
            // calling OnAnimEnd a second time.
            if (this.rigidbody.velocity.y < 0)
            {
                if (this.transform.position.y < 1.0f)
                {
                    OnAnimEnd();
                    return;
                }
            }
        }

        base.Update();
    }

    /***===  ===***/

    public void OnTargetHit(Hitable instigator, Hitable target, bool lastTriggerInSequence, bool isCharged, AnimationEventInfo animationEventInfo, int damage)
    {
        if (target.gameObject == pawnModel.gameObject)
        {
            PlayReceiveHitAnim();
        }
    }

    /// <summary>
    /// Empty hook for subclasses, reached only through OnAnimEventCharging.
    /// </summary>
    public virtual void OnAnimNotifChargePause(AnimationEventInfo animationEventInfo)
    {
    }

    /// <summary>
    /// Any earlier change is first undone from animSpeedBackup so multipliers don't compound:
    /// calling with 0.5 and then 2 leaves speeds at twice their default. Then each state's current
    /// speed is backed up and scaled.
    /// </summary>
    public void SetAnimationSpeed(float multiplier)
    {
        if (animSpeedBackup.Count > 0)
        {
            //make sure we reset the correct animation speed before doing a new modification
            this.ResetAnimationToDefaultSpeed();
        }

        foreach (AnimationState animState in this.animationComponent.animation)
        {
            animSpeedBackup.Add(animState, animState.speed);
            animState.speed *= multiplier;
        }
    }
    /// <summary>
    /// Returns 0 when the input has no entry. randomIndex is 1-based for variant attacks, and 0 or
    /// less selects the first entry; for example, 2 reads timeList[1], the "_02" variant.
    /// </summary>
    public float GetTimeToHit(Pawn.AttackInput attackInput, int randomIndex)
    {
		float result = 0.0f;
		List<float> timeList;
		if (timeToHitDictionary.TryGetValue(attackInput, out timeList))
		{
			if (randomIndex > 0)
			{
				result = timeList[randomIndex - 1];
			}
			else
			{
				result = timeList[0];
			}
		}

		return result;
    }
}
