/*
 * Completes when a set number of matching enemies die almost at once. Each death reported with a
 * matching type either joins the current group or starts a new group. A death joins the group if
 * it comes within 0.05 s of real time after the group's first death. The challenge fires once the
 * group's size reaches the required number.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class ChallengeDefeatSimultaneous : Challenge
{
    public ChallengeDefeatSimultaneous(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict)
    {
        this.additionnalIntParameter = (int) (long) (challengeDict["intParameter"]);
    }

    public override void SubscribeToEvent(bool subscribe)
    {
        // Resetting on both subscribing and unsubscribing keeps a partial group from carrying into
        // another game.
        this.ResetVariables();
        if (subscribe)
        {
            GameEventManager.ChallengeDeadEnemy += this.EventOccured;
        }
        else
        {
            GameEventManager.ChallengeDeadEnemy -= this.EventOccured;
        }
    }

    protected override void ResetVariables()
    {
        base.ResetVariables();
        this.count = 0;
        // With timeCounter at 0, the first kill after a reset normally starts a new group.
        this.timeCounter = 0f;
    }

    public void EventOccured(string enemyType)
    {
        bool flag = false;
        if (this.additionnalParameter.CompareTo("enemy") == 0)
        {
            flag = true;
        }
        else if (this.additionnalParameter.CompareTo(enemyType) == 0)
        {
            flag = true;
        }
        if (flag)
        {
            // The window runs from the group's first kill, not from the latest one. Example with
            // three required: kills at 10.00, 10.02 and 10.04 s give counts of 2 and then 3, which
            // fires; a fourth kill at 10.045 s fires again with a count of 4.
            // Time.realtimeSinceStartup ignores the time scale, so slow motion does not widen the
            // window.
            if ((Time.realtimeSinceStartup - this.timeCounter) < 0.05)
            {
                this.count++;
                if (this.count >= this.additionnalIntParameter)
                {
                    this.OnValidOccurence();
                }
            }
            else
            {
                // A late kill starts a fresh group of one and moves the window to begin at this
                // time.
                this.timeCounter = Time.realtimeSinceStartup;
                this.count = 1;
            }
        }
    }

    public override string GetDescription()
    {
        // The required count fills both the number and the plural form of the enemy name.
        return this.GetCharacterNameForSprite() + string.Format(this.GetLoc("challenge_defeat_simultaneous"), this.additionnalIntParameter.ToString(), this.GetLocEnemy(this.additionnalParameter, this.additionnalIntParameter)) + this.GetInOneRoundEnding() + this.GetInParticularRoundEnding();
    }

    public override bool HasProgress()
    {
        return false;
    }

    private int count;
    private float timeCounter;
}
