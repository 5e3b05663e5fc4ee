/*
 * Completes a challenge when the player lands a run of counters from one enemy type within a short
 * time and then finishes the exchange. OnTargetCounterHit tracks the run: it counts each counter,
 * remembers its time and the enemy that made it, and restarts the count after a gap of two seconds
 * or more. Either the enemy's counter attack ending or the player hitting that remembered enemy
 * calls OnCounterEnd. OnCounterEnd awards the challenge if the last counter is still recent and
 * the count has reached the required number, then clears all state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class ChallengeCounterBattle : Challenge
{
    public ChallengeCounterBattle(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict)
    {
        // The dictionary holds the number as a boxed long, so it is unboxed as long before
        // narrowing; a direct (int) cast would throw InvalidCastException.
        this.additionnalIntParameter = (int) (long) (challengeDict["intParameter"]);
        // Window in seconds of Time.timeSinceLevelLoad, used both to chain counters and to accept
        // the closing event.
        this.intervalThreshold = 2f;
        this.ResetValues();
    }

    private int counterCount { get; set; }

    private float lastEnemyCounter { get; set; }

    private float lastValidPlayerCounter { get; set; }

    private float intervalThreshold { get; set; }

    private Hitable battleEnemyHitable { get; set; }

    private void ResetValues()
    {
        this.counterCount = 0;
        this.lastEnemyCounter = 0f;
        this.lastValidPlayerCounter = 0f;
        // With no remembered enemy, OnTargetHit ignores every hit until a new counter is recorded.
        this.battleEnemyHitable = null;
    }

    protected override void ResetVariables()
    {
        base.ResetVariables();
        this.ResetValues();
    }

    /// <summary>
    /// Adding and removing the same handlers must be paired, or a handler stays attached and keeps
    /// firing.
    /// </summary>
    public override void SubscribeToEvent(bool subscribe)
    {
        if (subscribe)
        {
            GameEventManager.OnEnemyCounterAttack += this.OnEnemyCounterAttack;
            GameEventManager.OnEnemyCounterAttackEnd += this.OnEnemyCounterAttackEnd;
            GameEventManager.OnTargetHit += this.OnTargetHit;
            GameEventManager.OnTargetCounterHit += this.OnTargetCounterHit;
        }
        else
        {
            GameEventManager.OnEnemyCounterAttack -= this.OnEnemyCounterAttack;
            GameEventManager.OnEnemyCounterAttackEnd -= this.OnEnemyCounterAttackEnd;
            GameEventManager.OnTargetHit -= this.OnTargetHit;
            GameEventManager.OnTargetCounterHit -= this.OnTargetCounterHit;
        }
    }

    public void OnEnemyCounterAttack(Hitable instigator, Hitable target)
    {
        Pawn instigatorPawn = instigator.GetComponent<Pawn>();
        if (instigatorPawn && this.additionnalParameter.CompareTo(instigatorPawn.pawnType) == 0)
        {
            this.lastEnemyCounter = Time.timeSinceLevelLoad;
        }
    }

    public void OnEnemyCounterAttackEnd(Hitable instigator, Hitable target)
    {
        Pawn enemyPawn = instigator.GetComponent<Pawn>();
        this.OnCounterEnd(enemyPawn);
    }

    public void OnTargetHit(Hitable instigator, Hitable target, bool lastTriggerInSequence, bool isCharged, AnimationEventInfo animationEventInfo, int damage)
    {
        // Only hits on the enemy that made the latest counter can close the exchange.
        if (instigator && target && this.battleEnemyHitable == target)
        {
            Pawn instigatorPawn = instigator.GetComponent<Pawn>();
            Pawn enemyPawn = target.GetComponent<Pawn>();
            if (instigatorPawn && enemyPawn && !instigatorPawn.isEnemy && this.additionnalParameter.CompareTo(enemyPawn.pawnType) == 0)
            {
                this.OnCounterEnd(enemyPawn);
            }
        }
    }

    private void OnCounterEnd(Pawn enemyPawn)
    {
        // Example with three required counters: counters at 10, 11.5 and 13 s give a count of 3;
        // an end at 14 s passes (1 < 2) and awards the challenge, while an end at 15.5 s fails
        // (2.5 ≥ 2) and leaves the state unchanged.
        if (enemyPawn && this.additionnalParameter.CompareTo(enemyPawn.pawnType) == 0 && Time.timeSinceLevelLoad - this.lastValidPlayerCounter < this.intervalThreshold && this.counterCount >= this.additionnalIntParameter)
        {
            this.OnValidOccurence();
            this.ResetValues();
        }
    }

    private void OnTargetCounterHit(Hitable instigator, Hitable target)
    {
        if (instigator && target)
        {
            Pawn instigatorPawn = instigator.GetComponent<Pawn>();
            Pawn targetPawn = target.GetComponent<Pawn>();
            if (instigatorPawn && targetPawn && !targetPawn.isEnemy && this.additionnalParameter.CompareTo(instigatorPawn.pawnType) == 0)
            {
                // A counter 1.5 s after the previous one extends the run; one 3 s later starts a
                // new run at 1.
                if (Time.timeSinceLevelLoad - this.lastValidPlayerCounter < this.intervalThreshold)
                {
                    this.counterCount++;
                }
                else
                {
                    this.counterCount = 1;
                }
                this.lastValidPlayerCounter = Time.timeSinceLevelLoad;
                // Remembering the countering enemy lets OnTargetHit close the exchange when the
                // player strikes back.
                this.battleEnemyHitable = instigator;
            }
        }
    }

    public override string GetDescription()
    {
        // Uses a count of 1 for the enemy name, so the singular form is shown whatever the
        // required number of counters is.
        return this.GetCharacterNameForSprite() + string.Format(Localization.instance.Get("challenge_counter_battle"), this.additionnalIntParameter.ToString(), this.GetLocEnemy(this.additionnalParameter, 1)) + this.GetInParticularRoundEnding();
    }

    public override bool HasProgress()
    {
        return true;
    }
}
