/*
 * Drives the options screen, which contains a controls sub-panel, a paged help sub-panel, and
 * store and platform buttons. Start adjusts the buttons and the help topic list for the build
 * settings. OnEnable only sets flags, and the next Update applies the panel visibility.
 * UpdateHelpText rebuilds the help page from a localized string in which '+' breaks lines and '_'
 * toggles highlighting. InsertFragment lays out each piece as word-wrapped UILabels, and it calls
 * itself to continue a piece on the next line.
 */
using UnityEngine;

public class MenuSceneOtherOptions : MenuSceneOther {
	#region exposed members
	public GameObject helpPanel;
	public GameObject counterReminderSection;
	public GameObject controlsPanel;
	public GameObject iosPanel;
	public GameObject androidPanel;
    public GameObject gpgsItems;
    public GameObject amazonItems;
	public GameObject fingersControlsButton;
	public GameObject thumbsControlsButton;
	public UILabel fingersControlsButtonLabel;
	public UILabel thumbsControlsButtonLabel;    
    public GameObject androidAchievementButton;
    public GameObject androidLeaderboardButton;
    public GameObject restorePurchaseButton;
    public GameObject languageButton;
    public GameObject androidMailContactButton;
        public GameObject androidResetGameButton;
	#endregion
	#region Help
	/// <summary>
	/// Ordered help pages; each key is suffixed with "_title" and "_content" for localization,
	/// except "counterReminder", which shows a prebuilt section instead of generated text.
	/// </summary>
	private string[] helpTopics = new string[] {
		"basicControls"
		,"counterReminder"
		,"powerMoves"
		,"powerMoves2"
		,"airAttack"
		,"comboScoring"
		,"comboScoring2"
		,"superMove"
		,"superMove2"
	};
	/// <summary>
	/// Index into helpTopics, kept between visits. Paging never clamps it; only the hidden arrows
	/// at the first and last page keep it in range.
	/// </summary>
	int currentHelpTopic=0;
	public GameObject contentContainer;
	public UILabel titleLabel;
	public GameObject leftArrow;
	public GameObject rightArrow;
	private bool hideHelp = true;
	private bool hideControls = true;
	private bool justEnabled = false;
	/// <summary>
	/// Used both as the label scale and as the line height when moving the cursor down.
	/// </summary>
	private float textSize = 65;
	/// <summary>
	/// Maximum line width in contentContainer's local units, used for word wrapping.
	/// </summary>
	private float textWidth = 1430;
	private Color highlightColor = Color.yellow;
	#endregion
	#region MenuScene
    private void Start() {
        // Amazon builds drop the achievement and leaderboard buttons and spread the two remaining
        // buttons to x = ±300.
        if(Tweakables.useAmazonIAPInsteadOfGooglePlay) {
	        if (androidAchievementButton != null) NGUITools.Destroy(androidAchievementButton);
	        if (androidLeaderboardButton != null) NGUITools.Destroy(androidLeaderboardButton);
            if(restorePurchaseButton != null && languageButton != null) {
	            restorePurchaseButton.transform.localPosition = new Vector3(300, restorePurchaseButton.transform.localPosition.y, 0);
	            languageButton.transform.localPosition = new Vector3(-300, languageButton.transform.localPosition.y, 0);
	        }
        }
        
		// In this setup the store, social, contact and reset buttons stay visible but greyed and
		// unclickable.
		if (BuildVersion.GetInstance().setupType == BuildVersion.SetupType.DaldeTo) {
			if (androidAchievementButton != null) DisableButton (androidAchievementButton);
			if (androidLeaderboardButton != null) DisableButton (androidLeaderboardButton);
			if (restorePurchaseButton != null) DisableButton (restorePurchaseButton);
			if (androidMailContactButton != null) DisableButton (androidMailContactButton);
			if (androidResetGameButton != null) DisableButton (androidResetGameButton);
		}

		// The same list without "counterReminder", so an index now points at a different topic
		// than in the default list.
		if (Tweakables.enableCounterAnytime) {
			helpTopics = new string[] {
				"basicControls"
				,"powerMoves"
				,"powerMoves2"
				,"airAttack"
				,"comboScoring"
				,"comboScoring2"
				,"superMove"
				,"superMove2"
			};
		}
	}
	
	public override MenuScene.ETransitionDirection GetTransitionDirection(MenuManager.EMenuState destScreen)
    {
        return MenuScene.ETransitionDirection.Up;
    }

	
	protected override void OnEnable ()
	{
		base.OnEnable ();
		// These flags are consumed by the next Update.
		hideHelp = true;
		hideControls = true;
		justEnabled=true;
	}
	#endregion
	#region Control
	public void OnControl()
	{
		NGUITools.SetActive(controlsPanel, true);
		UpdateControls();
	}
	
