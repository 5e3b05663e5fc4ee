/*
 * Keeps a single lazily created MenuManager that tracks the current menu state, routes scene
 * changes, and shows one pop-up at a time with later requests queued. GoToScene raises
 * OnWillArriveInState, then either swaps screens inside the loaded frontend or loads a named
 * loading scene, and then raises OnArrivedInState. When the frontend is entered from outside, the
 * state is held at LoadingToFrontend until ArrivedInFrontendScene applies the stored target.
 * OpenPopUp, ClosePopUp and ChangePopUp share popUpType, which is the visible pop-up, and
 * nextPopUpTypes, which holds the waiting ones.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuManager {
	private static MenuManager instance;


	/* Types */
	public enum EMenuState{
		DefaultScene,
		WelcomeScene,
		MainMenuScene,
		FightersScene,
		TrainScene,
		OtherScene,
		OtherOptionsScene,
		OtherCreditsScene,
		OtherSelectionScene,
		OtherAccountScene,
		KingOfTheTowerScene,
		ShopScene,
		ShopDetailScene,
		NewsScene,
		TrophiesScene,
		SkinsScene,
		IngameScene,
		LoadingToFrontend,
		IntroCinematic,
		GameOverScene,
		ToBeContinued
	};
	/// <summary>
	/// Target frontend screen kept while the frontend loading scene runs; ArrivedInFrontendScene
	/// copies it into menuState.
	/// </summary>
	public EMenuState newFrontendScene = EMenuState.WelcomeScene;
	/* Delegates & Events */
	public delegate void MenuManagerStateEvents(EMenuState state);
	public MenuManagerStateEvents OnArrivedInState;			// Call this when the new state is ready to go
	/// <summary>
	/// Receives the requested state, which can differ from what OnArrivedInState later receives,
	/// such as ShopScene versus LoadingToFrontend.
	/// </summary>
	public MenuManagerStateEvents OnWillArriveInState;
	
	public EMenuState menuState;
	public CloudBuilder.ECloudBuilderError cbErrorType;
	public PopUpMainPanel.EPopUpType popUpType = PopUpMainPanel.EPopUpType.NoPopUp;
	/// <summary>
	/// First-in, first-out queue of waiting pop-ups, null when empty, resized by one element per
	/// call through array copies.
	/// </summary>
	private PopUpMainPanel.EPopUpType[] nextPopUpTypes;

	public MenuGame currentMenuGame;
	public string currentCharacter;
	private string _selectedCharacter;
	public string selectedCharacter {
		get {
			return _selectedCharacter;
		}
		set {
			_selectedCharacter = value;
			// Also persisted through PlayerParameters, which is where the constructor reads it
			// back.
			PlayerParameters.getInstance().SetSelectedCharacter(value);
		}
	}

	// Shop
	public enum EShopType {
		Boosters,
		Perks,
		Comfort,
		Skins,
		CheatPacks
	};
	public EShopType selectedShopType;

	public bool introFromSplash;

	private FrontendSceneManager _frontendSceneManager;
	public FrontendSceneManager frontendSceneManager {
		get {
			// Fetched on first access and cached; the setter can replace it.
			if (_frontendSceneManager == null) {
				_frontendSceneManager = FrontendSceneManager.GetFrontendSceneManager();
			}
			return _frontendSceneManager;
		}
		set {
			_frontendSceneManager = value;
		}
	}
	
	/* Animation event */
	public List<string> meshAnimEvents { get; set; }

	private MenuManager() {
		Debug.Log ("Creating instance of Menu Manager.");
		instance = this;
		menuState = EMenuState.WelcomeScene;
		selectedCharacter = PlayerParameters.getInstance().GetSelectedCharacter();

		ResetMeshAnimEvent();
	}
	
	public static MenuManager getInstance() {
		if (instance == null) {
			instance = new MenuManager();
		}
		return instance;
	}

	public void ResetMeshAnimEvent() {
		meshAnimEvents = new List<string>();
	}

	public void GoToScene(EMenuState scene) {
		// Asking for the current state does nothing and raises no events.
		if (scene == menuState) return;
		
		if (OnWillArriveInState != null) {
			OnWillArriveInState (scene);
		}
		// Requests not matched by any branch load nothing but still update menuState below.
		if (IsInFrontend (menuState)) {
			// Load new frontend if already in the Frontend
			if (IsInFrontend (scene)) {
				frontendSceneManager.ChangeScreen (scene);
			} else if (scene == EMenuState.IngameScene) {
				Debug.Log ("GoTo IngameScene");
				GameEventManager.ChangeScene ("loadingScene");
			} else if (scene == EMenuState.IntroCinematic) {
				GameEventManager.ChangeScene ("LoadingSceneToIntro");
			} else if (scene == EMenuState.GameOverScene) {
				ResetMeshAnimEvent();
				GameEventManager.ChangeScene("LoadingSceneToGameOver");
			}
		} else {
			if (IsInFrontend (scene)) {
				ResetMeshAnimEvent();
				// Load the Frontend
				Time.timeScale = 1.0f;
				newFrontendScene = scene;
				// Example: from IngameScene, GoToScene(ShopScene) stores ShopScene in
				// newFrontendScene and sets menuState to LoadingToFrontend.
				scene = EMenuState.LoadingToFrontend;
				GameEventManager.ChangeScene ("LoadingSceneToFrontEnd");
			} else if (scene == EMenuState.IngameScene) {
				Debug.Log ("GoTo ?");
			} else if (scene == EMenuState.ToBeContinued) {
				GameEventManager.ChangeScene("LoadingSceneToToBeContinued");
			}
		}

		menuState = scene;
		Debug.Log ("New menu state: " + menuState.ToString ());
		
		if (OnArrivedInState != null) {
			OnArrivedInState (menuState);
		}
	}

	// Sets the state to the last changed frontend scene
	public void ArrivedInFrontendScene() {
		// Meant to run once the frontend has loaded; it completes the change GoToScene started.
		menuState = newFrontendScene;

		if (OnArrivedInState != null) {
			OnArrivedInState (menuState);
		}
		if (PlayerParameters.getInstance().ShouldAppiraterBeShown()) {
			Appirater.Ask();
		}
	}

	/// <summary>
	/// Any state not listed counts as frontend, so new enum values are treated as frontend by
	/// default.
	/// </summary>
	public bool IsInFrontend(EMenuState state) {
		switch (state) {
			case EMenuState.IngameScene:
			case EMenuState.LoadingToFrontend:
			case EMenuState.IntroCinematic:
			case EMenuState.GameOverScene:
			case EMenuState.ToBeContinued:
				return false;
			default:
				return true;
		}
	}

	public void OpenPopUp(PopUpMainPanel.EPopUpType newPopUpType) {
		// Example: opening A with nothing shown displays A; opening B and then C while A is shown
		// leaves the queue as [B, C].
		if (popUpType == PopUpMainPanel.EPopUpType.NoPopUp) {
			popUpType = newPopUpType;
			PopUpManager.instance.OpenPopUp ();
		} else {
			if (nextPopUpTypes == null) {
				nextPopUpTypes = new PopUpMainPanel.EPopUpType[1];
			} else {
				PopUpMainPanel.EPopUpType[] tmp = new PopUpMainPanel.EPopUpType[nextPopUpTypes.Length + 1];
				for (int i = 0; i < nextPopUpTypes.Length; i++) {
					tmp[i] = nextPopUpTypes[i];
				}
				nextPopUpTypes = tmp;
			}
			nextPopUpTypes[nextPopUpTypes.Length - 1] = newPopUpType;
		}
	}
	public void ClosePopUp() {
		ClosePopUp(false);
	}
	/// <summary>
	/// isChange skips dequeuing so that ChangePopUp can put its replacement in place first; the
	/// queue is still advanced even when nothing was open.
	/// </summary>
	public void ClosePopUp(bool isChange) {
		if (popUpType == PopUpMainPanel.EPopUpType.NoPopUp) {
			Debug.Log ("Error: trying to close a pop up but no pop up was shown.");
		} else {
			popUpType = PopUpMainPanel.EPopUpType.NoPopUp;
			PopUpManager.instance.ClosePopUp ();
		}
		
		if (!isChange && nextPopUpTypes != null) {
			// popUpType is already NoPopUp here, so the head opens at once. Example: closing A
			// with [B, C] shows B and leaves [C].
			OpenPopUp(nextPopUpTypes[0]);
			if (nextPopUpTypes.Length > 1) {
				PopUpMainPanel.EPopUpType[] tmp = new PopUpMainPanel.EPopUpType[nextPopUpTypes.Length - 1];
				for (int i = 1; i < nextPopUpTypes.Length; i++) {
					tmp[i - 1] = nextPopUpTypes[i];
				}
				nextPopUpTypes = tmp;
			} else {
				nextPopUpTypes = null;
			}
		}
	}
	public void ChangePopUp(PopUpMainPanel.EPopUpType newPopUpType) {
		if (popUpType == PopUpMainPanel.EPopUpType.NoPopUp) {
			Debug.Log ("Error: trying to change pop up state but no pop up was shown.");
		} else {
			// Closing with isChange stops a queued pop-up from taking the slot meant for
			// newPopUpType.
			ClosePopUp(true);
			OpenPopUp (newPopUpType);
		}
	}

	public void ShowErrorPopUp(CloudBuilder.ECloudBuilderError error) {
		if (popUpType == PopUpMainPanel.EPopUpType.NoPopUp) {
			cbErrorType = error;
			OpenPopUp(PopUpMainPanel.EPopUpType.CloudBuilderError);
		} else {
			// If closing opens a queued pop-up, the error pop-up is queued behind it rather than
			// shown at once.
			ClosePopUp();
			cbErrorType = error;
			OpenPopUp(PopUpMainPanel.EPopUpType.CloudBuilderError);
		}
	}
	/// <summary>
	/// Same flow as ShowErrorPopUp, but it opens the CloudBuilderErrorNoRetry type.
	/// </summary>
	public void ShowErrorPopUpNoRetry(CloudBuilder.ECloudBuilderError error) {
		if (popUpType == PopUpMainPanel.EPopUpType.NoPopUp) {
			cbErrorType = error;
			OpenPopUp(PopUpMainPanel.EPopUpType.CloudBuilderErrorNoRetry);
		} else {
			ClosePopUp();
			cbErrorType = error;
			OpenPopUp(PopUpMainPanel.EPopUpType.CloudBuilderErrorNoRetry);
		}
	}
}
