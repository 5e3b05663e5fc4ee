/*
 * Keeps a flat shadow under the parent pawn, tints it blue while the pawn is tagged, and restores
 * the starting colour on untag.
 */
using UnityEngine;

public class PawnShadowSprite : MonoBehaviour {

	public Pawn pawnModel
	{
		get;
		set;
	}

	public Color originalColor
	{
		get;
		set;
	}

	public bool tagged
	{
		get;
		set;
	}

	private void Start()
	{
		pawnModel = transform.parent.gameObject.GetComponent<Pawn>();
		transform.rotation = Quaternion.AngleAxis(90f,Vector3.right);

		// Captured once so that untagging can restore it.
		originalColor = renderer.material.color;

		GameEventManager.OnPawnTagSet += OnPawnTagSet;
		GameEventManager.OnPawnTagUnset += OnPawnTagUnset;
	}

	private void OnDestroy()
	{
		GameEventManager.OnPawnTagSet -= OnPawnTagSet;
		GameEventManager.OnPawnTagUnset -= OnPawnTagUnset;
	}

	private void Update()
	{
		if(pawnModel)
		{
			// The shadow follows only x and z: it sits at a fixed height just below the floor,
			// with a small z offset from the pawn.
			transform.position = new Vector3(pawnModel.transform.position.x, -0.15f, pawnModel.transform.position.z + 0.1f);
			if(tagged)
			{
				// Blue is reapplied every frame while tagged, which overrides any other change to
				// the material colour.
				renderer.material.color = Color.blue;
			}
		}
	}

	public void OnPawnTagSet(Pawn pawn)
	{
		if(pawn == pawnModel)
		{
			tagged = true;
			renderer.material.color = Color.blue;
		}
	}

	public void OnPawnTagUnset(Pawn pawn)
	{
		if(pawn == pawnModel)
		{
			tagged = false;
			renderer.material.color = originalColor;
		}
	}
}