	public void SwitchControlMode() {
		// The mode is flipped, then the buttons are refreshed, then the choice is saved.
		PlayerParameters.getInstance().SwitchControlMode();
		UpdateControls();
		PlayerParameters.getInstance().Save();
	}
	
	public void UpdateControls() {
		// The button for the active mode is disabled and labelled as selected, so only the other
		// mode can be chosen.
		if(Tweakables.useThumbControls) {
			DisableButton(thumbsControlsButton);
			thumbsControlsButtonLabel.text = Localization.instance.Get("options_controls_selected");
			
			EnableButton(fingersControlsButton);
			fingersControlsButtonLabel.text = Localization.instance.Get("options_controls_not_selected");
		} else {
			DisableButton(fingersControlsButton);
			fingersControlsButtonLabel.text = Localization.instance.Get("options_controls_selected");
			
			EnableButton(thumbsControlsButton);
			thumbsControlsButtonLabel.text = Localization.instance.Get("options_controls_not_selected");
		}
	}
	public void OnCloseControls()
	{
		NGUITools.SetActive(controlsPanel, false);
	}
	#endregion
	#region Help
	public void OnTutoPressed()
	{
		NGUITools.SetActive(helpPanel, true);
		// Stops the hint animation on the right arrow once the player has already paged forward.
		if(PlayerParameters.getInstance().DidPlayerSeeTwoHelpTuto() && rightArrow != null && rightArrow.GetComponentInChildren<UITweener>()!=null) {
			rightArrow.GetComponentInChildren<UITweener>().enabled = false;
		}
		UpdateHelpText();
	}
	private void OnRestorePurchases()
	{
        IAPManager.instance.RestorePurchases ();
	}
	#endregion
	#region private methods
	void Update () {
		// Each flag applies its change once and then clears itself.
		if(hideHelp) {
			NGUITools.SetActive(helpPanel, false);
			hideHelp = false;
		}
	
		if(hideControls) {
			NGUITools.SetActive(controlsPanel, false);
			hideControls = false;
		}
        if(justEnabled) {
            // The Android panel is always shown and the iOS panel hidden; Amazon or Google Play
            // items are chosen by the build setting.
            NGUITools.SetActive(androidPanel, true);
            NGUITools.SetActive(iosPanel, false);
            if(Tweakables.useAmazonIAPInsteadOfGooglePlay) {
	            NGUITools.SetActive(amazonItems, true);
	            NGUITools.SetActive(gpgsItems, false);
	        } else {
	            NGUITools.SetActive(amazonItems, false);
	            NGUITools.SetActive(gpgsItems, true);
	        }
	        justEnabled=false;
        }
	}
	#endregion
	#region public methods
	public override void OnBack()
	{
		// Back closes the open sub-panel first, and leaves the screen only when neither sub-panel
		// is open.
		if(helpPanel.activeSelf) {
			OnCloseHelp();
		} else if (controlsPanel.activeSelf) {
			OnCloseControls();
		} else {
			MenuManager.getInstance().GoToScene(MenuManager.EMenuState.OtherScene);
		}
	}
	
