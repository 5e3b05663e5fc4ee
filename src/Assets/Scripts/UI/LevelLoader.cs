using UnityEngine;
using System.Collections;

// Sits in the loading scenes ("loadingScene", "LoadingSceneTo...") and goes on to the scene they lead to.
public class LevelLoader : MonoBehaviour
{
	public string levelName;

	IEnumerator Start()
	{
		yield return Application.LoadLevelAsync(levelName);
	}
}
