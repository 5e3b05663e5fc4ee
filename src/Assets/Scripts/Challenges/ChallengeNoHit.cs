/*
 * Awards a win taken without the player side being hit. OnHit raises a flag when an enemy pawn
 * strikes a non-enemy pawn. The game-win event counts an occurrence only if that flag is still
 * clear. Because the flag is reset whenever handlers are attached or removed, one hit spoils only
 * the current session.
 */
using System.Collections.Generic;
using UnityEngine;
public class ChallengeNoHit : Challenge
{
    public ChallengeNoHit(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict)
    {
    }

    public override void SubscribeToEvent(bool subscribe)
    {
        // Resetting before both subscribing and unsubscribing stops a hit from an earlier game
        // from blocking the next one.
        this.ResetVariables();
        if (subscribe)
        {
            GameEventManager.OnTargetHit += this.OnHit;
            GameEventManager.OnGameWin += this.EventOccured;
        }
        else
        {
            GameEventManager.OnTargetHit -= this.OnHit;
            GameEventManager.OnGameWin -= this.EventOccured;
        }
    }

    /// <summary>
    /// Clears the hit flag along with the base counters.
    /// </summary>
    protected override void ResetVariables()
    {
        base.ResetVariables();
        this.receivedHit = false;
    }

    /// <summary>
    /// Runs on game win; a single enemy hit earlier in the game is enough to deny it.
    /// </summary>
    public void EventOccured()
    {
        if (!this.receivedHit)
        {
            this.OnValidOccurence();
        }
    }

    public void OnHit(Hitable instigator, Hitable target, bool lastTriggerInSequence, bool isCharged, AnimationEventInfo animationEventInfo, int damage)
    {
        Pawn instigatorPawn = instigator.GetComponent<Pawn>();
        Pawn targetPawn = target.GetComponent<Pawn>();
        // Only enemy-on-player hits set the flag; player hits and enemy-on-enemy hits are ignored.
        if (instigatorPawn && targetPawn && instigatorPawn.isEnemy && !targetPawn.isEnemy)
        {
            this.receivedHit = true;
        }
    }

    public override string GetDescription()
    {
        return this.GetCharacterNameForSprite() + string.Format(this.GetLoc("challenge_no_hit"), this.totalOccurences.ToString(), this.GetLocRound(this.totalOccurences)) + this.GetInOneRoundEnding() + this.GetInParticularRoundEnding();
    }

    private bool receivedHit;
}
