/*
 * Sets x to the main camera's x times parallaxRatio: 0.5 with the camera at 10 gives 5; a ratio of
 * 0 leaves the object still.
 */
using UnityEngine;

public class ParallaxEffect : MonoBehaviour 
{
	public float parallaxRatio;

	void Update () 
	{
		if (parallaxRatio != 0f)
		{
			float x = Camera.main.transform.position.x * parallaxRatio;
			transform.position = new Vector3(x, transform.position.y, transform.position.z);
		}
	}
}
