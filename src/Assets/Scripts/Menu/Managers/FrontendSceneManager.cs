/*
 * Runs the frontend menu: Init hides every screen object, shows only the one MenuManager asks for,
 * registers with MenuManager and subscribes to cloud and score events. ChangeScreen turns on the
 * target screen, offsets it one screen away in the direction the current scene picks, and starts a
 * timer. Update then slides the leaving and coming screens, with their connected objects, along an
 * eased curve until the timer runs out, and then turns the former screen off. A cloud status
 * banner is labelled and shown or tweened away from CloudBuilder, OnlineAccountManager and
 * OnlineScoreManager state. Update also turns the Escape key into back, quit or pop-up close
 * actions.
 */
using UnityEngine;

public class FrontendSceneManager : MonoBehaviour {
	
	/// <summary>
	/// Turned on by ChangeScreen for the whole slide. Turned off when the slide ends, and again on
	/// the sixth Update after Init.
	/// </summary>
	public GameObject transitionCollider;
	/// <summary>
	/// Absolute end time of the running slide, in realtimeSinceStartup seconds. Zero means no slide
	/// is running, and Update and the Escape handling both test it that way.
	/// </summary>
	private float transitionTimer = 0f;
	
	/// <summary>
	/// Easing setup: with these defaults, the first 50% of the 0.4 s covers 90% of the distance at
	/// constant speed, and the last 10% eases out.
	/// </summary>
	public float transitionDuration = 0.4f;
	public float constantSpeedTransitionPercent = 0.5f;
	public float heightPercentAtConstantSpeed = 0.9f;
	
	
	/// <summary>
	/// Menu state being left. Its screen and connected objects are turned off when the slide ends.
	/// </summary>
	private MenuManager.EMenuState formerScreen;
	
	
	//SCREENS
	
	public GameObject WelcomeScreen;
	public GameObject MainMenuScreen;
	public GameObject OtherScreen;
	public GameObject OtherOptionsScreen;
	public GameObject OtherCreditsScreen;
	public GameObject OtherSelectionScreen;
	public GameObject OtherAccountScreen;
	public GameObject KingOfTheTowerScreen;
	public GameObject FightersScreen;
	public GameObject TrainScreen;
	
    public GameObject ShopScene = null;
    public GameObject ShopDetailScene = null;
    public GameObject NewsScene = null;
    public GameObject TrophiesScene = null;
    public GameObject SkinsScene = null;
	
	
	/// <summary>
	/// Both are set by ChangeScreen and read by Update on every frame of a slide.
	/// </summary>
	private GameObject comingScreen;
	private GameObject leavingScreen;

    public GameObject cloudBuilderStateObject;
    public UILabel cloudBuilderStateLabel;
    /// <summary>
    /// The banner stays this many seconds after a settled state before Update tweens it down to y
    /// -280.
    /// </summary>
    private float cloudBuilderStateDuration = 2f;
    private bool cloudBuilderStateShouldHide;
    /// <summary>
    /// Timestamp that the hide delay counts from. It may lie in the future while a show tween is
    /// still running.
    /// </summary>
    private float cloudBuilderStateCounter;
    private float cbStatusZDepth = -10f;
	
	void Start ()
	{
		Input.multiTouchEnabled = false;
		Init();
	}

	public static FrontendSceneManager GetFrontendSceneManager()
	{
		// Scans the loaded scene on each call and returns null when no instance exists.
		return (FrontendSceneManager)FindObjectOfType(typeof(FrontendSceneManager));
	}
	
	
	private bool initialized = false;
	/// <summary>
	/// Counts Updates after Init; the transition collider is released once it has reached 5.
	/// </summary>
	private int firstUpdate = 0;
	
	
	//DEBUG
	public GameObject PlayingPawn;
	
	private GameObject _currentDisplayedPawn;
	public GameObject currentDisplayedPawn
	{
		get { return _currentDisplayedPawn; }
		set { _currentDisplayedPawn = value; }
	}
	
	private string _currentDisplayedPawnName;
	public string currentDisplayedPawnName
	{
		get { return _currentDisplayedPawnName; }
		set { _currentDisplayedPawnName = value; }
	}

