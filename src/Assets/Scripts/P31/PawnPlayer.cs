/*
 * Player-controlled pawn that adds idle tracking, charge timing and a parameter-driven damage
 * multiplier to the base Pawn. Awake attaches its effect objects, Start reads the full charge time
 * for this pawn's name, ResetVariables marks it as non-enemy and reloads the multiplier before the
 * base reset, and Update keeps idleTime current.
 */
using UnityEngine;

public class PawnPlayer : Pawn {

    public float idleTime { get; set; }

    public float fullChargeTime { get; set; }

    public System.Collections.Generic.Dictionary<Pawn.AttackInput, bool> powerMoveAvailable { get; set; }
    public System.Collections.Generic.Dictionary<Pawn.AttackInput, string> powerMoveName { get; set; }
    public System.Collections.Generic.Dictionary<Pawn.AttackInput, int> moveDamage { get; set; }

    public Vector3 enemyDistanceAttackTargetLocation { get; set; }

    public int baseDamagesMultiplier { get; set; }

    protected override void Awake()
    {
        base.Awake();
        LoadSfx("ChargeAnimations", transform);
        LoadSfx("Trails/SlashTrailObject", transform);
        // The second slash trail is flagged isSecond so the two SlashTrail instances are told
        // apart.
        GameObject secondTrail = LoadSfx("Trails/SlashTrailObject", transform);
        SlashTrail trail = secondTrail.GetComponent<SlashTrail>();
        trail.isSecond = true;

        LoadSfx("SuperMoveAuraParticles", transform);
        LoadSfx("RescueAuraParticles", transform);
    }

    protected override void Start()
    {
        base.Start();
        fullChargeTime = PlayerParameters.getInstance().getChargeTimeForCharacter(pawnName);
    }

    public override void ResetVariables()
    {
        isEnemy = false;
        idleTime = 0;
        enemyDistanceAttackTargetLocation = Vector3.zero;
        baseDamagesMultiplier = PlayerParameters.getInstance().GetDamagesMod();
        base.ResetVariables();
    }

    protected override void Update()
    {
        base.Update();
        // idleTime counts continuous seconds in Idle; any other state resets it, so 0.5 s idle
        // then one attack frame gives 0.
        if (pawnState == PawnState.Idle)
        {
            idleTime += Time.deltaTime;
        }
        else {
            idleTime = 0;
        }
    }

    public override float GetDamageModifier(AttackType attackType) {
        float modifier = 1.0f;

        //check if damaged based on base modifier from parameters
        if(ShouldUseBaseDamageModifier(attackType)) {
            // The multiplier is an int, so a value of 2 makes modifier 2.0.
            modifier *= baseDamagesMultiplier;
        }
        
        // Level and base modifiers multiply, e.g. 1.5 for the level times 2.0 gives 3.0.
        return GetDamageModifierForLevel(currentLevel) * modifier;
    }
}
