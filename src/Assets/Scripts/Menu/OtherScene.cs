/*
 * Menu scene that links to the options, account, credits and selection screens and opens external
 * pages. When external links are turned off, Update hides the link sections once per enable and
 * restacks the three main buttons vertically. It also disables the account button for one setup
 * type.
 */
using UnityEngine;

public class OtherScene : MenuScene {
	#region exposed members
	public GameObject CCSection;
	public GameObject NORRELIASection;
	public GameObject optionsButton;
	public GameObject accountButton;
	public GameObject creditsButton;
	#endregion
	#region private members
	private bool initialized;
	#endregion
	#region MenuScene implementation
	public override MenuScene.ETransitionDirection GetTransitionDirection(MenuManager.EMenuState destScreen)
    {
		if(destScreen==MenuManager.EMenuState.MainMenuScene)
	        return MenuScene.ETransitionDirection.Up;
		return MenuScene.ETransitionDirection.Down;
    }
	protected override void OnEnable ()
	{
		// Reset on every enable so Update can apply the layout again.
		initialized=false;
	}
	#endregion
	#region private methods
	private void Update ()
	{
	    // When useExternalLinks is on, this block is skipped and initialized stays false, so the
	    // check repeats each frame without effect.
	    if (!initialized && !Tweakables.useExternalLinks) 
		{
	        initialized = true;
	        NGUITools.SetActive(NORRELIASection, false);
	        NGUITools.SetActive(CCSection, false);
	        // Fixed y positions fill the space left by the hidden sections.
	        optionsButton.transform.localPosition = new Vector3(0.0f, 380.0f, 0.0f);
	        accountButton.transform.localPosition = new Vector3(0.0f, 65.0f, 0.0f);
	        creditsButton.transform.localPosition = new Vector3(0.0f, -250.0f, 0.0f);
			if (BuildVersion.GetInstance().setupType == BuildVersion.SetupType.DaldeTo) {
				accountButton.GetComponent<UIImageButton>().isEnabled = false;
			}
	    }
	}
	#endregion
	#region public methods
	public override void OnBack()
	{
		MenuManager.getInstance().GoToScene(MenuManager.EMenuState.MainMenuScene);
	}
	#endregion
	#region callbacks
	private void LoadGames()
	{
	}
	
	
	private void RemoveAllGames()
	{
	}
	
	public void OnCredits()
	{
		MenuManager.getInstance().GoToScene(MenuManager.EMenuState.OtherCreditsScene);
	}
	public void OnSelection()
	{
		MenuManager.getInstance().GoToScene(MenuManager.EMenuState.OtherSelectionScene);
	}
	public void OnAccount()
	{
		MenuManager.getInstance().GoToScene(MenuManager.EMenuState.OtherAccountScene);
	}
	public void OnRateCombo()
	{
		Debug.Log ("Rate Combo");
		Application.OpenURL(Tweakables.appRateLink);
	}
	public void OnFB()
	{
		Debug.Log ("Facebook");
		Application.OpenURL(Tweakables.facebookLink);
	}
	public void OnTwitter()
	{
		Debug.Log ("Twitter");
		Application.OpenURL(Tweakables.twitterLink);
	}
	public void OnSquids()
	{
		Debug.Log ("Squids");
		Application.OpenURL(Tweakables.squidsLink);
	}
	public void OnSquidsWW()
	{
		Debug.Log ("Squids WW");
		Application.OpenURL(Tweakables.squidsWWLink);
	}
	#endregion
}
