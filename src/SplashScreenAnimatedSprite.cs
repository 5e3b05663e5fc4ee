/*
 * On Start, tweens the object to moveToPosition over time seconds; by default that is the origin
 * in one second.
 */
using UnityEngine;

public class SplashScreenAnimatedSprite : MonoBehaviour
{
	public Vector3 moveToPosition;

	public float time;

	public SplashScreenAnimatedSprite()
	{
		this.moveToPosition = Vector3.zero;
		this.time = 1f;
	}

	private void Start()
	{
		iTween.MoveTo(base.gameObject, this.moveToPosition, this.time);
	}
}
