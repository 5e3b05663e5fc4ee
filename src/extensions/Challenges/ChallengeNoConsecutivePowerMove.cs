/*
 * Fails the attempt when the player's Pawn starts two power moves in a row with the same attack
 * input. A game win with no such repeat reports an occurrence. Subscribing resets the state.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeNoConsecutivePowerMove : Challenge
{
	private bool failed;
	private Pawn.AttackInput lastPowerMoveInput;
	
	public	ChallengeNoConsecutivePowerMove(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict)
	{
	}
	public override void SubscribeToEvent(bool subscribe)
	{
		if (subscribe == true)
		{
			ResetVariables();
			GameEventManager.OnPawnStateChange += new GameEventManager.PawnPawnStatePawnStateEvent(OnPawnStateChange);
			GameEventManager.OnGameWin += new GameEventManager.GameEvent(OnGameWin);
		}
		else
		{
			GameEventManager.OnPawnStateChange -= new GameEventManager.PawnPawnStatePawnStateEvent(OnPawnStateChange);
			GameEventManager.OnGameWin -= new GameEventManager.GameEvent(OnGameWin);
		}
	}
	
	protected override void ResetVariables()
	{
		base.ResetVariables();
		failed = false;
		// None is the baseline, so the first power move is compared against None.
		lastPowerMoveInput = Pawn.AttackInput.None;
	}
	
	private void OnGameWin()
	{
		if (failed == false)
		{
			OnValidOccurence();
		}
	}
	
	private void OnPawnStateChange(Pawn pawn, Pawn.PawnState oldState, Pawn.PawnState newState)
	{
		// Only non-enemy Pawns count. Once the attempt has failed, further state changes are
		// ignored.
		if ((pawn) && ((pawn.isEnemy == false) && (failed == false)))
		{
			if (newState == Pawn.PawnState.Attack && pawn.attackInfo.attackType == Pawn.AttackType.PowerMove)
			{
				// Inputs A, B, A pass, but A, A fails. Only power moves update lastPowerMoveInput,
				// so other attacks in between do not break the sequence.
				if (lastPowerMoveInput == pawn.attackInfo.attackInput)
				{
					failed = true;
				}
				lastPowerMoveInput = pawn.attackInfo.attackInput;
			}
		}
	}
	
	public override string GetDescription()
	{
		return GetCharacterNameForSprite()+System.String.Format(Localization.instance.Get("challenge_no_consecutive_power_move"))+GetInParticularRoundEnding();
	}
	
	public override bool HasProgress()
	{
		return false;
	}
}
