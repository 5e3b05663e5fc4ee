/*
 * Shows this panel only when the final wave of a multi-wave game starts, and hides it at start-up
 * and whenever the game restarts.
 */
using UnityEngine;

public class LastWavePanel : MonoBehaviour
{
			

	void Start ()
	{
		NGUITools.SetActive(this.gameObject, false);

		GameEventManager.OnNewEnnemyWave += OnNewEnnemyWave;
		GameEventManager.OnGameRestart += OnGameRestart;
	}
	
	void OnDestroy ()
	{
		GameEventManager.OnNewEnnemyWave -= OnNewEnnemyWave;
		GameEventManager.OnGameRestart -= OnGameRestart;
	}
	
	private void OnNewEnnemyWave (int waveNumber, int waveTotal)
	{
		// A one-wave game (wave 1 of 1) is excluded.
		if(waveNumber != 1 &&  waveNumber == waveTotal)
		{
			NGUITools.SetActive(this.gameObject, true);
		}
	}
	
	private void OnGameRestart ()
	{
		NGUITools.SetActive(this.gameObject, false);
	}
}
