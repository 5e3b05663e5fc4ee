using UnityEngine;

/*
 * Loads a prefab out of the resources folder on to the scene
 */
public class AnimTestLoader : MonoBehaviour {

	public GameObject animTestPrefab;

	void Start () {
		// Real time measures the synchronous Resources.Load plus Instantiate, whatever the time
		// scale.
		float time = Time.realtimeSinceStartup;
		Instantiate(Resources.Load("Pawns/players/ParkerAnimTest"));
		time = Time.realtimeSinceStartup - time;
		Debug.Log("END loading " + animTestPrefab + " timeElapsed " + time);
	}
}
