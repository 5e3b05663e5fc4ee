/*
 * Succeeds when a game is won with no bomb explosion since the challenge subscribed. Any bomb
 * explosion sets the flag, whatever its source, and the flag stays set until the next subscription
 * resets it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeCounterBombs : Challenge
{
	private bool bombDropped;
	
	public	ChallengeCounterBombs(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict)
	{
	}
	public override void SubscribeToEvent(bool subscribe)
	{
		if (subscribe == true)
		{
			// The flag is reset before the handlers are added, so each subscription starts a fresh
			// attempt.
			ResetVariables();
			GameEventManager.OnGameWin += new GameEventManager.GameEvent(OnGameWin);
			GameEventManager.OnBombExplode += new GameEventManager.GameObjectEvent(OnBombExplode);
		}
		else
		{
			GameEventManager.OnGameWin -= new GameEventManager.GameEvent(OnGameWin);
			GameEventManager.OnBombExplode -= new GameEventManager.GameObjectEvent(OnBombExplode);
		}
	}
	
	protected override void ResetVariables()
	{
		base.ResetVariables();
		bombDropped = false;
	}
	
	/// <summary>
	/// A win reports one occurrence only if bombDropped is still false.
	/// </summary>
	private void OnGameWin()
	{
		if (bombDropped == false)
		{
			OnValidOccurence();
		}
	}
	
	private void OnBombExplode(GameObject go)
	{
		bombDropped = true;
	}
	
	public override string GetDescription()
	{
		return GetCharacterNameForSprite()+System.String.Format(Localization.instance.Get("challenge_counter_bombs"))+GetInParticularRoundEnding();
	}
	
	public override bool HasProgress()
	{
		return false;
	}
}
