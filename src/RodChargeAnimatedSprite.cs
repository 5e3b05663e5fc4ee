using UnityEngine;

public class RodChargeAnimatedSprite : SfxAnimatedSprite
{
	public enum AnimType {
		RodCharge,
		None
	};
	
	private static string[] animNames = {
		"rodcharge",
		""
	};
	
	public AnimType currentAnim {get; set;}
	
	public Vector3 offset {get; set;}
	
	public GameObject attachedObject;
	public Vector3 boneOffset;
	
	// Use this for initialization
	public override void Start ()
	{
		base.Start ();
		
		transform.localPosition = Vector3.zero;
		// The camera offset is computed once here and added every frame in Update.
		offset = Helper.FindOffsetToCameraPosition(pawn);
		
		StopAnim ();
		
		GameEventManager.OnAnimSfxEvent += OnAnimSfxEvent;
	}

	void OnDestroy() {
		GameEventManager.OnAnimSfxEvent -= OnAnimSfxEvent;	
	}
	
	void OnAnimSfxEvent(GameObject gameObject, AnimationEventInfo aei) 
	{
		// Do nothing if it is not the triggering object, or the trigger should only happen in a specific state
		if (gameObject == transform.parent.gameObject && aei.triggerName.Equals("RodCharge")) 
		{
			Transform bone = Helper.FindTransform(pawn.transform, aei.locatorName);
			// The anchor is reparented onto the bone named by the event, so it follows the
			// animation. attachedObject must be assigned before any RodCharge event.
			attachedObject.transform.parent = bone;
			attachedObject.transform.localPosition = boneOffset;
			
			mirrorOrientation = pawn.shouldFlipFacingDirection;
			
			PlayAnim (AnimType.RodCharge);
		}
	}
	
	// Update is called once per frame
	public override void Update ()
	{
		// The sprite tracks the anchor only while it is visible.
		if (renderer.enabled)
		{
			transform.position = attachedObject.transform.position + offset;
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
