/*
 * Plays a single punch animation at a pawn locator whenever the parent pawn's animation fires a
 * PhantomPunch sfx event, mirrored to match the pawn's facing. currentAnim shows whether it is
 * playing and returns to None on every stop, including when the base class finishes the clip.
 */
using UnityEngine;

public class PhantomPunchAnimatedSprite : SfxAnimatedSprite 
{ 
	public static string sfxTriggerName = "PhantomPunch";

	public enum AnimType
	{
		PhantomPunch,
		None
	}
	
	/// <summary>
	/// Indexed by AnimType. None maps to the empty name, which base PlayAnim ignores.
	/// </summary>
	private static string[] animNames = new string[]
	{
		"phantompunch",		
		""
	};
													
	public PhantomPunchAnimatedSprite.AnimType currentAnim
	{
		get;
		set;
	}
	
	public override void Start()
	{
		base.Start();
		transform.localPosition = Vector3.zero;

		StopAnim();
		GameEventManager.OnAnimSfxEvent += OnAnimSfxEvent;
	}
	
	private void OnDestroy()
	{
		GameEventManager.OnAnimSfxEvent -= OnAnimSfxEvent;
	}

	private void OnAnimSfxEvent(GameObject gameObject, AnimationEventInfo aei)
	{
		if(gameObject == transform.parent.gameObject)
		{
			if(aei.triggerName.Equals(sfxTriggerName))
			{						
				transform.position = Helper.FindPawnSfxPosition(pawn, aei.locatorName);
				// Set before PlayAnim, which reads it to pick the scale sign.
				mirrorOrientation = pawn.shouldFlipFacingDirection;
				PlayAnim(PhantomPunchAnimatedSprite.AnimType.PhantomPunch);
			}
		}
	}

	public void PlayAnim(PhantomPunchAnimatedSprite.AnimType animType)
	{
		PlayAnim(animNames[(int)animType]);
		currentAnim = animType;
	}

	public override void StopAnim () 
	{ 
		base.StopAnim(); 
		currentAnim = PhantomPunchAnimatedSprite.AnimType.None;
	}
}
