using UnityEngine;
using System.Collections.Generic;

public class HitableManager : MonoBehaviour
{
	private static HitableManager instance = null;

	// Every active Hitable of the arena. The list is replaced, not changed, when a hitable comes or goes,
	// so that a caller can go through it while hits activate or deactivate hitables.
	public List<Hitable> hitableList { get; set; }

	public static HitableManager GetInstance()
	{
		return instance;
	}

	void Awake()
	{
		instance = this;
		hitableList = new List<Hitable>();

		GameEventManager.OnHitableActivate += OnHitableActivate;
		GameEventManager.OnHitableDeactivate += OnHitableDeactivate;
	}

	void OnDestroy()
	{
		GameEventManager.OnHitableActivate -= OnHitableActivate;
		GameEventManager.OnHitableDeactivate -= OnHitableDeactivate;
	}

	void OnHitableActivate(Hitable hitable)
	{
		if (!hitableList.Contains(hitable))
		{
			List<Hitable> newList = new List<Hitable>(hitableList);
			newList.Add(hitable);
			hitableList = newList;
		}
	}

	void OnHitableDeactivate(Hitable hitable)
	{
		if (hitableList.Contains(hitable))
		{
			List<Hitable> newList = new List<Hitable>(hitableList);
			newList.Remove(hitable);
			hitableList = newList;
		}
	}

	public Hitable GetRandomHitableLeft(Vector3 point)
	{
		return GetRandomHitable(point, true);
	}

	public Hitable GetRandomHitableRight(Vector3 point)
	{
		return GetRandomHitable(point, false);
	}

	// A random hitable that can be attacked (not the player, not a projectile, hp left) on that side of the point
	Hitable GetRandomHitable(Vector3 point, bool leftSide)
	{
		List<Hitable> candidates = new List<Hitable>();
		foreach (Hitable hitable in hitableList)
		{
			if (hitable == null || hitable.type == Hitable.Type.Player || hitable.type == Hitable.Type.Projectile || hitable.hp <= 0)
			{
				continue;
			}

			float x = hitable.transform.position.x;
			if ((leftSide && x < point.x) || (!leftSide && x >= point.x))
			{
				candidates.Add(hitable);
			}
		}

		Hitable result = null;
		if (candidates.Count > 0)
		{
			result = candidates[Random.Range(0, candidates.Count)];
		}
		return result;
	}
}
