/*
 * Acts as the one persistent in-app purchase coordinator for either Google Play or Amazon, chosen
 * by Tweakables.useAmazonIAPInsteadOfGooglePlay. On enable it subscribes to that store's Prime31
 * events, and on start it initializes billing or asks for product data. Product ids come from
 * skins, characters, attacks and shop entries that cost real money. Store callbacks fill the price
 * lists and the owned-item list, which purchases and restores then read. A purchase sets isBuying
 * and opens a loading popup; PurchaseSucceeded or PurchaseFailed closes or replaces that popup and
 * clears the flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;
using System;

public class IAPManager : MonoBehaviour
{	
	/// singleton structure
	private static IAPManager mInst;
	/// <summary>
	/// Set once this component is disabled, so the instance getter stops finding or creating a
	/// replacement and returns the stored reference instead.
	/// </summary>
	private static bool isDisabled;
	/// <summary>
	/// Lazy singleton access: it reuses an IAPManager already in the scene if there is one,
	/// otherwise it creates a GameObject that survives scene loads and adds the component to it.
	/// </summary>
	public static IAPManager instance
	{
		get
		{
			if (mInst == null && !isDisabled)
			{
				mInst = FindObjectOfType(typeof(IAPManager)) as IAPManager;
				if (mInst == null)
				{
					GameObject go = new GameObject("IAPManager");
					DontDestroyOnLoad(go);
					mInst = go.AddComponent<IAPManager>();
				}
			}
			return mInst;
		}
	}

	/// <summary>
	/// Keeps the first instance and destroys the whole GameObject of any later copy, so only one
	/// object stays subscribed to store events.
	/// </summary>
	void Awake()
	{
		if (mInst == null || mInst == this)
		{
			mInst = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}
	
	///////////////// Event Handling //////////////
	
	public void OnDisable()
	{
		// Raised before unsubscribing so that nothing disabled here can be recreated through the
		// instance getter.
		isDisabled = true;
		// The store flag is read again here, so it has to hold the same value it had in OnEnable,
		// or handlers from the other store's event set would stay attached.
		if(!Tweakables.useAmazonIAPInsteadOfGooglePlay){
			GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
			GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
			GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
			GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
			GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
			GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
			GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
			GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
		}else{
			AmazonIAPManager.itemDataRequestFailedEvent -= amitemDataRequestFailedEvent;
			AmazonIAPManager.itemDataRequestFinishedEvent -= amitemDataRequestFinishedEvent;
			AmazonIAPManager.purchaseFailedEvent -= ampurchaseFailedEvent;
			AmazonIAPManager.purchaseSuccessfulEvent -= ampurchaseSuccessfulEvent;
			AmazonIAPManager.purchaseUpdatesRequestFailedEvent -= ampurchaseUpdatesRequestFailedEvent;
			AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent -= ampurchaseUpdatesRequestSuccessfulEvent;
			AmazonIAPManager.onSdkAvailableEvent -= amonSdkAvailableEvent;
			AmazonIAPManager.onGetUserIdResponseEvent -= amonGetUserIdResponseEvent;
		}
	}
	
	private void OnEnable()
	{
		// Subscribes to only one store's event set; the handlers for the other store are never
		// attached.
		if(!Tweakables.useAmazonIAPInsteadOfGooglePlay){
			GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
			GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
			GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
			GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
			GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
			GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
			GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
			GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
		}else{
			AmazonIAPManager.itemDataRequestFailedEvent += amitemDataRequestFailedEvent;
			AmazonIAPManager.itemDataRequestFinishedEvent += amitemDataRequestFinishedEvent;
			AmazonIAPManager.purchaseFailedEvent += ampurchaseFailedEvent;
			AmazonIAPManager.purchaseSuccessfulEvent += ampurchaseSuccessfulEvent;
			AmazonIAPManager.purchaseUpdatesRequestFailedEvent += ampurchaseUpdatesRequestFailedEvent;
			AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent += ampurchaseUpdatesRequestSuccessfulEvent;
			AmazonIAPManager.onSdkAvailableEvent += amonSdkAvailableEvent;
			AmazonIAPManager.onGetUserIdResponseEvent += amonGetUserIdResponseEvent;
		}
	}

	/// public members
	public bool isBuying { get ; private set; }
	/// <summary>
	/// Raised with no arguments after either store returns its product list, so listeners can read
	/// prices through GetProductPrice.
	/// </summary>
	public delegate void IAPManagerEvents();
	public event IAPManagerEvents ProductsListLoaded;

	/// private members
	private List<GoogleSkuInfo> productsList;
	/// <summary>
	/// Null until the Amazon item data request finishes, and the Google productsList stays null
	/// until the inventory query succeeds; while the list for the active store is null, restores
	/// fail and prices are null.
	/// </summary>
	private List<AmazonItem> amazonProductsList;
	/// <summary>
	/// Product ids the player owns, taken from store inventory, purchase updates and successful
	/// purchases. Entries are appended with no duplicate check.
	/// </summary>
	private List<string> alreadyPurchasedItems = new List<string>();
	/// <summary>
	/// These three fields hold the single pending Amazon purchase between initiatePurchaseRequest
	/// and the success event, because the Amazon success handler receives only a receipt.
	/// </summary>
	private string currentAmazonPurchaseId;
	private string currentAmazonPurchaseLocalizedObjectName;
	private GameObject currentAmazonPurchaseOwner;

	/// <summary>
	/// Google only initializes here and loads products once billingSupportedEvent fires; Amazon
	/// requests product data right away.
	/// </summary>
	void Start()
	{
		Debug.Log("Start IAPManager.");

		isBuying = false;
		if(!Tweakables.useAmazonIAPInsteadOfGooglePlay){
			IAP.init(@"YOUR_GOOGLE_PLAY_PUBLIC_KEY");
		 }else{
			 // Amazon
			 GetProducts();
		 }

	}
	/**
	 * Get all products from all stuff in game
	 */
	private void GetProducts(){
		
		// Three id lists are gathered at once, one each for Apple, Android and Amazon, but only
		// the lists for the active store are sent below.
		List<string> itemList = new List<string>();
		List<string> androidItemList = new List<string>();
		List<string> amazonItemList = new List<string>();
		
		// Skins
		foreach(KeyValuePair<string, List<SkinInfo>> kvp in GameParameters.GetInstance().skinSettingsDictionary){
			List<SkinInfo> skins = kvp.Value;
			foreach (SkinInfo s in skins){
				// Only items flagged as real-money purchases count, and empty or null ids are
				// skipped on each platform.
				if(s.costsRealMoney){
					if(!string.IsNullOrEmpty(s.appleId)) 		itemList.Add(s.appleId);
					if(!string.IsNullOrEmpty(s.androidId)) 		androidItemList.Add(s.androidId);
					if(!string.IsNullOrEmpty(s.amazonId)) 		amazonItemList.Add(s.amazonId);
				}
			}
		}
		
		// Player characters SKins
		foreach(KeyValuePair<string, PlayerCharacter> kvp in PlayerParameters.getInstance().charactersDict){
			PlayerCharacter character = kvp.Value;
			// The character's own ids are added only if the character costs real money, but its
			// attacks are checked separately, so a free character can still add paid attacks.
			if(character.costsRealMoney){
				if(!string.IsNullOrEmpty(character.appleId)) 		itemList.Add(character.appleId);
				if(!string.IsNullOrEmpty(character.androidId)) 		androidItemList.Add(character.androidId);
				if(!string.IsNullOrEmpty(character.amazonId)) 		amazonItemList.Add(character.amazonId);
			}

			// Attacks
			foreach (PlayerAttack pa in character.attackList){
				if(pa.costsRealMoney){
					if(!string.IsNullOrEmpty(pa.appleId)) 		itemList.Add(pa.appleId);
					if(!string.IsNullOrEmpty(pa.androidId)) 		androidItemList.Add(pa.androidId);
					if(!string.IsNullOrEmpty(pa.amazonId)) 		amazonItemList.Add(pa.amazonId);
				}
			}
		}
		
		// Shop
		foreach(KeyValuePair<string, object> kvp in GameParameters.GetInstance().shopSettings){
			 // Each shop entry must be a nested Dictionary<string, object> holding a bool under
			 // "real_money" and string or null values under the three id keys; a missing key or a
			 // wrong type throws and stops collection.
			 Dictionary<string, object> subCategories = (Dictionary<string, object>)kvp.Value;

			 foreach(KeyValuePair<string, object> kvp2 in subCategories){
				 Dictionary<string, object> entry = (Dictionary<string, object>)kvp2.Value;
				 
				 bool costsRealMoney = (bool)entry["real_money"];


				 if(costsRealMoney && !string.IsNullOrEmpty((string) entry["apple_id"])){
					 itemList.Add((string)entry["apple_id"]);
				 }

				 if(costsRealMoney && !string.IsNullOrEmpty((string) entry["android_id"])){
					 androidItemList.Add((string)entry["android_id"]);
				 }
				
				if(costsRealMoney && !string.IsNullOrEmpty((string) entry["amazon_id"])){
					 amazonItemList.Add((string)entry["amazon_id"]);
				 }
			 }
		}

		// Google mode sends both the Apple and Android id arrays to IAP.requestProductData; its
		// callback only logs, and productsList is set only in queryInventorySucceededEvent.
		if (!Tweakables.useAmazonIAPInsteadOfGooglePlay) {
			string[] itemArray = itemList.ToArray();
			string[] androidItemArray = androidItemList.ToArray();

			Debug.Log("Request product data.");
			IAP.requestProductData(itemArray, androidItemArray, (List<IAPProduct> productList) => {
				Debug.Log("IAPM: Product list received");
				Utils.logObject( productList );
			});

		} else {

			string[] amazonItemArray = amazonItemList.ToArray ();
		
			// The result comes back through amitemDataRequestFinishedEvent or
			// amitemDataRequestFailedEvent.
			AmazonIAP.initiateItemDataRequest (amazonItemArray);
		}
		
	}
	
	/// <summary>
	/// Started from both failure handlers. It waits 30 seconds and then runs the full collection
	/// and request again; each failure starts one more coroutine, so retries go on until a request
	/// succeeds.
	/// </summary>
	IEnumerator RetryProductList ()
	{
		yield return new WaitForSeconds (30);
		
		Debug.Log ("IAPM: Retry to get products list");
		
		GetProducts ();
	}

	void Update()
	{
		
	}
	
	/// <summary>
	/// Buys a non-consumable product with the given product id.
	/// </summary>
	public void BuyNonConsumableProduct( string productId, string productLocalizedName, GameObject owner )
	{
		// An owned id skips the store call: it shows the restored popup and notifies the owner
		// right away, and isBuying is left unchanged.
		if (alreadyPurchasedItems.Contains (productId)) {
			// Item already owned; restore
			Debug.Log ("Item already owned; restore.");
			
			PopUpMainPanel.informationKey = "purchase_restored";
			PopUpMainPanel.informationParam = productLocalizedName;
		
			MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.Information);
			
			owner.SendMessage("OnRealMoneyPurchaseSucceeded");
		
			return;
		}
		
		// isBuying has to be set before the store call, because PurchaseFailed does nothing unless
		// it is true.
		isBuying = true;
		PopUpMainPanel.informationKey = "buy_product";
		MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.Loading);
		
		// The Google result arrives in this callback, while the Amazon result arrives later in
		// ampurchaseSuccessfulEvent or ampurchaseFailedEvent.
		if (!Tweakables.useAmazonIAPInsteadOfGooglePlay) {
			IAP.purchaseNonconsumableProduct( productId, (bool success) => {
				Debug.Log("IAPM: Did purchase non consumable product: " + success);
				if(success){
					PurchaseSucceeded( productId, productLocalizedName, owner );
				}else{	
					PurchaseFailed();
				}
			});
		} else {
			// A second purchase started before the Amazon event arrives overwrites these fields,
			// so the success handler then credits the later product and owner.
			currentAmazonPurchaseId = productId;
			currentAmazonPurchaseLocalizedObjectName = productLocalizedName;
			currentAmazonPurchaseOwner = owner;
			
			AmazonIAP.initiatePurchaseRequest(productId);
		}
	}
	
	/// <summary>
	/// Shared end point for both stores. It records ownership, tells the owner object through
	/// SendMessage, replaces the loading popup or closes it for Amazon, and then clears isBuying.
	/// </summary>
	void PurchaseSucceeded( string productId, string productLocalizedName, GameObject owner )
	{
		// Store item for when player clicks the RestorePurchases Button
		alreadyPurchasedItems.Add( productId );
		
		// The owner must have an OnRealMoneyPurchaseSucceeded method; SendMessage by default
		// requires a receiver.
		owner.SendMessage("OnRealMoneyPurchaseSucceeded");
		
		bool showSucceessPanel = true; // DISABLED FOR AMAZON because of their receipt system
		
		// DISABLED FOR AMAZON because of their sub-optimal receipt system
		if(Tweakables.useAmazonIAPInsteadOfGooglePlay){
			showSucceessPanel = false;
		}
		
		if(showSucceessPanel){
			PopUpMainPanel.informationKey = "purchase_succeeded";
			PopUpMainPanel.informationParam = productLocalizedName;
			
			MenuManager.getInstance().ChangePopUp(PopUpMainPanel.EPopUpType.Information);
		}else{
			MenuManager.getInstance().ClosePopUp();
		}
		
		isBuying = false;
	}
	
	void PurchaseFailed(){
		// The isBuying guard makes this run at most once per purchase. With Google, the callback
		// and purchaseFailedEvent can both call it, and the first call clears the flag, so the
		// second call does nothing.
		if (isBuying) {
			bool showUnsuccessPanel = true; // DISABLED FOR AMAZON because of their receipt system

			if(Tweakables.useAmazonIAPInsteadOfGooglePlay){
				showUnsuccessPanel = false;
			}
			if(showUnsuccessPanel){
				SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.BuyNotOk );
				
				PopUpMainPanel.informationKey = "purchase_failed";
				MenuManager.getInstance().ChangePopUp(PopUpMainPanel.EPopUpType.Information);
			}else{
				MenuManager.getInstance().ClosePopUp();  
			}

			isBuying = false;
		}
	}

	public void RestorePurchases()
	{
		PopUpMainPanel.informationKey = "restoring_purchases";
	
		MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.Loading);
		

		// A restore counts as successful only after the active store has returned its product
		// list; until then nothing is unlocked and the failure popup is shown.
		if((Tweakables.useAmazonIAPInsteadOfGooglePlay && amazonProductsList != null) || (!Tweakables.useAmazonIAPInsteadOfGooglePlay && productsList != null)){
			// Duplicate ids in the list are harmless because RestorePurchase leaves already
			// unlocked or owned items as they are.
			foreach(string purchasedItemString in alreadyPurchasedItems){
				RestorePurchase(purchasedItemString);
			}
			
			// Runs only after every id has been applied, so the save in DidRestorePurchases
			// includes all unlocks.
			DidRestorePurchases(true);
		}else{
			DidRestorePurchases(false);

		}
			
		
	}
	
	/// <summary>
	/// Unlocks the first item whose id matches. It searches skins, then characters and their
	/// attacks, then shop entries, and returns at the first match. An id with no match is only
	/// logged.
	/// </summary>
	private void RestorePurchase (string productId)
	{
		Debug.Log("Restoring purchase " + productId);
		
		// Skins
		foreach(KeyValuePair<string, List<SkinInfo>> kvp in GameParameters.GetInstance().skinSettingsDictionary){
			List<SkinInfo> skins = kvp.Value;
			foreach (SkinInfo s in skins){
				if(s.costsRealMoney){
					bool skinFound = false;
					// Skins and shop entries pick the Android or Amazon id based on the store
					// flag, while characters and attacks below are matched through GetId().
					if(!Tweakables.useAmazonIAPInsteadOfGooglePlay && !string.IsNullOrEmpty(s.androidId) && s.androidId.Equals(productId))skinFound = true;
					if(Tweakables.useAmazonIAPInsteadOfGooglePlay && !string.IsNullOrEmpty(s.amazonId) && s.amazonId.Equals(productId))skinFound = true;
					
					if(skinFound){
						if( PlayerParameters.getInstance().GetStatusLockedForSkin( s.name, s.initialStatusLocked ) != PlayerParameters.EStatusLocked.Unlocked ) {
							Debug.Log("-> Restore skin " + s.name);
							PlayerParameters.getInstance().SetStatusLockedForSkin( s.name, PlayerParameters.EStatusLocked.Unlocked );
						}else{
							Debug.Log("-> Skin " + s.name + " already unlocked.");
						}
						// Returning here stops the search, so an id shared by several items only
						// restores the first one found.
						return;
					}
				}
			}
		}
		
		// Player characters SKins
		foreach(KeyValuePair<string, PlayerCharacter> kvp in PlayerParameters.getInstance().charactersDict){
			PlayerCharacter character = kvp.Value;
			if(character.costsRealMoney){
				
				// Only characters that cost real money are compared, but the attack loop below
				// runs for every character.
				string characterIAPId = character.GetId();
				
				bool iapFound = (!string.IsNullOrEmpty(characterIAPId) && characterIAPId.Equals(productId));
					
				if(iapFound){
					if( character.statusLocked != PlayerParameters.EStatusLocked.Unlocked ) {
						Debug.Log("-> Restore character " + character.name);
						character.statusLocked = PlayerParameters.EStatusLocked.Unlocked;
					}else{
						Debug.Log("-> Character " + character.name + " already unlocked.");
					}
					return;
				}
			}
	
			// Attacks
			foreach (PlayerAttack pa in character.attackList){
				
				// Attacks are matched without checking costsRealMoney, so any attack with a
				// matching non-empty id is unlocked.
				string attackIAPId = pa.GetId();
				
				bool iapFound = (!string.IsNullOrEmpty(attackIAPId) && attackIAPId.Equals(productId));
				
				if(iapFound){
					if( pa.statusLocked != PlayerParameters.EStatusLocked.Unlocked ) {
						Debug.Log("-> Restore attack " + pa.attackName);
						pa.statusLocked = PlayerParameters.EStatusLocked.Unlocked;
					}else{
						Debug.Log("-> Attack " + pa.attackName + " already unlocked.");
					}
					return;
				}
			}
		}
		
		// Shop
		foreach(KeyValuePair<string, object> kvp in GameParameters.GetInstance().shopSettings){
			 // This code reads the shop entry keys the same way GetProducts does, so the same
			 // entry layout is required.
			 Dictionary<string, object> subCategories = (Dictionary<string, object>)kvp.Value;

			 foreach(KeyValuePair<string, object> kvp2 in subCategories)
			 {
				 Dictionary<string, object> entry = (Dictionary<string, object>)kvp2.Value;
				 
				bool costsRealMoney = (bool)entry["real_money"];
				 
				 if(costsRealMoney){
					 bool productFound = false;
					 if(Tweakables.useAmazonIAPInsteadOfGooglePlay){
						string amazonId = (string)entry["amazon_id"];
						
						if(!string.IsNullOrEmpty(amazonId) && amazonId.Equals(productId)) {
							productFound = true;
						}
					 }else{ 
						 string androidId = (string)entry["android_id"];
						 
						 if(!string.IsNullOrEmpty(androidId) && androidId.Equals(productId)) {
							 productFound = true;
						 }
					 }
				
					if(productFound){
						 
						 // A pack is granted only when none is held. For example, an amount of 0
						 // becomes 1 and the pack contents are provided, while an amount of 2 is
						 // only logged as owned.
						 if(PlayerParameters.getInstance().GetItemAmount(kvp2.Key) <= 0){
						 	PlayerParameters.getInstance().AddItemAmount(kvp2.Key, 1); // provide the pack item
							PlayerParameters.getInstance().ProvideCheatPack( kvp2.Key );
						 }else{
							Debug.Log("-> Pack " + kvp2.Key + " already owned.");
						 }
						
						return;
					 }
				 }
			 }
		}
		
		// Reached only when no skin, character, attack or shop entry matches the id.
		Debug.Log("=> WARNING: Product id " + productId + " not found!");
	}
	
	/// <summary>
	/// Replaces the loading popup with the success or failure message, then checks cheat packs and
	/// saves the player parameters in either case.
	/// </summary>
	public void DidRestorePurchases (bool success)
	{
		if(success){

			PopUpMainPanel.informationKey = "restore_purchases_success";
		
			MenuManager.getInstance().ChangePopUp(PopUpMainPanel.EPopUpType.Information);
		}else{
			PopUpMainPanel.informationKey = "restore_purchases_failed";
			
			MenuManager.getInstance().ChangePopUp(PopUpMainPanel.EPopUpType.Information);
		}
		
		PlayerParameters.getInstance().CheckCheatPacks();
		PlayerParameters.getInstance().Save();
	}

	/// <summary>
	/// Returns the store's price string for the id, or null when the active store's list hasn't
	/// loaded yet or holds no matching entry.
	/// </summary>
	public string GetProductPrice (string productId)
	{
		bool listAvailable = productsList != null;
		if (Tweakables.useAmazonIAPInsteadOfGooglePlay) {
			listAvailable = amazonProductsList != null;
		}
		
		// The Google list is matched on productId and the Amazon list on sku.
		if (listAvailable) {
			if(!Tweakables.useAmazonIAPInsteadOfGooglePlay){
				foreach (GoogleSkuInfo item in productsList) {
					if (item.productId.Equals (productId)) {
						return item.price;
					}
				}
			}else{
				foreach (AmazonItem item in amazonProductsList) {
					if (item.sku.Equals(productId)) {
						return item.price;
					}
				}
			}
		}
		
		return null;
	}
	
	///////////////// Event Handling //////////////
		
	/// Google Play came online and is ready for interaction
	void billingSupportedEvent()
	{
		Debug.Log ("IAPM: billingSupportedEvent; GetProducts");

		// Product data is requested only after billing is confirmed, because the Google start path
		// only initializes.
		GetProducts ();
	}
	
	
	/// the connection to Google Play failed in some way
	void billingNotSupportedEvent( string error )
	{
		Debug.Log( "IAPM: billingNotSupportedEvent: " + error );
	}
	
	/// receives all the purchases and skus for the user
	void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{
		Debug.Log( string.Format( "IAPM: queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count ) );
		Utils.logObject( purchases );
		Utils.logObject( skus );
		
		// The SKU list replaces any earlier list, while purchase ids are appended, so repeated
		// queries leave duplicate ids in alreadyPurchasedItems.
		productsList = skus;
		foreach(GooglePurchase item in purchases){
			alreadyPurchasedItems.Add( item.productId );
		}
		
		// Raised only when there are subscribers, and raised again on each successful query.
		if(ProductsListLoaded != null)
			ProductsListLoaded();
	}
	
	
	/// Failed to query the inventory for some reason. See error message for more details
	void queryInventoryFailedEvent( string error )
	{
		Debug.Log( "IAPM: queryInventoryFailedEvent: " + error );

		// Each inventory failure schedules one more full product request after a delay.
		StartCoroutine( RetryProductList() );
	}
	
	
	/// Called after a purchase is made. Provides the data for you to parse and a signature that can be used to validate it
	void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature )
	{
		Debug.Log( "IAPM: purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature );
	}
	
	
	/// A purchase is made.
	void purchaseSucceededEvent( GooglePurchase purchase )
	{
		Debug.Log( "IAPM: purchaseSucceededEvent: " + purchase );
	}
	
	
	/// Failed to purchase a product. See error message for details
	void purchaseFailedEvent( string error )
	{
		Debug.Log( "IAPM: purchaseFailedEvent: " + error );
		// This path and the purchase callback can both reach PurchaseFailed; the isBuying guard
		// keeps the popup from changing twice.
		PurchaseFailed ();
	}
	
	
	/// Successfully consumed a purchase
	void consumePurchaseSucceededEvent( GooglePurchase purchase )
	{
		Debug.Log( "IAPM: consumePurchaseSucceededEvent: " + purchase );
	}
	
	
	/// Failed to consume a purchase. See error message for details
	void consumePurchaseFailedEvent( string error )
	{
		Debug.Log( "IAPM: consumePurchaseFailedEvent: " + error );
	}
	
	///////// Amazon 
	
	void amitemDataRequestFailedEvent ()
	{
		Debug.Log ("IAPM (Amazon): itemDataRequestFailedEvent");

		// The retry runs the whole collection again, not just the Amazon request.
		StartCoroutine (RetryProductList ());
	}
	
	void amitemDataRequestFinishedEvent (List<string> unavailableSkus, List<AmazonItem> availableItems)
	{
		Debug.Log ("IAPM (Amazon): itemDataRequestFinishedEvent. unavailable skus: " + unavailableSkus.Count + ", avaiable items: " + availableItems.Count);
		
		// Only the available items are kept; unavailable SKUs are counted in the log and dropped,
		// so their prices read as null.
		amazonProductsList = availableItems;

		foreach (AmazonItem ai in amazonProductsList) {
			Debug.Log ("Item " + ai.sku + ": " + ai.price);
		}

		
		// Listeners get the same event as on the Google path, so they don't need to know which
		// store answered.
		if(ProductsListLoaded != null)
			ProductsListLoaded();
	}
	
	void ampurchaseFailedEvent (string reason)
	{
		Debug.Log ("IAPM (Amazon): purchaseFailedEvent: " + reason);
		
		PurchaseFailed ();
	}
	
	void ampurchaseSuccessfulEvent (AmazonReceipt receipt)
	{
		Debug.Log ("IAPM (Amazon): purchaseSuccessfulEvent: " + receipt);
		
		// Ownership is recorded from the pending fields set in BuyNonConsumableProduct, not from
		// the receipt.
		PurchaseSucceeded( currentAmazonPurchaseId, currentAmazonPurchaseLocalizedObjectName, currentAmazonPurchaseOwner );
	}
	
	void ampurchaseUpdatesRequestFailedEvent ()
	{
		Debug.Log ("IAPM (Amazon): purchaseUpdatesRequestFailedEvent");

	}
	
	void ampurchaseUpdatesRequestSuccessfulEvent (List<string> revokedSkus, List<AmazonReceipt> receipts)
	{
		Debug.Log ("IAPM (Amazon): purchaseUpdatesRequestSuccessfulEvent. revoked skus: " + revokedSkus.Count);
		foreach (AmazonReceipt item in receipts) {
			Debug.Log(item);
		}

		
		// Each receipt's SKU is appended to the owned list; revoked SKUs are only counted in the
		// log above.
		foreach(AmazonReceipt item in receipts){
			alreadyPurchasedItems.Add( item.sku );
		}
	}
	
	void amonSdkAvailableEvent (bool isTestMode)
	{
		Debug.Log ("IAPM (Amazon): onSdkAvailableEvent. isTestMode: " + isTestMode);
	}
	
	void amonGetUserIdResponseEvent (string userId)
	{
		Debug.Log ("IAPM (Amazon): onGetUserIdResponseEvent: " + userId);
		
	}

}
