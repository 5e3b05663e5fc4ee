/*
 * Drives the account panel: it swaps between logged-in, logged-out and status-label sub-panels as
 * the CloudBuilder state changes, fills in the display name and email once logged in, and handles
 * logout, display-name and password-change input. Event handlers only raise the shouldCheck flags,
 * and Update does the UI work on the next frame. When both flags are raised, CheckCBPanels runs
 * first and refreshes the currentState that the display-name check reads. Logout works with
 * OnlineAccountManager so pending profile writes finish before CloudBuilder.Logout, and it falls
 * back to a confirmation popup otherwise.
 */
using UnityEngine;

public class ConnexionPanel : MonoBehaviour {

	public GameObject CBLoggedPanel;
	public GameObject CBUnloggedPanel;
	public GameObject CBLabelPanel;
	public GameObject savePasswordButton;
	public UILabel userNameLabel;
    public UILabel emailLabel;
    public UILabel oldPasswordLabel;
    public UILabel newPasswordLabel;

    /// <summary>
    /// Dirty flags raised by OnEnable and CloudBuilderStateChanged, and cleared by Update when it
    /// acts on them.
    /// </summary>
    private bool shouldCheckCBPanels = false;
    private bool shouldCheckDisplayName = false;

    /// <summary>
    /// Latest values from the two password inputs. The save button is enabled only while both are
    /// non-empty, and both are reset to empty after a save or on reaching the Logged state.
    /// </summary>
    private string oldPassword;
    private string newPassword;

	/// <summary>
	/// The state the sub-panels were last laid out for. After OnEnable only CheckCBPanels updates
	/// it, and Update's display-name check reads it.
	/// </summary>
	private CloudBuilder.ECloudBuilderState currentState;

	/// <summary>
	/// Captures the current state and subscribes to the state and display-name events. Both flags
	/// are raised so the panel is rebuilt on the first Update after each enable, because events
	/// fired while disabled were not received.
	/// </summary>
	void OnEnable () {
		currentState = CloudBuilder.instance.state;
		CloudBuilder.instance.CloudBuilderStateChanged += CloudBuilderStateChanged;
        PopUpMainPanel.OnNewDisplayName += HandlePopUpMainPanelOnNewDisplayName;

        this.shouldCheckCBPanels = true;
        this.shouldCheckDisplayName = true;
	}

	/// <summary>
	/// Removes exactly the handlers added in OnEnable, so a disabled panel no longer reacts to
	/// state changes or to the static PopUpMainPanel event.
	/// </summary>
	void OnDisable () {
		CloudBuilder.instance.CloudBuilderStateChanged -= CloudBuilderStateChanged;
        PopUpMainPanel.OnNewDisplayName -= HandlePopUpMainPanelOnNewDisplayName;
	}

	void Start () {
	}

	/// <summary>
	/// Only raises flags: a relayout when the state differs from the last one laid out, and a
	/// display-name refresh whenever the new state is Logged. For example, Logging to Logged sets
	/// both, while a repeated Logged notification only refreshes the name.
	/// </summary>
	public void CloudBuilderStateChanged() {
        CloudBuilder.ECloudBuilderState newState = CloudBuilder.instance.state;

        if (newState != this.currentState) {
            this.shouldCheckCBPanels = true;
        }

        if (newState == CloudBuilder.ECloudBuilderState.Logged) {
            this.shouldCheckDisplayName = true;
        }
	}

	void Update () {
        if (this.shouldCheckCBPanels) {
            this.shouldCheckCBPanels = false;
            this.CheckCBPanels();
        }

        // Runs only once currentState is Logged, which CheckCBPanels above sets in the same frame
        // if both flags were raised. Otherwise the flag stays set until the panel reaches Logged.
        if (this.shouldCheckDisplayName && this.currentState == CloudBuilder.ECloudBuilderState.Logged) {
            this.shouldCheckDisplayName = false;

			Debug.Log("Looking for displayName.");	
			string displayName = PlayerParameters.getInstance().getCloudBuilderDisplayName();
			if (displayName != null) {
				Debug.Log("Got " + displayName);
				this.userNameLabel.text = displayName;
                // Light grey, the same colour CheckCBPanels and OnSavePassword give the password
                // labels.
                this.userNameLabel.color = new Color(0.85f, 0.85f, 0.85f, 1f);
			} else {
				Debug.Log("No displayName...");
			}

            string email = PlayerParameters.getInstance().getCloudBuilderEmail();
            // A missing or empty email falls back to a localized note only for FB logins;
            // otherwise the label keeps its current text.
            if (email != null && !email.Equals(string.Empty)) {
                this.emailLabel.text = email;
            } else if (PlayerParameters.getInstance().didCloudBuilderLoginWithFB()) {
                this.emailLabel.text = Localization.instance.Get("account_no_mail_but_logged_via_fb");
            }
		}
	}

