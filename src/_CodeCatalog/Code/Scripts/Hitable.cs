/*
 * Gives a hittable object (player, enemy, breakable or projectile) its hp, counter state and
 * super-move touch tracking, and reports changes through GameEventManager. Awake sets hp and picks
 * the type from the components on the same object. Start caches sizes and subscribes to events,
 * and OnDestroy unsubscribes. Enabling the object calls HitableActivate, and disabling or
 * destroying it calls HitableDeactivate. Super-move targeting keeps one slot for each of touch
 * indexes 0 and 1: a tag marks a slot, and the slot is cleared when that touch leaves the object's
 * floor zone or is released.
 */
using UnityEngine;

/// <summary>
/// Per-slot record of whether a touch is tagging this object in a super move; touchId -1 means no
/// touch.
/// </summary>
public class SuperMoveTouch
{
	public bool touched;
	public int touchId;
	
	public SuperMoveTouch()
	{
		ResetVariables();
	}
	
	public void ResetVariables()
	{
		touched = false;
		touchId = -1;
	}
}

public class Hitable : MonoBehaviour
{
	public int defaultHpMax;
	public int hpMax { get; set; }
	public int hp { get; set; }
	public int priority { get; set; }
	public float height { get; set; }
	public float heightProjectedFloor { get; set; }
	public Type type { get; set; }
	public CapsuleCollider bodyCollider { get; set; }
	public Pawn pawn { get; set; }
	public SuperMoveTouch[] superMoveTouched { get; set; }
	/// <summary>
	/// The setter raises CounterableSet or CounterableUnset only when the value changes, so
	/// assigning the same value again sends no event.
	/// </summary>
	private bool _counterable = false;
	public bool counterable
	{
		get { return _counterable; }
		set
		{
			if (_counterable != value)
			{
				if (value == true)
				{
					GameEventManager.CounterableSet(this);
				}
				else
				{
					GameEventManager.CounterableUnset(this);
				}
			}
			_counterable = value;
		}
	}
	public float counterAlertHeightOffset = 2f;

	public enum Type
	{
		Player,
		Enemy,
		Breakable,
		Projectile
	};

	public bool IsCounterable()
	{
		return counterable;
	}

	void Awake()
	{
		hpMax = defaultHpMax;
		hp = hpMax;
		// Two slots, indexed by touch index 0 and 1; the handlers ignore any higher index.
		superMoveTouched = new SuperMoveTouch[] { new SuperMoveTouch(), new SuperMoveTouch() };
		
		pawn = GetComponent<Pawn>();
		Projectile projectile = GetComponent<Projectile>();

		// A Pawn decides Enemy or Player by isEnemy and takes precedence even if a Projectile is
		// also present; an object with neither component is Breakable.
		if (pawn)
		{
			if (pawn.isEnemy)
			{
				type = Type.Enemy;
			}
			else
			{
				type = Type.Player;
			}
		}
		else if(projectile)
		{
			type = Type.Projectile;
		}
		else
		{
			type = Type.Breakable;
		}
	}

	// Use this for initialization
	void Start () 
	{
		height = Tweakables.pawnHalfHeight * 2;
		// Height is stretched onto the floor plane by dividing by the cosine of the angle; if
		// cos(verticalPlanAngle) is 0.5, a height of 2 projects to 4.
		heightProjectedFloor = height / Mathf.Cos(Tweakables.verticalPlanAngle);

		bodyCollider = GetComponentInChildren<CapsuleCollider>();

		GameEventManager.OnGameRestart += OnGameRestart;
		GameEventManager.OnSuperMoveStateChange += OnSuperMoveStateChange;
		GameEventManager.OnSuperMoveTouchPoint += OnSuperMoveTouchPoint;
		GameEventManager.OnTouchReleased += OnTouchReleased;
		GameEventManager.OnSuperMoveTagged += OnSuperMoveTagged;
		
	}

	void OnGameRestart()
	{
		superMoveTouched[0].ResetVariables();
		superMoveTouched[1].ResetVariables();
	}

