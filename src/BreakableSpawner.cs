/*
 * Spawns, with probability spawnRatio, one copy of the breakable prefab at this position,
 * deferring the spawn to the next Update if the hitable manager isn't available yet.
 */
using UnityEngine;

public class BreakableSpawner : MonoBehaviour
{
	public GameObject breakable;
	public float spawnRatio;

	private bool delaySpawn { get; set;}

	void Start()
	{
		delaySpawn = false;
		if (breakable && Random.Range(0f, 1f) < spawnRatio)
		{
			HitableManager hitableManager = HitableManager.GetInstance();
			if (hitableManager)
			{
				SpawnBreakable();
			}
			else
			{
				delaySpawn = true;
			}
		}
	}

	void Update()
	{
		if (delaySpawn)
		{
			SpawnBreakable();
			delaySpawn = false;
		}
	}

	void SpawnBreakable()
	{
		GameObject breakableObj = (GameObject)Instantiate(breakable);
		breakableObj.transform.position = transform.position;
	}
}
