/*
 * Enemy-controlled pawn that reads its movement, guard, counter, bystander and death behaviour
 * from per-character parameters in Awake, then uses them to decide when it may attack, which
 * attack to use and whether a hit lands. Start subscribes four handlers to GameEventManager events
 * and OnDestroy removes the same four, so the two must stay paired. Attack choice draws at random
 * from the character's normal attack inputs after dropping those the current distance to the
 * player rules out. The placement point is linked both ways: the pawn holds the point and the
 * point holds the pawn.
 */
using UnityEngine;
using System.Collections.Generic;

public class PawnAI : Pawn
{
    /// <summary>
    /// Backing field for placementPoint; change it only through the property so the point's pawn
    /// reference stays in step.
    /// </summary>
    private EnemyPlacementPoint _placementPoint;

    private List<AttackInput> attackInputList;
    /// <summary>
    /// Scratch list that GetRandomPawnInput clears and refills on every call rather than allocating
    /// a new list.
    /// </summary>
    private List<AttackInput> attackInputPossible { get; set; }

    public float moveSpeed { get; set; }
    public float moveSpeedAttack { get; set; }
	
	public bool canGuard { get; set; }
	public float guardRatio { get; set; }
	public float guardTime { get; set; }
	
	public bool isBystander { get; set; }
	public float bystanderTime { get; set; }
	public float bystanderTimer { get; set; }
    public bool canPlayTreasureDead { get; set; }

    public bool escapesWhenDead { get; set; }
    
	public bool morphWhenDead { get; set; }
	public string transformsWhenDead { get; set; }
	
	public bool hasRepulsiveCounterGuard { get; set; }
    
	public bool canCounterGuard { get; set; }
	public float counterGuardRatio { get; set; }
	
	public bool canCounterAttack { get; set; }
	public float counterAttackRatio { get; set; }

    /// <summary>
    /// Stored on hitable rather than on this pawn; OnAttackStateEnd sets it false when this pawn's
    /// own attack ends.
    /// </summary>
    public bool counterable 
    { 
        get
        {
            return hitable.counterable;
        }
        set
        {
            hitable.counterable = value;
        }
    }

    public override bool IsCounterable()
    {
        return hitable.counterable;
    }

    public EnemyPlacementPoint placementPoint
    {
        get
        {
            return _placementPoint;
        }
        // Assigning the current point does nothing. Otherwise the old point's pawn is cleared
        // before the new point claims this pawn, so assigning null just releases the point, as
        // ResetVariables does.
        set
        {
            if (value != _placementPoint)
            {
                if (_placementPoint != null)
                {
                    _placementPoint.pawn = null;
                }

                _placementPoint = value;

                if (_placementPoint != null)
                {
                    _placementPoint.pawn = this;
                }
            }
        }
    }
    
