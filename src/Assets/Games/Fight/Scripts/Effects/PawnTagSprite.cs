/*
 * Shows a ground marker under the parent pawn only while that pawn is tagged, tinted from white
 * toward red as its health drops.
 */
using UnityEngine;

public class PawnTagSprite : MonoBehaviour {
	
	public Pawn pawnModel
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
		transform.localPosition = Vector3.zero;
		transform.rotation = Quaternion.AngleAxis(90f,Vector3.right);

		// Alpha 0 keeps the marker invisible until the first tagged Update writes alpha 1.
		gameObject.GetComponent<tk2dSprite>().color = new Color(1f,1f,1f,0f);;
		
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
		if(pawnModel && tagged)
		{
			transform.position = new Vector3(pawnModel.transform.position.x, -0.15f, pawnModel.transform.position.z + 0.1f);
			// Green and blue fall with health. For example, hp 25 of hpMax 100 gives 0.25, a
			// strong red, and full health gives white. The float casts avoid integer division.
			float green = (float)pawnModel.hp / (float)pawnModel.hpMax; //0 - 1.0f
			gameObject.GetComponent<tk2dSprite>().color = new Color(1f,green,green,1f);
		}
	}
	
	public void OnPawnTagSet(Pawn pawn)
	{
		if(pawn == pawnModel)
		{
			tagged = true;
			// Position and colour are refreshed in Update only while tagged, so an untagged marker
			// stays hidden where it was.
			renderer.enabled = true;
		}
	}
	
	public void OnPawnTagUnset(Pawn pawn)
	{
		if(pawn == pawnModel)
		{
			tagged = false;
			renderer.enabled = false;
		}
	}
}
