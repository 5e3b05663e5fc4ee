/*
 * A menu tile for one fighter that reads the character's lock status from PlayerParameters and
 * shows the matching portrait, clip size and element groups. OnBuy either spends in-game currency
 * at once or hands the purchase to IAPManager; OnRealMoneyPurchaseSucceeded repeats the same
 * unlock steps without a debit. Several visual changes are not applied where they are requested.
 * Methods set flags for the button sprite, moves gauge, price font and clip enlargement, and
 * Update applies them on later frames. While enabled, the tile listens for the IAP product list so
 * a real-money price can be filled in once it arrives.
 */
using System;
using UnityEngine;

public class FighterDraggableItem : MonoBehaviour
{
	/// <summary>
	/// Seconds the portrait clip takes to grow after an unlock; the chains sprite fades to clear in
	/// half this time, 1.25 seconds at the default.
	/// </summary>
	public float unlockDuration = 2.5f;

	public UIPanel characterPortraitPanel;
	public UIPanel chainsPanel;

	/// <summary>
	/// Clip width and height for locked and special portraits, which hide part of the image;
	/// unlocked portraits get 2000 by 2000 instead.
	/// </summary>
	public int minClipX = 485;
	public int minClipY = 655;

	public UISprite characterPortrait;
	public UISprite greenCheckIcon;

	public UILabel characterStats;
	public UIPanel movesCompletionPanel;
	/// <summary>
	/// Update uses ratio times this width times 2 as the clip size, so a ratio of 0.5 gives 0.5 *
	/// 439 * 2 = 439.
	/// </summary>
	public int movesCompletionPanelTotalWidth = 439;

	public UIImageButton characterButton;

	public GameObject UnlockedElements;	
	public GameObject LockedElements;
	public GameObject specialElements;
	public UILabel costLabel;
	public GameObject paddosSprite;

	public GameObject buyButton;

	public GameObject comingSoonElements;

	public GameObject newIcon;

	/// <summary>
	/// Key passed to PlayerParameters by every handler; Update skips the gauge while it is null or
	/// empty.
	/// </summary>
	public string currentCharacter; 
	void Start()
	{

	}

