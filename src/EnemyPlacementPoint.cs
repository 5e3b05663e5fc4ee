/*
 * A slot that keeps a fixed offset from the player pawn and steers its assigned enemy pawn toward
 * that spot. Each frame the slot moves to the player's position plus its offset at ground height,
 * then either releases its pawn or moves it toward the slot plus noise, kept inside the arena. A
 * game restart clears the assigned pawn.
 */
using UnityEngine;

public class EnemyPlacementPoint : MonoBehaviour 
{
	public Vector3 relativePosition { get; set; }
	public PawnAI pawn { get; set; }
	public Vector3 noiseRelativePosition { get; set; }
	public FightManager fightManager { get; set; }

	// Use this for initialization
	void Start () 
	{
		pawn = null;
		noiseRelativePosition = Vector3.zero;
		// The placed scene position becomes the offset from the player, so a point placed at
		// (3,0,2) stays 3 in x and 2 in z from the player.
		relativePosition = transform.position;
		fightManager = FightManager.GetInstance();

		GameEventManager.OnGameRestart += OnGameRestart;
	}

	void OnDestroy()
	{
		GameEventManager.OnGameRestart -= OnGameRestart;
	}

	public void OnGameRestart()
	{
		pawn = null;
	}
		
	// Update is called once per frame
	public void Update () 
	{
		bool shouldFreeze = false;

		// While a super move waits for input or executes, neither the point nor its pawn moves.
		if (fightManager.superMoveState == FightManager.SuperMoveState.WaitingInput
		|| fightManager.superMoveState == FightManager.SuperMoveState.Execution)
		{
			shouldFreeze = true;
		}

		PawnPlayer playerPawn = PawnManager.GetInstance().GetPlayerPawn();
		if(!shouldFreeze && playerPawn)
		{

			Vector3 playerPos = playerPawn.transform.position;
			Vector3 newPos = playerPos + relativePosition;

			newPos = new Vector3(newPos.x, 0f, newPos.z);
			transform.position = newPos;

			if(pawn)
			{
				Vector3 pawnPos = pawn.transform.position;

				bool shouldMove = true;
				if(!fightManager.IsPointInsideArena(newPos))
				{
					shouldMove = false;
				}
				else if(Helper.GetDistance2DFromPoints(playerPos, newPos) < Tweakables.minAttackDistance)
				{
					shouldMove = false;
				}
				if(!shouldMove)
				{
					// Only the pawn's link is cleared here; this point's pawn reference stays set.
					pawn.placementPoint = null;
				}
				// enemy pawn works with this placement point
				else if(playerPawn.hp > 0 && pawn &&
					pawn.pawnState == Pawn.PawnState.Idle
				 && !pawn.isCurrentEnemy && !pawn.isDizzy && !pawn.IsInAir())
				{
					Vector3 newPosWithNoise = newPos;
					
					Vector3 newPosWithNoiseRotated = newPosWithNoise + noiseRelativePosition;
					Vector3 newPosWithNoiseRotatedOnArena = new Vector3(newPosWithNoiseRotated.x, newPosWithNoiseRotated.z, 0f);

					// Arena limits are tested with x and z as a 2D point.
					if (!fightManager.arenaLimits.Contains(newPosWithNoiseRotatedOnArena))
					{
						newPosWithNoiseRotated = fightManager.GetClosestPointInsideArena(newPosWithNoiseRotated);
					}
					
					float distance = (newPosWithNoiseRotated - pawnPos).sqrMagnitude;
					// The buffer is compared with the squared distance; within it the pawn only
					// turns to face the player.
					if (distance > Tweakables.DISTANCE_BUFFER_NO_MOVE)
					{
						float moveSpeed = pawn.moveSpeed;
						if (pawn.isOutsideCamera)
						{
							moveSpeed *= Tweakables.enemyOutOfScreenMoveSpeedModifier;
						}
						
						pawn.GetComponent<PawnController>().MoveWithSpeed(newPosWithNoiseRotated, moveSpeed);
					}

					pawn.FacePoint(playerPos);
				}
			}
		}
	}
}
