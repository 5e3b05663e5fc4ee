/*
 * Starts Crittercism crash reporting on Android during Awake, using the app ID and version string
 * from Tweakables with logcat collection and delayed app-load sending both off, then removes this
 * component.
 */
using UnityEngine;

public class ArenaCrittercismInit : MonoBehaviour 
{
	const bool bDelaySendingAppLoad = false;
	const bool bShouldCollectLogcat = false;
	string CustomVersionName;
	
	void Awake () 
	{
		Debug.Log("Calling CrittercismAndroid.Init");
		CustomVersionName = Tweakables.GetVersionString();
		CrittercismAndroid.Init(Tweakables.CrittercismAppID, bShouldCollectLogcat, bDelaySendingAppLoad, CustomVersionName);
		Destroy (this);
	}
}