    private void OnLanguage()
	{
		MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.Language);
	}
	
	public void OnPreviousHelp()
	{
		currentHelpTopic--;
		UpdateHelpText();
	}
	
	public void OnNextHelp()
	{
		currentHelpTopic++;
		UpdateHelpText();
		
		// The first forward page records that the help was browsed and stops the arrow hint for
		// later visits.
		if(!PlayerParameters.getInstance().DidPlayerSeeTwoHelpTuto()) {
			PlayerParameters.getInstance().PlayerSawTwoHelpTuto();
			rightArrow.GetComponentInChildren<UITweener>().enabled=false;
		}
	}
	
	public void OnCloseHelp()
	{
		NGUITools.SetActive(helpPanel, false);
	}
	
	private void UpdateHelpText()
	{
		string helpTopic = helpTopics[currentHelpTopic];
		// The loop ends only if each destroy removes the child from contentContainer immediately;
		// otherwise childCount would never drop.
		while(contentContainer.transform.childCount>0) {
			NGUITools.Destroy(contentContainer.transform.GetChild(0).gameObject);
		}
		
		titleLabel.text = Localization.instance.Get(helpTopic+"_title");
		// The arrows hide at either end, and this is what keeps currentHelpTopic in range.
		if(currentHelpTopic==0) {
			NGUITools.SetActive(leftArrow, false);
		} else {
			NGUITools.SetActive(leftArrow, true);
		}
		
		if(currentHelpTopic==helpTopics.Length-1) {
			NGUITools.SetActive(rightArrow, false);
		} else {
			NGUITools.SetActive(rightArrow, true);
		}
		
		if(helpTopic.Equals ("counterReminder")) {
			NGUITools.SetActive(counterReminderSection, true);
		} else {
			NGUITools.SetActive(counterReminderSection, false);

			string text = Localization.instance.Get(helpTopic+"_content");
			
			// '+' starts a new line
			// Text between '_' is highlighted
			string[] lines = text.Split('+');
					
			// Layout cursor: x advances along the line, and y drops by textSize for each line.
			Vector2 progress = Vector2.zero;
			
			foreach (string line in lines) {
				// Parts alternate plain and highlighted, starting plain. Empty parts still flip
				// the flag, so "_x_" splits into "", "x", "" and highlights x.
				string[] parts = line.Split('_');
				
				bool boolContent = false;
				foreach(string part in parts) {
					if(!part.Equals(string.Empty)) {
						progress = InsertFragment(part, progress, boolContent);
					}
					boolContent = !boolContent;
				}
				
				// Each '+' segment starts at the left edge one line lower, even when the previous
				// segment wrapped.
				progress.x = 0;
				progress.y -= textSize;
			}
		}
	}
	
	/// <summary>
	/// Builds one label at progress and appends words until the measured width exceeds what remains
	/// of the line. It then returns the cursor after the text, or calls itself with the unused
	/// remainder one line lower.
	/// </summary>
	private Vector2 InsertFragment(string fragment, Vector2 progress, bool highlight) 
	{
		Vector2 start = new Vector2(progress.x, progress.y);
		
		GameObject fragmentContainer = NGUITools.AddChild(contentContainer);
		GameObject fragmentGO = NGUITools.AddChild (fragmentContainer);
		UILabel fragmentLabel = fragmentGO.AddComponent<UILabel>();
		fragmentLabel.pivot = UIWidget.Pivot.TopLeft;
		fragmentLabel.font = ForeignFontManager.instance.GetFont();
		fragmentLabel.text = string.Empty;
		if(highlight) {
			fragmentLabel.color = highlightColor;
		}
		Vector2 fSizeMultiplier = ForeignFontManager.instance.GetFontSizeMultiplier();;
		// The label size is set through scale, adjusted by the current font's multiplier.
		fragmentGO.transform.localScale = new Vector3(textSize*fSizeMultiplier.x,textSize*fSizeMultiplier.y,1);
		fragmentContainer.transform.localPosition = new Vector3(start.x, start.y, -2);
		
		
		// Characters kept so far, counting the trailing space after each word.
		int currSize=0;
		
		string[] words = fragment.Split(' ');
		// Space left on the current line, e.g. 1430 - 1000 = 430 when the cursor is at x = 1000.
		float actualWidth = textWidth-start.x;
		bool needNewLine = false;
		foreach(string word in words) {
			fragmentLabel.text = fragmentLabel.text + word + " ";
			float tempWidth = NGUIMath.CalculateRelativeWidgetBounds(fragmentContainer.transform).size.x;
			if(tempWidth>actualWidth) {
				// Cuts back to the last word that fit; for "ab cd" with "cd " overflowing,
				// currSize is 3 and the label keeps "ab ".
				fragmentLabel.text = fragmentLabel.text.Remove(currSize);
				start.y-=textSize;
				start.x = 0;
				needNewLine=true;
				break;
			}
			currSize += word.Length+1;
		}
		
		if(needNewLine==false) {
			if(fragmentLabel.text.Length>0)
				fragmentLabel.text = fragmentLabel.text.Remove(currSize-1);
			float width = NGUIMath.CalculateRelativeWidgetBounds(fragmentContainer.transform).size.x;
			start.x+=width;
			
			return start;
		} else {
			// A single word wider than a full empty line is cut one character at a time until it
			// fits, and the rest continues on the next line.
			if(currSize==0 && progress.x==0) {
				// Worst case : a size is too long and does not fit at all
				// In thise case, we remove letters until it fits
				string tempWord = words[0];
				fragmentLabel.text = tempWord;
				float tempWidth = NGUIMath.CalculateRelativeWidgetBounds(fragmentContainer.transform).size.x;
				while(tempWidth > actualWidth && tempWord.Length>0) {
					tempWord = tempWord.Remove(tempWord.Length-1,1);
					fragmentLabel.text = tempWord;
					tempWidth = NGUIMath.CalculateRelativeWidgetBounds(fragmentContainer.transform).size.x;
				}
				currSize = tempWord.Length;
			} else if(currSize==0 && progress.x>0) {
				// We check if the previous original symbol(s) might fit on the next line (ratio problem)
				return InsertFragment(fragment, start, highlight);
			}
			// The text that fit stays on this line, and the remainder continues at the start of
			// the next line.
			return InsertFragment(fragment.Remove(0,currSize), start, highlight);
		}
	}
	#endregion
	/// <summary>
	/// Greys the button's sprites and turns off its collider, so clicks no longer reach it.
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
