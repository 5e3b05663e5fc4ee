using UnityEngine;

/// <summary>
/// Holds the state of a pull-to-refresh header in a scroll list and swaps its localized hint text.
/// The scroll view drives it by calling IsFullyVisible or IsNotFullyVisible while dragging and
/// OnDragFinished on release. shouldDisappear asks the owner to hide the item, and HasDisappeared
/// resets it once hidden. CheckLog moves it between connected and not-connected states.
/// </summary>
public class PullToRefreshItem : MonoBehaviour
{
    public enum ERefreshState
    {
        NotConnected,
        Default,
        OnTop,
        FullyVisible,
        Retrieving,
        ShowingDone,
        Disappearing
    }    

    public UILabel explanationLabel;
    public bool shouldDisappear;

    protected ERefreshState state = ERefreshState.Default;
    public float height = 170.0f;

    protected float onTopCounter;
    protected float showingDoneCounter;

    protected float onTopDuration = 0.3f;
    protected float showingDoneDuration = 0.5f;

    protected bool connected = true;

    // Use this for initialization
    void Start ()
    {
        
	}
	
	// Update is called once per frame
    void Update()
    {
        // After ShowingDone has lasted showingDoneDuration (0.5 s) from showingDoneCounter, the
        // item asks to be hidden.
        if (state == ERefreshState.ShowingDone)
        {
            if (Time.realtimeSinceStartup - showingDoneCounter > showingDoneDuration)
            {
                state = ERefreshState.Disappearing;
                shouldDisappear = true;
            }
        }
    }

    protected void CheckLog()
    {
        CloudBuilder.ECloudBuilderState currentCloudbuilderSate = CloudBuilder.instance.state;

        // Only the Logged state of CloudBuilder counts as connected.
        if (currentCloudbuilderSate == CloudBuilder.ECloudBuilderState.Logged)
        {
            IsConnected();
        }
        else
        {
            IsNotConnected();
        }
    }
	
    public void IsConnected()
    {
        // Acts only when changing from disconnected, so repeated calls leave the current state
        // alone.
        if (!connected)
        {
            state = ERefreshState.Default;
            explanationLabel.text = Localization.instance.Get("ptri_pull_down_to_refresh");

            connected = true;
        }
    }

    public void IsNotConnected()
    {
        if (connected)
        {
            state = ERefreshState.NotConnected;
            connected = false;
        }

        // The hint text is set on every call, even when already disconnected.
        explanationLabel.text = Localization.instance.Get("ptri_not_connected");
    }

	/// <summary>
	/// Meant to be called repeatedly. The first call from Default starts a timer; a later call made
	/// more than onTopDuration (0.3 s) after it promotes to FullyVisible and shows the release
	/// hint.
	/// </summary>
	public void IsFullyVisible()
    {
        if (state == ERefreshState.Default)
        {
            state = ERefreshState.OnTop;

            onTopCounter = Time.realtimeSinceStartup;
        }
        else if (state == ERefreshState.OnTop)
        {
            if (Time.realtimeSinceStartup - onTopCounter > onTopDuration)
            {
                state = ERefreshState.FullyVisible;
                
                explanationLabel.text = Localization.instance.Get("ptri_release_to_refresh");
            }
        }
    }

    public void IsNotFullyVisible()
    {
        if (state == ERefreshState.FullyVisible)
        {
            state = ERefreshState.Default;

            explanationLabel.text = Localization.instance.Get("ptri_pull_down_to_refresh");
        }
    }

    public bool ShouldStayVisible()
    {
        if (state == ERefreshState.Retrieving || state == ERefreshState.ShowingDone)
        {
            return true;
        }

        return false;
    }

    public virtual void OnDragFinished()
    {
        // A release before the hold time ends cancels the refresh and asks for the item to be
        // hidden.
        if (state == ERefreshState.OnTop)
        {
            state = ERefreshState.Default;

            shouldDisappear = true;
        }
    }

    public void HasDisappeared()
    {
        shouldDisappear = false;
        state = ERefreshState.Default;
        
        explanationLabel.text = Localization.instance.Get("ptri_pull_down_to_refresh");
    }

}
