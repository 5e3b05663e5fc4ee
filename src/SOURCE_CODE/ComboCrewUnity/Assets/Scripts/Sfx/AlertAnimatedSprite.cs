/*
 * Shows an alert sprite above its parent Hitable while that Hitable is counterable, and recolors
 * it as the player reacts. Start must run first: it finds the parent Hitable, places the sprite,
 * hides it and subscribes to the GameEventManager events, which OnDestroy removes again. The set
 * and unset handlers act only on the stored hitable. The color handlers act only while the alert
 * is showing.
 */
using UnityEngine;
using System;

public class AlertAnimatedSprite : SfxAnimatedSprite {

	public enum AnimType {Alert, None};
	/// <summary>
	/// Indexed by (int)AnimType, so the order must match the enum; None maps to an empty name.
	/// </summary>
	private static string[] animNames = new string[]{"alert", string.Empty};
	public AnimType currentAnim {get;set;}
	public Color colorDefault = Color.white;
	public Color colorCounterTagged = Color.yellow;
	public Color colorCounterExecute = Color.green;
	private Hitable hitable{get;set;}
	
	public override void Start() {
		base.Start();
		hitable = transform.parent.gameObject.GetComponent<Hitable>();
		StopAnim();

		float counterAlertHeightOffset = hitable.counterAlertHeightOffset;
		// Projectiles show the alert right away in Start, since they use a plain vertical offset
		// and get no set event here.
		if(hitable.type == Hitable.Type.Projectile) {
			transform.localPosition = new Vector3(0f,counterAlertHeightOffset,0f);
		} else {
			Vector3 v0 = new Vector3(0f,counterAlertHeightOffset,0f);
			// The offset is rotated about X by the camera angle so it sits above the pawn as the
			// tilted camera sees it. For example, an offset of 1 at 60 degrees gives (0, 0.5,
			// about 0.87).
			Vector3 v = Quaternion.AngleAxis(Tweakables.cameraAngle, Vector3.right) * v0;
			transform.localPosition = v;
		}
		
		GameEventManager.OnCounterableSet += OnCounterableSet;
		GameEventManager.OnCounterableUnset += OnCounterableUnset;
		GameEventManager.OnPawnTagActionChange += OnPawnTagActionChange;
		GameEventManager.OnPawnStateChange += OnPawnStateChange;

		if(hitable.type == Hitable.Type.Projectile) {
			PlayAnim(AnimType.Alert);
		}
	}

	void OnDestroy() {
		GameEventManager.OnCounterableSet -= OnCounterableSet;
		GameEventManager.OnCounterableUnset -= OnCounterableUnset;
		GameEventManager.OnPawnTagActionChange -= OnPawnTagActionChange;
		GameEventManager.OnPawnStateChange -= OnPawnStateChange;
	}

	public void OnCounterableUnset(Hitable hitable_) {
		if(hitable_ == hitable) {
			StopAnim();
		}
	}
	
	public void OnCounterableSet(Hitable hitable_) {
		if(hitable_ == hitable) {
			PlayAnim(AnimType.Alert);
		}
	}

	public void PlayAnim(AnimType animType) {
		// Resetting the color on each play keeps a tagged or execute color from carrying over to
		// the next alert.
		animSprite.color = colorDefault;
		PlayAnim(animNames[(int)animType]);
		currentAnim = animType;
	}
	
	public override void StopAnim() {
		base.StopAnim();
		currentAnim = AnimType.None;
	}

	private void OnPawnTagActionChange(Hitable hitable_, int attackInput) {
		if(currentAnim == AnimType.Alert) {
			// Tagging any input other than Counter turns the color back to default. An input of
			// None leaves it as it is.
			if(attackInput == (int)Pawn.AttackInput.Counter) {
				animSprite.color = colorCounterTagged;
			} else if(attackInput != (int)Pawn.AttackInput.None) {
				animSprite.color = colorDefault;
			}
		}
	}

	private void OnPawnStateChange(Pawn pawn_,Pawn.PawnState oldState ,Pawn.PawnState newState) {
		if(currentAnim == AnimType.Alert) {
			// Any player pawn entering CounterGuard turns a showing alert green; the pawn is not
			// matched to this hitable.
			if(!pawn_.isEnemy && newState == Pawn.PawnState.CounterGuard) {
				animSprite.color = colorCounterExecute;
			}
		}
	}
}
