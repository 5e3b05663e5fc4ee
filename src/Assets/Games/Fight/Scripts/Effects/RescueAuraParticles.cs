/*
 * Runs a particle aura that follows a locator on the parent pawn, from a RescueStart sfx event to
 * a RescueStop event in that pawn's animation.
 */
using UnityEngine;

public class RescueAuraParticles : MonoBehaviour {

	public Transform attachedTransform

	{
		get;
		set;
	}

	public ParticleSystem particles
	{
		get;
		set;
	}

	public Pawn pawnOwner
	{
		get;
		set;
	}

	private void Start()
	{	
		pawnOwner = transform.parent.GetComponent<Pawn>();
		// Default follow target until a RescueStart event names a different locator.
		attachedTransform = Helper.FindTransform(transform.parent, "LocFX_l_Hand");
		transform.localPosition = Vector3.zero;
		particles = GetComponentInChildren<ParticleSystem>();
		particles.Stop();

		GameEventManager.OnAnimSfxEvent += OnAnimSfxEvent;
	}

	private void OnDestroy()
	{
		GameEventManager.OnAnimSfxEvent -= OnAnimSfxEvent;
	}


	private void OnAnimSfxEvent(GameObject gameObject, AnimationEventInfo aei)
	{
		if(gameObject == pawnOwner.gameObject)
		{
			// A start while already playing, or a stop while idle, is ignored, so repeated events
			// don't restart the emission.
			if(!particles.isPlaying && aei.triggerName.Equals("RescueStart"))
			{
				attachedTransform = Helper.FindTransform(transform.parent, aei.locatorName);
				particles.Play();	
			}
			else if(particles.isPlaying && aei.triggerName.Equals("RescueStop"))
			{
				particles.Stop();
			}
		}
	}

	private void Update()
	{
		if(particles.isPlaying)
		{
			// Follows the locator only while emitting; once stopped, the object stays where it
			// last was.
			transform.position = attachedTransform.position;
		}
	}
}
