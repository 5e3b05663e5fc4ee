/*
 * Draws a slash trail attached to a locator on the parent pawn, from a SlashStart sfx event to a
 * SlashStop event. During a super move execution it plays its child particles instead of the
 * TrailRenderer. On stop, or when the pawn is hit, it reparents back to the pawn, freezes at its
 * last world position and waits the trail's lifetime so the trail fades before being disabled.
 * isSecond makes an instance answer to the back locator, so two trails can run for one attack.
 */
using UnityEngine;

public class SlashTrail : MonoBehaviour 
{

	public TrailRenderer trailRenderer
	{
		get;
		set;
	}

	public GameObject pawnGameObject
	{
		get;
		set;
	}

	public Transform attachedTransform
	{
		get;
		set;
	}

	public Vector3 worldPosition
	{
		get;
		set;
	}

	/// <summary>
	/// True while attached to the locator; false starts the fade-out countdown in Update.
	/// </summary>
	public bool bOn
	{
		get;
		set;
	}

	public float timer
	{
		get;
		set;
	}

	/// <summary>
	/// When true, events are matched on locatorNameBack instead of locatorName.
	/// </summary>
	public bool isSecond
	{
		get;
		set;
	}
	public ParticleSystem particles
	{
		get;
		set;
	}

	private void Start()
	{
		trailRenderer = GetComponent<TrailRenderer>();
		trailRenderer.enabled = false;
		particles = GetComponentInChildren<ParticleSystem>();
		particles.Stop();
		bOn = false;
		timer = 0.0f;
		pawnGameObject = transform.parent.gameObject;

		GameEventManager.OnAnimSfxEvent += OnAnimSfxEvent;
		GameEventManager.OnTargetHit += OnTargetHit;
	}

	private void OnDestroy()
	{
		GameEventManager.OnAnimSfxEvent -= OnAnimSfxEvent;
		GameEventManager.OnTargetHit -= OnTargetHit;
	}

    private void OnAnimSfxEvent(GameObject gameObject, AnimationEventInfo aei)
	{
		if(gameObject == pawnGameObject)
		{
			if(aei.triggerName.Equals("SlashStart"))
			{
				string locatorName = null;
				bool valid = IsValid(aei, out locatorName);
				if(valid)
				{
					PlayTrail(true);
					attachedTransform = Helper.FindTransform(pawnGameObject.transform, locatorName);
					// Reparenting makes the trail follow the locator without any per-frame code.
					transform.parent = attachedTransform;
					transform.localPosition = Vector3.zero;
					bOn = true;
				}
			}
			else if(aei.triggerName.Equals("SlashStop"))
			{
				string locatorName = null;
				bool valid = IsValid(aei, out locatorName);

				if(valid)
				{
					Stop ();
				}
			}
		}
	}

	/// <summary>
	/// An event counts for this instance only if its own locator field is non-empty. SlashStop uses
	/// the same check, so each instance stops only on events meant for it.
	/// </summary>
	private bool IsValid(AnimationEventInfo aei, out string locatorName)
	{
		bool valid = false;
		locatorName = null;
		if(isSecond)
		{
			if(!string.IsNullOrEmpty(aei.locatorNameBack))
			{
				locatorName = aei.locatorNameBack;
				valid = true;
			}
		}
		else
		{
			if(!string.IsNullOrEmpty(aei.locatorName))
			{
				locatorName = aei.locatorName;
				valid = true;
			}
		}
		return valid;
	}

	public void OnTargetHit(Hitable instigator, Hitable target, bool lastTriggerInSequence, bool isCharged, AnimationEventInfo animationEventInfo, int damage)
	{
		// Runs when the owning pawn is the target, cutting the slash short.
		if(target.gameObject == pawnGameObject)
		{
			if(bOn)
			{
				Stop();
			}
		}
	}

	private void Stop()
	{
		worldPosition = transform.position;
		// Detaching from the moving locator stops the trail from following it, and Update then
		// holds the position at worldPosition.
		transform.parent = pawnGameObject.transform;
		bOn = false;
		// TrailRenderer.time is how long trail points last. For example, a time of 0.3 keeps the
		// trail visible for 0.3 seconds after stopping, until PlayTrail(false) runs.
		timer = trailRenderer.time;
	}

	private void Update()
	{
		if(trailRenderer.enabled || particles.isPlaying)
		{
			if(!bOn)
			{
				transform.position = worldPosition;
				timer -= Time.deltaTime;

				if(timer <= 0.0f)
				{
					timer = 0.0f;

					PlayTrail(false);
				}
			}
		}
	}

	/// <summary>
	/// The parameter shadows the bOn property. It only picks start or stop and leaves the property
	/// unchanged.
	/// </summary>
	private void PlayTrail(bool bOn)
	{
		if(bOn)
		{
			// Checks that a FightManager instance exists first; outside a super move execution,
			// the trail renderer is used.
			if(FightManager.GetInstance() != null && FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.Execution)
			{
				particles.Play();
			}
			else
			{
				trailRenderer.enabled = true;
			}
		}
		else
		{
			trailRenderer.enabled = false;
			particles.Stop();
		}
	}
}
