/*
 * Counts an occurrence when the player hits at least additionnalIntParameter distinct enemies
 * within one frame. A target matches if additionnalParameter is "enemy" (any enemy) or equals the
 * target's pawn type. While active it listens to OnTargetHit and keeps the current frame number, a
 * hit count and the pawns already hit in that frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChallengeHitXEnemies : Challenge
{
    /// <summary>
    /// Distinct matching pawns hit during the frame stored in frameCount.
    /// </summary>
    private int count;
    private int frameCount;
    /// <summary>
    /// Prevents a pawn hit several times in one frame from counting twice.
    /// </summary>
    private List<Pawn> hitPawns;

    public ChallengeHitXEnemies(string _challengeName, Dictionary<string, object> challengeDict)
        : base(_challengeName, challengeDict)
    {
        // Required target count; a missing "intParameter" key throws.
        additionnalIntParameter = (int)(long)challengeDict["intParameter"];
        hitPawns = new List<Pawn>();
    }

    public override void SubscribeToEvent(bool subscribe)
    {
        // Reset on both subscribe and unsubscribe, so each activation starts from an empty frame.
        ResetVariables();

        if (subscribe)
        {
            GameEventManager.OnTargetHit += EventOccured;
        }
        else
        {
            GameEventManager.OnTargetHit -= EventOccured;
        }
    }
    protected override void ResetVariables()
    {
        base.ResetVariables();
        count = 0;
        frameCount = 0;

        hitPawns.Clear();
    }

    public void EventOccured(Hitable instigator, Hitable target, bool lastTriggerInSequence, bool isCharged, AnimationEventInfo animationEventInfo, int damage)
    {
        Pawn instigatorPawn = instigator.GetComponent<Pawn>();
        Pawn targetPawn = target.GetComponent<Pawn>();

        if ((instigatorPawn != null) && (targetPawn != null))
        {
            // Only hits dealt by a non-enemy pawn to an enemy pawn count.
            if (!instigatorPawn.isEnemy && targetPawn.isEnemy)
            {
                bool isValidOccurence = false;
                if (additionnalParameter.CompareTo("enemy") == 0)
                {
                    isValidOccurence = true;
                }
                else if (additionnalParameter.CompareTo(targetPawn.pawnType) == 0)
                {
                    isValidOccurence = true;
                }

                if (isValidOccurence)
                {
                    // Same frame: only a new pawn raises the count. Every further distinct pawn
                    // after the threshold triggers again; with a threshold of 2, three enemies in
                    // one frame give two occurrences.
                    if (Time.frameCount == frameCount)
                    {
                        if (!hitPawns.Contains(targetPawn))
                        {
                            count++;
                            hitPawns.Add(targetPawn);

                            if (count >= additionnalIntParameter)
                            {
                                OnValidOccurence();
                            }
                        }
                    }
                    else
                    {
                        // A new frame restarts the tally with this pawn alone. A threshold of 1
                        // therefore validates on the first hit.
                        frameCount = Time.frameCount;
                        count = 1;

                        hitPawns.Clear();
                        hitPawns.Add(targetPawn);

                        if (count >= additionnalIntParameter)
                        {
                            OnValidOccurence();
                        }
                    }
                }
            }
        }
    }

    /************************************************************************/
    /* Localized description                                                */
    /************************************************************************/
    public override string GetDescription()
    {
        return this.GetCharacterNameForSprite() + string.Format(GetLoc("challenge_hitXenemies"), this.additionnalIntParameter.ToString(), GetLocEnemy(this.additionnalParameter, this.additionnalIntParameter)) + GetInOneRoundEnding() + GetInParticularRoundEnding();
    }

    public override bool HasProgress()
    {
        return true;
    }
}
