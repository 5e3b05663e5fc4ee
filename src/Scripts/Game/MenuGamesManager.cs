using UnityEngine;
using System.Collections.Generic;

public class MenuGamesManager
{
	private static MenuGamesManager mInst;

	public delegate void MenuGamesManagerEvent();
	public event MenuGamesManagerEvent GamesListChanged;

	// The saved games (crew and duo games; solo games are not kept)
	public List<MenuGame> games;

	private MenuGamesManager()
	{
		games = new List<MenuGame>();
		foreach (string gameJson in PlayerParameters.getInstance().GetGamesJsonList())
		{
			MenuGame menuGame = MenuGame.menuGameFromJson(gameJson);
			if (menuGame != null)
			{
				games.Add(menuGame);
			}
		}
	}

	public static MenuGamesManager getInstance()
	{
		if (mInst == null)
		{
			mInst = new MenuGamesManager();
		}
		return mInst;
	}

	/************************************************************************/
	/* Launching a fight                                                    */
	/************************************************************************/
	public void LaunchNewGameSolo(int floor, string character)
	{
		MenuGame menuGame = NewGame(character, MenuGame.EMenuGameMode.Solo);
		menuGame.round = floor;

		LaunchGame(menuGame);
	}

	public void LaunchNewGame(string character, MenuGame.EMenuGameMode mode)
	{
		MenuGame menuGame = NewGame(character, mode);

		LaunchGame(menuGame);
	}

	public void LaunchNewGameDuo(string character, MenuGame.EMenuGameMode mode, string friendName)
	{
		MenuGame menuGame = NewGame(character, mode);
		menuGame.relayPlayer = friendName;

		LaunchGame(menuGame);
	}

	private MenuGame NewGame(string character, MenuGame.EMenuGameMode mode)
	{
		MenuGame menuGame = new MenuGame(character, mode);
		menuGame.currentHealthMax = PlayerParameters.getInstance().getCharacter(character).getMaxHealth();
		menuGame.currentHealth = menuGame.currentHealthMax;
		string login = PlayerParameters.getInstance().getCloudBuilderLogin();
		menuGame.owner = (login != null) ? login : string.Empty;
		return menuGame;
	}

	public void LaunchGame(MenuGame menuGame)
	{
		Debug.Log("Launch game " + menuGame.id + " (" + menuGame.mode + ", round " + menuGame.round + ")");

		// The relay came back, or a kept game is taken up again: the owner's turn starts again
		if (menuGame.state == MenuGame.EMenuGameState.AwaitingTurn || menuGame.state == MenuGame.EMenuGameState.User)
		{
			menuGame.state = MenuGame.EMenuGameState.Started;
		}

		if (menuGame.mode != MenuGame.EMenuGameMode.Solo)
		{
			UpdateGame(menuGame);
		}

		MenuManager.getInstance().currentMenuGame = menuGame;
		MenuManager.getInstance().GoToScene(MenuManager.EMenuState.IngameScene);
	}

	/************************************************************************/
	/* After a fight                                                        */
	/************************************************************************/
	// The player hands the game over to a friend (crew relay, duo turn)
	public void OnGameRelaySent(MenuGame menuGame)
	{
		menuGame.state = MenuGame.EMenuGameState.Waiting;
		UpdateGame(menuGame);

		// The friend gets the game to play: a crew relay to rescue, or his turn of a duo
		MenuGame sentGame = MenuGame.menuGameFromJson(menuGame.getGameJson());
		sentGame.state = (menuGame.mode == MenuGame.EMenuGameMode.Duo) ? MenuGame.EMenuGameState.AwaitingTurn : MenuGame.EMenuGameState.Relay;
		SendGame(menuGame.relayPlayer, "gameRelay", sentGame);
	}

	// The player finished a friend's relay (state Won or Lost set by the caller)
	public void OnGameRelayCompleted(MenuGame menuGame)
	{
		UpdateGame(menuGame);
		SendGame(menuGame.owner, "gameRelayCompleted", menuGame);

		if (OnlineNotificationsManager.instance != null)
		{
			OnlineNotificationsManager.instance.RelaySent(menuGame);
		}
	}

	// The player won a floor and fights the next one
	public void OnGameContinued(MenuGame menuGame)
	{
		menuGame.state = MenuGame.EMenuGameState.Running;
		UpdateGame(menuGame);
	}

	// The game is over
	public void OnGameLost(MenuGame menuGame)
	{
		Debug.Log("Game " + menuGame.id + " lost.");
		RemoveGame(menuGame.id);
		PlayerParameters.getInstance().endGame(menuGame.id);
		SaveAndNotify();
	}