	/// <summary>
	/// All four status groups are hidden first, and only the group for the current status is turned
	/// back on.
	/// </summary>
	public void Init(string character)
	{
		currentCharacter = character;

		NGUITools.SetActive(LockedElements, false);		
		NGUITools.SetActive(UnlockedElements, false);
		NGUITools.SetActive(chainsPanel.gameObject, false);
		NGUITools.SetActive(specialElements, false);



		characterButton.normalSprite = "btSelectFighterUp_" + currentCharacter;
		characterButton.target.spriteName = "btSelectFighterUp_" + currentCharacter;		
		// The tile stays unselectable until ActiveSelectionButton turns the collider back on.
		characterButton.gameObject.GetComponent<BoxCollider> ().enabled = false;


		PlayerCharacter playerCharacter = PlayerParameters.getInstance().getCharacter(character);

		// The atlas is assigned before any spriteName below, so each name is looked up in this
		// character's atlas.
		characterPortrait.atlas = getAtlasFor (playerCharacter);


		switch (playerCharacter.statusLocked)
		{
			case PlayerParameters.EStatusLocked.Unlocked:

				characterPortrait.spriteName = "bgFighter_" + character;
				characterPortrait.MakePixelPerfect ();
				// MakePixelPerfect resets the scale to the sprite's native size, so the 1.33
				// factor applies to that size each time and does not compound.
				characterPortrait.transform.localScale *= 1.33f;

				Vector4 tempUnlockedClipRange =  characterPortraitPanel.clipRange;
				// The clip keeps its centre and widens to 2000 so the whole portrait shows.
				characterPortraitPanel.clipRange = new Vector4(
					tempUnlockedClipRange.x, tempUnlockedClipRange.y, 2000f, 2000f);

				NGUITools.SetActive(UnlockedElements, true);

				greenCheckIcon.alpha = 0f;

				if (!PlayerParameters.getInstance().IsThereAnUnseenAttack(character)) {
					NGUITools.SetActive(newIcon, false);
				}

				break;

			case PlayerParameters.EStatusLocked.Locked:

				characterPortrait.spriteName = "bgFighterLocked_" + character;
				characterPortrait.MakePixelPerfect ();
				characterPortrait.transform.localScale *= 1.33f;

				Vector4 tempLockedClipRange =  characterPortraitPanel.clipRange;
				characterPortraitPanel.clipRange = new Vector4(
					tempLockedClipRange.x, tempLockedClipRange.y, minClipX, minClipY);

				NGUITools.SetActive(LockedElements, true);
				NGUITools.SetActive(chainsPanel.gameObject, true);
				chainsPanel.gameObject.GetComponentInChildren<UISprite> ().color = Color.white;

				greenCheckIcon.alpha = 0f;


				// The price comes from the store and is empty until products load; "-" is shown
				// until OnIapLoaded writes the real price.
				if (playerCharacter.costsRealMoney) {

					NGUITools.SetActive (paddosSprite, false);
					string productPrice = IAPManager.instance.GetProductPrice (playerCharacter.GetId ());
					// Two-frame countdown; Update swaps in the real-money font when it reaches
					// zero.
					shouldUpdateRealMoneyFont = 2;
					costLabel.pivot = UIWidget.Pivot.Center;
					costLabel.transform.localPosition = new Vector3 (0f, 116f, -2f);
					if (!string.IsNullOrEmpty (productPrice)) {
						costLabel.text = productPrice;
					} else {
						costLabel.text = "-";
					}
				} else {
					int buyingCost = GameParameters.GetInstance ().getBuyingCostForCharacter(character);
					costLabel.text = buyingCost.ToString();
				}
				break;

			// Only the check icon is hidden here; no portrait sprite or element group is switched
			// on for this status.
			case PlayerParameters.EStatusLocked.Secret:

				greenCheckIcon.alpha = 0f;

				break;

			case PlayerParameters.EStatusLocked.Special:


				characterPortrait.spriteName = "bgFighterLocked_" + character;
				characterPortrait.MakePixelPerfect ();
				characterPortrait.transform.localScale *= 1.33f;

				Vector4 tempSpecialClipRange =  characterPortraitPanel.clipRange;
				characterPortraitPanel.clipRange = new Vector4(
					tempSpecialClipRange.x, tempSpecialClipRange.y, minClipX, minClipY);

				greenCheckIcon.alpha = 0f;

				NGUITools.SetActive(chainsPanel.gameObject, true);
				chainsPanel.gameObject.GetComponentInChildren<UISprite> ().color = Color.white;

				NGUITools.SetActive(specialElements, true);
				NGUITools.SetActive(comingSoonElements, false);

				if (playerCharacter.unlockCondition.Equals("coming_soon"))
				{
					NGUITools.SetActive(comingSoonElements, true);
				}

				break;
		}

		// The gauge and stats label are rebuilt on the next Update.
		shouldUpdateMovesCompletionGauge = true;
	}

	/// <summary>
	/// Handler for ProductsListLoaded that refreshes the label for locked real-money characters
	/// only; other statuses are left as they are.
	/// </summary>
	void OnIapLoaded(){
		PlayerCharacter playerCharacter = PlayerParameters.getInstance().getCharacter(currentCharacter);
		switch (playerCharacter.statusLocked)
		{
		case PlayerParameters.EStatusLocked.Locked:
			if (playerCharacter.costsRealMoney) {
				string productPrice = IAPManager.instance.GetProductPrice (playerCharacter.GetId ());
				if (!string.IsNullOrEmpty(productPrice)){
					costLabel.text = productPrice;
				} else {
					costLabel.text = "-";
				}
			}
			break;
		}
	}