    public void Init()
	{
        Debug.Log("Init FrontendSceneManager");
		// TutosManager.instance is read here before any screen is touched.
		TutosManager tutosManager = TutosManager.instance;

		initialized = false;
		firstUpdate = 0;
		transitionTimer = 0f;
		
		// Every listed field must be assigned, because ActivateScreen calls GetComponent on the
		// object GetScreenObject returns. Everything is hidden first, so the call below leaves
		// exactly the requested screen active.
		ActivateScreen(MenuManager.EMenuState.WelcomeScene, false);
		ActivateScreen(MenuManager.EMenuState.MainMenuScene, false);
		ActivateScreen(MenuManager.EMenuState.OtherScene, false);
		ActivateScreen(MenuManager.EMenuState.OtherOptionsScene, false);
		ActivateScreen(MenuManager.EMenuState.OtherCreditsScene, false);
		ActivateScreen(MenuManager.EMenuState.OtherSelectionScene, false);
		ActivateScreen(MenuManager.EMenuState.OtherAccountScene, false);
		ActivateScreen(MenuManager.EMenuState.KingOfTheTowerScene, false);
		ActivateScreen(MenuManager.EMenuState.FightersScene, false);
		ActivateScreen(MenuManager.EMenuState.TrainScene, false);
		ActivateScreen(MenuManager.EMenuState.ShopScene, false);
		ActivateScreen(MenuManager.EMenuState.ShopDetailScene, false);
		ActivateScreen(MenuManager.EMenuState.NewsScene, false);
		ActivateScreen(MenuManager.EMenuState.TrophiesScene, false);
		ActivateScreen(MenuManager.EMenuState.SkinsScene, false);
		ActivateScreen(MenuManager.getInstance().newFrontendScene, true);

		// This instance is stored on MenuManager before ArrivedInFrontendScene is called.
		MenuManager.getInstance().frontendSceneManager = this;

        MenuManager.getInstance().ArrivedInFrontendScene();

        // Music starts unless the frontend was entered from the splash. The flag is then cleared,
        // so the next Init does play music.
        if(!MenuManager.getInstance().introFromSplash)
        {
            GameEventManager.PlayMusic(SoundManager.MusicType.Menu, null);
        }
        else
        {
            MenuManager.getInstance().introFromSplash = false;
        }

        // One handler serves both events. OnDestroy removes them, so the singletons stop calling
        // into a destroyed manager.
        CloudBuilder.instance.CloudBuilderStateChanged += CloudBuilderStateChanged;
        OnlineScoreManager.instance.OnLoadingScoresAmountChanged += CloudBuilderStateChanged;
        string login = PlayerParameters.getInstance().getCloudBuilderLogin();
        string pwd = PlayerParameters.getInstance().getCloudBuilderPassword();

        // True if the last login used Facebook, or if it used login and password and both stored
        // strings are non-empty.
        bool willTryToLogIn = PlayerParameters.getInstance().didCloudBuilderLoginWithFB() ||
                              (
                                    PlayerParameters.getInstance().didCloudBuilderLoginWithCurrentLoginAndPassword() &&
                                    !string.IsNullOrEmpty(login) &&
                                    !string.IsNullOrEmpty(pwd)
                              );
        // Init never calls CloudBuilderStateChanged, so this text stays until one of the
        // subscribed events fires.
        cloudBuilderStateLabel.text = Localization.instance.Get("main_menu_cloud_builder_state_connecting"); //"Connecting...";

        var state = CloudBuilder.instance.state;
        var updateState = CloudBuilder.instance.updateState;

        NGUITools.SetActive(cloudBuilderStateObject, true);

        // Same "settled" test as in CloudBuilderStateChanged. Settled states start the banner at y
        // -280, the position Update tweens it to when hiding; any other state starts it at y 0,
        // the shown position.
        if(
            (
                state               == CloudBuilder.ECloudBuilderState.Logged &&
                updateState         == CloudBuilder.ECloudBuilderUpdateState.Checked &&
                (OnlineAccountManager.instance.hasCheckedOnline || !OnlineAccountManager.instance.firstCheck || OnlineAccountManager.instance.versionConflict) &&
                OnlineScoreManager.instance.scoresToRetrieveAmount == 0
            ) ||
            (
                state               == CloudBuilder.ECloudBuilderState.Setup ||
                state               == CloudBuilder.ECloudBuilderState.Default ||
                (
                state               == CloudBuilder.ECloudBuilderState.Setuping &&
                (
                !CloudBuilder.instance.firstSetupTry ||
                !willTryToLogIn
                )
                )
            )
        )
        {
            cloudBuilderStateObject.transform.localPosition = new Vector3(0f, -280, cbStatusZDepth);
        }
        else
        {
            cloudBuilderStateObject.transform.localPosition = new Vector3(0f, 0, cbStatusZDepth);
        }

        SoundManager.Instance.FrontEndAudioLoad();
        // Slides and banner timing use realtimeSinceStartup, so they do not depend on this scale;
        // it is reset for everything else.
        Time.timeScale = 1;
	}

