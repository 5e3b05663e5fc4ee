/*
 * Lets menu code play a named attack clip, victory or idle on the pawn, and plays a fixed attack
 * when G is pressed.
 */
using UnityEngine;

public class PawnMenuController : PawnControllerBase
{
	public PawnMenuAnimController pawnAnimController {get;set;}
	

	protected override void Start()
	{
		base.Start();
		this.pawnAnimController = this.GetComponent<PawnMenuAnimController>();
	}



	protected override void Update ()
	{
		base.Update();
		if(Input.GetKeyDown(KeyCode.G)) {
			if(pawnAnimController.pawnModel.attackInfo == null){
				pawnAnimController.pawnModel.attackInfo = new AttackInfo();
			}
			pawnAnimController.pawnModel.attackInfo.animId = "power_move_a2";
			pawnAnimController.PlayAnim(Pawn.PawnState.Attack);
		}
	}
	
	/// <summary>
	/// Setting animId recomputes animIdUsed. A newly created AttackInfo has range zero, so the name
	/// is used unchanged, but a kept one with a range adds a variant suffix.
	/// </summary>
	public void PlayAnim(string animName)
	{
		if(pawnAnimController.pawnModel.attackInfo == null){
			pawnAnimController.pawnModel.attackInfo = new AttackInfo();
		}
		pawnAnimController.pawnModel.attackInfo.animId = animName;
		pawnAnimController.PlayAnim(Pawn.PawnState.Attack);
	}

	public void PlayVictory()
	{
		pawnAnimController.PlayAnim(Pawn.PawnState.Victory);
	}
	
	public void PlayIdle()
	{
		pawnAnimController.PlayIdle();
	}
}