	protected override void Awake()
	{
        base.Awake();

        // Set before any lookup because every GetObjectForCharacter call below passes isEnemy.
        isEnemy = true;
		// The value comes back boxed as a double, and C# can only unbox to the exact boxed type,
		// so it is unboxed to double first and then narrowed to float.
		moveSpeed = (float)(double)GameParameters.GetInstance().GetObjectForCharacter(pawnName, isEnemy, "move_speed");
		moveSpeedAttack = (float)(double)GameParameters.GetInstance().GetObjectForCharacter(pawnName, isEnemy, "move_speed_attack");
			
		isBystander = (bool)GameParameters.GetInstance().GetObjectForCharacter(pawnName, isEnemy, "is_bystander");
		bystanderTime = (float)(double)GameParameters.GetInstance().GetObjectForCharacter(pawnName, isEnemy, "bystand_time");

	    canPlayTreasureDead = false;

        escapesWhenDead = (bool) GameParameters.GetInstance().GetObjectForCharacter(pawnName, isEnemy, "escapes_when_dead");

		morphWhenDead = (bool) GameParameters.GetInstance().GetObjectForCharacter(pawnName, isEnemy, "morph_when_dead");
		transformsWhenDead = (string) GameParameters.GetInstance().GetObjectForCharacter(pawnName, isEnemy, "transforms_when_dead");
		
		canGuard = (bool)GameParameters.GetInstance().GetObjectForCharacter(pawnName, isEnemy, "can_guard");
		// guardRatio and guardTime are read only when guarding is enabled; otherwise they keep
		// their default of 0, and the counter ratios below follow the same pattern.
		if (canGuard)
		{
			guardRatio = (float)(double)GameParameters.GetInstance().GetObjectForCharacter(pawnName, isEnemy, "guard_ratio");
			guardTime = (float)(double)GameParameters.GetInstance().GetObjectForCharacter(pawnName, isEnemy, "guard_time");
		}
		
		hasRepulsiveCounterGuard = (bool)GameParameters.GetInstance().GetObjectForCharacter(pawnName, isEnemy, "repulsive_counter_guard");
		
		canCounterGuard = (bool)GameParameters.GetInstance().GetObjectForCharacter(pawnName, isEnemy, "counter_guard");
		if (canCounterGuard)
		{
			counterGuardRatio = (float)(double)GameParameters.GetInstance().GetObjectForCharacter(pawnName, isEnemy, "counter_guard_ratio");
		}

		canCounterAttack = (bool)GameParameters.GetInstance().GetObjectForCharacter(pawnName, isEnemy, "counter_attack");
		if (canCounterAttack)
		{
			counterAttackRatio = (float)(double)GameParameters.GetInstance().GetObjectForCharacter(pawnName, isEnemy, "counter_attack_ratio");
		}
        
        //  Load sfx.
        LoadSfx("AlertAnimation", transform);
        LoadSfx("DizzyAnimation", transform);
        LoadSfx("TagSprite", transform);

        attackInputPossible = new List<AttackInput>();
        GameParameters.GetInstance().GetAttackInputList(pawnName, AttackType.Normal, out attackInputList);

        // The out list can be null for a character with no normal attacks, so it is checked before
        // iterating.
        if(attackInputList != null)
        {
            foreach(AttackInput attackInput in attackInputList)
            {
                if(IsAttackInputDistanceAttack(attackInput))
                {
                    //  Load sfx.
                    LoadSfx("AuraAnimation", transform);
                    // One distance attack is enough to need the aura effect, so the loop stops at
                    // the first match instead of loading it again.
                    break;
                }
            }
        }
    }
	
	protected override void Start()
	{
        base.Start();

        if (isBystander)
        {
            //  Populates treasure dead boolean if animation found.

            var anim = GetComponent<PawnAnimController>();
            List<AnimInfo> animInfos;
            // canPlayTreasureDead becomes true only for bystanders whose animation controller
            // returns a non-null list for TreasureDead; every other pawn keeps the false set in
            // Awake.
            anim.GetAnimListForState(PawnState.TreasureDead, out animInfos);

            if (animInfos != null)
            {
                canPlayTreasureDead = true;
            }
        }

        if (morphWhenDead)
        {
            LoadSfx("BossMorph/AuraBossStartAnimation", transform);
            LoadSfx("BossMorph/LightRayAnimation", transform);
            LoadSfx("BossMorph/RodChargeAnimation", transform);
        }

        GameEventManager.OnAttackStateStart += OnAttackStateStart;
		GameEventManager.OnAttackStateEnd += OnAttackStateEnd;
        GameEventManager.OnPawnTagSet += OnPawnTagSet;
        GameEventManager.OnPawnTagUnset += OnPawnTagUnset;
    }
	
	protected override void OnDestroy()
	{
        base.OnDestroy();

        GameEventManager.OnAttackStateStart -= OnAttackStateStart;
        GameEventManager.OnAttackStateEnd -= OnAttackStateEnd;
        GameEventManager.OnPawnTagSet -= OnPawnTagSet;
        GameEventManager.OnPawnTagUnset -= OnPawnTagUnset;
    }
	
	public override void ResetVariables()
	{
        placementPoint = null;
        // Restarts the bystander countdown from the configured bystanderTime and frees the
        // placement point before the base reset runs.
        bystanderTimer = bystanderTime;
        
        base.ResetVariables();
	}
	
	protected override void Update()
	{
        base.Update();
    }

	public void OnAttackStateStart(Pawn instigator)
	{
		
	}

	public void OnAttackStateEnd(Pawn instigator)
	{
        if (instigator == this)
        {
            // Stop the hit bonus
            counterable = false;
        }
	}

    public void OnPawnTagSet(Pawn pawn)
    {
        if(pawn == this)
        {
			
        }
    }