    void OnDestroy()
    {
        CloudBuilder.instance.CloudBuilderStateChanged -= CloudBuilderStateChanged;
        OnlineScoreManager.instance.OnLoadingScoresAmountChanged -= CloudBuilderStateChanged;

        // Restores the multi-touch input that Start turned off.
        Input.multiTouchEnabled = true;
    }

	/// <summary>
	/// Reads MenuManager.menuState as the screen being left, so it must run before MenuManager
	/// switches to destScreen. Both states must map to a screen object.
	/// </summary>
	public void ChangeScreen(MenuManager.EMenuState destScreen)
	{
		GameObject newScreen = GetScreenObject(destScreen);
		
		ActivateScreen(destScreen, true);
		
		UIPanel newScreenPanel = newScreen.GetComponentInChildren<UIPanel>();
		GameObject currScreen = GetScreenObject(MenuManager.getInstance().menuState);
		MenuScene currScreenScene = currScreen.GetComponentInChildren<MenuScene>();
		
		float x = 1536f;
		// This y works out to 0. The switch below overwrites x and y with unit directions for each
		// of the four listed directions.
		float y = 0 * Screen.currentResolution.width * 1536/Screen.currentResolution.height;
		
		
		MenuScene.ETransitionDirection transDirection = currScreenScene.GetTransitionDirection(destScreen);
		switch(transDirection)
		{
		case MenuScene.ETransitionDirection.Down:
			x = 1f;
			y = 0f;
			break;
		case MenuScene.ETransitionDirection.Up:
			x = -1f;
			y = 0f;
			break;
		case MenuScene.ETransitionDirection.Right:
			x = 0f;
			y = -1f;
			break;
		case MenuScene.ETransitionDirection.Left:
			x = 0f;
			y = 1f;
			break;
		}
		// x becomes a vertical distance of 1536 units. y becomes the screen width in the same
		// units, using integer math: at 1920x1080, 1920*1536/1080 = 2730.
		x *= 1536f;
		y *= Screen.currentResolution.width * 1536 / Screen.currentResolution.height;
		
		// The vector is (y, x), so x is vertical. For Down, x = 1, which places the new panel 1536
		// units above; the slide then brings it down to the origin.
		newScreenPanel.gameObject.transform.localPosition = new Vector3(y, x, 0f);
		
		MenuScene currMenuScene = newScreen.GetComponent<MenuScene>();
		GameObject[] connectedObjects = currMenuScene.getConnectedGameObjects();
		if(connectedObjects != null)
		{
			foreach(GameObject obj in connectedObjects)
			{
				obj.transform.localPosition = new Vector3(y, x, 0f);
			}
		}
		
		// Recorded before MenuManager changes menuState, so Update can turn this screen off when
		// the slide ends.
		formerScreen = MenuManager.getInstance().menuState;
		// Stored as an absolute end time so that Update can compare it with the current real time.
		transitionTimer = Time.realtimeSinceStartup + transitionDuration;
		NGUITools.SetActive(transitionCollider, true);
		comingScreen = newScreen;
		leavingScreen = currScreen;
	}
	
