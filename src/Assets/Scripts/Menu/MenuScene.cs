/*
 * Base behaviour shared by menu screens: default navigation to the main, options and other scenes,
 * overridable hooks for transitions and back handling, and tracking of online account sync.
 */
using UnityEngine;

public class MenuScene : MonoBehaviour {

	public enum ETransitionDirection {
		Up, 
		Down,
		Right,
		Left
	}

    /// <summary>
    /// Set by the OnlineAccountSynched event and never reset in this class.
    /// </summary>
    protected bool onlineAccountSynched = false;

	public void GoToMainScene() {
		MenuManager.getInstance().GoToScene(MenuManager.EMenuState.MainMenuScene);
	}

    public void OnOptions() {
        MenuManager.getInstance().GoToScene(MenuManager.EMenuState.OtherOptionsScene);
    }

    public virtual void OnOther() {
        MenuManager.getInstance().GoToScene(MenuManager.EMenuState.OtherScene);
    }

    /// <summary>
    /// The defaults are no connected objects (null, not an empty array), a scale of 1 and a Down
    /// transition.
    /// </summary>
    public virtual GameObject[] getConnectedGameObjects() {
        return null;
    }

    public virtual float getTransitionScaleForConnectedObject(GameObject connectedObject) {
        return 1.0f;
    }
    
    public virtual ETransitionDirection GetTransitionDirection(MenuManager.EMenuState destScreen) {
        return ETransitionDirection.Down;
    }

    /// <summary>
    /// Subclasses that override OnEnable or OnDisable must call base; otherwise the sync flag is
    /// never set, or the handler stays subscribed.
    /// </summary>
    protected virtual void OnEnable() {
        OnlineAccountManager.instance.OnlineAccountSynched += OnlineAccountSynched;
    }

    protected virtual void OnDisable() {
        OnlineAccountManager.instance.OnlineAccountSynched -= OnlineAccountSynched;
    }

    private void OnlineAccountSynched() {
        onlineAccountSynched = true;
    }

    public virtual void OnBack() {
	    Debug.LogWarning("Warning: OnBack not implemented in menuScene.");
    }

    public virtual void promptHit(AnimationEventInfo aei) {
    }

	public virtual void OnRealMoneyPurchaseSucceeded() {
		Debug.LogWarning("RealMoneyPurchaseEnded but menu scene script does not override callback!");
		MenuManager.getInstance().ChangePopUp(PopUpMainPanel.EPopUpType.Information);
	}
}
