/*
 * A dropped pickup that shows its booster's sprite when a booster type was assigned, and destroys
 * itself once it rests near the ground.
 */
using UnityEngine;

public class Currency : MonoBehaviour 
{
	float timer;
	
	public BoostersManager.BoosterType boosterType { get; set; }

	void Awake()
	{
		// Max means no booster; Awake runs during Instantiate, so a spawner can set boosterType
		// before Start reads it.
		boosterType = BoostersManager.BoosterType.Max;
		timer = 0f;
	}
	
	void Start () 
	{
		if (boosterType != BoostersManager.BoosterType.Max)
		{
			tk2dSprite sprite = GetComponentInChildren<tk2dSprite>();
			int spriteId = sprite.Collection.GetSpriteIdByName(BoostersManager.boosterString[(int)boosterType]);
			sprite.spriteId = spriteId;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		timer += Time.deltaTime;
		if (timer > 1f)
		{
			// if it falls, destroy it
			if (transform.position.y < 0.1f && rigidbody.velocity == Vector3.zero)
			{
				Destroy (gameObject);
			}
		}	
	}
}
