/*
 * Reports an occurrence when a single super move gathers at least "intParameter" distinct targets.
 * The set of targets is cleared when a super move starts waiting for input and again when it turns
 * off.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeSuperTargetCount : Challenge
{
	/// <summary>
	/// Distinct targets for the current super move. It is created in the constructor because
	/// ResetVariables clears it on subscription.
	/// </summary>
	private List<Hitable> uniqueTargets;
	
	public	ChallengeSuperTargetCount(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict)
	{
		additionnalIntParameter = (int)(System.Int64)challengeDict["intParameter"];
		uniqueTargets = new List<Hitable>();
	}
	
	public override void SubscribeToEvent(bool subscribe)
	{
		if (subscribe == true)
		{
			this.ResetVariables();
			GameEventManager.OnSuperMoveStateChange += new GameEventManager.SuperMoveStateEvent(OnSuperMoveStateChange);
			GameEventManager.OnAddForSuperMove +=   new GameEventManager.HitableEvent(OnAddForSuperMove);
		}
		else
		{
			GameEventManager.OnSuperMoveStateChange -= new GameEventManager.SuperMoveStateEvent(OnSuperMoveStateChange);
			GameEventManager.OnAddForSuperMove -=   new GameEventManager.HitableEvent(OnAddForSuperMove);
		}
	}
	
	protected override void ResetVariables()
	{
		base.ResetVariables();
		uniqueTargets.Clear();
	}
	
	public void OnSuperMoveStateChange(FightManager.SuperMoveState state)
	{ 
		// Clearing on both WaitingInput and Off keeps targets from one super move out of the next.
		if ((state == FightManager.SuperMoveState.WaitingInput) || (state == FightManager.SuperMoveState.Off))
			uniqueTargets.Clear();
	}
	
	public void OnAddForSuperMove(Hitable hitable)
	{
		// Repeats of a target already added are ignored. With a parameter of 3, the sequence A, A,
		// B, C reports at C, and a later distinct D reports again.
		if (uniqueTargets.Contains(hitable) == false)
		{
			uniqueTargets.Add(hitable);
			if  (uniqueTargets.Count >= additionnalIntParameter)
			{
				OnValidOccurence();
			}
		}
	}
	
	public override string GetDescription()
	{
		return GetCharacterNameForSprite()+System.String.Format(Localization.instance.Get("challenge_super_target_count"), additionnalIntParameter.ToString())+GetInParticularRoundEnding();
	}
	
	public override bool HasProgress()
	{
		return false;
	}
}