    public void OnPawnTagUnset(Pawn pawn)
    {
        if (pawn == this)
        {
			
        }
    }

    public AttackInput GetRandomPawnInput()
    {
        AttackInput newInput = AttackInput.None;

        // Clearing first keeps inputs from an earlier call from leaking into this draw.
        attackInputPossible.Clear();

        foreach (AttackInput attackInput in attackInputList)
        {
            if (canUseAttackInput(attackInput))
            { 
                attackInputPossible.Add(attackInput);
            }
        }

        int nbPossibleInput = attackInputPossible.Count;
        // With no usable input the result stays AttackInput.None; with one it is taken directly.
        if(nbPossibleInput == 1)
        {
            newInput = attackInputPossible[0];
        }
        else if(nbPossibleInput > 1)
        {
            // The integer Range excludes its upper bound, so with 3 possible inputs the index is
            // 0, 1 or 2.
            int index = UnityEngine.Random.Range(0, nbPossibleInput);
            newInput = attackInputPossible[index];
        }
        
        return newInput;
    }

    public override bool IsRepulsiveCounterGuard()
    {
        return hasRepulsiveCounterGuard;
    }

    public bool HasAttack()
    {
        // Null and empty lists both mean no attack.
        if(attackInputList == null)
        {
            return false;
        }
        else
        {
            return attackInputList.Count != 0;
        }
    }

    public override bool canAttack()
    {
        bool returnValue = true;
        
        // Later checks only ever set returnValue to false, so any single failing condition makes
        // the result false; a pawn spawned 1.5 seconds ago cannot attack whatever else holds.
        if(timeSinceSpawned < 2.0f)
        {
            returnValue = false;
        }
        //  No attack input.
        if (attackInputList == null || attackInputList.Count == 0)
        {
            returnValue = false;
        }
        //  Can't attack if doing things.
        else if (pawnState != PawnState.Idle && pawnState != PawnState.Moving
            || isDizzy || hp == 0)
        {
            returnValue = false;
        }
        else
        {
            //  Can't attack too close to the player.
            PawnPlayer player = PawnManager.GetInstance().GetPlayerPawn();
            float distance = Helper.GetDistance2DFromPoints(player.transform.position, transform.position);
            // Too close to the player blocks an attack; an off-camera pawn is blocked as well.
            if(distance < Tweakables.minAttackDistance)
            {
                returnValue = false;
            }

            //  Can't attack if outside screen.
            else if (isOutsideCamera)
            {
                returnValue = false;
            }
        }

        return returnValue;
    }

    private bool canUseAttackInput(AttackInput attackInput)
    {
        bool returnValue = true;

        // Only distance attacks are filtered; every other input stays usable regardless of
        // position.
        if (IsAttackInputDistanceAttack(attackInput))
        {
            //  Not far away from the player.
            PawnPlayer player = PawnManager.GetInstance().GetPlayerPawn();
            float distance = Helper.GetDistance2DFromPoints(transform.position, player.transform.position);
            // A distance attack is dropped when the player is closer than
            // minDistanceForDistanceAttack.
            if (distance < Tweakables.minDistanceForDistanceAttack)
            {
                returnValue = false;
            }
            else if (attackInput == AttackInput.Rush)
            {
            }
        }
        
        return returnValue;
    }

    public override bool IsVulnerable()
    {
        bool returnValue = true;

        //  We don't block the move if dizzy.
        if (!isDizzy)
        {
	        //  If repulsive counter guard the hit doesn't matter.
	        if (hasRepulsiveCounterGuard)
	        {
				returnValue = false;
			}
            //  If the enemy is attcking, player can't attck him.
            else if (pawnState == Pawn.PawnState.Attack
                    || pawnState == Pawn.PawnState.MoveToAttack)
            {
                returnValue = false;
            }
            //  Can't attack if guarded.
            else if(IsGuarded())
            {
                returnValue = false;
            }
            //  Can't attack if on the ground.
            else if (pawnState == Pawn.PawnState.IdleGround)
            {
                returnValue = false;
            }
        }

        return returnValue;
    }

    public override bool CanBlink()
    {
        bool blink = true;
        // Pawns that morph on death never blink.
        if (morphWhenDead == true)
        {
            blink = false;
        }

        return blink;
    }
}