	/// <summary>
	/// Returns null for any menu state without a case here.
	/// </summary>
	public GameObject GetScreenObject(MenuManager.EMenuState newScreen)
	{
		GameObject newScreenObj = null;
		switch(newScreen)
		{
		case MenuManager.EMenuState.WelcomeScene:
			newScreenObj = WelcomeScreen;
			break;
		case MenuManager.EMenuState.MainMenuScene:
			newScreenObj = MainMenuScreen;
			break;
		case MenuManager.EMenuState.FightersScene:
			newScreenObj = FightersScreen;
			break;
		case MenuManager.EMenuState.TrainScene:
			newScreenObj = TrainScreen;
			break;
		case MenuManager.EMenuState.OtherScene:
			newScreenObj = OtherScreen;
			break;
		case MenuManager.EMenuState.OtherOptionsScene:
			newScreenObj = OtherOptionsScreen;
			break;
		case MenuManager.EMenuState.OtherCreditsScene:
			newScreenObj = OtherCreditsScreen;
			break;
		case MenuManager.EMenuState.OtherSelectionScene:
			newScreenObj = OtherSelectionScreen;
			break;
		case MenuManager.EMenuState.OtherAccountScene:
			newScreenObj = OtherAccountScreen;
			break;
		case MenuManager.EMenuState.KingOfTheTowerScene:
			newScreenObj = KingOfTheTowerScreen;
			break;
        case MenuManager.EMenuState.ShopScene:
            newScreenObj = ShopScene;
            break;
        case MenuManager.EMenuState.ShopDetailScene:
            newScreenObj = ShopDetailScene;
            break;
        case MenuManager.EMenuState.NewsScene:
            newScreenObj = NewsScene;
            break;
        case MenuManager.EMenuState.TrophiesScene:
            newScreenObj = TrophiesScene;
            break;
        case MenuManager.EMenuState.SkinsScene:
            newScreenObj = SkinsScene;
            break;
		default:
			break;
		}
		return newScreenObj;
	}
	
	private void ActivateScreen(MenuManager.EMenuState screen, bool activate)
	{
		GameObject screenObj = GetScreenObject(screen);
		// The root must carry a MenuScene, and its connected objects are toggled with it so they
		// follow the screen's visibility.
		NGUITools.SetActive(screenObj, activate);
		
		MenuScene menuScene = screenObj.GetComponent<MenuScene>();
		GameObject[] connectedObjects = menuScene.getConnectedGameObjects();
		if(connectedObjects != null)
		{
			foreach(GameObject obj in connectedObjects)
			{
				NGUITools.SetActive(obj, activate);
			}
		}
	}
	
	/// <summary>
	/// A negative value means Escape is ready to act. After it acts, the timer is set to 0.1 and
	/// counts down while the key is held, so a held key repeats roughly every 0.1 s. Releasing the
	/// key resets it to -1.
	/// </summary>
	private float escapeTimer = -1f;
	
