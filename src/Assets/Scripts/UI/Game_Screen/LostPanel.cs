/*
 * Sets up the game-over panel from the current menu's score and starts the tap hint; a tap stops
 * the hint and advances the scene's VictoryScreen.
 */
using UnityEngine;

public class LostPanel : MonoBehaviour
{
	public UILabel scoreLabel;
	
	public TapHandSprite tapHandSprite;
	
	public GameObject scoreSection;
	public GameObject gameOverSprite;
	
	void Start ()
	{
		MenuGame menu = MenuManager.getInstance().currentMenuGame;
		
		// With a zero score, the score section is removed and the game-over sprite is moved to the
		// centre.
		if(menu.score == 0)
		{
			NGUITools.Destroy(scoreSection);
			
			gameOverSprite.transform.localPosition = new Vector3(0, 0 , -1);
		}
		else
		{
			scoreLabel.text = menu.score.ToString();
		}
		
		tapHandSprite.Begin();
	}
	
	void Update ()
	{
	
	}
	
	public void OnTap ()
	{
		tapHandSprite.Stop();
		
		VictoryScreen victoryScreen = (VictoryScreen)GameObject.FindObjectOfType(typeof(VictoryScreen));
		victoryScreen.OnNext();
	}
}
