/*
 * Runs the menu state machine for one round: a chain of optional screens before play, the
 * countdown to running, pausing, escape-key handling and the end-of-round screen. Each step checks
 * whether its screen applies. If it does, the step sets menuState and instantiates that screen
 * from Resources; otherwise it calls the next step directly, and the public On...End methods
 * continue the chain. The order is ShowChat, ShowRefill, OnEndRefill, OnInventoryEnd,
 * OnUsableBoostersEnd, OnChallengesReminderScreenEnd, OnKotDialogScreenEnd and onEndPause, then
 * the TempBeforeTuto countdown into GameRunning. After a restart the chain resumes at the
 * challenges step, and hasRestarted skips the dialog and Ready screens. Pause requests are only
 * flagged, and LateUpdate applies them.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIManager : MonoBehaviour {
	
	public enum MenuState
	{
		NotSetupYet = 0,
		GameRunning,
		GamePaused,
		GameWin,
		GameLose,
		TutoShown,
		Refill,
		MessageShown,
		InventoryConstitution,
		UsingBoosters,
		ChallengesReminder,
		KotDialog,
		Ready,
		TempBeforeTuto,
	}
	
	public bool showTutos;
	
	public GameObject PauseScreen;
	public GameObject VictoryScreen;
	public GameObject DefeatScreen;
	public GameObject KotDialogScreen;
	public GameObject MessageScreen;
	public GameObject InventoryScreen;
	public GameObject UsableBoostersScreen;
	public GameObject ChallengesReminderScreen;
	public GameObject ReadyScreen;
		
	float tempBeforeVictoryDuration = 2.0f;

	bool pauseScreenActive;
	
	bool shouldStartGameAfterRestart;
	float tempBeforeRunningCounter;
	
	bool tempBeforeVictory;
	float tempBeforeVictoryCounter;
	
	float previousTimeScale;
	
	bool pauseButtonAccessible;
	
	/// <summary>
	/// -1 means the next escape press is handled at once. While the key is held, a press is handled
	/// again each time the 0.1 second delay counts below zero; releasing the key resets the timer
	/// to -1.
	/// </summary>
	float escapeTimer = -1f;
	
	/// <summary>
	/// Set by whichever instance woke last; GetInstance returns it.
	/// </summary>
	static GUIManager instance;
	
	MenuState _menuState;

	bool shouldPause{get;set;}

	bool hasRestarted;
	
	public MenuState menuState
	{
		get
		{
			return _menuState;
		}
		// Every assignment raises GUIStateChanged, even when the value doesn't change.
		set
		{
			_menuState = value;
			GameEventManager.GUIStateChanged(value);
		}
	}
	
	void  Awake (){
		instance = this;

		menuState = MenuState.NotSetupYet;

		GameEventManager.OnGameStart += OnGameStart;
		GameEventManager.OnGameLose += OnGameLose;
		GameEventManager.OnGameWin += OnGameWin;
		GameEventManager.OnGameRestart += OnGameRestart;
		GameEventManager.OnReadyScreenEnd += OnReadyScreenEnd;
		PauseButton.OnPauseButtonActive += OnPauseButtonActive;

        MenuGame menuGame = MenuManager.getInstance().currentMenuGame;
		showTutos = false;
		if (menuGame == null || menuGame.round != 1)
			showTutos = false;
		previousTimeScale = 1f;
		shouldPause = false;
	}
	
	void  OnDestroy (){
		GameEventManager.OnGameStart -= OnGameStart;
		GameEventManager.OnGameLose -= OnGameLose;
		GameEventManager.OnGameWin -= OnGameWin;
		GameEventManager.OnGameRestart -= OnGameRestart;
		GameEventManager.OnReadyScreenEnd -= OnReadyScreenEnd;
		PauseButton.OnPauseButtonActive -= OnPauseButtonActive;
	}

	/// <summary>
	/// Clears pause and end-of-round state and defers the new start to the next Update, which
	/// enters the chain at the challenges step.
	/// </summary>
	public void  OnGameRestart (){
	    pauseScreenActive = false;
		shouldStartGameAfterRestart = true;
		previousTimeScale = 1;
		tempBeforeVictory = false;
		shouldPause = false;
		hasRestarted = true;
	}

	public static GUIManager GetInstance ()
	{
		return instance;
	}
	
	void  Update (){
		// One frame after a restart, time is frozen and the chat, refill and inventory steps are
		// skipped.
		if (shouldStartGameAfterRestart) {
			shouldStartGameAfterRestart = false;
			Time.timeScale = 0f;
			OnUsableBoostersEnd();
		}
		
		// The counter is set by onEndPause; once it drops below zero, play resumes.
		if (menuState == MenuState.TempBeforeTuto) {
			tempBeforeRunningCounter -= Time.deltaTime;
			if (tempBeforeRunningCounter < 0f) {
				menuState = MenuState.GameRunning;
			}
		}
		
		// Counts down with scaled deltaTime, so it only advances while Time.timeScale is above
		// zero. Win and loss both open the same VictoryScreen prefab, 2 seconds by default after
		// the result.
		if (tempBeforeVictory) {
			tempBeforeVictoryCounter -= Time.deltaTime;
			if (tempBeforeVictoryCounter < 0f) {
				tempBeforeVictory = false;
				Instantiate(Resources.Load("Screens/VictoryScreen"));
			}
		}
		
		if(Input.GetKey(KeyCode.Escape))
		{
			// The branches are tried in priority order: skip the end-of-round delay, close the
			// pause screen, back out of a tutorial, quit, pause, or do nothing.
			if(escapeTimer < 0f)
			{
				if(MenuManager.getInstance().popUpType == PopUpMainPanel.EPopUpType.NoPopUp)
				{
					if(tempBeforeVictory)
					{
						print("Start victory screen immediately because of escape button.");
						// Forces the countdown below zero, and the check above then opens the
						// victory screen on the next frame.
						tempBeforeVictoryCounter = -1f;
					}
					else if(pauseScreenActive)
					{
						PauseScreen pauseScreen = (PauseScreen) FindObjectOfType(typeof(PauseScreen));
						pauseScreen.OnContinue();
					}
					else if(menuState == MenuState.TutoShown)
					{
						TutosManager.instance.OnBackDuringExplanation();
					}
					else if(menuState != MenuState.NotSetupYet && 
					        menuState != MenuState.GameRunning && 
					        !pauseButtonAccessible)
					{
						print("Quit game because of escape button.");
						
						MenuGame currentMenuGame = MenuManager.getInstance().currentMenuGame;
						if(currentMenuGame != null && currentMenuGame.mode == MenuGame.EMenuGameMode.Solo)
						{
							MenuManager.getInstance().GoToScene(MenuManager.EMenuState.KingOfTheTowerScene);
						}
						else
							MenuManager.getInstance().GoToScene(MenuManager.EMenuState.MainMenuScene);
						
						GameEventManager.GameQuit();
						ChallengesManager.instance.RoundEnded();
					}
					else if(pauseButtonAccessible)
					{
						print("Pause game because of escape button.");
						shouldPause = true;
					}
					else
					{
						print("Doing nothing because game is running but pause button is not accessible.");
					}
				}
				else if(MenuManager.getInstance().popUpType != PopUpMainPanel.EPopUpType.NoPopUp &&
				        MenuManager.getInstance().popUpType != PopUpMainPanel.EPopUpType.Loading)
				{
					PopUpManager.instance.OnEscape();
				}
						
				escapeTimer = 0.1f;
			}
			else
				escapeTimer-=Time.deltaTime;
		}
		else if(escapeTimer > 0f)
		{
			escapeTimer = -1f;
		}
			
		OnGUIUpdate ();
	}
	
	void LateUpdate ()
	{
		// Pauses from escape, OnPause and focus loss are applied here, after every Update of the
		// frame has run.
		if(shouldPause)
		{
			shouldPause = false;
			ProcessPause();
		}
	}
	
	void OnGUIUpdate () {
		if (menuState == MenuState.GamePaused) {
			// pauseScreenActive limits this to one pause screen per pause; onEndPause and
			// OnGameRestart clear it.
			if(!pauseScreenActive)
			{
				Instantiate(Resources.Load("Screens/PauseScreen"));
				pauseScreenActive = true;
			}
		}
	}
	
	void  OnGameStart (){
		Time.timeScale = 0f;
		OnEndTuto();
	}
	
	public void OnPause()
	{
		shouldPause = true;
	}
	
	void ProcessPause()
	{
		menuState = MenuState.GamePaused;
		// Stores the current time scale so that onEndPause can restore it.
		previousTimeScale = Time.timeScale;
		Time.timeScale = 0;
	}
	
	void  OnGameLose (){
		print("OnGameLose");
		menuState = MenuState.GameLose;
	
		tempBeforeVictoryCounter = tempBeforeVictoryDuration;
		tempBeforeVictory = true;
	}
	
	void  OnGameWin (){
		print("OnGameWin");
		menuState = MenuState.GameWin;

		tempBeforeVictoryCounter = tempBeforeVictoryDuration;
		tempBeforeVictory = true;
	}
		
	/// <summary>
	/// Both resuming from pause and the end of the start chain arrive here. Ready or a restart gets
	/// tempBeforeTutoDuration, an ordinary pause gets tempBeforeTutoDurationAfterPause, and Update
	/// then counts down to GameRunning.
	/// </summary>
	public void onEndPause ()
	{
		print ("OnEndPause in GUIManager");
		pauseScreenActive = false;
		Time.timeScale = previousTimeScale;
		if (menuState == MenuState.Ready || hasRestarted) {
			tempBeforeRunningCounter = Tweakables.tempBeforeTutoDuration;
		} else {
			tempBeforeRunningCounter = Tweakables.tempBeforeTutoDurationAfterPause;	
		}
		
		menuState = MenuState.TempBeforeTuto;
	}

	public void OnEndTuto ()
	{
		ShowChat ();
	}
	
	void ShowRefill()
	{
		// The refill screen is shown only in a started multiplayer game with refilledLife above
		// zero and a non-empty other character. Time runs while it is open.
		if(MenuManager.getInstance().currentMenuGame != null &&
		   MenuManager.getInstance().currentMenuGame.mode == MenuGame.EMenuGameMode.Multi &&
		   MenuManager.getInstance().currentMenuGame.state == MenuGame.EMenuGameState.Started &&
		   MenuManager.getInstance().currentMenuGame.refilledLife > 0 &&
		   MenuManager.getInstance().currentMenuGame.GetEffectivelyPlayedOtherCharacter() != null && 
		   MenuManager.getInstance().currentMenuGame.GetEffectivelyPlayedOtherCharacter().CompareTo(string.Empty) != 0)
		{
			print("Intantiate refill screen.");
			menuState = MenuState.Refill;
			Time.timeScale = 1;
			Object refillScreen = Resources.Load("Screens/RefillScreen");
			Instantiate(refillScreen);
		}
		else
		{
			OnEndRefill();
		}
	}
	public void OnEndRefill()
	{
		Time.timeScale = 0f;
		MenuGame currentMenuGame = MenuManager.getInstance().currentMenuGame;

		// The inventory step applies only in round 1 before any inventory exists, and only in Duo
		// mode or in a Multi game owned by the logged-in player.
		if (currentMenuGame != null && currentMenuGame.inventory == null && currentMenuGame.round == 1) 
		{
			if (currentMenuGame.mode == MenuGame.EMenuGameMode.Duo ||
                (currentMenuGame.mode == MenuGame.EMenuGameMode.Multi && currentMenuGame.owner.CompareTo(PlayerParameters.getInstance().getCloudBuilderLogin()) == 0))
			{
                bool hasBooster = false;
                Dictionary<string, object> shopDico = GameParameters.GetInstance().GetShopDictionary(MenuManager.EShopType.Boosters);
                // Stops at the first shop booster the player owns at least one of.
                foreach (KeyValuePair<string, object> bo in shopDico)
                {
                    if (PlayerParameters.getInstance().GetItemAmount(bo.Key) > 0)
                    {
                        hasBooster = true;
                        break;
                    }
                }
				if(hasBooster)
				{
					menuState = MenuState.InventoryConstitution;
					print("Prompt InventoryScreen.");
					Instantiate(Resources.Load("Screens/InventoryScreen"));
				}
				else
				{
					// Saving an empty inventory keeps this game from being prompted again, because
					// the check above needs inventory to be null.
					Dictionary<string, object> emptyInventory = new Dictionary<string, object>();
					currentMenuGame.inventory = emptyInventory;
					PlayerParameters.getInstance().saveGame(currentMenuGame);
					PlayerParameters.getInstance().Save();
					OnInventoryEnd();
				}
			}
			else
				OnInventoryEnd();
        }
		else
		{
			OnInventoryEnd();
        }
	}
	
	void ShowChat ()
	{
		// The message screen needs a relay player, a message and another character, all non-empty.
		if(MenuManager.getInstance().currentMenuGame != null &&
		   !string.IsNullOrEmpty(MenuManager.getInstance().currentMenuGame.relayPlayer) &&
		   !string.IsNullOrEmpty(MenuManager.getInstance().currentMenuGame.message) &&
		   !string.IsNullOrEmpty(MenuManager.getInstance().currentMenuGame.GetEffectivelyPlayedOtherCharacter()))
		{
			menuState = MenuState.MessageShown;
			print("Prompt MessageScreen.");
			Instantiate(Resources.Load("Screens/MessageScreen"));
		}
		else
		{
			OnChatEnd ();
		}
	}
	public void OnChatEnd ()
	{
		ShowRefill();
	}
	public void OnInventoryEnd()
	{
		MenuGame currentMenuGame = MenuManager.getInstance().currentMenuGame;
		
		// The boosters screen needs a non-empty inventory and the same ownership rule as the
		// inventory step.
		if(currentMenuGame != null && currentMenuGame.inventory != null && currentMenuGame.inventory.Count > 0)
		{
			if(currentMenuGame.mode == MenuGame.EMenuGameMode.Duo ||
               (currentMenuGame.mode == MenuGame.EMenuGameMode.Multi && currentMenuGame.owner.CompareTo(PlayerParameters.getInstance().getCloudBuilderLogin()) == 0))
			{
                menuState = MenuState.UsingBoosters;
                print("Prompt UsableBoostersScreen.");
                Instantiate(Resources.Load("Screens/UsableBoostersScreen"));
            }
			else
				OnUsableBoostersEnd();
        }
		else
		{
			OnUsableBoostersEnd();
        }
	}
	
	public void OnUsableBoostersEnd()
	{
		MenuGame currentMenuGame = MenuManager.getInstance().currentMenuGame;
		if(currentMenuGame != null &&
           ChallengesManager.instance.currentChallenges != null &&
           ChallengesManager.instance.currentChallenges.Length > 0)
		{
			menuState = MenuState.ChallengesReminder;
			print("Prompt ChallengesReminderScreen.");
			Instantiate(Resources.Load("Screens/ChallengesReminderScreen"));
        }
		else
		{
			OnChallengesReminderScreenEnd();
        }
	}

	public void OnChallengesReminderScreenEnd()
	{
		MenuGame currentMenuGame = MenuManager.getInstance().currentMenuGame;
		// Rounds are 1-based, so round n reads roundLists[n-1], and the Count check keeps that
		// index in range. In round 3, a dialog of "current" becomes the played character's name
		// inside the key kot_dialog_3_ followed by that name.
		if(!hasRestarted && 
		   currentMenuGame != null && 
		   currentMenuGame.mode == MenuGame.EMenuGameMode.Solo && 
		   GameParameters.GetInstance().roundLists.Count >= currentMenuGame.round && 
		   !string.IsNullOrEmpty(GameParameters.GetInstance().roundLists[currentMenuGame.round-1].dialog))
		{
			string dialogCharacter = GameParameters.GetInstance().roundLists[currentMenuGame.round-1].dialog;
			if(dialogCharacter.Equals("current"))
				dialogCharacter = currentMenuGame.GetEffectivelyPlayedCurrentCharacter();
			string locKey = "kot_dialog_"+currentMenuGame.round.ToString()+"_"+dialogCharacter;
			// When the lookup returns the key unchanged, the dialog is skipped.
			if (Localization.instance.Get (locKey).Equals (locKey))
			{
				OnKotDialogScreenEnd();
			}
			else
			{
				menuState = MenuState.KotDialog;
				Instantiate(Resources.Load("Screens/KotDialogScreen"));
			}
		}
		else
		{
			OnKotDialogScreenEnd();
		}
	}
	public void OnKotDialogScreenEnd()
	{
		// After a restart the Ready screen is skipped and the countdown starts at once.
		if(!hasRestarted)
		{
			menuState = MenuState.Ready;
			Instantiate(Resources.Load("Screens/ReadyScreen"));
		}
		else
			OnReadyScreenEnd ();
	}
	
	public void OnReadyScreenEnd ()
	{
		onEndPause ();
	}

	public void PresentingTutoBegan ()
	{
		Time.timeScale = 0f;
		menuState = MenuState.TutoShown;
	}
	
	public void PresentingTutoEnded ()
	{	
		// Time resumes only if a tutorial was actually showing, but the state becomes GameRunning
		// in every case.
		if(menuState == MenuState.TutoShown)
			Time.timeScale = 1f;
		menuState = MenuState.GameRunning;
	}
	
    void OnPauseButtonActive(bool active)
    {
        pauseButtonAccessible = active;
    }
    
	void OnApplicationFocus(bool focusStatus)
	{
		print("OnApplicationFocus "+focusStatus);
		// Losing focus counts as an interruption.
		ShouldCheckForAutomaticPause(!focusStatus);
	}
	
	void ShouldCheckForAutomaticPause (bool pauseStatus)
	{
		if (pauseStatus) {
			// Auto-pause happens only when no pause screen is open, the pause button is available,
			// and neither a tutorial nor the challenges reminder is on screen.
			if(!pauseScreenActive &&
			   pauseButtonAccessible && 
			   menuState != MenuState.TutoShown && 
			   menuState != MenuState.ChallengesReminder)
			{
				shouldPause = true;
				print("Game will be paused because app is interrupted and because game is pausable (menuState: "+menuState+")");
			}
		}
	}
}
