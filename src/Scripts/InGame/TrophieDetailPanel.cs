/*
 * Shows a detail view for one trophy item, choosing between an unlocked view (an enlarged trophy
 * sprite lifted from the item's slot, the game name and an optional link button) and a locked view
 * (the challenge that earns the trophy). AssignTrophieAndOpen builds that content, fades it in and
 * starts an opening color tween on the panel. OnClick runs the reverse fades, and once the closing
 * tween ends the panel deactivates itself. The scaling flag stays true while either tween runs, so
 * clicks during a transition are ignored. OnClick and CheckItOut depend on trophieItem, which is
 * set by AssignTrophieAndOpen.
 */
using UnityEngine;

public class TrophieDetailPanel : MonoBehaviour {

	/// <summary>
	/// Set when an opening or closing tween starts and cleared by that tween's onFinished handler.
	/// </summary>
	private bool scaling = false;

	public UISprite contrastSprite;
	public GameObject lockedPanel;
	public GameObject unlockedPanel;

	public UILabel gameName;

	public GameObject challengeDescriptionContainer;
	public GameObject unlockedTrophieDescription;

	
	private NewMenuTrophieItem trophieItem;

	private float transitionDuration = 0.2f;
	/// <summary>
	/// Scale the sprite reaches when the panel is open; closing tweens it back to Vector3.one.
	/// </summary>
	private float finalTrophieSpriteScale = 3f;



	private void Start() {

	}

	/// <summary>
	/// Runs on every activation, including after OnClosingTransitionFinished deactivates the panel,
	/// so each reopening starts transparent.
	/// </summary>
	private void OnEnable() {
		// Make sure the contrast is initialy hidden
		contrastSprite.color = new Color(1, 1, 1, 0);

	}

	public void AssignTrophieAndOpen(NewMenuTrophieItem _trophieItem) {
		trophieItem = _trophieItem;
		// Make sure we don't override an existing trophie
		if(GetComponentInChildren<TrophieSprite>() != null) {
			NGUITools.Destroy(GetComponentInChildren<TrophieSprite>().gameObject);
		}

		if(trophieItem.trophie.statusLocked == PlayerParameters.EStatusLocked.Unlocked) {
			NGUITools.SetActive(lockedPanel, false);
			NGUITools.SetActive(unlockedPanel, true);
			#region trophie sprite
			GameObject trophieSpritePrefab = (GameObject)Resources.Load("TrophieSprite");
			GameObject trophieSpriteGO = NGUITools.AddChild(this.gameObject, trophieSpritePrefab);
			TrophieSprite trophieSprite = trophieSpriteGO.GetComponent<TrophieSprite>();
			trophieSprite.SetToTopGUILayer();
			// For example, picture 2 and category 1 give "iconTrophy2_1".
			string spriteName = "iconTrophy" + trophieItem.trophie.picture + "_" + trophieItem.trophie.category;
			trophieSprite.Init(spriteName, trophieItem.trophie.atlasName);
		
			Vector3 finalPosition = trophieItem.GetTrophieSpritePosition();

			// Starting at the item's x/y with z forced to 0 makes the tween appear to lift the
			// sprite from its list slot to (0, -200).
			trophieSprite.transform.localPosition = new Vector3(finalPosition.x, finalPosition.y, 0f);

			TweenPosition.Begin(trophieSprite.gameObject, transitionDuration, new Vector3(0, -200f, 0));
			TweenScale.Begin(trophieSprite.gameObject, transitionDuration, Vector3.one * finalTrophieSpriteScale);
			#endregion
			gameName.text = Localization.instance.Get(trophieItem.trophie.gameName);
			// Now show UI elements
			foreach(UIWidget w in unlockedPanel.GetComponentsInChildren<UIWidget>()) {
				// Zeroing alpha first makes every widget fade in from invisible, whatever alpha
				// the last close left it at.
				w.alpha = 0f;

				TweenColor.Begin(w.gameObject, transitionDuration, new Color(1, 1, 1, 1));
			}
			// Disable visit link button if checkout feature is disabled
			if(!Tweakables.useExternalLinks) {
				// Assumes the unlocked panel has a UIButtonMessage; the first one found is hidden.
				GameObject buttonMessage = unlockedPanel.GetComponentInChildren<UIButtonMessage>().gameObject;
				NGUITools.SetActive(buttonMessage, false);
			}

		} else {
			NGUITools.SetActive(unlockedPanel, false);
			NGUITools.SetActive(lockedPanel, true);
			// ok now's the time to explain to the player why he's missing this trophie
			if(challengeDescriptionContainer.transform.childCount > 0) {
				NGUITools.Destroy(challengeDescriptionContainer.transform.GetChild(0).gameObject);
			}

			GameObject creationGO = NGUITools.AddChild(challengeDescriptionContainer);
			// The threshold is the lookup key; if no challenge matches, the new child stays empty.
			Challenge currentChallenge = ChallengesManager.instance.GetChallenge(trophieItem.trophie.threshold);
			if(currentChallenge != null) {
				ChallengesManager.instance.AddChallengeDescriptionForTrophy(creationGO, currentChallenge);
			}
			foreach(UIWidget w in lockedPanel.GetComponentsInChildren<UIWidget>()) {
				w.alpha = 0f;
				TweenColor.Begin(w.gameObject, transitionDuration, new Color(1, 1, 1, 1));
			}

		}

		// Tween contrast sprites color first
		UITweener openingTransition = TweenColor.Begin(this.gameObject, transitionDuration, new Color(1, 1, 1, 1));


		// The handler unsubscribes itself when it runs, so repeated opens do not stack
		// subscriptions.
		openingTransition.onFinished += OnOpeningTransitionFinished;

		scaling = true;
	}