	/// <summary>
	/// Re-reads the state and shows exactly one of the three sub-panels: the logged panel for
	/// Logged, the unlogged panel for Setup, and the label panel with a localized status for
	/// Default, Logging, LoggingOut, Registering and Setuping. Registering reuses the logging text.
	/// Any other value leaves the panels as they were.
	/// </summary>
	private void CheckCBPanels() {
		currentState = CloudBuilder.instance.state;
		switch (currentState) {
            case CloudBuilder.ECloudBuilderState.Default:
                NGUITools.SetActive(CBLoggedPanel, false);
                NGUITools.SetActive(CBUnloggedPanel, false);
                NGUITools.SetActive(CBLabelPanel, true);
                // Assumes the label panel has a UILabel among its children; the first one found
                // receives the status text.
                UILabel unlabeledCBLoggedLabel = this.CBLabelPanel.GetComponentInChildren<UILabel>();
                unlabeledCBLoggedLabel.text = Localization.instance.Get("account_cb_state_not_setup");
                break;
			case CloudBuilder.ECloudBuilderState.Logged:
				NGUITools.SetActive(CBLoggedPanel, true);
				NGUITools.SetActive(CBUnloggedPanel, false);
				NGUITools.SetActive(CBLabelPanel, false);

                // Entering Logged resets both password labels to unmasked localized prompts and
                // clears the stored passwords, so the save button starts disabled.
                this.oldPasswordLabel.password = false;
                this.oldPasswordLabel.text = Localization.instance.Get("other_account_connection_old_password");
                this.oldPasswordLabel.color = new Color(0.85f, 0.85f, 0.85f, 1f);

                this.newPasswordLabel.password = false;
                this.newPasswordLabel.text = Localization.instance.Get("other_account_connection_new_password");
                this.newPasswordLabel.color = new Color(0.85f, 0.85f, 0.85f, 1f);

                this.oldPassword = string.Empty;
                this.newPassword = string.Empty;
                this.DisableButton(this.savePasswordButton);
				break;
			case CloudBuilder.ECloudBuilderState.Logging:
				NGUITools.SetActive(CBLoggedPanel, false);
				NGUITools.SetActive(CBUnloggedPanel, false);
				NGUITools.SetActive(CBLabelPanel, true);
                UILabel loggingCBLoggedLabel = CBLabelPanel.GetComponentInChildren<UILabel>();
				loggingCBLoggedLabel.text = Localization.instance.Get("account_cb_state_logging");
				break;
			case CloudBuilder.ECloudBuilderState.LoggingOut:
				NGUITools.SetActive(CBLoggedPanel, false);
				NGUITools.SetActive(CBUnloggedPanel, false);
				NGUITools.SetActive(CBLabelPanel, true);
                UILabel loggingOutCBLoggedLabel = CBLabelPanel.GetComponentInChildren<UILabel>();
                loggingOutCBLoggedLabel.text = Localization.instance.Get("account_cb_state_logging_out");
				break;
			case CloudBuilder.ECloudBuilderState.Registering:
				NGUITools.SetActive(CBLoggedPanel, false);
				NGUITools.SetActive(CBUnloggedPanel, false);
				NGUITools.SetActive(CBLabelPanel, true);
                UILabel registeringCBLoggedLabel = CBLabelPanel.GetComponentInChildren<UILabel>();
                registeringCBLoggedLabel.text = Localization.instance.Get("account_cb_state_logging");
				break;
			case CloudBuilder.ECloudBuilderState.Setup:
				NGUITools.SetActive(CBLoggedPanel, false);
				NGUITools.SetActive(CBUnloggedPanel, true);
				NGUITools.SetActive(CBLabelPanel, false);
				break;
            case CloudBuilder.ECloudBuilderState.Setuping:
                NGUITools.SetActive(CBLoggedPanel, false);
                NGUITools.SetActive(CBUnloggedPanel, false);
                NGUITools.SetActive(CBLabelPanel, true);
                UILabel setupingCBLoggedLabel = CBLabelPanel.GetComponentInChildren<UILabel>();
                setupingCBLoggedLabel.text = Localization.instance.Get("account_cb_state_setuping");
                break;
			default:
				break;
		}
	}

