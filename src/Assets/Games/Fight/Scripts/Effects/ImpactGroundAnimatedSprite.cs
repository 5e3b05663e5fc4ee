/*
 * Plays an impact animation when the parent pawn's animation sends an ImpactGround sfx event. With
 * isGroundGround set, the sprite lies flat and goes to the raw locator transform; otherwise it
 * goes to the pawn's sfx position.
 */
using UnityEngine;
 
public class ImpactGroundAnimatedSprite : SfxAnimatedSprite 
{ 
	public static string sfxTriggerName = "ImpactGround";

	public enum AnimType
	{
		ImpactGround,
		ImpactGroundGround,
		None
	}

	/// <summary>
	/// Indexed by AnimType, so the order must match the enum. None maps to the empty name, which
	/// base PlayAnim ignores.
	/// </summary>
	private static string[] animNames = new string[]
	{
		"impactground",
		"impactgroundground", 		
		""
	};


	public ImpactGroundAnimatedSprite.AnimType currentAnim
	{
		get;
		set;
	}

	public bool isGroundGround;

	public override void Start()
	{
		base.Start();
		transform.localPosition = Vector3.zero;

		if(isGroundGround)
		{
			// Turns the sprite 90 degrees about x so it lies flat on the ground plane.
			transform.rotation = Quaternion.AngleAxis(90f,Vector3.right);
		}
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
				if(isGroundGround)
				{
					Transform locator = Helper.FindTransform(pawn.transform,aei.locatorName);
					if(locator)
					{
						transform.position = locator.position;
					}
					else
					{
						// If no locator is found, the effect is placed at the world origin.
						transform.position = Vector3.zero;
					}
					PlayAnim(ImpactGroundAnimatedSprite.AnimType.ImpactGroundGround);
				}
				else
				{
					transform.position = Helper.FindPawnSfxPosition(pawn, aei.locatorName);
					PlayAnim(ImpactGroundAnimatedSprite.AnimType.ImpactGround);
				}
			}
		}
	}

	public void PlayAnim(ImpactGroundAnimatedSprite.AnimType animType)
	{
		PlayAnim(animNames[(int)animType]);
		currentAnim = animType;
	}

	public override void StopAnim () 
	{ 
		base.StopAnim(); 
		currentAnim = ImpactGroundAnimatedSprite.AnimType.None;
	}
}
