/*
 * Removes the continue button when health has run out, or when neither the player's best solo
 * score for this floor nor the current score reaches the floor's bronze score. The quit and
 * restart buttons are then moved to either side.
 */
using UnityEngine;

public class SoloContinuePanel : MonoBehaviour
{
	
	public GameObject quitButton;
	public GameObject restartButton;
	public GameObject continueButton;
	
	// Use this for initialization
	
	void Start ()
	{
		MenuGame currentMenuGame = MenuManager.getInstance().currentMenuGame;
		if (currentMenuGame != null)
		{
			int currentFloor = currentMenuGame.round;
            // Round numbers start at 1, so round 1 reads roundLists[0].
            int bestScore = GameParameters.GetInstance().roundLists[currentFloor - 1].bronzeScore;
			
			if((currentMenuGame.currentHealth <= 0) || ((PlayerParameters.getInstance().getBestScoreSoloForFloor(currentFloor) < bestScore) && (ScoreManager.GetInstance().score < bestScore))
			)
				{
				NGUITools.Destroy(this.continueButton);
                quitButton.transform.localPosition = new Vector3(-400.0f, 0.0f, 0.0f);
				restartButton.transform.localPosition = new Vector3(400.0f, 0.0f, 0.0f);
			}
		}
	}
}