	void OnDestroy()
	{
		Deactivate();

		GameEventManager.OnGameRestart -= OnGameRestart;
		GameEventManager.OnSuperMoveStateChange -= OnSuperMoveStateChange;
		GameEventManager.OnSuperMoveTouchPoint -= OnSuperMoveTouchPoint;
		GameEventManager.OnTouchReleased -= OnTouchReleased;
		GameEventManager.OnSuperMoveTagged -= OnSuperMoveTagged;
	}

	void OnEnable()
	{
		GameEventManager.HitableActivate(this);
	}
	
	void OnDisable()
	{
		Deactivate();
	}
	
	public void Deactivate()
	{
		GameEventManager.HitableDeactivate(this);
	}

	public void ResetHp()
	{
		hp = hpMax;
	}

	void Update()
	{
		if (GameController.debugSuperMoveSwipe)
		{
			// Draws the rectangle that IsPointInSuperTouchZone tests: radiusSensor to each side in
			// x and heightProjectedFloor deep in z, centred on the middle floor projection.
			Vector3 floorProjection = GetMiddleFloorProjection();
			Vector3 downLeft = new Vector3(floorProjection.x - pawn.radiusSensor, floorProjection.y, floorProjection.z - heightProjectedFloor / 2);
			Vector3 topLeft = new Vector3(floorProjection.x - pawn.radiusSensor, floorProjection.y, floorProjection.z + heightProjectedFloor / 2);
			Vector3 topRight = new Vector3(floorProjection.x + pawn.radiusSensor, floorProjection.y, floorProjection.z + heightProjectedFloor / 2);
			Vector3 downRight = new Vector3(floorProjection.x + pawn.radiusSensor, floorProjection.y, floorProjection.z - heightProjectedFloor / 2);
			
			Debug.DrawLine(downLeft, topLeft);
			Debug.DrawLine(topLeft, topRight);
			Debug.DrawLine(topRight, downRight);
			Debug.DrawLine(downRight, downLeft);
		}
	}

	public void applyDamage(int damage)
	{
		// Dead objects take no more damage, so HpZero fires only on the hit that brings hp to 0.
		// With oneHitDeath, any non-projectile dies at once; otherwise hp is clamped, e.g. hp 3
		// hit for 5 ends at 0.
		if (hp > 0)
		{
			if (Tweakables.oneHitDeath && type != Type.Projectile)
			{
				hp = 0;
			}
			else
			{
				int damageValue = damage;
				hp -= damageValue;
				hp = Mathf.Max(hp, 0);
			}
			if (hp <= 0)
			{
				GameEventManager.HpZero(gameObject);
			}
		}
	}

	public Vector3 GetMiddleFloorProjection()
	{
		// Projects the body's centre, half the height above the transform, onto the floor.
		return GetFloorProjection(transform.position, height / 2f);
	}

	public static Vector3 GetFloorProjection(Vector3 position, float height)
	{
		// A point at this height maps heightProjectedFloor further along +z. A position above
		// ground adds y times the tangent of the angle. The result always has y 0.
		float heightProjectedFloor = height / Mathf.Cos(Tweakables.verticalPlanAngle);
		if (position.y > 0)
		{
			// add heightProjected up
			float result = position.y * Mathf.Tan(Tweakables.verticalPlanAngle);
			heightProjectedFloor += result;
		}
		
		return new Vector3(position.x, 0f, position.z + heightProjectedFloor);
	}

