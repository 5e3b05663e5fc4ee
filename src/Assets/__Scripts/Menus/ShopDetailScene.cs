/*
 * Shows one shop category as a vertical list of purchasable entries next to a preview panel, and
 * carries out purchases paid with in-game coins, fists or real money. Update does the work lazily:
 * flags set by OnEnable, clicks and purchase results make it rebuild the list and then refresh the
 * preview from the selected entry's dictionary. selectedPurchaseItem and selectedPurchaseItemName
 * are kept together and name the entry that the preview, the price lookup and the purchase all
 * use. A completed purchase launches a ShopFlyingItem, and its arrival calls FlyingItemArrived to
 * update the check mark, the quantity label or the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShopDetailScene : MenuScene
{   
	public UILabel shopNameLabel;
	
	public GameObject purchaseItemPrefab;
	public GameObject purchaseItemUnlockSeparatorPrefab;
	public GameObject purchaseList;
	
	public GameObject shopFlyingItemPrefab;
	public GameObject flyingItemsPanel;
	
	public GameObject MoneyPanel;
	
	public UILabel purchaseNameLabel;
	public UISprite itemSprite;
	public UILabel costLabel;
	public UISprite costSprite;
	public UILabel quantityLabel;
	public GameObject purchaseButton;
	
	/// <summary>
	/// Both selection fields must name the same entry. GetSelectedObjectId, IapLoaded and the
	/// preview read the object, while OnPurchase and OnPurchaseSuceeded read the name.
	/// </summary>
	private PurchaseItem selectedPurchaseItem;
	private string selectedPurchaseItemName = null;
	/// <summary>
	/// Frame countdown for a delayed re-measure of the opened entry. A positive value counts down
	/// in Update, and -1 means no re-measure happens.
	/// </summary>
	private int shouldUpdateImmediatelyOpenedItem = 0;
	/// <summary>
	/// Set once any purchase completes, so that OnBack reports an important change to the online
	/// account.
	/// </summary>
	private bool madeChanges = false;
	
	/// <summary>
	/// Both flags start true so that the first Update builds the list and the preview.
	/// </summary>
	private bool needsPreviewUpdate = true;
	private bool needsPurchaseListUpdate = true;
	/// <summary>
	/// Vertical gap added below every entry row when rows are stacked.
	/// </summary>
	private float addedSpaceBetweenItems = 20f;
	
	public override MenuScene.ETransitionDirection GetTransitionDirection (MenuManager.EMenuState destScreen)
	{
		return MenuScene.ETransitionDirection.Up;
	}
	
	void Start()
	{
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();

		MenuManager.EShopType selectedShop = MenuManager.getInstance().selectedShopType;
		// Clearing the remembered name makes the rebuild open the first entry of the category
		// again.
		selectedPurchaseItemName = null;
		
		switch(selectedShop)
		{
		case MenuManager.EShopType.Boosters:
			shopNameLabel.text = Localization.instance.Get("shop_category_name_boosters");

			// The flag is saved right after the popup opens, so this introduction appears only on
			// the first visit to the category.
			if(!PlayerPrefsX.GetBool("boostersFirstTime", false))
			{
				PopUpMainPanel.informationKey = "boosters_first_time";
				MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.Information);
				PlayerPrefsX.SetBool("boostersFirstTime", true);
			}
			break;
		case MenuManager.EShopType.Perks:
			shopNameLabel.text = Localization.instance.Get("shop_category_name_perks");

			if(!PlayerPrefsX.GetBool("perksFirstTime", false))
			{
				PopUpMainPanel.informationKey = "perks_first_time";
				MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.Information);
				PlayerPrefsX.SetBool("perksFirstTime", true);
			}
			break;
		case MenuManager.EShopType.CheatPacks:
			shopNameLabel.text = Localization.instance.Get("shop_category_name_cheat_packs");
			break;
		case MenuManager.EShopType.Comfort:
			shopNameLabel.text = Localization.instance.Get("shop_category_name_comfort");
			break;
		}
		
		needsPurchaseListUpdate = true;
		
		// When the foreign font may be measured wrongly, the opened entry is re-measured 20 frames
		// later. Otherwise -1 turns the re-measure off.
		if(ForeignFontManager.instance.CouldHaveFontBug())
		{
			shouldUpdateImmediatelyOpenedItem = 20;
		}
		else
		{
			shouldUpdateImmediatelyOpenedItem = -1;
		}
		
		// Springs the scroll panel back to its origin so that the list starts at the top.
		SpringPanel.Begin(purchaseList.transform.parent.gameObject, new Vector3(0,0,0), 1000);
		
		// The handler is added here and removed in OnDisable, so price refreshes only reach the
		// scene while it is shown.
		IAPManager.instance.ProductsListLoaded += IapLoaded;
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		
		IAPManager.instance.ProductsListLoaded -= IapLoaded;
	}
	
	void Update()
	{
		// A finished account sync rebuilds both the list and the preview, but not while a purchase
		// is in progress. The flag stays set until that purchase ends.
		if(onlineAccountSynched && !IAPManager.instance.isBuying)
		{
			needsPurchaseListUpdate = true;
			needsPreviewUpdate = true;
			onlineAccountSynched = false;
		}
		
		if(needsPurchaseListUpdate)
		{
			// The list is rebuilt from scratch, so every existing row is destroyed first.
			MenuScrollViewItem[] itemsList = purchaseList.GetComponentsInChildren<MenuScrollViewItem>();
			
			foreach(MenuScrollViewItem item in itemsList)
			{
				NGUITools.Destroy(item.gameObject);
			}
			
			float height = 0;
			PurchaseItem itemToOpen = null;
			bool unlockSeparatorAdded = false;
			// Names start at item10 so that the two-digit suffix keeps string order equal to
			// creation order, which SortItemsList relies on. This holds for up to 90 rows.
			int itemIteration = 10;
			
			Dictionary<string, System.Object> shopDictionary = GameParameters.GetInstance().GetShopDictionary(MenuManager.getInstance().selectedShopType);
			
			// Counts the entries the player owns at least one of. This count decides where the
			// unlock separator goes.
			int itemsCheckedCount = 0;
			foreach(KeyValuePair<string, System.Object> itemPair in shopDictionary)
			{
				string itemName = itemPair.Key;
				
				if(PlayerParameters.getInstance().GetItemAmount(itemName) > 0)
				{
					itemsCheckedCount++;
				}
			}
	
			foreach(KeyValuePair<string, System.Object> itemPair in shopDictionary)
			{	
				// The value is boxed as a long, so it is unboxed as long before being narrowed to
				// int. A direct cast to int would throw InvalidCastException.
				int itemAvailableFromChecksAmount = (int)(long)((Dictionary<string, System.Object>)itemPair.Value)["perks_condition"];
				
				// Only one separator is ever added: at the first entry whose required owned count
				// exceeds the player's count. That entry and every later one are deactivated,
				// whatever their own condition. Example: owning 2 with conditions 0, 0, 3, 1 puts
				// the separator before the third entry and deactivates the third and fourth.
				if(!unlockSeparatorAdded && itemAvailableFromChecksAmount > itemsCheckedCount)
				{
					GameObject newUnlockSeparatorOb = NGUITools.AddChild(purchaseList, purchaseItemUnlockSeparatorPrefab);
					newUnlockSeparatorOb.name = "item"+itemIteration;
					itemIteration++;
					
					PurchaseItemUnlockSeparator newUnlockSeparator = newUnlockSeparatorOb.GetComponent<PurchaseItemUnlockSeparator>();
					newUnlockSeparator.Init(itemAvailableFromChecksAmount);
					
					float currentHeight = newUnlockSeparator.GetHeight();
	
					newUnlockSeparatorOb.transform.localPosition = new Vector3(0f, height, 0f);
					// Separators move the next row down by their height only, without the gap that
					// item rows get.
					height -= currentHeight;
					
					unlockSeparatorAdded = true;
				}
			
				GameObject newOb = NGUITools.AddChild(purchaseList, purchaseItemPrefab);
				newOb.name = "item"+itemIteration;
				PurchaseItem newPurchaseItem = newOb.GetComponent<PurchaseItem>();
				newPurchaseItem.Init(itemPair.Key);
				
				if(unlockSeparatorAdded)
				{
					newPurchaseItem.Desactivate();
				}
				
				// Opens the first entry when nothing was selected, and otherwise the entry whose
				// name matches the remembered selection.
				if((selectedPurchaseItemName == null && itemToOpen == null) || selectedPurchaseItemName.CompareTo(itemPair.Key) == 0)
				{
					itemToOpen = newPurchaseItem;
					itemToOpen.ActivateImmediatly();
					selectedPurchaseItem = newPurchaseItem;
					selectedPurchaseItemName = itemPair.Key;
				}

				// Rows stack downward from y 0, and each row moves the next one down by its height
				// plus 20. Example: heights 80 and 100 place rows at 0 and -100, and leave the
				// running height at -220.
				float currentNewPurchaseItemHeight = newPurchaseItem.GetHeight();
				currentNewPurchaseItemHeight += addedSpaceBetweenItems;
				
				
				newOb.transform.localPosition = new Vector3(0f, height, 0f);
				height -= currentNewPurchaseItemHeight;
				itemIteration ++;
			}
	
			//Preview section
			if(itemToOpen != null)
			{
				needsPreviewUpdate = true;
			}
		
			needsPurchaseListUpdate = false;
		}
		
		// This runs after the list rebuild in the same frame, so selectedPurchaseItem already
		// points at a live row.
		if(needsPreviewUpdate)
		{
			string selectedItemName = selectedPurchaseItem.itemName;
			Dictionary<string, System.Object> shopDictionary = GameParameters.GetInstance().GetShopDictionary(MenuManager.getInstance().selectedShopType);
			Dictionary<string, System.Object> selectedItemDictionary = (Dictionary<string, System.Object>)shopDictionary[selectedPurchaseItem.itemName];
			
			string itemAtlas = (string) selectedItemDictionary["atlas"];

			// The atlas is a prefab under Resources named by the entry's atlas field, and its
			// UIAtlas component feeds the preview sprite.
			itemSprite.atlas = ((GameObject)Resources.Load(itemAtlas, typeof(GameObject))).GetComponent<UIAtlas>();
			itemSprite.spriteName = (string) selectedItemDictionary["sprite_name"];
			itemSprite.MakePixelPerfect();
			purchaseNameLabel.text = Localization.instance.Get("shop_"+selectedItemName+"_name");

			int itemAmount = PlayerParameters.getInstance().GetItemAmount(selectedItemName);
			bool itemUnique = (bool) selectedItemDictionary["unique"];

			// Currency packs have reward type coin or fist. For them, as for unique entries, the
			// owned quantity is hidden.
			bool itemGivesMoney = ((string) selectedItemDictionary["reward_type"]).CompareTo("coin") == 0 || ((string) selectedItemDictionary["reward_type"]).CompareTo("fist") == 0;
			
			// A unique entry that is already owned cannot be bought again, so its buy button is
			// hidden.
			if(itemUnique && itemAmount > 0)
			{
				NGUITools.SetActive(purchaseButton, false);
			}
			else
			{
				NGUITools.SetActive(purchaseButton, true);
			}
			
			if(itemUnique || itemGivesMoney)
			{
				NGUITools.SetActive(quantityLabel.gameObject, false);
			}
			else
			{
				NGUITools.SetActive(quantityLabel.gameObject, true);
				quantityLabel.text = string.Format(Localization.instance.Get("shop_item_quantity"),itemAmount.ToString());
			}
			
			bool isRealMoney = (bool) selectedItemDictionary["real_money"];
			if(isRealMoney)
			{
				NGUITools.SetActive(costSprite.gameObject, false);
				// An empty price means the store's product list has not loaded yet. The label then
				// shows a dash, and IapLoaded fills it in later.
				string realMoneyPrice = IAPManager.instance.GetProductPrice(GetSelectedObjectId());
				
				costLabel.font = ForeignFontManager.instance.GetRealMoneyPriceFont();
				// Real-money prices are centered at a fixed spot because no currency icon sits
				// beside them. In-game costs below are right-aligned, further right, next to the
				// icon.
				costLabel.pivot = UIWidget.Pivot.Center;
				costLabel.transform.localPosition = new Vector3(395f, -48f, -2f);
				
				if(!string.IsNullOrEmpty(realMoneyPrice))
				{
					costLabel.text = realMoneyPrice;
				}
				else
				{
					costLabel.text =  "-";
				}
			}
			else
			{
				costLabel.text = selectedItemDictionary["cost"]+"";
				costLabel.font = ForeignFontManager.instance.GetFont();
				costLabel.pivot = UIWidget.Pivot.Right;
				costLabel.transform.localPosition = new Vector3(483f, -48f, -2f);
				
				// The fists flag picks the icon here, and in OnPurchase it picks which balance
				// pays.
				bool useFists = (bool) selectedItemDictionary["fists"];
				NGUITools.SetActive(costSprite.gameObject, true);
				if(useFists)
				{	
					costSprite.spriteName = "iconPaddos";
				}
				else
				{
					costSprite.spriteName = "iconCoin";
				}
			}
			
			needsPreviewUpdate = false;
		}
		
		// Counts down once per frame. On reaching 0 it re-measures the opened entry and
		// re-positions every row, so a start value of 20 fires on the 20th Update after enabling.
		if(shouldUpdateImmediatelyOpenedItem > 0)
		{
			shouldUpdateImmediatelyOpenedItem--;
			if(shouldUpdateImmediatelyOpenedItem <= 0)
			{
				Debug.Log("Artificial items height update.");
				selectedPurchaseItem.UpdateItemHeight();
				UpdateItemsPosition();
			}
		}
		
	}
	
	/// <summary>
	/// Runs when the store's product list loads. It refreshes only the price label of the selected
	/// entry, and only when that entry is a real-money one.
	/// </summary>
	void IapLoaded()
	{
		Dictionary<string, System.Object> shopDictionary = GameParameters.GetInstance().GetShopDictionary(MenuManager.getInstance().selectedShopType);
		Dictionary<string, System.Object> selectedItemDictionary = (Dictionary<string, System.Object>)shopDictionary[selectedPurchaseItem.itemName];

		bool isRealMoney = (bool) selectedItemDictionary["real_money"];
		if(isRealMoney)
		{
			string realMoneyPrice = IAPManager.instance.GetProductPrice(GetSelectedObjectId());
			if(!string.IsNullOrEmpty(realMoneyPrice))
			{
				costLabel.text = realMoneyPrice;
			}
			else
			{
				costLabel.text =  "-";
			}
		}
	}
				
	public override void OnBack()
	{
		// Purchases made during this visit are reported to the online account once, on leaving.
		if(madeChanges)
		{
			OnlineAccountManager.instance.ImportantChange();
		}
		
		MenuManager.getInstance().GoToScene(MenuManager.EMenuState.ShopScene);
	}
	
	/// <summary>
	/// Called with the clicked row. A new row unselects the old one, moves the selection and
	/// schedules a preview refresh. Clicking the same row only re-lays the rows, which picks up its
	/// changed height.
	/// </summary>
	public void OnItemClicked(PurchaseItem item)
	{
		if(item != selectedPurchaseItem)
		{
			selectedPurchaseItem.Unselect();
			selectedPurchaseItemName = item.itemName;
			UpdateItemsPosition();
			selectedPurchaseItem = item;
			needsPreviewUpdate = true;
		}
		else
		{
			UpdateItemsPosition();
		}
		
		// Springs the scroll panel to x 0 and z 0 while keeping its current vertical scroll.
		SpringPanel.Begin(purchaseList.transform.parent.gameObject, new Vector3(0,purchaseList.transform.parent.localPosition.y,0), 1000);
	}
	
	/// <summary>
	/// Sorts rows in place by game object name, ascending. For each i, any earlier row with a
	/// larger name is swapped with it, so afterwards the first i+1 rows are in order. Example:
	/// item12, item10, item11 becomes item10, item11, item12.
	/// </summary>
	private void SortItemsList(MenuScrollViewItem[] itemsList)
	{
		for(int i = 1; i<itemsList.Length; i++)
		{
			for(int j = 0; j < i; j++)
			{
				if(itemsList[j].gameObject.name.CompareTo(itemsList[i].gameObject.name) > 0)
				{
					MenuScrollViewItem aux = itemsList[j];
					itemsList[j] = itemsList[i];
					itemsList[i] = aux;
				}
			}
		}
	}
	
	/// <summary>
	/// Re-lays the rows in name order using their current heights. Only rows not already at their
	/// target y get a tween.
	/// </summary>
	private void UpdateItemsPosition()
	{
		MenuScrollViewItem[] itemsList = purchaseList.GetComponentsInChildren<MenuScrollViewItem>();
		
		// Sorting by name restores creation order before the rows are stacked.
		SortItemsList(itemsList);
		
		float height = 0; 
		foreach(MenuScrollViewItem item in itemsList)
		{
			if(item.gameObject.transform.localPosition.y != height)
			{
				TweenPosition.Begin(item.gameObject, PurchaseItem.stateChangeDuration, new Vector3(0f,height,0f));
			}
	
			height -= item.GetHeight();
			height -= addedSpaceBetweenItems;
		}
	}
	
	/// <summary>
	/// Pays for the selected entry. A real-money entry goes to the store only once its price is
	/// known, and otherwise an information popup opens. A currency entry checks and deducts the
	/// balance here and then completes at once.
	/// </summary>
	public void OnPurchase()
	{
		Dictionary<string, System.Object> shopDictionary = GameParameters.GetInstance().GetShopDictionary(MenuManager.getInstance().selectedShopType);
		Dictionary<string, System.Object> selectedItemDictionary = (Dictionary<string, System.Object>)shopDictionary[selectedPurchaseItemName];
		
		bool isRealMoney = (bool) selectedItemDictionary["real_money"];
		if(isRealMoney)
		{
			string realMoneyPrice = IAPManager.instance.GetProductPrice(GetSelectedObjectId());
			if(!string.IsNullOrEmpty(realMoneyPrice))
			{
				// OnRealMoneyPurchaseSucceeded is this class's entry point for a finished
				// real-money purchase.
				IAPManager.instance.BuyNonConsumableProduct(GetSelectedObjectId(), Localization.instance.Get("shop_"+ selectedPurchaseItemName + "_name"), this.gameObject);
			}
			else
			{
				PopUpMainPanel.informationKey = "purchase_not_available";
				MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.Information);
			}
		}
		else
		{
			bool useFists = (bool) selectedItemDictionary["fists"];
			// Same long-then-int unboxing as perks_condition.
			int itemPrice = (int)(long) selectedItemDictionary["cost"];

			// An equal balance is enough: with 50 coins, an item costing 50 is bought and leaves
			// 0.
			if( (useFists && PlayerParameters.getInstance().getMoneyFist() >= itemPrice) ||
				(!useFists && PlayerParameters.getInstance().getMoneyCoin() >= itemPrice) )
			{
				if(useFists)
				{
					// The price is paid by adding its negated value.
					PlayerParameters.getInstance().addMoneyFist(-itemPrice);
				}
				else
				{
					PlayerParameters.getInstance().addMoneyCoin(-itemPrice);
				}
				
				OnPurchaseSuceeded();
			}
			else
			{
				SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.BuyNotOk);
				Debug.Log("Not enough money!");
			}
		}
	}
	
	public override void OnRealMoneyPurchaseSucceeded()
	{
		Debug.Log("Real money purchase succeeded!");
		OnPurchaseSuceeded();
	}
	
	/// <summary>
	/// Grants one unit of the selected entry and its effects, then saves. A unique entry flies to
	/// its row's check mark and loses the buy button. A coin or fist pack adds its reward and flies
	/// to the money panel. An entry with an empty reward type flies to the quantity label, and any
	/// other non-empty reward type plays no animation.
	/// </summary>
	public void OnPurchaseSuceeded()
	{
		Dictionary<string, System.Object> shopDictionary = GameParameters.GetInstance().GetShopDictionary(MenuManager.getInstance().selectedShopType);
		Dictionary<string, System.Object> selectedItemDictionary = (Dictionary<string, System.Object>)shopDictionary[selectedPurchaseItemName];
		
		SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.BuyOk);
		
		PlayerParameters.getInstance().AddItemAmount(selectedPurchaseItemName,1);

		GameEventManager.ItemPurchased(MenuManager.getInstance().selectedShopType,selectedPurchaseItemName);
		
		if((bool) selectedItemDictionary["unique"])
		{
			PlayItemBoughtAnimation(FlyingDestinationType.CurrentItemCheck);
			NGUITools.SetActive(purchaseButton, false);
		}
		else
		{
			string rewardType = (string) selectedItemDictionary["reward_type"];
			if(rewardType.CompareTo(string.Empty) != 0)
			{
				int rewardAmount = (int)(long) selectedItemDictionary["reward_amount"];

				if(rewardType.CompareTo("coin") == 0)
				{
					PlayerParameters.getInstance().addMoneyCoin(rewardAmount);
					PlayItemBoughtAnimation(FlyingDestinationType.MoneyObject);
				}
				else if(rewardType.CompareTo("fist") == 0)
				{
					PlayerParameters.getInstance().addMoneyFist(rewardAmount);
					PlayItemBoughtAnimation(FlyingDestinationType.MoneyObject);
				}
			}
			else
			{
				PlayItemBoughtAnimation(FlyingDestinationType.AlreadyHaveLabel);
			}
		}
		
		// Cheat packs additionally apply their contents.
		if(MenuManager.getInstance().selectedShopType == MenuManager.EShopType.CheatPacks)
		{
			PlayerParameters.getInstance().ProvideCheatPack(selectedPurchaseItemName);
		}
		
		// One save at the end covers the amount, reward and currency changes made above.
		PlayerParameters.getInstance().Save();
		madeChanges = true;
	}
	
	/// <summary>
	/// Where the flying copy of the item image lands.
	/// </summary>
	private enum FlyingDestinationType
	{
		AlreadyHaveLabel,
		CurrentItemCheck,
		MoneyObject
	}
	
	/// <summary>
	/// Spawns a ShopFlyingItem under flyingItemsPanel at the preview sprite's position and gives it
	/// a copy of the preview sprite as its first child. It then sends the flyer toward the chosen
	/// target. The quantity-label target is shifted 100 units to the right.
	/// </summary>
	private void PlayItemBoughtAnimation(FlyingDestinationType destination)
	{
		Vector3 destinationPosition = Vector3.zero;
		if(destination == FlyingDestinationType.AlreadyHaveLabel)
		{
			destinationPosition = GetRootPosition(quantityLabel.gameObject) + new Vector3(100f, 0f, 0f);
		}
		else if(destination == FlyingDestinationType.CurrentItemCheck)
		{
			destinationPosition = GetRootPosition(selectedPurchaseItem.checkSprite);
		}
		else if(destination == FlyingDestinationType.MoneyObject)
		{
			destinationPosition = GetRootPosition(MoneyPanel);
		}
		
		GameObject newOb = NGUITools.AddChild(flyingItemsPanel, shopFlyingItemPrefab);
		
		
		newOb.transform.localPosition = GetRootPosition(itemSprite.gameObject);
		GameObject itemImage = (GameObject)GameObject.Instantiate(itemSprite.gameObject);
		itemImage.transform.parent = newOb.transform;
		itemImage.transform.localPosition = Vector3.zero;
		itemImage.transform.localScale = itemSprite.transform.localScale;
		// The flyer reports back with this item name, which may no longer be the selection by the
		// time it lands.
		newOb.GetComponent<ShopFlyingItem>().GoTo(destinationPosition, selectedPurchaseItemName);
	}
	
	/// <summary>
	/// Finishes a purchase visually once its flyer lands. For a unique entry, every row with that
	/// name gets its check and the list is rebuilt, since owning one more entry can move the unlock
	/// separator. Currency packs raise the animation-ended event. A plain item updates the quantity
	/// label, only if it is still selected, with a short scale pop from 1.3 down to 1.
	/// </summary>
	public void FlyingItemArrived(string itemName)
	{
		Dictionary<string, System.Object> shopDictionary = GameParameters.GetInstance().GetShopDictionary(MenuManager.getInstance().selectedShopType);
		Dictionary<string, System.Object> selectedItemDictionary = (Dictionary<string, System.Object>)shopDictionary[itemName];
		
		if((bool) selectedItemDictionary["unique"])
		{
			PurchaseItem[] purchaseItems = purchaseList.GetComponentsInChildren<PurchaseItem>();
			foreach(PurchaseItem purchaseItem in purchaseItems)
			{
				if(purchaseItem.itemName.CompareTo(itemName) == 0)
				{
					purchaseItem.Check();
				}
			}
			needsPurchaseListUpdate = true;
		}
		
		string rewardType = (string) selectedItemDictionary["reward_type"];
		if(rewardType.CompareTo(string.Empty) != 0)
		{
			if(rewardType.CompareTo("coin") == 0 || rewardType.CompareTo("fist") == 0)
			{
				GameEventManager.CurrencyPackAnimationEnded();
			}
		}
		else
		{
			if(itemName.CompareTo(selectedPurchaseItemName) == 0)
			{
				int itemAmount = PlayerParameters.getInstance().GetItemAmount(itemName);
				quantityLabel.text = string.Format(Localization.instance.Get("shop_item_quantity"),itemAmount.ToString());
				
				quantityLabel.transform.parent.localScale = new Vector3(1.3f,1.3f,1f);
				TweenScale.Begin(quantityLabel.transform.parent.gameObject, 0.2f, new Vector3(1f,1f,1f));
			}
		}
	}
	
	/// <summary>
	/// Adds local positions up the parent chain until it reaches an object carrying MenuScene or
	/// UIAnchor, giving a position relative to that ancestor. The parents' scale and rotation are
	/// ignored, and the target must have such an ancestor.
	/// </summary>
	private Vector3 GetRootPosition(GameObject target)
	{
		Vector3 rootPosition = target.transform.localPosition;
		for (Transform parent = target.transform.parent;
			(parent.gameObject.GetComponent<MenuScene>() == null) && (parent.gameObject.GetComponent<UIAnchor>() == null);
			parent = parent.parent)
		{
			rootPosition += parent.localPosition;
		}
		
		return rootPosition;
	}
	
	/// <summary>
	/// Returns the store product id of the selected entry, taken from amazon_id or android_id
	/// depending on Tweakables.useAmazonIAPInsteadOfGooglePlay.
	/// </summary>
	private string GetSelectedObjectId()
	{
		Dictionary<string, System.Object> shopDictionary = GameParameters.GetInstance().GetShopDictionary(MenuManager.getInstance().selectedShopType);
		Dictionary<string, System.Object> selectedItemDictionary = (Dictionary<string, System.Object>)shopDictionary[selectedPurchaseItem.itemName];
		
		if(Tweakables.useAmazonIAPInsteadOfGooglePlay)
		{
			return (string) selectedItemDictionary["amazon_id"];
		}
		else
		{
			return (string) selectedItemDictionary["android_id"];
		}
	}
	
	/// <summary>
	/// Greys out the buy button and turns off its collider so it takes no clicks. EnableBuyButton
	/// restores the buy sprite and the collider.
	/// </summary>
	void DisableBuyButton()
	{
		purchaseButton.GetComponentInChildren<UISprite> ().spriteName = "btLarge_Disabled";
		purchaseButton.GetComponent<UIImageButton>().normalSprite = "btLarge_Disabled";
		purchaseButton.GetComponent<UIImageButton>().hoverSprite = "btLarge_Disabled";
		purchaseButton.GetComponent<BoxCollider>().enabled = false;
		purchaseButton.GetComponentInChildren<UISprite> ().MakePixelPerfect ();
	}
	
	void EnableBuyButton()
	{
		purchaseButton.GetComponentInChildren<UISprite> ().spriteName = "btBuy_Up";
		purchaseButton.GetComponent<UIImageButton>().normalSprite = "btBuy_Up";
		purchaseButton.GetComponent<UIImageButton>().hoverSprite = "btBuy_Up";
		purchaseButton.GetComponent<BoxCollider>().enabled = true;
		purchaseButton.GetComponentInChildren<UISprite> ().MakePixelPerfect ();
	}
}
