/*
 * Turns the object 60 degrees per second around Y, regardless of frame rate.
 */
using UnityEngine;

public class Spinner : MonoBehaviour
{
	public Spinner()
	{
	}

	private void Update()
	{
		base.transform.Rotate(new Vector3(0f, Time.deltaTime * 60f, 0f));
	}
}
