/*
 * Shows the general credits text or one character's credits text in a clipped panel, and scrolls
 * the text sideways when it is wider than the visible area. Clicking a CreditsCharacter swaps the
 * text and the selection highlight. Any text change only sets shouldUpdateLabel, and Update then
 * calls UpdateLabelMove. That method starts a chain of position tweens on the label's parent, and
 * OnTextTransitionFinished advances the chain through tweenerState until the scroll loops.
 */
using UnityEngine;

public class MenuSceneOtherCredits : MenuSceneOther {	
	#region exposed members
	public UILabel creditsLabel;
	public UIPanel textPanel;
	public UILabel debugLabel;
	#endregion
	
	#region private members
	private bool itemSelected;
	private CreditsCharacter selectedItem;
	private bool shouldUpdateLabel;
	private bool hasRegisteredToTweenerEvent;
	/// <summary>
	/// Scroll stage: 0 is the pause at the start position, 1 is the scroll to the mirrored
	/// position, and 2 is the pause at the end, after which the scroll restarts.
	/// </summary>
	private int tweenerState;
	private bool justActivated;
	private float beginningTempDuration = 1.0f;
	private float endTempDuration = 3.0f;
	#endregion
	
	#region inherited from MenuScene
	protected override void OnEnable () {
		base.OnEnable ();
		creditsLabel.text = Localization.instance.Get("other_credits_cnc");
	    // The layout is deferred to the next Update, which measures the label's parent after the
	    // new text is applied.
	    shouldUpdateLabel = true;
		itemSelected = false;
		justActivated = true;
	}
	
	protected override void OnDisable () {
		if(hasRegisteredToTweenerEvent) {
			creditsLabel.transform.parent.gameObject.GetComponent<UITweener>().onFinished -= OnTextTransitionFinished;
		    hasRegisteredToTweenerEvent = false;
		}
	}
	#endregion
	#region private methods
	void Update () {
		if(shouldUpdateLabel) {
			UpdateLabelMove();
			shouldUpdateLabel = false;
		}
		// On the first frame after enabling, every character is shown selected because no single
		// one has been picked yet.
		if(justActivated) {
			CreditsCharacter[] charArray = GetComponentsInChildren<CreditsCharacter>();
			foreach(CreditsCharacter c in charArray) {
				c.Select();
			}
			NGUITools.SetActive(debugLabel.gameObject, false);
			justActivated = false;
		}
	}
	#endregion
	#region public methods
	public void OnItemClicked(CreditsCharacter item) {
		// Clicking the character that is already selected toggles back to the general credits.
		if(itemSelected && selectedItem == item) {
			itemSelected = false;
			creditsLabel.text = Localization.instance.Get("other_credits_cnc");
			shouldUpdateLabel = true;
		} else {
			selectedItem = item;
			itemSelected = true;
			creditsLabel.text = Localization.instance.Get("other_credits_"+item.character);
			shouldUpdateLabel = true;
			item.Select();
		}


		CreditsCharacter[] charArray = GetComponentsInChildren<CreditsCharacter>();
		foreach(CreditsCharacter c in charArray) {
			// With one character selected, every other character is unselected; with none
			// selected, all are selected again. The clicked item matches neither branch, so it
			// keeps the Select it got above.
			if(itemSelected && c != item) {
				c.Unselect ();
			} else if(!itemSelected) {
				c.Select();
			}
		}
	}
	#endregion
	
	private void UpdateLabelMove() {
		// Width that is fully visible: the clip width minus the soft edge on both sides, e.g. 1000
		// - 2*50 = 900.
		float clipStop = textPanel.clipRange.z-2*textPanel.clipSoftness.x;// overflow from clipping, overflow from softness
		Vector3 parentSize = NGUIMath.CalculateRelativeWidgetBounds(creditsLabel.transform.parent).size;
		
		if(hasRegisteredToTweenerEvent) {
			UITweener tweener = creditsLabel.transform.parent.gameObject.GetComponent<UITweener>();
			tweener.onFinished-=OnTextTransitionFinished;
		    hasRegisteredToTweenerEvent = false;
		}
		// When the content fits, scrolling stops and the text stays centred.
		if(parentSize.x<clipStop) {
			creditsLabel.transform.parent.gameObject.GetComponent<UITweener>().enabled = false;
			creditsLabel.transform.parent.localPosition = Vector3.zero;
		} else {
			// Half the overflow: for a 1300-wide parent and clipStop 900 the offset is 200, and
			// the text later moves from +200 to -200.
			float actualStop = (parentSize.x-clipStop)/2.0f;
			
			creditsLabel.transform.parent.localPosition = new Vector3(actualStop,0,0);
			
			tweenerState=0;
			// Tweening to the position it already holds acts as a pause of beginningTempDuration.
			UITweener tweener = TweenPosition.Begin(creditsLabel.transform.parent.gameObject, beginningTempDuration, new Vector3(actualStop,0,0));
			tweener.onFinished+=OnTextTransitionFinished;
		    hasRegisteredToTweenerEvent = true;
		}
	}
	
	private void OnTextTransitionFinished(UITweener tweener) {
		tweener.onFinished-=OnTextTransitionFinished;
		if(tweenerState==0) {
			// The duration scales with distance, e.g. 5*200/900 ≈ 1.1 s to travel 400 units, so
			// the scroll speed stays the same for any text length.
			tweener = TweenPosition.Begin(creditsLabel.transform.parent.gameObject, 5.0f*creditsLabel.transform.parent.localPosition.x/(textPanel.clipRange.z - 2*textPanel.clipSoftness.x),
				new Vector3(-creditsLabel.transform.parent.localPosition.x,0,0));
			tweener.onFinished+=OnTextTransitionFinished;
		} else if(tweenerState==1) {
			// A tween to the current position acts as an endTempDuration pause before the loop
			// restarts.
			tweener = TweenPosition.Begin(creditsLabel.transform.parent.gameObject, endTempDuration, 
				new Vector3(creditsLabel.transform.parent.localPosition.x,0,0));
			tweener.onFinished+=OnTextTransitionFinished;
		} else if(tweenerState==2) {
			// No tween is registered here; the next Update reruns UpdateLabelMove from the start
			// position.
			shouldUpdateLabel=true;
		}
		tweenerState++;
	}
}
