/*
 * Picks the next step for an AI pawn when an animation ends, handling anticipation, escaping,
 * morphing and the end of a morph before falling back to the base controller.
 */
using UnityEngine;

public class PawnAIAnimController : PawnAnimController
{
    protected override void Start()
    {
        base.Start();
    }
	
    protected override void Update()
    {
        base.Update();
    }
    
    public override void OnAnimEndNextAnim()
    {
        PawnAI pawn = GetComponent<PawnAI>();
        PawnAIController pawnController = GetComponent<PawnAIController>();

        // Branches are tested in order, so an anticipation state wins over the others.
        if (Pawn.IsDistanceAttackAnticipationState(pawnModel.pawnState))
        {
            pawnController.OnDistanceAttackAnticipationEnd();
        }
        //  Escapes from the current battle.
        else if (pawn.hp == 0 && pawn.escapesWhenDead && pawnModel.pawnState == Pawn.PawnState.GettingUp)
        {
            PlayAnim(Pawn.PawnState.Idle);
        }
        //  Morph into a ReggieStatueGiant.
        else if(pawnController.shouldMorph && pawn.pawnState == Pawn.PawnState.GettingUp)
        {
            PlayAnim(Pawn.PawnState.Morph);
            SoundManager.TriggerSound(SoundManager.SoundEvent.MorphTransform);
        }
        else if (pawnModel.pawnState == Pawn.PawnState.Morph)
        {
            // After the Morph animation the pawn is deactivated through PawnManager instead of
            // playing another animation.
            PawnManager.GetInstance().DeactivatePawn(pawn);
        }
        else
        {
            base.OnAnimEndNextAnim();
        }
	}
}
