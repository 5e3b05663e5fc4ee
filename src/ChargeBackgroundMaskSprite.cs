/*
 * Tints and shows a single renderer as a backdrop during charging, super-move input, super-move
 * execution and variable-speed motion, and hides it when each ends or the game restarts. Events
 * are not filtered by pawn. Whichever event arrives last sets the colour and visibility.
 */
using UnityEngine;

public class ChargeBackgroundMaskSprite : MonoBehaviour
{
	public Color chargeColor;
	public Color superMoveInputColor;
	public Color superMoveExecutionColor;
	public Color variableSpeedMotionColor;

	// Use this for initialization
	public void Start ()
	{
		renderer.enabled = false;
		
		GameEventManager.OnAttackChargeStart += OnAttackChargeStart;
		GameEventManager.OnAttackChargeEnd += OnAttackChargeEnd;
		// Release goes to the same hide handler as charge end.
		GameEventManager.OnAttackChargeReleased += OnAttackChargeEnd;
		
		GameEventManager.OnSuperMoveStateChange += OnSuperMoveStateChange;
		
		GameEventManager.OnVariableMotionStart += OnVariableMotionStart;
		GameEventManager.OnVariableMotionEnd += OnVariableMotionEnd;
		
		GameEventManager.OnGameRestart += OnGameRestart;
	}

	void OnDestroy() {
		GameEventManager.OnAttackChargeStart -= OnAttackChargeStart;
		GameEventManager.OnAttackChargeEnd -= OnAttackChargeEnd;
		GameEventManager.OnAttackChargeReleased -= OnAttackChargeEnd;
		
		GameEventManager.OnSuperMoveStateChange -= OnSuperMoveStateChange;
		
		GameEventManager.OnVariableMotionStart -= OnVariableMotionStart;
		GameEventManager.OnVariableMotionEnd -= OnVariableMotionEnd;
		
		GameEventManager.OnGameRestart -= OnGameRestart;
	}

	void OnGameRestart()
	{
		renderer.enabled = false;	
	}

	public void OnAttackChargeStart(Pawn pawn, AnimationEventInfo animationEventInfo)
	{
		renderer.material.color = chargeColor;
		renderer.enabled = true;
	}
	
	public void OnAttackChargeEnd(Pawn pawn)
	{
		renderer.enabled = false;
	}
	
	void OnSuperMoveStateChange(FightManager.SuperMoveState newSuperMoveState)
	{
		// States other than WaitingInput, Execution and Off leave the mask as it is.
		if (newSuperMoveState == FightManager.SuperMoveState.WaitingInput)
		{
			renderer.material.color = superMoveInputColor;
			renderer.enabled = true;
		}
		else if (newSuperMoveState == FightManager.SuperMoveState.Execution)
		{
			renderer.material.color = superMoveExecutionColor;
			renderer.enabled = true;
		}
		else if (newSuperMoveState == FightManager.SuperMoveState.Off)
		{
			// Hides the mask even if a charge or variable motion turned it on.
			renderer.enabled = false;
		}
	}
	
	void OnVariableMotionStart()
	{
		renderer.material.color = variableSpeedMotionColor;
		renderer.enabled = true;
	}
	
	void OnVariableMotionEnd()
	{
		// Hides regardless of which event last showed the mask.
		renderer.enabled = false;
	}
}
