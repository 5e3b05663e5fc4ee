/*
 * Shakes the main camera through iTween when the game event manager raises a shake index, and
 * stops any shake when the menu state turns to paused or tutorial. Both handlers are subscribed in
 * Start and removed in OnDestroy, so a destroyed instance stays off the static events.
 */
using UnityEngine;

[System.Serializable]
public class ShakeInfo
{
	public float duration;
	public float intensity;
}

public class CameraShake : MonoBehaviour {
	
	public ShakeInfo[] shakeSettings;
	
	public Vector3 referencePosition{get;set;}
	
	void Start () 
	{
		referencePosition = transform.position;
		
		GameEventManager.OnCameraShake += OnCameraShake;
		GameEventManager.OnGUIStateChanged += OnGUIStateChanged;
	}

	void OnDestroy () 
	{
		GameEventManager.OnCameraShake -= OnCameraShake;
		GameEventManager.OnGUIStateChanged -= OnGUIStateChanged;
	}
	
	void Update () 
	{
	}

	public void OnCameraShake( int shakeIndex )
	{
		// Out-of-range indexes are ignored: with three settings, index 3 or -1 does nothing.
		if( shakeIndex >= 0 && shakeIndex < shakeSettings.Length )
		{
			// The one intensity value is used as the shake amount on all three axes.
			iTween.ShakePosition(Camera.main.gameObject, new Vector3(shakeSettings[shakeIndex].intensity, shakeSettings[shakeIndex].intensity, shakeSettings[shakeIndex].intensity), shakeSettings[shakeIndex].duration);
		}
	}
	
	void OnGUIStateChanged( GUIManager.MenuState menuState )
	{		
		if( menuState == GUIManager.MenuState.GamePaused || menuState == GUIManager.MenuState.TutoShown )
		{			
			iTween.Stop(Camera.main.gameObject, "shake");
		}
	}
}
