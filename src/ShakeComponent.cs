/*
 * Punches the object's rotation 20 degrees around z for one second on each camera shake with index
 * 0 or more; the handler is removed in OnDestroy.
 */
using UnityEngine;

public class ShakeComponent : MonoBehaviour
{
	public ShakeComponent()
	{
	}

	private void Start()
	{
		GameEventManager.OnCameraShake += new GameEventManager.IntEvent(this.OnCameraShake);
	}

	public void OnCameraShake(int shakeIndex)
	{
		if (shakeIndex >= 0)
		{
			float duration = 1f;
			iTween.PunchRotation(base.gameObject, new Vector3(0f, 0f, 20f), duration);
		}
	}

	private void OnDestroy()
	{
		GameEventManager.OnCameraShake -= new GameEventManager.IntEvent(this.OnCameraShake);
	}

	private void Update()
	{
	}
}