	void Update()
	{
		if (shouldUpdateButton)
		{
			characterButton.gameObject.GetComponentInChildren<UISprite>().spriteName = buttonSpriteName + currentCharacter;
			characterButton.normalSprite = buttonSpriteName + currentCharacter;
			characterButton.hoverSprite = buttonSpriteName + currentCharacter;
			shouldUpdateButton = false;
		}

		// Init sets 2, so the first Update goes 2 to 1 and the second goes 1 to 0 and sets the
		// font.
		if (shouldUpdateRealMoneyFont > 0) {
			shouldUpdateRealMoneyFont--;
			if (shouldUpdateRealMoneyFont == 0) {
				costLabel.font = ForeignFontManager.instance.GetRealMoneyPriceFont();
			}
		}

		// The flag is not cleared here, so once set, the gauge and label are rebuilt on every
		// frame.
		if (shouldUpdateMovesCompletionGauge && currentCharacter != null && currentCharacter.CompareTo(string.Empty) != 0)
		{
			PlayerCharacter playerCharacter = PlayerParameters.getInstance().getCharacter(currentCharacter);
			if (playerCharacter != null)
			{
				float unlockedMovesRatio = playerCharacter.getUnlockedMovesRatio();

				// A zero ratio becomes 0.01 so the clip is not zero wide: 0.01 * 439 * 2 gives
				// about 8.78.
				if (unlockedMovesRatio == 0f)
				{
					unlockedMovesRatio = 0.01f;
				}

				movesCompletionPanel.clipRange = new Vector4(0f, 0f, unlockedMovesRatio * movesCompletionPanelTotalWidth * 2f, 0f);

				// The cast truncates, so a ratio of 0.756 shows as 75.
				int percent = (int)(unlockedMovesRatio * 100f);
				characterStats.text = string.Format(Localization.instance.Get("fighters_moves_completion") ,percent.ToString());
			}
		}

		if (shouldEnlargeCharacterClipping)
		{
			Vector4 finalClipRange = new Vector4(characterPortraitPanel.clipRange.x, characterPortraitPanel.clipRange.y, 700f, 1000f);
			// Each frame lerps from the current clip, not the start clip, by the fraction of time
			// elapsed. At 1.25 of 2.5 seconds it closes half of the remaining gap in that frame,
			// so the growth eases out.
			Vector4 tempV = Vector4.Lerp(characterPortraitPanel.clipRange, finalClipRange, (Time.realtimeSinceStartup - enlargeTimer) / unlockDuration);
			characterPortraitPanel.clipRange = tempV;
			// The chains panel follows the same clip as the portrait while it grows.
			chainsPanel.clipRange = tempV;

			// Once the duration has passed, the portrait snaps to the final clip and the chains
			// are hidden, while chainsPanel keeps its last lerped value.
			if (Time.realtimeSinceStartup - enlargeTimer >= unlockDuration)
			{
				shouldEnlargeCharacterClipping = false;

				characterPortraitPanel.clipRange = finalClipRange;

				NGUITools.SetActive(chainsPanel.gameObject, false);
			}
		}
	}

	void OnEnable()
	{
		// The gauge is refreshed every time the tile is enabled; the subscription is removed again
		// in OnDisable.
		shouldUpdateMovesCompletionGauge = true;
		IAPManager.instance.ProductsListLoaded += OnIapLoaded;
	}	

	void OnDisable()
	{
		IAPManager.instance.ProductsListLoaded -= OnIapLoaded; 
	}

	/// <summary>
	/// Only unlocked characters forward the press to FightersScene, which is searched for in the
	/// scene on each press; other statuses do nothing.
	/// </summary>
	public void OnSelectPressed()
	{
		PlayerParameters.EStatusLocked status = PlayerParameters.getInstance().getCharacter(currentCharacter).statusLocked;

		switch (status)
		{
			case PlayerParameters.EStatusLocked.Unlocked:
				
				FightersScene fightersScene = (FightersScene)(FindObjectOfType (typeof(FightersScene)));
				fightersScene.OnCharacterSelected(this);
				greenCheckIcon.alpha = 0f;

			break;
		}
	}

	/// <summary>
	/// Only an unlocked character's check icon is hidden; other statuses are ignored.
	/// </summary>
	public void Unselect()
	{
		PlayerParameters.EStatusLocked status = PlayerParameters.getInstance().getCharacter(currentCharacter).statusLocked;
		
		switch (status)
		{
			case PlayerParameters.EStatusLocked.Unlocked:				

				greenCheckIcon.alpha = 0f;				
				
				break;
		}
	}

