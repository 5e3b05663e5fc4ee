/*
 * Shows a short hit flash sprite when the parent object lands a hit, using one of three frames
 * picked at random. Start sets up one of two modes. On a pawn, the front instance picks a front or
 * back locator and plays either itself or the pawn's back instance. On a projectile, the flash
 * stays fixed at the struck pawn's x. Each play starts a life timer and a scale tween, and Update
 * hides the flash when the timer reaches zero.
 */
using UnityEngine;

public class HitSprite : SfxAnimatedSprite  
{ 
	/// <summary>
	/// PlayHit only draws indices 0 to 2, because Range(0,3) on ints excludes 3, so the empty last
	/// entry is never chosen.
	/// </summary>
	private static string[] animNames = new string[]
	{
		"fxHit01",
		"fxHit02", 
		"fxHit03", 
		""
	};

	/// <summary>
	/// True only for the instance the pawn holds as hitInstanceFront, and only that instance
	/// answers hits from pawn attacks.
	/// </summary>
	private bool isFront
	{
		get;
		set;
	}

	/// <summary>
	/// Set only on the front instance, from the pawn's hitInstanceBack, and used for hits behind
	/// the pawn.
	/// </summary>
	private HitSprite backHitSprite
	{
		get;
		set;
	}
		
	public tk2dSprite sprite
	{
		get;
		set;
	}
	
	/// <summary>
	/// Seconds a flash stays visible, and also the length of the scale tween.
	/// </summary>
	public float lifeTime;

	public float currentLifeTime
	{
		get;
		set;
	}

	public Vector3 scaleTo;
	
	public bool scaleSprite = true;

	public bool forProjectile
	{
		get;
		set;
	}

	public override void Start()
	{
		// base.Start resets staticPosition to false, so the projectile branch below must run after
		// it.
		base.Start();
		sprite = GetComponent<tk2dSprite>();
		if(pawn)
		{
			forProjectile = false;

			if(pawn.hitInstanceFront == gameObject)
			{
				isFront = true;
				backHitSprite = pawn.hitInstanceBack.GetComponent<HitSprite>();
			}
			else
			{
				isFront = false;
			}
		}
		else 
		{
			if(transform.parent && transform.parent.gameObject)
			{
				ProjectileHadoken projectileHadoken = transform.parent.GetComponent<ProjectileHadoken>();
				
				if(projectileHadoken)
				{
					forProjectile = true;
					// Keeps the flash at the hit point while the projectile moves on, because
					// base.Update writes worldPosition back each frame.
					staticPosition = true;
				}
			}
		}

		StopAnim();
		GameEventManager.OnTargetHit += OnTargetHit;
	}

	private void OnDestroy()
	{
		GameEventManager.OnTargetHit -= OnTargetHit;
	}

	public void OnTargetHit(Hitable instigator, Hitable target, bool lastTriggerInSequence, bool isCharged, AnimationEventInfo animationEventInfo, int damage)
	{
		// Hits by anything other than the parent object are ignored.
		if(instigator.gameObject == transform.parent.gameObject)
		{
			if(forProjectile)
			{
				if(target)
				{
					Pawn pawnTarget = target.GetComponent<Pawn>();
					if(pawnTarget)
					{				
						// Takes the target's x with the projectile's height and depth, so the
						// flash sits where the projectile meets the pawn.
						worldPosition = new Vector3(pawnTarget.transform.position.x,transform.parent.position.y, transform.parent.position.z);
						bool mirrorOrientation_ = false;
						if(transform.parent.rigidbody.velocity.x < 0)
						{
							mirrorOrientation_ = true;
						}
						PlayHit(worldPosition, mirrorOrientation_);
					}
				}
			}
			else
			{
				// Only the front instance reacts, so one hit plays one flash even though both
				// instances subscribe.
				if(isFront && animationEventInfo != null)
				{
					bool forwardHit = true;
					string locatorName = animationEventInfo.locatorName;
					bool validLocatorName = !string.IsNullOrEmpty(animationEventInfo.locatorName); 
					bool validLocatorNameBack = !string.IsNullOrEmpty(animationEventInfo.locatorNameBack);
					// With both locators set, facing decides: a target in front uses locatorName,
					// and one behind uses locatorNameBack and the back instance. If neither
					// locator is set, the back locator name is used as given.
					if(validLocatorName && validLocatorNameBack)
					{
						PawnController pawnController = pawn.GetComponent<PawnController>();
						bool targetIsInFront = pawnController.IsFacingPoint(target.transform.position);
						if(targetIsInFront)
						{
							locatorName = animationEventInfo.locatorName;
							forwardHit = true;
						}
						else
						{
							locatorName = animationEventInfo.locatorNameBack;
							forwardHit = false;
						}					 
					}
					else if(validLocatorName)
					{
						locatorName = animationEventInfo.locatorName;
						forwardHit = true;
					}
					else 
					{
						locatorName = animationEventInfo.locatorNameBack;
						forwardHit = false;
					}

					Vector3 hitPosition = Helper.FindPawnSfxPosition(pawn, locatorName);
					bool mirrorOrientation_ = false;
					// Mirrors when the flip flag equals forwardHit. A flipped pawn with a forward
					// hit mirrors, and so does an unflipped pawn with a back hit; the other two
					// cases don't.
					if(pawn.shouldFlipFacingDirection == forwardHit)
					{
						mirrorOrientation_ = true;
					}					

					if(forwardHit)
					{
						PlayHit(hitPosition, mirrorOrientation_);
					}
					else
					{
						backHitSprite.PlayHit(hitPosition, mirrorOrientation_);
					}
				}
			}
		}
	}

	public void PlayHit(Vector3 position, bool mirrorOrientation_)
	{
		transform.position = position;
		mirrorOrientation = mirrorOrientation_;
		int random = UnityEngine.Random.Range(0,3);

		PlayAnim(animNames[random]);
	}

	public override void PlayAnim(string animName)
	{
		// Swaps one frame on the tk2dSprite by name and does not call the base PlayAnim, so no
		// completion callback hides it; the timer in Update does.
		int spriteId = sprite.Collection.GetSpriteIdByName(animName);
		sprite.spriteId = spriteId;

		currentLifeTime = lifeTime;
		if(mirrorOrientation)
		{
			// Scale is reset to unit size before the tween, so each hit grows from 1 toward
			// scaleTo, and the sign of x carries the mirroring.
			transform.localScale = new Vector3(-1, 1,1);
		}
		else
		{
			transform.localScale = new Vector3(1, 1,1);
		}


		if(scaleSprite)
		{
			Vector3 destinationScale;
			if(mirrorOrientation)
			{
				destinationScale = new Vector3(-scaleTo.x, scaleTo.y, scaleTo.z);
			}
			else
			{
				destinationScale = new Vector3(scaleTo.x, scaleTo.y, scaleTo.z);
			}
			iTween.ScaleTo(gameObject, destinationScale, lifeTime);
		}
		renderer.enabled = true;
	}

	public override void StopAnim()
	{
		renderer.enabled = false;
	}

	public override void Update()
	{
		// Counts down only while positive, then clamps to zero and hides. For example, lifeTime
		// 0.2 at 60 fps hides after about 12 frames.
		if(currentLifeTime > 0)
		{
			currentLifeTime -= Time.deltaTime;
			if(currentLifeTime <= 0)
			{		
				currentLifeTime = 0f;
				StopAnim();
			}
		}
		// The base Update pins a projectile flash to worldPosition while it is visible.
		base.Update();
	}
}