	public void OnOpeningTransitionFinished(UITweener tweener) {
		tweener.onFinished -= OnOpeningTransitionFinished;

		scaling = false;
	}

	public void CheckItOut() {
		// Opens the trophy's androidLink through the platform URL handler.
		Application.OpenURL(trophieItem.trophie.androidLink);
	}
	public void OnClick() {
		// Clicks during an opening or closing tween do nothing.
		if(!scaling) {
			
			UITweener closingTransition = TweenColor.Begin(this.gameObject, transitionDuration, new Color(1, 1, 1, 0));

			closingTransition.onFinished += OnClosingTransitionFinished;

			scaling = true;

			if(trophieItem.trophie.statusLocked == PlayerParameters.EStatusLocked.Unlocked) {
				foreach(UIWidget w in unlockedPanel.GetComponentsInChildren<UIWidget>()) {
					TweenColor.Begin(w.gameObject, transitionDuration, new Color(1, 1, 1, 0));
				}

				TrophieSprite trophieSprite = GetComponentInChildren<TrophieSprite>();
				Vector3 finalPosition = trophieItem.GetTrophieSpritePosition();
				
				// Mirrors the opening tweens; the sprite is kept and only destroyed by the next
				// AssignTrophieAndOpen.
				TweenPosition.Begin(trophieSprite.gameObject, transitionDuration, finalPosition);
				TweenScale.Begin(trophieSprite.gameObject, transitionDuration, Vector3.one);
			
			} else {
				foreach(UIWidget w in lockedPanel.GetComponentsInChildren<UIWidget>()) {
					TweenColor.Begin(w.gameObject, transitionDuration, new Color(1, 1, 1, 0));
				}
			}
		}
	}

	public void OnClosingTransitionFinished(UITweener tweener) {
		tweener.onFinished -= OnClosingTransitionFinished;

		scaling = false;

		// Disable this panel when animation's done
		NGUITools.SetActive(this.gameObject, false);
	}

	// Update is called once per frame
	void Update () {
	
	}
}
