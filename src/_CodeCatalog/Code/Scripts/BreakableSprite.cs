/*
 * Hides its object after an HpZero event names it, and on each game restart shows it again, clears
 * the pending flag and refills its Hitable's hp.
 */
using UnityEngine;

public class BreakableSprite : MonoBehaviour 
{
	public bool shouldDeactivate { get; set; }

	void Start ()
	{
		// Start runs the restart handler itself so the first state matches a restarted game.
		OnGameRestart();
		
		GameEventManager.OnHpZero += OnHpZero;
		GameEventManager.OnGameRestart += OnGameRestart;
	}
	
	void OnDestroy()
	{
		GameEventManager.OnHpZero -= OnHpZero;
		GameEventManager.OnGameRestart -= OnGameRestart;
	}

	void OnGameRestart()
	{
		gameObject.SetActive(true);
		shouldDeactivate = false;
		Hitable hitable = GetComponent<Hitable>();
		if (hitable)
		{
			hitable.ResetHp();
		}
	}
	
	void Update()
	{
		// The HpZero handler only sets a flag; the object is hidden here, in the next Update.
		if(shouldDeactivate)
		{
			shouldDeactivate = false;
			gameObject.SetActive(false);
		}
	}

	public void OnHpZero(GameObject go)
	{
		if(go == gameObject)
		{
			shouldDeactivate = true;
		}
	}
}
