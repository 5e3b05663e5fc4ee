using UnityEngine;

public class PauseScreen : MonoBehaviour
{
	// Resume button (and the Escape key through GUIManager)
	public void OnContinue()
	{
		GUIManager.GetInstance().onEndPause();
		NGUITools.Destroy(this.gameObject);
	}

	// Restart button: the round starts over in place
	public void OnRestart()
	{
		NGUITools.Destroy(this.gameObject);
		GameEventManager.GameRestart();
	}

	// Quit button: back to the menus, as the Escape key does outside the fight
	public void OnQuit()
	{
		NGUITools.Destroy(this.gameObject);

		MenuGame currentMenuGame = MenuManager.getInstance().currentMenuGame;
		if (currentMenuGame != null && currentMenuGame.mode == MenuGame.EMenuGameMode.Solo)
		{
			MenuManager.getInstance().GoToScene(MenuManager.EMenuState.KingOfTheTowerScene);
		}
		else
		{
			MenuManager.getInstance().GoToScene(MenuManager.EMenuState.MainMenuScene);
		}

		GameEventManager.GameQuit();
		ChallengesManager.instance.RoundEnded();
	}
}
