/*
 * A bomb projectile that a player can counter and send back. When a player pawn enters counter
 * guard, Update waits for it to come within a small x/z box of the bomb and raises a counter hit.
 * A non-pawn hit on the bomb then throws it away from its owner, makes it invincible and disables
 * its hitable. An uncountered explosion hits every valid hitable in range, hides the sprite and
 * defers the base explosion until the explosion sound ends for this object; a thrown-back bomb
 * runs the base explosion directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProjectileBallistic : Projectile
{
	public GameObject alertSfx;
	public Pawn touchedPlayerPawn { get; set; }
	public bool playerIsGuarding { get; set; }
	public bool hasBeenCountered { get; set; }
	public bool hasExploded { get; set; }
	public bool isInvicible { get; set; }

	public override void Start ()
	{
		base.Start();

		touchedPlayerPawn = null;
		playerIsGuarding = false;
		hasBeenCountered = false;
		hasExploded = false;
		isInvicible = false;

		SoundManager.TriggerSound(SoundManager.SoundEvent.BombShoot);

		Hitable hitable = GetComponent<Hitable>();
		// Stays counterable until DisableHitable clears the flag.
		hitable.counterable = true;

		LoadAlertSfx();
		
		GameEventManager.OnNonPawnHit += OnNonPawnHit;
		GameEventManager.OnPawnStateChange += OnPawnStateChange;
		GameEventManager.OnBombExplodeSfxEnd += OnBombExplodeSfxEnd;
	}

	public override void OnDestroy ()
	{
		base.OnDestroy ();

		GameEventManager.OnNonPawnHit -= OnNonPawnHit;
		GameEventManager.OnPawnStateChange -= OnPawnStateChange;
		GameEventManager.OnBombExplodeSfxEnd -= OnBombExplodeSfxEnd;
	}

	GameObject LoadAlertSfx()
	{
		GameObject result = null;
		if (alertSfx)
		{
			// The alert effect is tilted by the camera angle about x and parented so it moves and
			// is destroyed with the bomb.
			result = (GameObject)Instantiate(alertSfx, Vector3.zero, Quaternion.AngleAxis(Tweakables.cameraAngle, Vector3.right));
			result.transform.parent = transform;
		}

		return result;
	}

	/// <summary>
	/// Logs the x, z and straight-line gaps between two hitables, the same axes the counter box in
	/// Update tests.
	/// </summary>
	void DebugDistance(Hitable from, Hitable to)
	{
		float xDiff = Mathf.Abs(from.transform.position.x - to.transform.position.x);
		float zDiff = Mathf.Abs(from.transform.position.z - to.transform.position.z);
		float totalDiff = (from.transform.position - to.transform.position).magnitude;

		Debug.LogWarning("Target counter x " + xDiff + " z " + zDiff + " total " + totalDiff);
	}

	public void OnPawnStateChange(Pawn pawn, Pawn.PawnState oldState, Pawn.PawnState newState)
	{
		// Once thrown back, guard changes no longer arm a counter.
		if (isInvicible) return;

		// Only non-enemy pawns count, and the latest one to enter CounterGuard is the one Update
		// measures against.
		if (!pawn.isEnemy && newState == Pawn.PawnState.CounterGuard)
		{
			touchedPlayerPawn = pawn;
			playerIsGuarding = true;
		}
	}
	
	public override void Update()
	{
		if (isInvicible)
		{
			base.Update();
			return;
		}

		// playerIsGuarding stays set while the player is outside the box, so the check repeats
		// each frame until a counter lands.
		if (playerIsGuarding)
		{
			Hitable hitable = GetComponent<Hitable>();
			Hitable targetPawn = touchedPlayerPawn.GetComponent<Hitable>();
			float xDiff = Mathf.Abs(hitable.transform.position.x - targetPawn.transform.position.x);
			float zDiff = Mathf.Abs(hitable.transform.position.z - targetPawn.transform.position.z);
			
			// check if player is counter stepping
			if (xDiff < 1.4f && zDiff < 0.55f)
			{
				playerIsGuarding = false;
				hasBeenCountered = true;
				GameEventManager.TargetCounterHit(hitable, targetPawn);
			}
		}
		
		base.Update();
	}
	public override void OnExplode()
	{
		// A countered bomb skips damage here and reaches base.OnExplode only once isInvicible is
		// set.
		if (!hasBeenCountered)
		{
			Hitable projectileHitable = GetComponent<Hitable>();
			if (triggerInfo != null)
			{
				List<Hitable> targetList = HitableManager.GetInstance().hitableList;
				bool triggered = false;
				foreach(Hitable targetHitable in targetList)
				{
					if(targetHitable == null)
					{
						continue;
					}
					if(projectileHitable != targetHitable 
					&& triggerInfo.IsTargetValid(targetHitable)
					&& triggerInfo.IsInRange(transform, targetHitable.transform, true))
					{
						triggered = true;
						// Every valid target in range is hit, scaled by the owner's normal-attack
						// damage modifier.
						triggerInfo.ApplyTrigger(projectileHitable, targetHitable, animInfo, true, animationEventInfo, owner.GetDamageModifier(Pawn.AttackType.Normal));
					}
				}
				if(!triggered)
				{
					// The shake is triggered only when the blast hit nothing.
					GameEventManager.CameraShake(0);
				}
			}
			hasExploded = true;
			
			// Kinematic keeps physics from moving the bomb while the explosion plays.
			rigidbody.isKinematic = true;
			
			Animation sprite = GetComponentInChildren<Animation>();
			if(sprite)
			{
				sprite.renderer.enabled = false;
			}
			// The base explosion waits until OnBombExplodeSfxEnd reports this object.
			GameEventManager.BombExplode(gameObject);

			DisableHitable();

			SoundManager.TriggerSound(SoundManager.SoundEvent.BombExplode);
		}
		else if(isInvicible)
		{
			base.OnExplode();
		}
	}
	private void OnBombExplodeSfxEnd(GameObject go)
	{
		// The event is broadcast, so each bomb reacts only to its own object.
		if (go == gameObject)
		{
			base.OnExplode();
		}
	}
	public void OnNonPawnHit(Hitable instigator, Hitable target)
	{
		// Hits after the explosion are ignored.
		if (hasExploded) return;
		
		if (target.gameObject == gameObject)
		{
			Vector3 bombPos = transform.position;
			
			float x = Random.Range(12f, 15f);
			float z = Random.Range(3f, 5f);
			// The throw lands 12 to 15 units in x and 3 to 5 in z away, on the owner's side: a
			// bomb at x 20 with its owner at 5 and a roll of 13 lands at x 7.
			if (transform.position.x - owner.transform.position.x > 0)
			{
				x = transform.position.x - x;
			}
			else
			{
				x = transform.position.x + x;
			}
			if (transform.position.z - owner.transform.position.z > 0)
			{
				z = transform.position.z - z;
			}
			else
			{
				z = transform.position.z + z;
			}
			
			Vector3 throwToPosition = new Vector3(x, 0f, z);
			
			rigidbody.isKinematic = false;
			rigidbody.velocity = Helper.GetInitialVelocity(bombPos, throwToPosition, Tweakables.projectileAirTimeOnCounter);
			// airTime is set to the same flight time used to compute the launch velocity.
			airTime = Tweakables.projectileAirTimeOnCounter;

			// Invincibility makes Update skip the counter check and lets OnExplode run the base
			// explosion directly.
			isInvicible = true;

			DisableHitable();

			GameEventManager.BombCountered();

			if (instigator) 
			{
				Pawn pawn = instigator.GetComponent<Pawn>();
				if (pawn && !pawn.isEnemy) 
				{
					// Only a non-enemy instigator reports a counter success.
					GameEventManager.PlayerTargetHitSuccess(Pawn.AttackInput.Counter, false, 1);
				}
			}
		}
	}

	private void DisableHitable()
	{
		//disable the hitable
		Hitable hitable = GetComponent<Hitable>();
		// Deactivating and clearing counterable keep the bomb from being countered a second time.
		hitable.Deactivate();
		hitable.counterable = false;
	}
}