	void Update () 
	{
		//INITIALIZATION
		if(!initialized)
		{
			// The collider is turned off on the sixth Update after Init.
			if(firstUpdate < 5)
			{
				firstUpdate++;
			}
			else
			{
				NGUITools.SetActive(transitionCollider, false);
				initialized = true;
			}
		}
		
		//TRANSITIONS
		if(transitionTimer > 0f)
		{
			// At the end, the former screen is turned off, and the coming screen and its connected
			// objects snap to the origin, removing any rounding left by the last lerp.
			if(transitionTimer - Time.realtimeSinceStartup <= 0f)
			{
				//END OF TRANSITION
				transitionTimer = 0f;
				
				ActivateScreen(formerScreen, false);
				NGUITools.SetActive(transitionCollider, false);
				
				comingScreen.transform.localPosition = new Vector3(0f, 0f, 0f);
				
				MenuScene comingMenuScene = comingScreen.GetComponent<MenuScene>();
				GameObject[] comingConnectedObjects = comingMenuScene.getConnectedGameObjects();
				if(comingConnectedObjects != null)
				{
					foreach(GameObject obj in comingConnectedObjects)
					{
						obj.transform.localPosition = new Vector3(0f, 0f, 0f);
					}
				}
				
			}
			else
			{
				// Fraction of the duration that has elapsed. Example: 0.1 s into 0.4 s gives 0.25,
				// and the linear branch turns that into 0.25*0.9/0.5 = 0.45.
				float timePercent = 1f - (transitionTimer - Time.realtimeSinceStartup)/transitionDuration;
				
				//Speed percent
				if(timePercent < constantSpeedTransitionPercent)
				{
					timePercent = timePercent * heightPercentAtConstantSpeed / constantSpeedTransitionPercent;
				}
				else
				{
					// Quadratic ease-out over the rest of the distance. Example: 0.75 gives
					// (0.75-0.5)/0.5 = 0.5, then 1-(0.5)^2 = 0.75, then 0.9+0.75*0.1 = 0.975. At
					// 0.5 the result is 0.9, so both branches meet.
					float remainingTimePercent = (timePercent-constantSpeedTransitionPercent) / (1f - constantSpeedTransitionPercent);
					remainingTimePercent = 1f - remainingTimePercent;
					remainingTimePercent = remainingTimePercent * remainingTimePercent;
					remainingTimePercent = 1f - remainingTimePercent;
					
					remainingTimePercent = remainingTimePercent * (1f - heightPercentAtConstantSpeed);
					timePercent = heightPercentAtConstantSpeed + remainingTimePercent;
				}
				
				// Recomputed on each frame, yet it stays constant. Leaving sits at t*v and coming
				// at -(1-t)*v, so their difference is always v. Initially v is minus the coming
				// screen's offset.
				Vector3 transitionVector = leavingScreen.transform.localPosition - comingScreen.transform.localPosition;
				leavingScreen.transform.localPosition = Vector3.Lerp(new Vector3(0f, 0f, 0f), transitionVector, timePercent);
				
				
				MenuScene leavingMenuScene = leavingScreen.GetComponent<MenuScene>();
				GameObject[] leavingConnectedObjects = leavingMenuScene.getConnectedGameObjects();
				if(leavingConnectedObjects != null)
				{
					foreach(GameObject obj in leavingConnectedObjects)
					{
						// Each connected object moves its x and y by its own scale of the full
						// vector. The z component is not scaled.
						float movePercent = leavingMenuScene.getTransitionScaleForConnectedObject(obj);
						Vector3 localVector = Vector3.Scale(transitionVector, new Vector3(movePercent, movePercent, 1f));
						obj.transform.localPosition = Vector3.Lerp(new Vector3(0f, 0f, 0f), localVector, timePercent);
					}
				}
				
				
				comingScreen.transform.localPosition = Vector3.Lerp(-transitionVector, new Vector3(0f, 0f, 0f), timePercent);
				
				
				MenuScene comingMenuScene = comingScreen.GetComponent<MenuScene>();
				// Reuses the variable for the coming screen's connected objects. These move from
				// the scaled offset back to the origin.
				leavingConnectedObjects = comingMenuScene.getConnectedGameObjects();
				if(leavingConnectedObjects != null)
				{
					foreach(GameObject obj in leavingConnectedObjects)
					{
						float movePercent = comingMenuScene.getTransitionScaleForConnectedObject(obj);
						Vector3 localVector = Vector3.Scale(-transitionVector, new Vector3(movePercent, movePercent, 1f));
						obj.transform.localPosition = Vector3.Lerp(localVector, new Vector3(0f, 0f, 0f), timePercent);
					}
				}
				
			}
		}

        // Runs once the banner has sat in a settled state for cloudBuilderStateDuration seconds.
        // Any running tween is stopped first so it cannot fight the 0.5 s move down.
        if (cloudBuilderStateShouldHide && Time.realtimeSinceStartup - cloudBuilderStateCounter > cloudBuilderStateDuration)
        {
            UITweener cloudBuilderTween = cloudBuilderStateObject.GetComponent<UITweener>();
            if (cloudBuilderTween != null && cloudBuilderTween.enabled)
            {
                cloudBuilderTween.enabled = false;
            }
            TweenPosition.Begin(cloudBuilderStateObject, 0.5f, new Vector3(0f, -280, cbStatusZDepth));
            cloudBuilderStateShouldHide = false;
        }


        if (Input.GetKey(KeyCode.Escape))
        {
            if (escapeTimer < 0f)
            {
                // Screen navigation acts only when no pop-up is open and no slide is running.
                // Otherwise the key is ignored, apart from pop-ups.
                if(
                    MenuManager.getInstance().popUpType == PopUpMainPanel.EPopUpType.NoPopUp &&
                    transitionTimer <= 0
                  )
                {
                    MenuManager.EMenuState currScene = MenuManager.getInstance().menuState;
                    if(MenuManager.getInstance().IsInFrontend(currScene))
                    {
                        // On the welcome screen, back asks to quit. Any other frontend screen gets
                        // its own OnBack.
                        if(currScene == MenuManager.EMenuState.WelcomeScene)
                        {
                            MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.QuitGameConfirmation);
                        }
                        else
                        {
                            GameObject newScreen = GetScreenObject(MenuManager.getInstance().menuState);
                            MenuScene currMenuScene = newScreen.GetComponentInChildren<MenuScene>();
                            currMenuScene.OnBack();
                        }
                    }
                }
                else if(MenuManager.getInstance().popUpType != PopUpMainPanel.EPopUpType.NoPopUp &&
                        MenuManager.getInstance().popUpType != PopUpMainPanel.EPopUpType.Loading)
                {
                    PopUpManager.instance.OnEscape();
                }
                // The repeat delay is set even when none of the branches above acted.
                escapeTimer = 0.1f;
            }
            else
            {
                escapeTimer -= Time.deltaTime;
            }
        }
        else
        {
            if (escapeTimer > 0f)
            {
                escapeTimer = -1f;
            }
        }
	}
	
	/// <summary>
	/// Sets the label from the cloud state, then decides whether the banner should show or hide.
	/// </summary>
	public void CloudBuilderStateChanged()
	{
        var state       = CloudBuilder.instance.state;
        var updateState = CloudBuilder.instance.updateState;

        switch (state)
        {
            case CloudBuilder.ECloudBuilderState.Default:
                cloudBuilderStateLabel.text = Localization.instance.Get("main_menu_cloud_builder_state_not_connected"); //"Not connected yet";
                break;

            case CloudBuilder.ECloudBuilderState.Logged:
                switch (updateState)
                {
                    case CloudBuilder.ECloudBuilderUpdateState.NotChecked:
                        cloudBuilderStateLabel.text = Localization.instance.Get("main_menu_cloud_builder_state_looking_for_games"); //"Looking for your games";
                        break;

                    case CloudBuilder.ECloudBuilderUpdateState.Default:
                        cloudBuilderStateLabel.text = Localization.instance.Get("main_menu_cloud_builder_state_looking_for_games"); //"Looking for your games";
                        break;

                    case CloudBuilder.ECloudBuilderUpdateState.Checking:
                        cloudBuilderStateLabel.text = Localization.instance.Get("main_menu_cloud_builder_state_looking_for_games"); //"Looking for your games";
                        break;

                    case CloudBuilder.ECloudBuilderUpdateState.Checked:
                        // The order of checks matters: "up to date" needs all three conditions,
                        // and a version conflict is reported before a failed read or pending
                        // scores.
                        if (OnlineAccountManager.instance.hasCheckedOnline && !OnlineAccountManager.instance.versionConflict && OnlineScoreManager.instance.scoresToRetrieveAmount == 0)
                        {
                            cloudBuilderStateLabel.text = Localization.instance.Get("main_menu_cloud_builder_state_up_to_date"); // "CloudBuilder up to date!";
                        }
                        else if (OnlineAccountManager.instance.versionConflict)
                        {
                            cloudBuilderStateLabel.text = Localization.instance.Get("main_menu_cloud_builder_state_versionConflict");
                        }
                        else if (!OnlineAccountManager.instance.hasCheckedOnline && !OnlineAccountManager.instance.firstCheck)
                        {
                            cloudBuilderStateLabel.text = Localization.instance.Get("main_menu_cloud_builder_state_could_not_read"); // "Could not read games";
                        }
                        else if (OnlineScoreManager.instance.scoresToRetrieveAmount == 0)
                        {
                            cloudBuilderStateLabel.text = Localization.instance.Get("main_menu_cloud_builder_state_synching"); // "Synching...";
                        }
                        else
                        {
                            cloudBuilderStateLabel.text = Localization.instance.Get("main_menu_cloud_builder_state_loading_scores"); //"Loading scores";
                        }
                        break;
                }
                break;

            case CloudBuilder.ECloudBuilderState.Logging:
                cloudBuilderStateLabel.text = Localization.instance.Get("main_menu_cloud_builder_state_connecting"); //"Connecting...";
                break;

            case CloudBuilder.ECloudBuilderState.LoggingOut:
                cloudBuilderStateLabel.text = Localization.instance.Get("main_menu_cloud_builder_state_loading"); // "Loading...";
                break;

            case CloudBuilder.ECloudBuilderState.Registering:
                cloudBuilderStateLabel.text = Localization.instance.Get("main_menu_cloud_builder_state_connecting"); // "Connecting...";
                break;

            case CloudBuilder.ECloudBuilderState.Setup:
                cloudBuilderStateLabel.text = Localization.instance.Get("main_menu_cloud_builder_state_not_connected"); //"Not connected yet";
                break;

            case CloudBuilder.ECloudBuilderState.Setuping:
                if(CloudBuilder.instance.firstSetupTry)
                {
                    cloudBuilderStateLabel.text = Localization.instance.Get("main_menu_cloud_builder_state_connecting"); // "Connecting...";
                }
                else
                {
                    cloudBuilderStateLabel.text = Localization.instance.Get("main_menu_cloud_builder_state_not_connected"); //"Not connected yet";
                }
                break;
        }


        string login = PlayerParameters.getInstance().getCloudBuilderLogin();
        string pwd = PlayerParameters.getInstance().getCloudBuilderPassword();

        bool willTryToLogIn =   PlayerParameters.getInstance().didCloudBuilderLoginWithFB() ||
                              (
                                    PlayerParameters.getInstance().didCloudBuilderLoginWithCurrentLoginAndPassword() &&
                                    !string.IsNullOrEmpty(login) &&
                                    !string.IsNullOrEmpty(pwd)
                              );

        // Same settled test as in Init. Settled states schedule a hide; any other state shows the
        // banner at once.
        if (
            (
                state       == CloudBuilder.ECloudBuilderState.Logged && 
                updateState == CloudBuilder.ECloudBuilderUpdateState.Checked && 
(OnlineAccountManager.instance.hasCheckedOnline || !OnlineAccountManager.instance.firstCheck || OnlineAccountManager.instance.versionConflict) &&
                OnlineScoreManager.instance.scoresToRetrieveAmount == 0
            ) ||
            (
                state == CloudBuilder.ECloudBuilderState.Setup ||
                state == CloudBuilder.ECloudBuilderState.Default ||
                (
                state == CloudBuilder.ECloudBuilderState.Setuping &&
                (
                !CloudBuilder.instance.firstSetupTry ||
                !willTryToLogIn
                )
                )
            )
        )
        {
            cloudBuilderStateShouldHide = true;
            // Max keeps a future timestamp set by a show tween. The banner then stays 2 s after
            // that tween ends, rather than 2 s after this call.
            cloudBuilderStateCounter = Mathf.Max(Time.realtimeSinceStartup, cloudBuilderStateCounter);
        }
        else
        {
            UITweener cloudBuilderTween = cloudBuilderStateObject.GetComponent<UITweener>();
            if (cloudBuilderTween != null && cloudBuilderTween.enabled)
            {
                cloudBuilderTween.enabled = false;
            }
            cloudBuilderStateShouldHide = false;
            // The tween duration scales with distance: from y -280 it is 0.5 s, from -140 it is
            // 0.25 s, and from 0 it is 0.
            float delay = -0.5f * cloudBuilderStateObject.transform.localPosition.y/280f;
            TweenPosition.Begin(cloudBuilderStateObject, delay, new Vector3(0f, 0f, cbStatusZDepth));
            // The hide delay counts from the moment the show tween finishes.
            cloudBuilderStateCounter = Time.realtimeSinceStartup + delay;
        }
         
	}
	
	/// <summary>
	/// Only writes a log line.
	/// </summary>
	void OnTransitionCollider()
	{
		Debug.Log("OnTransitionCollider.");
	}
}