    /// <summary>
    /// Removes every stored game through PlayerParameters; this method asks for no confirmation.
    /// </summary>
    public void OnResetGames() {
        PlayerParameters.getInstance().removeAllGames();
    }

    /// <summary>
    /// Login and register both open the same Welcome popup.
    /// </summary>
    public void OnLogin() {
        MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.Welcome);
    }
	
	public void OnRegister() {
        MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.Welcome);
	}
	
	/// <summary>
	/// Opens a loading popup, then picks a path. When the online account has been checked, has no
	/// version conflict and is not mid-check, logout waits for an in-flight write, or forces a save
	/// of pending local changes, before calling Logout. With nothing pending it logs out at once.
	/// In every other case the user must confirm through the LogoutConfirmation popup.
	/// </summary>
	public void OnLogout() {
		Debug.Log("On logout pressed.");

        PopUpMainPanel.informationKey = "logging_out";
        MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.Loading);
        if (OnlineAccountManager.instance.hasCheckedOnline && !OnlineAccountManager.instance.versionConflict && !OnlineAccountManager.instance.isCheckingOnline) {
            if(OnlineAccountManager.instance.isWritingProfileOnline) {
                OnlineAccountManager.instance.OnlineAccountDidWrite += WaitForOnlineAccountWritten;
            } else if (OnlineAccountManager.instance.hasLocalChange) {
                OnlineAccountManager.instance.OnlineAccountDidWrite += WaitForOnlineAccountWritten;
                OnlineAccountManager.instance.SaveImmediately();
            } else {
                CloudBuilder.instance.Logout();
            }
        } else {
            // The handler is subscribed before the popup changes so the close event reaches it;
            // the handler removes itself.
            PopUpMainPanel.OnPopUpClosed += OnLogoutConfirmationChoice;
            MenuManager.getInstance().ChangePopUp(PopUpMainPanel.EPopUpType.LogoutConfirmation);
		}
	}

    /// <summary>
    /// One-shot handler: it unsubscribes first so each write completion is handled once. A failed
    /// write falls back to the confirmation popup. A change made while the write was in flight
    /// triggers another save and another wait, which repeats until a write succeeds with nothing
    /// pending.
    /// </summary>
    public void WaitForOnlineAccountWritten() {
        OnlineAccountManager.instance.OnlineAccountDidWrite -= WaitForOnlineAccountWritten;
        if (OnlineAccountManager.instance.lastWriteFailed) {
            PopUpMainPanel.OnPopUpClosed += OnLogoutConfirmationChoice;
            MenuManager.getInstance().ChangePopUp(PopUpMainPanel.EPopUpType.LogoutConfirmation);
        } else {
            if (OnlineAccountManager.instance.hasLocalChange) {
                // we have a new change before last write response, re-write
                OnlineAccountManager.instance.OnlineAccountDidWrite += WaitForOnlineAccountWritten;
                OnlineAccountManager.instance.SaveImmediately();
            } else {
                CloudBuilder.instance.Logout();
            }
        }
    }

	/// <summary>
	/// Removes itself so later popups don't trigger a logout. Only Validate logs out, reopening the
	/// loading popup first; any other button closes without logging out.
	/// </summary>
	private void OnLogoutConfirmationChoice(PopUpMainPanel.EPopUpButtonType type) {
		PopUpMainPanel.OnPopUpClosed -= OnLogoutConfirmationChoice;

		switch (type) {
			case PopUpMainPanel.EPopUpButtonType.Validate:
				Debug.Log("Logging out despite of local changes.");

                PopUpMainPanel.informationKey = "logging_out";
				MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.Loading);
                CloudBuilder.instance.Logout();
				break;

			default:
				break;
		}
	}
	
	/// <summary>
	/// An empty submission sends nothing, and the label reverts to the stored name if one exists. A
	/// non-empty name is sent and shown at once, without waiting for a reply.
	/// </summary>
	public void OnNewDisplayNameSubmit(string newDisplayname) {
        if (!newDisplayname.Equals(string.Empty)) {
            CloudBuilder.instance.SendUserDisplayname(newDisplayname);
            this.userNameLabel.text = newDisplayname;
        } else {
            string oldDisplayName = PlayerParameters.getInstance().getCloudBuilderDisplayName();
            if (oldDisplayName != null) {
                this.userNameLabel.text = oldDisplayName;
            }
        }
	}

    /// <summary>
    /// Ignores names broadcast by the popup unless the state is currently Logged.
    /// </summary>
    void HandlePopUpMainPanelOnNewDisplayName (string argument) {
        CloudBuilder.ECloudBuilderState state = CloudBuilder.instance.state;
        
        if (state != CloudBuilder.ECloudBuilderState.Logged) {
            return;
        }

        this.userNameLabel.text = argument;
    }

    /// <summary>
    /// Both input handlers apply the same rule: the save button is enabled only when the old and
    /// new passwords are both non-empty. For example, old "a" with an empty new password keeps it
    /// disabled.
    /// </summary>
    public void OnSubmitOldPassword(string _oldPassword) {
        this.oldPassword = _oldPassword;

        if (!string.IsNullOrEmpty(oldPassword) && !string.IsNullOrEmpty(newPassword)) {
            this.EnableButton(savePasswordButton);
        } else {
            this.DisableButton(savePasswordButton);
        }
    }
    
    public void OnConfirmNewPassword(string _newPassword) {
        this.newPassword = _newPassword;

        if (!string.IsNullOrEmpty(oldPassword) && !string.IsNullOrEmpty(newPassword)) {
            this.EnableButton(savePasswordButton);
        } else {
            this.DisableButton(savePasswordButton);
        }
    }

    /// <summary>
    /// Does nothing unless both passwords are non-empty. Otherwise it resets the input labels,
    /// disables the button and shows a loading popup, then sends the change and clears both stored
    /// passwords.
    /// </summary>
    public void OnSavePassword() {
        if (!string.IsNullOrEmpty(oldPassword) && !string.IsNullOrEmpty(newPassword)) {
            Debug.Log("Loading while changing password.");

            this.oldPasswordLabel.password = false;
            this.oldPasswordLabel.text = Localization.instance.Get("other_account_connection_old_password");
            this.oldPasswordLabel.color = new Color(0.85f, 0.85f, 0.85f, 1f);

            this.newPasswordLabel.password = false;
            this.newPasswordLabel.text = Localization.instance.Get("other_account_connection_new_password");
            this.newPasswordLabel.color = new Color(0.85f, 0.85f, 0.85f, 1f);

            this.DisableButton(savePasswordButton);
            PopUpMainPanel.informationKey = "changing_password";
            MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.Loading);
            CloudBuilder.instance.ChangePassword(oldPassword, newPassword);
            oldPassword = string.Empty;
            newPassword = string.Empty;
        }
    }

    /// <summary>
    /// The disabled and enabled looks differ only by sprite name; turning the BoxCollider off or on
    /// is what stops or restores input. Expects a UISprite in the children and a UIImageButton plus
    /// a BoxCollider on the button itself.
    /// </summary>
    private void DisableButton(GameObject button) {
        button.GetComponentInChildren<UISprite>().spriteName = "btLarge_Disabled";
        button.GetComponent<UIImageButton>().normalSprite = "btLarge_Disabled";
        button.GetComponent<UIImageButton>().hoverSprite = "btLarge_Disabled";
        button.GetComponent<BoxCollider>().enabled = false;
    }

    private void EnableButton(GameObject button) {
        button.GetComponentInChildren<UISprite>().spriteName = "btLarge_Up";
        button.GetComponent<UIImageButton>().normalSprite = "btLarge_Up";
        button.GetComponent<UIImageButton>().hoverSprite = "btLarge_Up";
        button.GetComponent<BoxCollider>().enabled = true;
    }
}