	/// <summary>
	/// As with OnSelectPressed, only unlocked characters reach FightersScene.
	/// </summary>
	public void OnCharacterClicked()
	{
		PlayerParameters.EStatusLocked status = PlayerParameters.getInstance().getCharacter(currentCharacter).statusLocked;
		
		switch (status)
		{
		case PlayerParameters.EStatusLocked.Unlocked:				
			
			FightersScene fightersScene = (FightersScene)(FindObjectOfType (typeof(FightersScene)));
			fightersScene.OnCharacterClicked(this);
			
			break;
		}
	}

	public void OnBuy()
	{
		PlayerCharacter character = PlayerParameters.getInstance().getCharacter (currentCharacter);

		if (character.costsRealMoney) {


			string productPrice = IAPManager.instance.GetProductPrice (character.GetId ());
			// An empty price means the product is not available from the store, so an information
			// popup opens instead of a purchase.
			if (!string.IsNullOrEmpty(productPrice)) {				
				IAPManager.instance.BuyNonConsumableProduct (character.GetId (), Localization.instance.Get ("character_name_" + character.name), this.gameObject);
			} else {
				PopUpMainPanel.informationKey = "purchase_not_available";
				MenuManager.getInstance ().OpenPopUp (PopUpMainPanel.EPopUpType.Information);
			}

		} else {


			int buyingCost = GameParameters.GetInstance ().getBuyingCostForCharacter (currentCharacter);

			// Equal cost and balance is allowed and leaves zero; the debit is made by adding the
			// negative cost.
			if (buyingCost <= PlayerParameters.getInstance ().getMoneyFist ()) {
				SoundManager.TriggerMenuSound (SoundManager.MenuSoundEvent.BuyOk);
				PlayerParameters.getInstance ().addMoneyFist (-buyingCost);

				PlayerCharacter playerCharacter = PlayerParameters.getInstance ().getCharacter (currentCharacter);
				playerCharacter.statusLocked = PlayerParameters.EStatusLocked.Unlocked;
				// The new status is saved right after it changes, before any UI work.
				PlayerParameters.getInstance ().Save ();
				OnlineAccountManager.instance.ImportantChange ();

				NGUITools.SetActive (LockedElements, false);
				NGUITools.SetActive (UnlockedElements, true);

				if (!PlayerParameters.getInstance ().IsThereAnUnseenAttack (currentCharacter)) {
					NGUITools.SetActive (newIcon, false);
				}

				characterPortrait.spriteName = "bgFighter_" + currentCharacter;
				characterPortrait.MakePixelPerfect ();
				characterPortrait.transform.localScale *= 1.33f;

				// Starts the clip growth in Update; realtimeSinceStartup keeps the animation
				// independent of Time.timeScale.
				shouldEnlargeCharacterClipping = true;
				enlargeTimer = Time.realtimeSinceStartup;


				SoundManager.TriggerMenuSound (SoundManager.MenuSoundEvent.UnlockCharacter);

				// The chains fade over half of unlockDuration while the clip grows over the full
				// duration.
				TweenColor.Begin (chainsPanel.gameObject.GetComponentInChildren<UISprite> ().gameObject, unlockDuration / 2f, Color.clear);
			} else {
				SoundManager.TriggerMenuSound (SoundManager.MenuSoundEvent.BuyNotOk);
				Debug.Log ("Not enough money!");
			}
		}
	}
	/// <summary>
	/// Same unlock sequence as the currency branch of OnBuy, with no balance check or debit.
	/// </summary>
	public void OnRealMoneyPurchaseSucceeded() {

		Debug.Log ("Real money purchase succeeded!");
		SoundManager.TriggerMenuSound (SoundManager.MenuSoundEvent.BuyOk);



		PlayerCharacter playerCharacter = PlayerParameters.getInstance ().getCharacter (currentCharacter);
		playerCharacter.statusLocked = PlayerParameters.EStatusLocked.Unlocked;
		PlayerParameters.getInstance ().Save ();
		OnlineAccountManager.instance.ImportantChange ();

		NGUITools.SetActive (LockedElements, false);
		NGUITools.SetActive (UnlockedElements, true);

		if (!PlayerParameters.getInstance ().IsThereAnUnseenAttack (currentCharacter)) {
			NGUITools.SetActive (newIcon, false);
		}

		characterPortrait.spriteName = "bgFighter_" + currentCharacter;
		characterPortrait.MakePixelPerfect ();
		characterPortrait.transform.localScale *= 1.33f;

		shouldEnlargeCharacterClipping = true;
		enlargeTimer = Time.realtimeSinceStartup;


		SoundManager.TriggerMenuSound (SoundManager.MenuSoundEvent.UnlockCharacter);

		TweenColor.Begin (chainsPanel.gameObject.GetComponentInChildren<UISprite> ().gameObject, unlockDuration / 2f, Color.clear);
	}


