/*
 * Builds the trophy shelf: each trophy from the challenges manager gets an item inside a dark
 * background row of three, rows stack downward, and the bottom border goes under the last row. The
 * rebuild runs in Update whenever OnEnable or an online account sync flags it, and it first
 * destroys the old rows. Clicking an item opens the detail panel, which each rebuild hides, and
 * back closes that panel before leaving for the main menu.
 */
using UnityEngine;

public class TrophiesScene : MenuScene {

	public GameObject menuTrophieItemPrefab;
	public GameObject menuTrophiesDarkBgPrefab;
	public GameObject trophieShelf;
	public TrophieDetailPanel trophieDetailPanel;

	public Transform bottomBorderSprite;

	private bool needsUpdate = false;

	private float darkBgMargin = 30f;
	private float interDarkBgSpace = 50f;
	private float trophieIconWidth = 350f;

	void Start() {
		
	}

	public override GameObject[] getConnectedGameObjects(){
		GameObject[] objects = {trophieDetailPanel.gameObject};
		return objects;
	}

	protected override void OnEnable() {
		base.OnEnable();
		needsUpdate = true;
	}

	public void OnTrophieClicked(NewMenuTrophieItem trophie) {
		NGUITools.SetActive(trophieDetailPanel.gameObject, true);
		trophieDetailPanel.AssignTrophieAndOpen(trophie);
	}
	
	void Update() {
		// The flag is cleared once consumed, so each sync triggers only one rebuild.
		if(onlineAccountSynched) {
			needsUpdate = true;
			onlineAccountSynched = false;
		}

		if(needsUpdate) {
			// clear prefabs first
			TrophieDarkBg[] debugTrophieList = trophieShelf.GetComponentsInChildren<TrophieDarkBg>();
			foreach(TrophieDarkBg darkBg in debugTrophieList) {
				NGUITools.Destroy(darkBg.gameObject);
			}

			float curHeight = -50f;
			int trophieCount = 0;
			GameObject curTrophieDarkBg = null;
			foreach(Trophie t in ChallengesManager.instance.trophiesList) {
				// A row is sized and placed only when the next row starts, or after the loop for
				// the last row. Each row takes 350 + 2 × 30 = 410 of height plus 50 spacing, so
				// starting from -50 the first row sits at -460 and the second at -920.
				if(trophieCount % 3 == 0) {
					// adjust previous line
						if(curTrophieDarkBg != null) {
							UISprite bgSprite = curTrophieDarkBg.GetComponent<TrophieDarkBg>().bgSprite;
							bgSprite.transform.localScale = new Vector3(bgSprite.transform.localScale.x, trophieIconWidth + 2 * darkBgMargin, bgSprite.transform.localScale.z);
							curHeight -= trophieIconWidth + 2 * darkBgMargin;
							
						curTrophieDarkBg.transform.localPosition = new Vector3(0f, curHeight, 0f);
						curHeight -= interDarkBgSpace;	
						}
					// start new line
					curTrophieDarkBg = NGUITools.AddChild(trophieShelf, menuTrophiesDarkBgPrefab);
					
				}
				
				GameObject trophieCreated = NGUITools.AddChild(curTrophieDarkBg, menuTrophieItemPrefab);
				NewMenuTrophieItem trophie = trophieCreated.GetComponent<NewMenuTrophieItem>();
				trophie.Init(t);
				// Columns follow the index mod 3: 0 sits at -420, 1 at 0 and 2 at 420, and items
				// sit 30 up inside their row.
				trophieCreated.transform.localPosition = new Vector3(trophieCount % 3 == 0? -trophieIconWidth * 1.2f : trophieCount % 3 == 2? trophieIconWidth * 1.2f : 0, darkBgMargin, 0);
								
				trophieCount++;
				
			}
			
			// adjust last line
			if(curTrophieDarkBg != null) {
				UISprite bgSprite = curTrophieDarkBg.GetComponent<TrophieDarkBg>().bgSprite;
				bgSprite.transform.localScale = new Vector3(bgSprite.transform.localScale.x, trophieIconWidth + 2 * darkBgMargin, bgSprite.transform.localScale.z);
				curHeight -= trophieIconWidth + 2 * darkBgMargin;
				
				curTrophieDarkBg.transform.localPosition = new Vector3(0f, curHeight, 0f);
				curHeight -= interDarkBgSpace;	
			}
			// With no trophies no row exists, so the border lands at -100.
			bottomBorderSprite.localPosition = new Vector3(0f, curHeight - 50f, 0f);

			
			NGUITools.SetActive(trophieDetailPanel.gameObject, false);
			needsUpdate = false;
		}

	}


	// Handles the pressing of the Android back button
	public override void OnBack() {
		// Instead of going brutally to the main menu close the trophieDetailPanel
		if(trophieDetailPanel.gameObject.activeSelf) {
			trophieDetailPanel.OnClick();
		} else {
			MenuManager.getInstance().GoToScene(MenuManager.EMenuState.MainMenuScene);
		}
	}

	public override ETransitionDirection GetTransitionDirection(MenuManager.EMenuState destScreen) {
		return ETransitionDirection.Up;
	}
}
