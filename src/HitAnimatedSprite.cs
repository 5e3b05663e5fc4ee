/*
 * Plays a hit spark on the attacking pawn at a locator taken from the hit's animation event. Each
 * pawn has a front and a back instance. Only the front one handles hit events: it picks a locator
 * and hands the back-side case to the back instance through PlayHit.
 */
using UnityEngine;

public class HitAnimatedSprite : SfxAnimatedSprite
{
	private bool isFront {get; set;}
	private HitAnimatedSprite backHitSprite {get; set;}

	// Use this for initialization
	public override void Start ()
	{
		base.Start ();
		if (pawn.hitInstanceFront == gameObject)
		{
			isFront = true;
			// Only the front instance gets this reference; the back one never reads it, because
			// its handler is gated by isFront.
			backHitSprite = pawn.hitInstanceBack.GetComponent<HitAnimatedSprite>();
		}
		else
		{
			isFront = false;
		}
		
		StopAnim ();
		
		GameEventManager.OnTargetHit += OnTargetHit;	
	}

	void OnDestroy() {
		GameEventManager.OnTargetHit -= OnTargetHit;	
	}
	
	public void OnTargetHit(Hitable instigator, Hitable target, bool lastTriggerInSequence, bool isCharged, AnimationEventInfo animationEventInfo, int damage)
	{
		// If I am an instigator of the hit
		if (isFront && instigator.gameObject == pawn.gameObject && animationEventInfo != null)
		{
			bool isFrontLocator = true;
			string locatorName = animationEventInfo.locatorName;
			bool hasLocatorName = !string.IsNullOrEmpty(animationEventInfo.locatorName);
			bool hasLocatorNameBack = !string.IsNullOrEmpty(animationEventInfo.locatorNameBack);
			// When both locators are set, the side depends on whether the pawn faces the target.
			// When only the front one is set, it is used; otherwise the back path is taken.
			if (hasLocatorName && hasLocatorNameBack) // if it has both 
			{
				PawnController pawnController = pawn.GetComponent<PawnController>();
				bool facing = pawnController.IsFacingPoint(target.transform.position);
				if (facing)
				{
					locatorName = animationEventInfo.locatorName;
					isFrontLocator = true;
				}
				else
				{
					locatorName = animationEventInfo.locatorNameBack;
					isFrontLocator = false;
				}
			}
			else if (hasLocatorName)
			{
				locatorName = animationEventInfo.locatorName;
				isFrontLocator = true;
			}
			else
			{
				locatorName = animationEventInfo.locatorNameBack;
				isFrontLocator = false;
			}
			
			Vector3 position = Helper.FindPawnSfxPosition(pawn, locatorName);
			
			bool flipThis = false;
			// Flips when the facing flag equals the side: a flipped pawn hitting with a front
			// locator flips, and so does an unflipped pawn using a back locator.
			if (pawn.shouldFlipFacingDirection == isFrontLocator)
			{
				flipThis = true;
			}
			
			if (isFrontLocator)
			{
				PlayHit(position, flipThis);
			}
			else
			{
				backHitSprite.PlayHit(position, flipThis);
			}
		}
	}
	
	public void PlayHit(Vector3 position, bool mirrorOrientation_)
	{
		transform.position = position;
		mirrorOrientation = mirrorOrientation_;
		PlayAnim("hit");
	}
}
