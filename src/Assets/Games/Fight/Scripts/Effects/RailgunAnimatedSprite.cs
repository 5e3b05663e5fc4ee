/*
 * Plays a railgun animation at a locator on the parent pawn when its animation fires a Railgun sfx
 * event, mirrored with the pawn's facing. The base class hides it when the clip completes, and
 * StopAnim resets currentAnim to None.
 */
using UnityEngine;

public class RailgunAnimatedSprite : SfxAnimatedSprite 
{ 
	public static string sfxTriggerName = "Railgun";

	public enum AnimType
	{
		Railgun,
		None
	}
	
	/// <summary>
	/// Indexed by AnimType. None maps to the empty name, which base PlayAnim ignores.
	/// </summary>
	private static string[] animNames = new string[]
	{
		"railgun",		
		""
	};
	
	public RailgunAnimatedSprite.AnimType currentAnim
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
				PlayAnim(RailgunAnimatedSprite.AnimType.Railgun);
			}
		}
	}
	
	public void PlayAnim(RailgunAnimatedSprite.AnimType animType)
	{
		PlayAnim(animNames[(int)animType]);
		currentAnim = animType;
	}
	
	public override void StopAnim () 
	{ 
		base.StopAnim(); 
		currentAnim = RailgunAnimatedSprite.AnimType.None;
	}
}
