/*
 * Trigger zone at an arena edge: while a pawn's collider is inside, its arenaBorderMultiplier is
 * -1 on the right side or 1 otherwise, and 0 after it leaves.
 */
using UnityEngine;

public class ArenaBorderSensor : MonoBehaviour 
{
	public bool isRightSide;

	void OnTriggerEnter (Collider other)
	{
		if (other.transform.parent)
		{
			// The Pawn is looked up on the collider's parent, so only colliders that are direct
			// children of a Pawn object count.
			Pawn pawn = other.transform.parent.GetComponent<Pawn>();
			if (pawn)
			{
				if(isRightSide) {
					pawn.arenaBorderMultiplier = -1f;
				} else {
					pawn.arenaBorderMultiplier = 1f;
				}
			}
		}
	}
	
	void OnTriggerExit (Collider other)
	{
		if (other.transform.parent)
		{
			Pawn pawn = other.transform.parent.GetComponent<Pawn>();
			if (pawn)
			{
				pawn.arenaBorderMultiplier = 0f;
			}
		}
	}
}
