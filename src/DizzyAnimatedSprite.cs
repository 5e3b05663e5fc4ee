/*
 * Places a dizzy animation above the pawn's head and plays it between the pawn's dizzy start and
 * dizzy end events. The position is computed once in Start from the head locator and then stays
 * fixed in the parent's local space.
 */
using UnityEngine;

public class DizzyAnimatedSprite : SfxAnimatedSprite
{
	public enum AnimType
	{
		Dizzy,
		None
	};
	
	private static string[] animNames = {
		"dizzy",
		""
	};
	
	public AnimType currentAnim {get; set;}

	// Use this for initialization
	public override void Start ()
	{
		base.Start ();
		StopAnim ();
		
		// Fallback height used when the pawn has no locFX_Head transform or no Animation child.
		float headOffsetY = 2.0f;
		Transform headTransform = Helper.FindTransform(pawn.transform, "locFX_Head");
		if (headTransform)
		{
			Vector3 headWorldPosition = headTransform.position;
			Animation anim = transform.parent.GetComponentInChildren<Animation>();
			if (anim)
			{
				Vector3 headLocalPosition = anim.transform.InverseTransformPoint(headWorldPosition);
				// Head height measured in the Animation object's local space, plus a tunable
				// margin.
				headOffsetY = headLocalPosition.y + Tweakables.dizzySfxHeadOffsetY;
			}
		}
		
		Vector3 localPositionForParentUnrotated = new Vector3(0, headOffsetY, 0);
		// Tilts the upward offset about the X axis by the camera angle: with headOffsetY 2 and
		// cameraAngle 30, the local position becomes about (0, 1.73, 1.0).
		Vector3 localPositionForParentCameraRotated = Quaternion.AngleAxis(Tweakables.cameraAngle, Vector3.right) * localPositionForParentUnrotated;
		
		transform.localPosition = localPositionForParentCameraRotated;
		
		GameEventManager.OnPawnDizzyStart += OnPawnDizzyStart;
		GameEventManager.OnPawnDizzyEnd += OnPawnDizzyEnd;
	}
	
	void OnDestroy() {
		GameEventManager.OnPawnDizzyStart -= OnPawnDizzyStart;	
		GameEventManager.OnPawnDizzyEnd -= OnPawnDizzyEnd;	
	}
	
	public void OnPawnDizzyStart(Pawn pawn_)
	{
		if (pawn_ == pawn)
		{
			PlayAnim(AnimType.Dizzy);
		}
	}
	
	public void OnPawnDizzyEnd(Pawn pawn_)
	{
		if (pawn_ == pawn)
		{
			StopAnim();
		}
	}
	
	public void PlayAnim(AnimType animType)
	{
		PlayAnim(animNames[(int)animType]);
		currentAnim = animType;
	}
	
	public override void StopAnim()
	{
		base.StopAnim();
		currentAnim = AnimType.None;
	}
}