	/// <summary>
	/// Loads the prefab from Resources on every call and falls back to FighterMenuAtlas when the
	/// character names no atlas.
	/// </summary>
	private UIAtlas getAtlasFor(PlayerCharacter character)
	{
		if (!string.IsNullOrEmpty (character.fightersAtlas)) {
			return ((GameObject)Resources.Load (character.fightersAtlas, typeof(GameObject))).GetComponent<UIAtlas> ();
		} else {
			return ((GameObject)Resources.Load ("FighterMenuAtlas", typeof(GameObject))).GetComponent<UIAtlas> ();
		}
	}

	/// <summary>
	/// Up sprite with the collider on. The three selection-button methods differ only in sprite
	/// prefix and collider state, and the sprite swap waits for Update.
	/// </summary>
	void ActiveSelectionButton()
	{
		characterButton.gameObject.GetComponent<BoxCollider>().enabled = true;
		buttonSpriteName = "btSelectFighterUp_";		
		shouldUpdateButton = true;
	}
	
	/// <summary>
	/// Selected sprite with the collider off, so the selected tile cannot be pressed again.
	/// </summary>
	void DisableSelectionButton()
	{
		buttonSpriteName = "btSelectFighterSelected_";		
		shouldUpdateButton = true;
		characterButton.gameObject.GetComponent<BoxCollider>().enabled = false;
	}

	/// <summary>
	/// Same sprite as ActiveSelectionButton, but the collider is off, so the button looks normal
	/// yet does not respond.
	/// </summary>
	void LockSelectionButton()
	{						
		buttonSpriteName = "btSelectFighterUp_";		
		shouldUpdateButton = true;
		characterButton.gameObject.GetComponent<BoxCollider>().enabled = false;
	}

	/// <summary>
	/// Unlike the selection button, the buy button's sprites change at once rather than through an
	/// Update flag.
	/// </summary>
	private void DisableBuyButton()
	{
		buyButton.GetComponentInChildren<UISprite> ().spriteName = "btLarge_Disabled";		
		buyButton.GetComponent<UIImageButton> ().normalSprite = "btLarge_Disabled";
		buyButton.GetComponent<UIImageButton> ().hoverSprite = "btLarge_Disabled";
		buyButton.GetComponent<BoxCollider> ().enabled = false;

		buyButton.GetComponentInChildren<UISprite>().MakePixelPerfect();

	}

	private void EnableBuyButton()
	{
		buyButton.GetComponentInChildren<UISprite>().spriteName = "btLarge_Up";
		buyButton.GetComponent<UIImageButton>().normalSprite = "btLarge_Up";
		buyButton.GetComponent<UIImageButton>().hoverSprite = "btLarge_Up";
		buyButton.GetComponent<BoxCollider>().enabled = true;

		buyButton.GetComponentInChildren<UISprite>().MakePixelPerfect();
	}


	
	/// <summary>
	/// Flags set by Init, OnEnable and the button methods, and read by Update.
	/// </summary>
	bool shouldUpdateButton = false;
	bool shouldUpdateMovesCompletionGauge = false;
	string buttonSpriteName;

	bool shouldEnlargeCharacterClipping = false;
	/// <summary>
	/// Real time at which the unlock animation started; Update measures elapsed time from it.
	/// </summary>
	float enlargeTimer;

	int shouldUpdateRealMoneyFont = 0;
}
