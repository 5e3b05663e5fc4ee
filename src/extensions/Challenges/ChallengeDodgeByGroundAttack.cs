/*
 * Counts dodges made by ground attack, but at most one in any 2.5-second window. With events at
 * times 10, 11 and 13, only 10 and 13 count.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeDodgeByGroundAttack : Challenge
{
	private float lastEventTimestamp;
	
	public	ChallengeDodgeByGroundAttack(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict)
	{
	}
	
	public override void SubscribeToEvent(bool subscribe)
	{
		if (subscribe == true)
		{
			this.ResetVariables();
			GameEventManager.OnDodgeByGroundAttack += new GameEventManager.GameEvent(EventOccured);
		}
		else
		{
			GameEventManager.OnDodgeByGroundAttack -= new GameEventManager.GameEvent(EventOccured);
		}
	}
	
	protected override void ResetVariables()
	{
		base.ResetVariables();
		// With 0 as the last time, an event in the first 2.5 seconds of play is not counted.
		lastEventTimestamp = 0;
	}
	
	public void EventOccured()
	{
		// The gap must be strictly greater than 2.5 seconds.
		if ((Time.time - lastEventTimestamp) > 2.5f)
		{
			lastEventTimestamp = Time.time;
			OnValidOccurence();
		}
	}
	
	public override string GetDescription()
	{
		return GetCharacterNameForSprite()+System.String.Format(Localization.instance.Get("challenge_dodge_by_ground_attack"), totalOccurences.ToString())+GetInParticularRoundEnding();
	}
	
	public override bool HasProgress()
	{
		return true;
	}
}
