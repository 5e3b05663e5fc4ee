using UnityEngine;

/*
 * Handles an animated sprite. Use as followed :
 * - add a NGUI UISprite and attach a NGUIAnimatedSprite to control animation in its hierarchy. 
 * - Attach this script to one of the UISprites's parent (can be the game object the WelcomeInteractiveAnimationScript is attached to : thus using this method,
 * this script does not need to be an UISprite's parent)
 * - Choose if animation is played right from the start of the game (initially active) or only after a tap
 * - Add as many NGUI tweeners as needed in linkedTweeners (eg. a tween color, a tween position, ...).
 */
public class WelcomeInteractiveAnimation : WelcomeInteractivObject {

	public GameObject[] linkedTweeners;
	protected float timer;

	// Some objects disappear after aniation is over
	public float animDuration = 2.0f;
	private bool animInProgress = true;

	// used to know if we have to stop animation
	private int activeElements;

	// update execution order strikes again, let's use a boolean so "Activate" function is called in Update AFTER Start()
	private bool justActivated;

	private void OnEnable() {
		// Starts inactive each time; Update activates it on the next frame if initiallyActive.
		isActive = false;
		justActivated = true;
		// activeElements counts the sprite animation plus each started tweener; isActive drops
		// when it reaches 0.
		activeElements = 0;
	}

	void OnDisable() {
		if (isActive) {
			if (animInProgress) {
				// Rewind the sprite to its first frame, prefix + "01", so that a re-enable starts
				// from the beginning.
				UISpriteAnimation spriteAnim = linkedObject.GetComponent<UISpriteAnimation>();
				spriteAnim.Reset();
				linkedObject.GetComponent<UISprite>().spriteName = spriteAnim.namePrefix + "01";
			}

			foreach (GameObject tweenerGO in linkedTweeners) {
				// disable tweeners
				if(tweenerGO.activeSelf) {
					UITweener tween = tweenerGO.GetComponent<UITweener>();
					tween.Reset();
					// Detach the handler added in Activate, since every Activate subscribes again.
					tween.onFinished -= OnTweenerFinished;
					NGUITools.SetActive(tweenerGO, false);
				}
			}
			isActive = false;
		}
	}

	// trigger animation when tapping, compared to base method which toggles it on/off
	public override void OnTap() {
		// Unlike the base, tapping while active does nothing; the timer or the tweeners end the
		// animation.
		if(!isActive) {
			Activate();
			isActive = true;
			
			if (isHiddenReward) {
				if(hiddenRewardName != null
				&& hiddenRewardName.CompareTo(string.Empty) != 0) {
					if(HiddenRewardsManager.instance.TapInteractiveWelcomeElement(hiddenRewardName)) {
					PlayPaddos();
					}
				}
			}

		}
	}
		
	protected override void Activate() {
		// Real time, so the animDuration cutoff ignores Time.timeScale.
		timer = Time.realtimeSinceStartup;

		linkedObject.GetComponent<UISpriteAnimation>().enabled = true;
		linkedObject.GetComponent<UISpriteAnimation>().Reset();
		animInProgress = true;
		// One count for the sprite animation; Deactivate removes it.
		activeElements++;

		foreach (GameObject tweenerGO in linkedTweeners) {

			// Tween color : beware tween state
			NGUITools.SetActive(tweenerGO, true);
			UITweener tween = tweenerGO.GetComponent<UITweener>();
			tween.Reset();
			tween.Play(true);
			// One count for each tweener; OnTweenerFinished removes it and unsubscribes.
			tween.onFinished += OnTweenerFinished;
			activeElements++;

		}
	}

	private void OnTweenerFinished(UITweener t) {
		NGUITools.SetActive(t.gameObject, false);
		t.onFinished -= OnTweenerFinished;
		activeElements--;
		// isActive clears only once the sprite and every tweener are done.
		if (activeElements == 0) {
			isActive = false;
		}
	}

	protected override void Deactivate() {
		linkedObject.GetComponent<UISpriteAnimation>().enabled = false;
		animInProgress = false;

		activeElements--;
		if (activeElements == 0) {
			isActive = false;
		}
	}

	// use Update instead of Start to avoid execution order errors
	private void Update() {

		if (justActivated) {

			// Needs a child UISprite that carries a UISpriteAnimation.
			linkedObject = GetComponentInChildren<UISprite>().gameObject;

			// The sprite animation stays off until Activate enables it.
			linkedObject.GetComponent<UISpriteAnimation>().enabled = false;
			
			// check if object is initially active
			if (!initiallyActive) {
				// deactivate it initially
				isActive = false;
				spriteDeactivated = false;
				animInProgress = false;
			} else {
				
				Activate();
				
				isActive = true;
			}
			
			justActivated = false;
		}

		// From now on the animation is handled with real time units, independently of the time scale. 
		// Overkill, maybe, but implies no problem for many animations, wven at low time scale.

		// object is active but duration is not managed by tweeners that can stop it : end it with timer
		if (isActive) {
			if (animInProgress) {
				// The sprite animation stops after animDuration real seconds; tweeners may still
				// be running.
				if (timer + animDuration <= Time.realtimeSinceStartup) {
					Deactivate();
				}
			}
		} else if (!spriteDeactivated) {
					
			// We can't deactivate it on Deactivate, since it'd stop animation and tweening coroutines.
			spriteDeactivated = true;
			foreach (GameObject tweenerGO in linkedTweeners) {
				NGUITools.SetActive(tweenerGO, false);
			}
		}
	}
}