	public Vector3 GetAttackPositionFromPos(Vector3 fromPosition, Hitable fromHitable)
	{
		Vector3 result;

		// Projectiles are hit where the attacker is. For other types, the result is this object's
		// arena position at y 0, moved in x toward the attacker's side by both body radii. A side
		// with no collider adds half of pawnAttackPositionOffset instead. E.g. radii 0.5 and 0.4,
		// with the attacker on the left, give x minus 0.9.
		if (type == Type.Projectile)
		{
			result = fromPosition;
		}
		else
		{
			fromPosition = CoordinateManager.ConvertToArena(fromPosition);
			Vector3 hitablePos = CoordinateManager.ConvertToArena(transform.position);
			result = hitablePos;
			result.y = 0;

			float offset = 0;
			if (bodyCollider)
			{
				offset += (bodyCollider.radius);
			}
			else
			{
				offset += Tweakables.pawnAttackPositionOffset / 2f;
			}
			if (fromHitable.bodyCollider)
			{
				offset += (fromHitable.bodyCollider.radius);
			}
			else
			{
				offset += Tweakables.pawnAttackPositionOffset / 2f;
			}

			if (fromPosition.x < hitablePos.x)
			{
				result.x -= offset;
			}
			else
			{
				result.x += offset;
			}
		}
		
		return result;
	}

	public bool IgnoreTriggerImpulse()
	{
		bool result = false;

		if (type == Type.Projectile)
		{
			result = true;
		}

		return result;
	}

	public bool CanBeDirectTarget(Pawn instigator, bool forTap)
	{
		bool result = true;

		// Players and projectiles are never direct targets. An object with no hp stays targetable
		// only for non-tap input, while it is a juggled pawn and the instigator has a juggled
		// enemy.
		if (type == Type.Player || type == Type.Projectile)
		{
			result = false;
		}
		else if (hp <= 0)
		{
			if (!(instigator.juggledEnemy != null && pawn && pawn.isJuggled && !forTap))
			{
				result = false;
			}
		}

		return result;
	}

	void OnSuperMoveStateChange(FightManager.SuperMoveState newSuperMoveState)
	{
		switch (newSuperMoveState)
		{
			// Entering WaitingInput clears both slots, so a new super move starts with no tagged
			// touches.
			case FightManager.SuperMoveState.WaitingInput:
				superMoveTouched[0].ResetVariables();
				superMoveTouched[1].ResetVariables();
				break;
			case FightManager.SuperMoveState.Execution:
				break;
			case FightManager.SuperMoveState.Off:
				break;
		}
	}

	void OnSuperMoveTouchPoint(int touchIndex, Vector3 touchPoint)
	{
		// A tagged touch that moves outside this object's floor zone untags its slot; untagged
		// slots are left alone.
		if (touchIndex < 2 && superMoveTouched[touchIndex].touched)
		{
			Vector3 floorPlanPoint = touchPoint;
			floorPlanPoint = GameController.ConvertToFloor(floorPlanPoint);

			if (!IsPointInSuperTouchZone(floorPlanPoint))
			{
				superMoveTouched[touchIndex].touched = false;
			}
		}
	}

	public bool IsPointInSuperTouchZone(Vector3 floorPoint)
	{
		bool result = false;

		// The zone is a floor rectangle: within radiusSensor of the transform's x, and within half
		// of heightProjectedFloor of the middle projection's z.
		if (Mathf.Abs(floorPoint.x - transform.position.x) <= pawn.radiusSensor)
		{
			Vector3 floorProjection = GetMiddleFloorProjection();
			if (Mathf.Abs(floorPoint.z - floorProjection.z) <= heightProjectedFloor / 2f)
			{
				result = true;
			}
		}

		return result;		
	}

	public void OnSuperMoveTagged(Hitable hitable, TouchInput arTouch)
	{
		if (hitable == this && arTouch.index < 2)
		{
			superMoveTouched[arTouch.index].touched = true;
			superMoveTouched[arTouch.index].touchId = arTouch.id;
		}
	}

	void OnTouchReleased(int id)
	{
		// Only the first slot holding the released id is cleared.
		foreach (var touchItem in superMoveTouched)
		{
			if (touchItem.touchId == id)
			{
				touchItem.ResetVariables();
				break;
			}
		}
	}

	public bool CanBeSuperMoveTarget()
	{
		bool result = true;

		result = !superMoveTouched[0].touched
			&& !superMoveTouched[1].touched;
		
		return result;
	}
}
