/*
 * Reports an occurrence when the combo streak rises by more than "intParameter" during a super
 * move. The streak at the moment the super move starts waiting for input is the baseline. Streak
 * updates come from OnComboStreakChanged.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeSuperComboMultiplierIncrease : Challenge
{
	/// <summary>
	/// The streak recorded when the super move began, used as the baseline.
	/// </summary>
	private int startComboStreak;
	/// <summary>
	/// The latest streak received, kept up to date even outside super moves so that a baseline is
	/// always available.
	/// </summary>
	private int currentComboStreak;
	private bool superMoveMode;
	
	public	ChallengeSuperComboMultiplierIncrease(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict)
	{
		additionnalIntParameter = (int)(System.Int64)challengeDict["intParameter"];
	}
	
	public override void SubscribeToEvent(bool subscribe)
	{
		if (subscribe == true)
		{
			this.ResetVariables();
			GameEventManager.OnSuperMoveStateChange += new GameEventManager.SuperMoveStateEvent(OnSuperMoveStateChange);
			GameEventManager.OnComboStreakChanged +=   new GameEventManager.IntEvent(OnComboStreakChanged);
		}
		else
		{
			GameEventManager.OnSuperMoveStateChange -= new GameEventManager.SuperMoveStateEvent(OnSuperMoveStateChange);
			GameEventManager.OnComboStreakChanged -=   new GameEventManager.IntEvent(OnComboStreakChanged);
		}
	}
	
	protected override void ResetVariables()
	{
		base.ResetVariables();
		superMoveMode = false;
		startComboStreak = 0;
		currentComboStreak = 0;
	}
	
	public void OnSuperMoveStateChange(FightManager.SuperMoveState state)
	{
		if (state == FightManager.SuperMoveState.WaitingInput)
		{
			// The baseline is the last streak received before this point, so streak changes must
			// arrive before the super move starts.
			startComboStreak = currentComboStreak;
			superMoveMode = true;
		}
		else if (state == FightManager.SuperMoveState.Off)
		{
			// Streak changes after Off still update currentComboStreak, but they no longer count.
			superMoveMode = false;
		}
	}
	
	private void OnComboStreakChanged(int comboValue)
	{
		currentComboStreak = comboValue;
		// The rise must be strictly greater than the parameter. With a parameter of 5 and a
		// baseline of 10, a streak of 15 does not count and 16 does. Each further change that
		// stays above reports again.
		if  (superMoveMode == true && ((currentComboStreak - startComboStreak) > additionnalIntParameter))
		{
			OnValidOccurence();
		}
	}
	
	public override string GetDescription()
	{
		return GetCharacterNameForSprite()+System.String.Format(Localization.instance.Get("challenge_super_combo_multiplier_increase"), additionnalIntParameter.ToString())+GetInParticularRoundEnding();
	}
	
	public override bool HasProgress()
	{
		return false;
	}
}