	public void OnGameCancellButtonPressed(MenuGame menuGame)
	{
		Debug.Log("Game " + menuGame.id + " cancelled.");
		RemoveGame(menuGame.id);
		PlayerParameters.getInstance().cancelGame(menuGame.id);
		SaveAndNotify();
		OnlineAccountManager.instance.ImportantChange();
	}

	/************************************************************************/
	/* Merge with the games of the cloud save                               */
	/************************************************************************/
	public void SynchedGameEnded(string gameId)
	{
		RemoveGame(gameId);
		PlayerParameters.getInstance().endGame(gameId);
	}

	public void SynchedGameCancelled(string gameId)
	{
		RemoveGame(gameId);
		PlayerParameters.getInstance().cancelGame(gameId);
	}

	public void SynchedGameAdded(string gameJson)
	{
		MenuGame menuGame = MenuGame.menuGameFromJson(gameJson);
		if (menuGame != null)
		{
			games.Add(menuGame);
			PlayerParameters.getInstance().saveGame(menuGame);
		}
	}

	public MenuGame FindCorrespondingMenuGame(MenuGame menuGame)
	{
		foreach (MenuGame game in games)
		{
			if (game.id == menuGame.id)
			{
				return game;
			}
		}
		return null;
	}

	public void SynchedGameNewVersion(MenuGame localGame, MenuGame onlineGame)
	{
		// A relay of the player's own game came back: won, it is hers to go on; lost, it is over
		if (onlineGame.owner == PlayerParameters.getInstance().getCloudBuilderLogin() && (onlineGame.state == MenuGame.EMenuGameState.Won || onlineGame.state == MenuGame.EMenuGameState.Lost))
		{
			onlineGame.state = (onlineGame.state == MenuGame.EMenuGameState.Won) ? MenuGame.EMenuGameState.User : MenuGame.EMenuGameState.LostAfterRelay;
		}
		int index = games.IndexOf(localGame);
		if (index >= 0)
		{
			games[index] = onlineGame;
		}
		else
		{
			games.Add(onlineGame);
		}
		PlayerParameters.getInstance().saveGame(onlineGame);

		if (MenuManager.getInstance().currentMenuGame == localGame)
		{
			MenuManager.getInstance().currentMenuGame = onlineGame;
		}
	}

	public void EndedSynch()
	{
		SaveAndNotify();
	}

	public void Reset()
	{
		games.Clear();
		RaiseGamesListChanged();
	}

	/************************************************************************/
	/* Helpers                                                              */
	/************************************************************************/
	// Puts the game in the list (in place of the one with its id) and saves it
	private void UpdateGame(MenuGame menuGame)
	{
		menuGame.lastMove = System.DateTime.Now;

		MenuGame listedGame = FindCorrespondingMenuGame(menuGame);
		if (listedGame == null)
		{
			games.Add(menuGame);
		}
		else if (listedGame != menuGame)
		{
			games[games.IndexOf(listedGame)] = menuGame;
		}

		PlayerParameters.getInstance().saveGame(menuGame);
		SaveAndNotify();
	}

	// A relay notification to the other player ({ "dataType", "gameInfo" }, as OnlineNotificationsManager resends them).
	// The game goes as the receiver reads it: the receiver's side as current, the sender's as other.
	private void SendGame(string receiver, string dataType, MenuGame menuGame)
	{
		MenuGame sentGame = MenuGame.menuGameFromJson(menuGame.getGameJson());
		sentGame.currentCharacter = menuGame.otherCharacter;
		sentGame.newCurrentCharacter = menuGame.newOtherCharacter;
		sentGame.currentHealth = menuGame.otherHealth;
		sentGame.currentHealthMax = menuGame.otherHealthMax;
		sentGame.otherCharacter = menuGame.currentCharacter;
		sentGame.newOtherCharacter = menuGame.newCurrentCharacter;
		sentGame.otherHealth = menuGame.currentHealth;
		sentGame.otherHealthMax = menuGame.currentHealthMax;

		Dictionary<string, object> data = new Dictionary<string, object>();
		data["dataType"] = dataType;
		data["gameInfo"] = MiniJSON.Json.Deserialize(sentGame.getGameJson());
		CloudBuilder.instance.SendNotification(receiver, MiniJSON.Json.Serialize(data), CloudBuilder.ENotifType.RelayCompleted);
	}

	private void RemoveGame(string gameId)
	{
		games.RemoveAll(game => game.id == gameId);
	}

	private void SaveAndNotify()
	{
		PlayerParameters.getInstance().Save();
		RaiseGamesListChanged();
	}

	private void RaiseGamesListChanged()
	{
		if (GamesListChanged != null)
		{
			GamesListChanged();
		}
	}
}
