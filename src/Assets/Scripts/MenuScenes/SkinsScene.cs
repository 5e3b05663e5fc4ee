/*
 * Drives the skin menu. On enable it picks a character that has more than one skin and is neither
 * Invisible nor Secret, spawns that character's basic pawn under the shared preview anchor, and
 * flags the list for rebuilding. Update then rebuilds one SkinItem row per skin and calls OnClick
 * on the row matching the character's current skin. It also refreshes the name, price and
 * buy/equip panels through UpdatePreview, sends a skin change request and spins the pawn. Clicks,
 * purchases and equips set needsPreviewUpdate instead of refreshing directly, so the next Update
 * does that work. The displayed pawn and its name live on the frontend scene manager and are
 * shared with other menu scenes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkinsScene : MenuScene
{
	public GameObject skinItemPrefab;
	public GameObject skinsList;

	public UILabel skinName;
	public GameObject unlockedSkinPanel;
	public UILabel costLabel;
	public UISprite moneyIconSprite;
	public GameObject buyButton;
	public GameObject boughtPanel;
	public GameObject equipButton;
	public GameObject equippedLabel;
	public GameObject notBoughtPanel;
	/// <summary>
	/// Controller of the displayed pawn; it is reassigned whenever a pawn is spawned or reused.
	/// </summary>
	PawnMenuController pawnController;
	/// <summary>
	/// Row whose skin is previewed, set by OnItemClicked. UpdatePreview, IapLoaded, OnBuy and
	/// OnEquip read its fields directly, so it must be set before they run.
	/// </summary>
	SkinItem selectedSkinItem;
	/// <summary>
	/// When true, the next Update rebuilds the whole list. It is set on enable and after an online
	/// account sync that lands outside a purchase.
	/// </summary>
	bool wasJustEnabled;
	/// <summary>
	/// When true, the next Update sends a skin change request for the selected row and clears the
	/// flag.
	/// </summary>
	bool shouldUpdateSkin;
	/// <summary>
	/// Yaw in degrees, raised by 36 every second and never wrapped.
	/// </summary>
	float currentRotation;
	/// <summary>
	/// Starts true so the first Update fills the preview panel; it is cleared after each
	/// UpdatePreview.
	/// </summary>
	bool needsPreviewUpdate = true;

	public override MenuScene.ETransitionDirection GetTransitionDirection(MenuManager.EMenuState destScreen)
	{
		return MenuScene.ETransitionDirection.Up;
	}

	void Start()
	{

	}

	protected override void OnEnable()
	{
		base.OnEnable();

		// Forces the next Update to rebuild the skin list from scratch.
		wasJustEnabled = true;
		string currentPawnName = MenuManager.getInstance().frontendSceneManager.currentDisplayedPawnName;
		if(!string.IsNullOrEmpty(currentPawnName))
		{
			PlayerCharacter pawn = PlayerParameters.getInstance().getCharacter(currentPawnName);
			List<SkinInfo> skinList = null;
			// A character without an entry in the skin table keeps a null list and falls through
			// to the default below.
			if(GameParameters.GetInstance().skinSettingsDictionary.ContainsKey(currentPawnName))
			{
				skinList = GameParameters.GetInstance().skinSettingsDictionary[currentPawnName];
			}

			// A hidden character, or one with zero or one skin, cannot be previewed here, so its
			// name is cleared and replaced by the default.
			if(pawn.statusLocked == PlayerParameters.EStatusLocked.Invisible
			|| pawn.statusLocked == PlayerParameters.EStatusLocked.Secret
			|| skinList == null || skinList.Count <= 1)
			{
				currentPawnName = string.Empty;
			}
		}

		// Falls back to a fixed character name when nothing usable is displayed.
		if (string.IsNullOrEmpty(currentPawnName))
		{
			Debug.Log("CurrentCharacter is null! Setting Parker.");
			currentPawnName = "parker";
		}
		// Respawns only when the chosen name differs from what the frontend scene shows; otherwise
		// the existing pawn is reused.
		if (currentPawnName.CompareTo(MenuManager.getInstance().frontendSceneManager.currentDisplayedPawnName) != 0)
		{
			MenuManager.getInstance().frontendSceneManager.currentDisplayedPawnName = currentPawnName;
			if (MenuManager.getInstance().frontendSceneManager.currentDisplayedPawn != null)
			{
				// The old pawn is destroyed before the new one is instantiated, so one pawn sits
				// under the preview anchor.
				NGUITools.Destroy(MenuManager.getInstance().frontendSceneManager.currentDisplayedPawn);
				MenuManager.getInstance().ResetMeshAnimEvent();
			}
			// Upper-cases the first letter and appends _Basic. A one-letter name works too: "a"
			// gives "A" plus an empty rest, so "A_Basic". Example: "abc" loads
			// Pawns/players/Abc_Basic.
			string skinName = currentPawnName.Substring(0, 1).ToUpper() + currentPawnName.Substring(1, currentPawnName.Length - 1) + "_Basic";

			UnityEngine.Object pawnItemRef = Resources.Load("Pawns/players/" + skinName);

			GameObject newPawn = (GameObject)Instantiate(pawnItemRef);

			newPawn.transform.parent = MenuManager.getInstance().frontendSceneManager.PlayingPawn.transform;
			MenuManager.getInstance().frontendSceneManager.currentDisplayedPawn = newPawn;

			pawnController = newPawn.GetComponent<PawnMenuController>();
			// Links the pawn's animation controller back to this scene.
			pawnController.GetComponent<PawnMenuAnimController>().menuScene = this;

			// Frees assets left unreferenced by the destroyed pawn.
			Resources.UnloadUnusedAssets();
		}
		else
		{
			pawnController = MenuManager.getInstance().frontendSceneManager.currentDisplayedPawn.GetComponent<PawnMenuController>();
			pawnController.GetComponent<PawnMenuAnimController>().menuScene = this;
		}

		Transform pawnTransform = MenuManager.getInstance().frontendSceneManager.currentDisplayedPawn.transform;
		// Fixed offset and tilt. Update keeps the 300-degree X tilt and varies only the Y angle.
		pawnTransform.localPosition = new Vector3(0, -0.5f, 0);
		pawnTransform.localRotation = Quaternion.Euler(new Vector3(300, 0, 0));
		currentRotation = 0;

		shouldUpdateSkin = true;

		// Subscribed here and removed in OnDisable, so a store price arriving while the scene is
		// active updates the cost label.
		IAPManager.instance.ProductsListLoaded += IapLoaded;
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		IAPManager.instance.ProductsListLoaded -= IapLoaded;
	}

	public override GameObject[] getConnectedGameObjects()
	{
		// The preview anchor is the only object reported as moving with this scene.
		GameObject[] connectedObjects = new GameObject[1];
		connectedObjects[0] = MenuManager.getInstance().frontendSceneManager.PlayingPawn;
		return connectedObjects;
	}

	public override float getTransitionScaleForConnectedObject(GameObject connectedObject)
	{
		if (connectedObject == MenuManager.getInstance().frontendSceneManager.PlayingPawn)
		{
			return 1.0f / 192.0f;
		}
		return 1.0f;
	}

	void Update()
	{
		// A sync seen during a purchase leaves the flag set, so the rebuild waits until the
		// purchase ends.
		if(onlineAccountSynched && !IAPManager.instance.isBuying)
		{
			wasJustEnabled = true;
			onlineAccountSynched = false;
		}

		if (wasJustEnabled)
		{
			// Old rows are destroyed before new ones are added.
			SkinItem[] skinItems = skinsList.GetComponentsInChildren<SkinItem>();
			foreach (SkinItem skinItem in skinItems)
			{
				NGUITools.Destroy(skinItem.gameObject);
			}

			float nextItemY = 0;
			SkinItem skinItemToSelect = null;

			// Same fallback as OnEnable, and it is also written back to the frontend scene
			// manager.
			string character = MenuManager.getInstance().frontendSceneManager.currentDisplayedPawnName;
			if(character == null || character.CompareTo(string.Empty) == 0)
			{
				Debug.Log("CurrentCharacter is null! Setting Parker.");
				MenuManager.getInstance().frontendSceneManager.currentDisplayedPawnName = "parker";
				character = "parker";
			}

			PlayerCharacter pawn = PlayerParameters.getInstance().getCharacter(character);

			// Lists each character in the skin table except Invisible and Secret ones, and only
			// those with more than one skin, in dictionary enumeration order.
			foreach (KeyValuePair<string, List<SkinInfo>> entry in GameParameters.GetInstance().skinSettingsDictionary)
			{
				string pawnName = entry.Key;
				PlayerParameters.EStatusLocked pawnStatusLocked = PlayerParameters.getInstance().getCharacter(pawnName).statusLocked;

				if(pawnStatusLocked != PlayerParameters.EStatusLocked.Invisible
				&& pawnStatusLocked != PlayerParameters.EStatusLocked.Secret)
				{
					// Only rows of the displayed character can be auto-selected, matched against
					// its current skin.
					bool selectAutomatically = pawnName.Equals(character);
					if(entry.Value.Count > 1)
					{
						foreach (SkinInfo skin in entry.Value)
						{
							GameObject itemObj = NGUITools.AddChild(skinsList, skinItemPrefab);
							SkinItem skinItem = itemObj.GetComponent<SkinItem>();
							skinItem.Init(skin, pawnName);

							if(selectAutomatically && skin.name.Equals(pawn.currentSkin))
							{
								skinItemToSelect = skinItem;
							}

							// Rows stack downward: each is centred half its height below
							// nextItemY, which then drops by height plus 10. Two rows of height
							// 100 get centres -50 and -160, leave nextItemY at -220, and the 50
							// character gap makes it -270.
							float itemHeight = skinItem.GetHeight();
							itemObj.transform.localPosition = new Vector3(0, nextItemY - (itemHeight / 2.0f), 0);
							nextItemY -= (itemHeight + 10);
						}
						nextItemY -= 50.0f;
					}
				}
			}

			// If the current skin matches no row, nothing is selected on this pass.
			if(skinItemToSelect != null)
			{
				skinItemToSelect.OnClick();
			}

			// Springs the scroll panel (the list's parent) back to the origin so the rebuilt list
			// starts at the top.
			SpringPanel.Begin(skinsList.transform.parent.gameObject, new Vector3(0, 0.0f, 0.0f), 1000);

			wasJustEnabled = false;
			needsPreviewUpdate = true;
		}

		if(needsPreviewUpdate)
		{
			UpdatePreview();
			needsPreviewUpdate = false;
		}

		// UpdatePreview sets shouldUpdateSkin and runs just above, so the request goes out on the
		// same frame as each preview refresh.
		if(shouldUpdateSkin)
		{
			Debug.Log("Update skin.");
			GameEventManager.SkinChangeRequest(selectedSkinItem.character, selectedSkinItem.itemName);

			shouldUpdateSkin = false;
		}

		// 360 / 10 degrees per second is one full turn every 10 seconds.
		currentRotation += Time.deltaTime * 360.0f / 10.0f;
		Transform pawnTransform = MenuManager.getInstance().frontendSceneManager.currentDisplayedPawn.transform;
		pawnTransform.localRotation = Quaternion.Euler(new Vector3(300, currentRotation, 0));
	}

	void UpdatePreview()
	{
		// Localization key is skins_<itemName>_name.
		skinName.text = Localization.instance.Get("skins_" + selectedSkinItem.itemName + "_name");

		string characterToSpawn = selectedSkinItem.character;
		// Respawns the basic pawn when the selected row belongs to another character, using the
		// same steps as OnEnable.
		if (!MenuManager.getInstance().frontendSceneManager.currentDisplayedPawnName.Equals(characterToSpawn))
		{
			MenuManager.getInstance().frontendSceneManager.currentDisplayedPawnName = characterToSpawn;

			if (MenuManager.getInstance().frontendSceneManager.currentDisplayedPawn != null)
			{
				NGUITools.Destroy(MenuManager.getInstance().frontendSceneManager.currentDisplayedPawn);
				MenuManager.getInstance().ResetMeshAnimEvent();
			}
			string skinName = characterToSpawn.Substring(0, 1).ToUpper() + characterToSpawn.Substring(1, characterToSpawn.Length - 1) + "_Basic";

			UnityEngine.Object pawnItemRef = Resources.Load("Pawns/players/" + skinName);

			GameObject newPawn = (GameObject)Instantiate(pawnItemRef);

			newPawn.transform.parent = MenuManager.getInstance().frontendSceneManager.PlayingPawn.transform;
			newPawn.transform.localPosition = new Vector3(0, 0, 0);
			MenuManager.getInstance().frontendSceneManager.currentDisplayedPawn = newPawn;

			pawnController = newPawn.GetComponent<PawnMenuController>();
			pawnController.GetComponent<PawnMenuAnimController>().menuScene = this;

			Transform pawnTransform = newPawn.transform;
			pawnTransform.localPosition = new Vector3(0, -0.5f, 0);
			pawnTransform.localRotation = Quaternion.Euler(new Vector3(300, 0, 0));
			currentRotation = 0;

			Resources.UnloadUnusedAssets();
		}

		// Every refresh also queues a skin change request, which Update sends right after this
		// returns.
		shouldUpdateSkin = true;

		// Unlocked skins show the bought panel; the equip button is swapped for the equipped label
		// when this skin is already current.
		if (selectedSkinItem.statusLocked == PlayerParameters.EStatusLocked.Unlocked)
		{
			NGUITools.SetActive(boughtPanel, true);
			NGUITools.SetActive(notBoughtPanel, false);

			if (selectedSkinItem.itemName.Equals(PlayerParameters.getInstance().GetCurrentSkinForCharacter(selectedSkinItem.character)))
			{
				NGUITools.SetActive(equipButton, false);
				NGUITools.SetActive(equippedLabel, true);
			}
			else
			{
				NGUITools.SetActive(equipButton, true);
				NGUITools.SetActive(equippedLabel, false);
			}
		}
		else
		{
			NGUITools.SetActive(boughtPanel, false);
			NGUITools.SetActive(notBoughtPanel, true);

			// Fist and coin prices show an icon and a left-pivoted number at x 175. A real-money
			// price hides the icon and shows the store's centred price string at x 208, or "-"
			// when the store has none.
			if (selectedSkinItem.skinInfo.costsFists)
			{
				NGUITools.SetActive(moneyIconSprite.gameObject, true);
				moneyIconSprite.spriteName = "iconPaddos";
				costLabel.font = ForeignFontManager.instance.GetFont();
				costLabel.pivot = UIWidget.Pivot.Left;
				costLabel.transform.localPosition = new Vector3(175, -460, -2);
				costLabel.text = selectedSkinItem.skinInfo.cost.ToString();
			}
			else if (!selectedSkinItem.skinInfo.costsRealMoney)
			{
				NGUITools.SetActive(moneyIconSprite.gameObject, true);
				moneyIconSprite.spriteName = "iconCoin";
				costLabel.font = ForeignFontManager.instance.GetFont();
				costLabel.pivot = UIWidget.Pivot.Left;
				costLabel.transform.localPosition = new Vector3(175, -460, -2);
				costLabel.text = selectedSkinItem.skinInfo.cost.ToString();
			}
			else
			{
				NGUITools.SetActive(moneyIconSprite.gameObject, false);

			string productPrice = IAPManager.instance.GetProductPrice(selectedSkinItem.skinInfo.GetId());
				costLabel.font = ForeignFontManager.instance.GetRealMoneyPriceFont();
				costLabel.pivot = UIWidget.Pivot.Center;
				costLabel.transform.localPosition = new Vector3(208, -460, -2);

				if(!string.IsNullOrEmpty(productPrice))
				{
				costLabel.text = productPrice;
				}
				else
				{
				costLabel.text = "-";
			}
		}
	}
	}

	/// <summary>
	/// Runs when the store's product list arrives. It changes only the text of a real-money price
	/// and keeps the font and position UpdatePreview chose.
	/// </summary>
	void IapLoaded()
	{
		if(selectedSkinItem.skinInfo.costsRealMoney)
		{
			string productPrice = IAPManager.instance.GetProductPrice(selectedSkinItem.skinInfo.GetId());
			if(!string.IsNullOrEmpty(productPrice))
			{
				costLabel.text = productPrice;
			}
			else
			{
				costLabel.text = "-";
			}
		}
	}

	/// <summary>
	/// Unselects every other row and stores the clicked one. The preview refresh waits for the next
	/// Update.
	/// </summary>
	public void OnItemClicked(SkinItem item)
	{
		SkinItem[] skinItems = skinsList.GetComponentsInChildren<SkinItem>();
		foreach (SkinItem skinItem in skinItems)
		{
			if (skinItem != item)
				skinItem.Unselect();
		}
		selectedSkinItem = item;
		needsPreviewUpdate = true;
	}

	public override void OnBack()
	{
		MenuManager.getInstance().GoToScene(MenuManager.EMenuState.ShopScene);
	}

	public void OnBuy()
	{
		bool costsFists = selectedSkinItem.skinInfo.costsFists;
		bool costsRealMoney = selectedSkinItem.skinInfo.costsRealMoney;

		// Coin skins need coins >= cost and fist skins need fists >= cost; real-money skins never
		// pass. Example: cost 500 with 480 coins falls to the "Not enough money" branch.
		if ( (!costsFists && !costsRealMoney && PlayerParameters.getInstance().getMoneyCoin() >= selectedSkinItem.skinInfo.cost)
		  || (costsFists && PlayerParameters.getInstance().getMoneyFist() >= selectedSkinItem.skinInfo.cost) )
		{
			SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.BuyOk);

			// Only coin skins reach the coin branch, because real-money skins cannot enter this
			// block.
			if (!costsFists)
				PlayerParameters.getInstance().addMoneyCoin(-selectedSkinItem.skinInfo.cost);
			else
				PlayerParameters.getInstance().addMoneyFist(-selectedSkinItem.skinInfo.cost);

			// Marks the row and the saved data unlocked, re-inits the row with its new state,
			// reselects it and then saves.
			selectedSkinItem.statusLocked = PlayerParameters.EStatusLocked.Unlocked;
			needsPreviewUpdate = true;

			SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.UnlockPowerMove);

			PlayerParameters.getInstance().SetStatusLockedForSkin(selectedSkinItem.skinInfo.name, PlayerParameters.EStatusLocked.Unlocked);

			selectedSkinItem.Init(selectedSkinItem.skinInfo, selectedSkinItem.character);
			selectedSkinItem.OnClick();

			PlayerParameters.getInstance().Save();
		}
		else if(costsRealMoney)
		{
			// A store purchase starts only when the store has a price for this product; otherwise
			// an information pop-up reports it unavailable.
			string productPrice = IAPManager.instance.GetProductPrice(selectedSkinItem.skinInfo.GetId());
			if(!string.IsNullOrEmpty(productPrice))
			{
				IAPManager.instance.BuyNonConsumableProduct(selectedSkinItem.skinInfo.GetId(), Localization.instance.Get("skins_" + selectedSkinItem.itemName + "_name"), gameObject);
			}
			else
			{
				PopUpMainPanel.informationKey = "purchase_not_available";
				MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.Information);
			}
		}
		else
		{
			SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.BuyNotOk);
			Debug.Log("Not enough money!");
		}
	}

	/// <summary>
	/// Repeats the unlock-and-save steps of OnBuy's currency branch without spending coins or
	/// fists.
	/// </summary>
	public override void OnRealMoneyPurchaseSucceeded()
	{
		Debug.Log("Real money purchase succeeded!");

		SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.BuyOk);

		selectedSkinItem.statusLocked = PlayerParameters.EStatusLocked.Unlocked;
		needsPreviewUpdate = true;

		SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.UnlockPowerMove);

		PlayerParameters.getInstance().SetStatusLockedForSkin(selectedSkinItem.skinInfo.name, PlayerParameters.EStatusLocked.Unlocked);

		selectedSkinItem.Init(selectedSkinItem.skinInfo, selectedSkinItem.character);
		selectedSkinItem.OnClick();

		PlayerParameters.getInstance().Save();
	}

	/// <summary>
	/// Stores the selected skin as the character's current skin, re-inits every row from its own
	/// skin info and queues a preview refresh.
	/// </summary>
	public void OnEquip()
	{
		PlayerCharacter character = PlayerParameters.getInstance().getCharacter(selectedSkinItem.character);
		character.currentSkin = selectedSkinItem.itemName;
		PlayerParameters.getInstance().saveCharacter(character);

		SkinItem[] skinItems = skinsList.GetComponentsInChildren<SkinItem>();
		foreach (SkinItem skinItem in skinItems)
		{
			skinItem.Init(skinItem.skinInfo, skinItem.character);
		}

		needsPreviewUpdate = true;

		GameEventManager.EquipSkin(character);
	}

	/// <summary>
	/// Swaps in the disabled sprite and turns off the collider so the button takes no clicks;
	/// EnableBuyButton reverses both.
	/// </summary>
	void DisableBuyButton()
	{
		buyButton.GetComponentInChildren<UISprite>().spriteName = "btLarge_Disabled";
		buyButton.GetComponent<UIImageButton>().normalSprite = "btLarge_Disabled";
		buyButton.GetComponent<UIImageButton>().hoverSprite = "btLarge_Disabled";
		buyButton.GetComponent<BoxCollider>().enabled = false;
		buyButton.GetComponentInChildren<UISprite>().MakePixelPerfect();
	}

	void EnableBuyButton()
	{
		buyButton.GetComponentInChildren<UISprite>().spriteName = "btBuy_Up";
		buyButton.GetComponent<UIImageButton>().normalSprite = "btBuy_Up";
		buyButton.GetComponent<UIImageButton>().hoverSprite = "btBuy_Up";
		buyButton.GetComponent<BoxCollider>().enabled = true;
		buyButton.GetComponentInChildren<UISprite>().MakePixelPerfect();
	}
}
