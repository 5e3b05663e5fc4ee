/*
 * Launches a sprite that pops in with a scale tween, then follows a ballistic arc under gravity
 * until it falls below the screen and is destroyed.
 */
using UnityEngine;

public class FlyingPaddos : MonoBehaviour {

	public Vector2 paddosCelerity = new Vector2(2f, 4f);

	// Use this for initialization
	void Start () {
		transform.localScale = new Vector3(.00001f, .00001f, 1);
		TweenScale.Begin(gameObject, 0.2f, new Vector3(1, 1, 1));
	}
	
	void Update () {
		float gravity = -9.81f;
		float deltaTime = Time.deltaTime;
		
		// Velocity is in scaled units, and each step is multiplied by 600 into local position.
		// With a 0.02 s frame, x advances 600 × 2 × 0.02 = 24.
		transform.localPosition = new Vector3(transform.localPosition.x + 600f * (paddosCelerity.x * deltaTime)
		                                      , transform.localPosition.y + 600f * (paddosCelerity.y * deltaTime + gravity * deltaTime * deltaTime / 2)
		                                      , 0);
		
		paddosCelerity = new Vector2(paddosCelerity.x
		                             , paddosCelerity.y + gravity * deltaTime);
		if(transform.localPosition.y < -2000) {
			// object has fallen out of screen, treat it as being destroyed
			NGUITools.Destroy(gameObject);
		}
	}
}
