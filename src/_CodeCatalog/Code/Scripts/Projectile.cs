/*
 * Base projectile that destroys itself when its air time runs out, on game restart, or when a
 * super move starts waiting for input; subclasses can override the virtual Start, Update,
 * OnTriggerEnter and OnExplode.
 */
using UnityEngine;

public class Projectile : MonoBehaviour 
{
	public float airTime { get; set; }
	public Pawn owner { get; set; }
	public TriggerInfo triggerInfo { get; set; }
	public AnimInfo animInfo { get; set; }
	public AnimationEventInfo animationEventInfo { get; set; }

	public virtual void Start()
	{
		// An airTime of 0 at Start means none was set, so the Tweakables default is used.
		if (airTime == 0)
		{
			airTime = Tweakables.projectileAirTime;
		}

		GameEventManager.OnGameRestart += OnGameRestart;
		GameEventManager.OnSuperMoveStateChange += OnSuperMoveStateChange;
	}

	public virtual void OnDestroy()
	{
		GameEventManager.OnGameRestart -= OnGameRestart;
		GameEventManager.OnSuperMoveStateChange -= OnSuperMoveStateChange;
	}

	public virtual void Update()
	{
		// The countdown runs only while positive; reaching zero clamps it and calls OnExplode
		// once.
		if (airTime > 0)
		{
			airTime -= Time.deltaTime;
			if (airTime <= 0)
			{
				airTime = 0;
				OnExplode();
			}
		}
	}

	public virtual void OnTriggerEnter(Collider other)
	{
	}

	public virtual void OnExplode()
	{
		Destroy(gameObject);
	}

	void OnGameRestart()
	{
		Destroy(gameObject);
	}

	void OnSuperMoveStateChange(FightManager.SuperMoveState newSuperMoveState)
	{
		if (newSuperMoveState == FightManager.SuperMoveState.WaitingInput)
		{
			Destroy(gameObject);
		}
	}
}
