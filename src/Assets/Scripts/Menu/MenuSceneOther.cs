/*
 * Screen handler for a secondary menu: back and transitions lead to OtherScene, and buttons
 * forward to achievement, leaderboard, audio-volume and support-mail actions. A confirmed reset
 * wipes all PlayerPrefs and reinitialises the game managers. The reset keeps the chosen language
 * and, when logged in, the CloudBuilder credentials and login or link flags, restoring them
 * afterwards.
 */
using UnityEngine;

public class MenuSceneOther : MenuScene {

	/// <summary>
	/// Up when heading to OtherScene, Down for every other destination.
	/// </summary>
	public override ETransitionDirection GetTransitionDirection(MenuManager.EMenuState destScreen) {
        
        if (destScreen == MenuManager.EMenuState.OtherScene) {
            return ETransitionDirection.Up;
        }
        return ETransitionDirection.Down;
    }

    public override void OnBack() {
	    MenuManager.getInstance().GoToScene(MenuManager.EMenuState.OtherScene);
    }
	
	// Use this for initialization
	void Start () {	
	}
	
	// Update is called once per frame
	void Update () {
	}

    private void OnAchievements() {
        Debug.Log("Achievements.");
        GameEventManager.ShowAchievements();
    }

    private void OnLeaderboards() {
        Debug.Log("Leaderboards.");
        GameEventManager.ShowLeaderboards();
    }

    private void OnAchievementsGP() {
        Debug.Log("Achievements GP.");
        CloudBuilder.instance.ShowGPAchievements();
    }

    private void OnLeaderboardsGP() {
        Debug.Log("Leaderboards GP.");
        CloudBuilder.instance.ShowGPLeaderboards();
    }

    /// <summary>
    /// Slider values pass straight through to the audio event for the matching channel.
    /// </summary>
    private void OnMusicSliderChange(float newValue) {
        GameEventManager.AudioVolumeChange(VolumeSetter.AudioType.Music, newValue);
    }

    private void OnSoundSliderChange(float newValue) {
        GameEventManager.AudioVolumeChange(VolumeSetter.AudioType.Sound, newValue);
    }
    
    private void OnFBPressed() {
        Debug.Log("FB.");
    }

    /// <summary>
    /// Builds a mail subject from the game title, version string and operating system. Spaces are
    /// encoded as %20 so the mailto URL holds together; other characters are left unencoded.
    /// </summary>
    private void OnQuestionPressed() {
        string subject = "Combo Crew " + Tweakables.GetVersionString();
        subject += " / " + SystemInfo.operatingSystem;
        subject = subject.Replace(" ", "%20");

        Debug.Log("Question with subject " + subject);

        string param = "mailto:support@studio.example?subject=" + subject;
        Debug.Log("Param: " + param);
        Application.OpenURL(param);
    }

    private void OnTutoPressed() {
        Debug.Log("Tuto.");
    }

    /// <summary>
    /// Subscribes after opening the confirmation popup; OnResetPPPopUpClosed removes itself on any
    /// close.
    /// </summary>
    protected void OnResetPPPressed() {
        Debug.Log("Reset PP?");
        MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.ResetGameConfirmation);
        PopUpMainPanel.OnPopUpClosed += OnResetPPPopUpClosed;
    }
    
    /// <summary>
    /// Unsubscribes first so the handler fires once per confirmation; any button but Validate
    /// returns without changing anything.
    /// </summary>
    public void OnResetPPPopUpClosed(PopUpMainPanel.EPopUpButtonType type) {        
        PopUpMainPanel.OnPopUpClosed -= OnResetPPPopUpClosed;

        if (type != PopUpMainPanel.EPopUpButtonType.Validate) {
            return;
        }
        
        Debug.Log("Reset PP because pop up was validated!");
        
        bool didUserLogin = false;
        string savedUserLogin = string.Empty;
        string savedUserPassword = string.Empty;
        string savedUserEmail = string.Empty;
        string savedUserDisplayname = string.Empty;
        bool didLoginWithCurrentLoginAndPassword = false;
        bool didLoginWithFB = false;
        bool didLinkAccountToFB = false;
        bool didLoginWithGP = false;
        bool didLinkAccountToGP = false;

        // Credentials and flags are copied out only when Logged, so they can be written back after
        // the wipe below.
        if (CloudBuilder.instance.state == CloudBuilder.ECloudBuilderState.Logged) {
            // save important info
            didUserLogin = true;
            savedUserLogin = PlayerParameters.getInstance().getCloudBuilderLogin();
            savedUserPassword = PlayerParameters.getInstance().getCloudBuilderPassword();
            savedUserEmail = PlayerParameters.getInstance().getCloudBuilderEmail();
            savedUserDisplayname = PlayerParameters.getInstance().getCloudBuilderDisplayName();
            didLoginWithCurrentLoginAndPassword = PlayerParameters.getInstance().didCloudBuilderLoginWithCurrentLoginAndPassword();
            didLoginWithFB = PlayerParameters.getInstance().didCloudBuilderLoginWithFB();
            didLinkAccountToFB = PlayerParameters.getInstance().DidUserLinkAccountToFB();
            didLoginWithGP = PlayerParameters.getInstance().didCloudBuilderLoginWithGP();
            didLinkAccountToGP = PlayerParameters.getInstance().DidUserLinkAccountToGP();
        }

        // The language survives the wipe: it is read before DeleteAll, written back, and then set
        // again from Localization after PlayerParameters.Init.
        string currentLanguage = PlayerPrefs.GetString("language");

        // reset games
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetString("language", currentLanguage);

        PlayerParameters.getInstance().Init();
        PlayerPrefs.SetString("language", Localization.instance.currentLanguage);

        // Managers are reset after the preferences are rebuilt. When the state is still Logged,
        // the reset profile is also written online.
        ChallengesManager.instance.Initialize();
        MenuGamesManager.getInstance().Reset();
        OnlineAccountManager.instance.Reset();
        OnlineScoreManager.instance.Reset();
        TutosManager.instance.Reset();
        if (CloudBuilder.instance.state == CloudBuilder.ECloudBuilderState.Logged) {
            OnlineAccountManager.instance.WriteOnline();
        }

        GameEventManager.ResetAchievements();

        // Restores the saved login, password, email and display name, and re-applies each login or
        // link flag that was set before the wipe.
        if (didUserLogin) {
            PlayerParameters.getInstance().setCloudBuilderLogin(savedUserLogin);
            PlayerParameters.getInstance().setCloudBuilderPassword(savedUserPassword);
            PlayerParameters.getInstance().setCloudBuilderEmail(savedUserEmail);
            PlayerParameters.getInstance().setCloudBuilderDisplayName(savedUserDisplayname);
            if (didLoginWithCurrentLoginAndPassword) {
                PlayerParameters.getInstance().cloudBuilderDidLoginWithCurrentLoginAndPassword();
            }
            if (didLoginWithFB) {
                PlayerParameters.getInstance().cloudBuilderDidLoginWithFB();
            }
            if (didLinkAccountToFB) {
                PlayerParameters.getInstance().UserDidLinkAccountToFB();
            }
            if (didLoginWithGP) {
                PlayerParameters.getInstance().cloudBuilderDidLoginWithGP();
            }
            if (didLinkAccountToGP) {
                PlayerParameters.getInstance().UserDidLinkAccountToGP();
            }
        }
    }
}
