/*
 * Shows a star animation over a bystander pawn when its hit points reach zero, and hides it when
 * that pawn dies. Start decides once whether the parent qualifies, then subscribes to the two
 * global events, and OnDestroy removes them again.
 */
using UnityEngine;

public class BoxyStarsAnimatedSprite : SfxAnimatedSprite
{
	
	public enum AnimType
	{
		BoxyStars,
		None
	};
	
	/// <summary>
	/// AnimType values are cast to indexes into this array, so entries must stay in enum order;
	/// None maps to the empty name.
	/// </summary>
	private static string[] animNames = {
		"boxystars",
		""
	};
	
	public AnimType currentAnim {get; set;}
	public bool isBoxy {get; set;}

	// Use this for initialization
	public override void Start ()
	{
		base.Start ();
		
		// isBoxy is fixed here, so a pawn without a PawnAI, or one that is not a bystander, never
		// plays the effect.
		PawnAI pawnAI = transform.parent.GetComponent<PawnAI>();
		if (pawnAI && pawnAI.isBystander)
		{
			isBoxy = true;
		}
		else
		{
			isBoxy = false;
		}
		
		transform.localPosition = Vector3.zero;
		StopAnim ();
		
		GameEventManager.OnHpZero += OnHpZero;
		GameEventManager.OnPawnDead += OnPawnDead;
	}
	
	void OnDestroy() {
		GameEventManager.OnHpZero -= OnHpZero;	
		GameEventManager.OnPawnDead -= OnPawnDead;	
	}
	
	public void PlayAnim(AnimType animType)
	{
		transform.position = Helper.FindMeshOffsetToCameraPosition(pawn, Vector3.zero);
		PlayAnim(animNames[(int)animType]);
		currentAnim = animType;
	}
	
	public override void StopAnim()
	{
		base.StopAnim();
		currentAnim = AnimType.None;
	}

	public void OnHpZero(GameObject go)
	{
		if (isBoxy && go == transform.parent.gameObject)
		{
			PlayAnim(AnimType.BoxyStars);
		}
	}
	
	public void OnPawnDead(Pawn pawn)
	{
		if (isBoxy && pawn.gameObject == transform.parent.gameObject)
		{
			StopAnim();
		}
	}
}
