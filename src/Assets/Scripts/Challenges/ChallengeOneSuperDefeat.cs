/*
 * Counts enemy deaths during a single super move and reports a valid occurrence once that count
 * reaches a threshold from the challenge data. OnSuperMoveStateChange opens a window when the
 * state becomes Execution and closes it on Off, and it resets count each time, so kills never
 * carry over from one super move to the next. EventOccured counts only while the window is open,
 * and only enemies of the matching type, or of any type when the parameter is "enemy".
 */
using System;
using System.Collections.Generic;
public class ChallengeOneSuperDefeat : Challenge
{
    public ChallengeOneSuperDefeat(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict)
    {
        // The value is boxed as a long in the data, hence the cast through long.
        this.additionnalIntParameter = (int) (long) (challengeDict["intParameter"]);
    }

    public override void SubscribeToEvent(bool subscribe)
    {
        // Reset runs on both subscribe and unsubscribe, so a stale count or an open window does
        // not survive into the next subscription.
        this.ResetVariables();
        if (subscribe)
        {
            GameEventManager.OnSuperMoveStateChange += this.OnSuperMoveStateChange;
            GameEventManager.ChallengeDeadEnemy += this.EventOccured;
        }
        else
        {
            GameEventManager.OnSuperMoveStateChange -= this.OnSuperMoveStateChange;
            GameEventManager.ChallengeDeadEnemy -= this.EventOccured;
        }
    }

    protected override void ResetVariables()
    {
        base.ResetVariables();
        this.count = 0;
        this.superOn = false;
    }

    public void EventOccured(string enemyType)
    {
        if (this.superOn)
        {
            bool flag = false;
            // "enemy" acts as a wildcard for every type; otherwise string.CompareTo, a
            // culture-sensitive comparison, must report equality with enemyType.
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
                this.count++;
                // Because the check uses >=, each kill past the threshold in the same super move
                // reports again. With a threshold of 3, the third kill reports and a fourth
                // reports too.
                if (this.count >= this.additionnalIntParameter)
                {
                    this.OnValidOccurence();
                }
            }
        }
    }

    public void OnSuperMoveStateChange(FightManager.SuperMoveState state)
    {
        // Only Off while open and Execution while closed change anything. Other states, or
        // Execution again while the window is already open, leave count untouched.
        if (this.superOn && state == FightManager.SuperMoveState.Off)
        {
            this.superOn = false;
            this.count = 0;
        }
        else if (!this.superOn && state == FightManager.SuperMoveState.Execution)
        {
            this.count = 0;
            this.superOn = true;
        }
    }

    public override string GetDescription()
    {
        return this.GetCharacterNameForSprite() + string.Format(this.GetLoc("challenge_super_defeat"), this.additionnalIntParameter.ToString(), this.GetLocEnemy(this.additionnalParameter, this.additionnalIntParameter)) + this.GetInOneRoundEnding() + this.GetInParticularRoundEnding();
    }

    public override bool HasProgress()
    {
        return false;
    }

    private int count;
    private bool superOn;
}
