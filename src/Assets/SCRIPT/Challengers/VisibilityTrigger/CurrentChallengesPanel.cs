/*
 * Builds a slide-out list with one CurrentTrophieItem for each locked challenge and opens or
 * closes it with spring and rotation tweens. Start stacks the items, and the first OnEnable snaps
 * the panel to its closed position. The next Update then hides the content. OnButtonPressed
 * toggles between the states, and OnQuit hides the content whenever the panel is closed.
 */
using UnityEngine;

public class CurrentChallengesPanel : MonoBehaviour
{
	public UISprite buttonArrow;
	public UISprite background;
	public GameObject contentPanel;
	public GameObject currentTrophieItemPrefab;

	/// <summary>
	/// Starts true so that the first OnEnable runs its close branch. Each toggle in OnButtonPressed
	/// flips it.
	/// </summary>
	private bool isOpen = true;
	private bool shouldDisablePanelObject = true;

	// Use this for initialization
	void Start ()
	{
		// Items are stacked downward from the top edge of the background. With a background height
		// of 400, offsetY starts at 200. A first item 60 high is centred at 170, which leaves
		// offsetY at 140. A next item 80 high is then centred at 100.
		float offsetY = background.gameObject.transform.localScale.y/2;
		foreach( Challenge challenge in ChallengesManager.instance.challengesList )
		{
			if (challenge.statusLocked == PlayerParameters.EStatusLocked.Locked)
			{
				GameObject itemObj = NGUITools.AddChild(contentPanel, currentTrophieItemPrefab);
				CurrentTrophieItem crtTrophieItem = itemObj.GetComponent<CurrentTrophieItem>();
				crtTrophieItem.Init( challenge );
				
				float height = crtTrophieItem.getHeight();
				itemObj.transform.localPosition = new Vector3(0, offsetY-height/2, 0);
				offsetY -= height;
			}
		}
	}
	
	
	
	// Update is called once per frame
	void Update ()
	{
		// Start runs before the first Update, so the items are already created under contentPanel
		// when it is deactivated here. The flag makes this happen once per OnEnable close.
		if (shouldDisablePanelObject)
		{
			NGUITools.SetActive(contentPanel, false);
			shouldDisablePanelObject = false;
		}
	}

	private void OnEnable ()
	{
		if (isOpen)
		{
			// Strength 1000 makes the slide to the hidden y (minus the background height) nearly
			// instant. Toggles use strength 10 for a visible slide.
			SpringPanel.Begin(this.gameObject, new Vector3(0, -background.gameObject.transform.localScale.y, 0), 1000);
			buttonArrow.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 270));
			shouldDisablePanelObject = true;
			isOpen = false;
		}
	}

	public void OnButtonPressed()
	{
		if (isOpen)
		{
			SpringPanel.Begin(this.gameObject, new Vector3(0, -background.gameObject.transform.localScale.y, 0), 10);
			TweenRotation.Begin(buttonArrow.gameObject, 0.3f, Quaternion.Euler(new Vector3(0, 0, 270)));
		}
		else
		{
			// The content is activated before the slide so that it is visible while the panel
			// moves up to y 0.
			NGUITools.SetActive(contentPanel, true);
			SpringPanel.Begin(this.gameObject, new Vector3(0, 0, 0), 10);
			TweenRotation.Begin(buttonArrow.gameObject, 0.3f, Quaternion.Euler(new Vector3(0, 0, 90)));
		}

		isOpen = !isOpen;
	}

	public void OnQuit()
	{
		// Closing through OnButtonPressed leaves the content active, so it is deactivated here.
		if (!isOpen)
		{
			NGUITools.SetActive(contentPanel, false);
		}
	}
}
