/*
 * Lists the boosters in the current game's inventory, one slot per unit owned, and lets the player
 * use them one at a time. Start builds the slots, disables the unusable ones, lays them out, and
 * closes the screen at once when there is nothing to show. OnItemSelected tracks a single
 * selection and enables the Use It button. OnUseIt consumes the booster through BoostersManager,
 * removes its slot, lays out the remaining slots again and refreshes which are enabled.
 * UnselectAll resets the button and the feedback text.
 */
using UnityEngine;
using System.Collections.Generic;

public class UsableBoostersScreen : MonoBehaviour
{
	
	public GameObject inventorySlotItemPrefab;
    public GameObject equippedItems;

    public UILabel feedbackLabel;
    public GameObject useItButton;

	/// <summary>
	/// Slot spacing in local units, used for rows of up to maxItemsPerRow slots.
	/// </summary>
	const float itemWidth = 280.0f;
	const float itemHeight = 260.0f;
	
	const int maxItemsPerRow = 5;

    /// <summary>
    /// Holds the slots in layout order; both layout loops index into it.
    /// </summary>
    private List<InventoryItemSlot> equippedItemSlotList;
    private InventoryItemSlot selectedItem;
	
	// Use this for initialization
	void Start ()
	{
        feedbackLabel.text = string.Empty;

		MenuGame currentMenuGame = MenuManager.getInstance().currentMenuGame;
        if (currentMenuGame != null && currentMenuGame.inventory != null)
		{
			Debug.Log("Creating UsableBoostersScreen.");
            this.equippedItemSlotList = new List<InventoryItemSlot>();
            int totalItems = 0;
            Dictionary<string, object> currentInventory = currentMenuGame.inventory;
            foreach (string itemTemplateID in currentMenuGame.inventory.Keys)
			{
                object amountValue = currentInventory[itemTemplateID];
                Debug.Log("AmountValue: " + amountValue.ToString());

				int itemAmount = 0;
                // The amount is boxed either as int or as long; a long is narrowed to int.
                if (amountValue.GetType() == typeof(int))
                {
                    itemAmount = (int)amountValue;
                }
                else
                {
                    itemAmount = (int)((long)amountValue);
                }
				// One slot per unit owned, so an amount of 3 creates three identical slots.
				for (int i = 0; i < itemAmount ; i++)
				{
                    totalItems++;

                    GameObject equippedItemObject = NGUITools.AddChild(this.equippedItems, this.inventorySlotItemPrefab);
                    InventoryItemSlot equippedItemSlot = equippedItemObject.GetComponent<InventoryItemSlot>();
                    equippedItemSlot.InitEquippedItem(itemTemplateID);

                    if (!BoostersManager.GetInstance().IsBoosterUsable(itemTemplateID))
                    {
                        equippedItemSlot.Disable();
                    }
                    this.equippedItemSlotList.Add(equippedItemSlot);
				}
			}
			
			//Setting the x,y positions

			//Define start item position
			float startX = 0;
			float posY = 0;

			// Up to five slots form one centred row. For example, 3 slots start at -(2)*280/2 =
			// -280, giving -280, 0 and 280. More than five slots put the first row at y 130 from x
			// -560, then the rest on a row at y -130.
			if (totalItems > maxItemsPerRow)
			{
				posY = itemHeight / 2.0f;
				startX = - 560;
			}
			else
			{
				startX = -(float)(totalItems - 1) * itemWidth / 2.0f;;
			}

			for (int i = 0; i < totalItems; i++)
			{
                GameObject itemObject = this.equippedItemSlotList[i].gameObject;
                itemObject.transform.localPosition = new Vector3(startX, posY, 0.0f);

				// After the fifth slot, the next row is centred on the remaining count. For
				// example, 7 slots give -(1)*280/2 = -140, so the two slots sit at -140 and 140.
				// There is only this one row break, so every slot past the fifth goes on the
				// second row.
				if (i == (maxItemsPerRow - 1 ))
				{
					posY = posY - itemHeight;
					startX = -(float)(totalItems - maxItemsPerRow - 1) * itemWidth / 2.0f;
				}
				else
				{
					startX = startX + itemWidth;
				}
			}

            //Reset visual selection
            this.UnselectAll();

            // An empty inventory closes the screen right away.
            if (totalItems == 0)
            {
                this.OnDone();
            }
		}
        else
        {
            this.OnDone();
        }
    }

	// Update is called once per frame
	void Update ()
    {
	}

    //Interface callbacks
    public void OnItemSelected(InventoryItemSlot item)
    {
        Debug.Log("Selected " + item.itemName);

        item.SelectInventorySlot();
        
        //Deselect previous selected item
        if (this.selectedItem != null && this.selectedItem != item)
        {
            this.selectedItem.UnselectInventorySlot();
        }
        else
        {
            useItButton.GetComponent<BoxCollider>().enabled = true;
            useItButton.GetComponent<UIImageButton>().enabled = true;
            useItButton.GetComponentInChildren<UISprite>().spriteName = "btMedium_Up";
        }

        this.selectedItem = item;

        // The description's localization key is built from the item name.
        this.feedbackLabel.text = Localization.instance.Get("shop_" + item.itemName + "_description");
    }

    public void OnUseIt()
    {
        if (this.selectedItem == null)
        {
            return;
        }

        // The selection is cleared before the slot is destroyed so no reference to it remains.
        InventoryItemSlot itemGoingToBeUnused = this.selectedItem;
        this.selectedItem = null;

        BoostersManager.GetInstance().UseBooster(itemGoingToBeUnused.itemName);

        this.equippedItemSlotList.Remove(itemGoingToBeUnused);

        //Destroy it
        NGUITools.Destroy(itemGoingToBeUnused.gameObject);

        //Start getting ready to show multiple rows again
        int totalItems = this.equippedItemSlotList.Count;

        //Define start item position
        float startX = 0;
        float posY = 0;       
        
        if (totalItems > maxItemsPerRow)
        {
            posY = itemHeight / 2.0f;
            startX = -560;
        }
        else
        {
            // Repeats the layout used in Start for the reduced slot count.
            startX = -(float)(totalItems - 1) * itemWidth / 2.0f; ;
        }
        
        for (int i = 0; i < totalItems; i++)
        {
            GameObject itemObject = this.equippedItemSlotList[i].gameObject;
            itemObject.transform.localPosition = new Vector3(startX, posY, 0.0f);
            
            if (i == (maxItemsPerRow - 1))
            {
                posY = posY - itemHeight;
                startX = -(float)(totalItems - maxItemsPerRow - 1) * itemWidth / 2.0f;
            }
            else
            {
                startX = startX + itemWidth;
            }

            // Usability is checked again for each remaining slot, so slots can become enabled or
            // disabled after a booster is used.
            if (BoostersManager.GetInstance().IsBoosterUsable(this.equippedItemSlotList[i].itemName))
            {
                this.equippedItemSlotList[i].Enable();
            }
            else
            {
                this.equippedItemSlotList[i].Disable();
            }
        }

        // No slot is selected after a use, so the button is disabled and the feedback text is
        // cleared.
        this.UnselectAll();
    }

    private void UnselectAll()
    {
        useItButton.GetComponent<BoxCollider>().enabled = false;
        useItButton.GetComponent<UIImageButton>().enabled = false;
        useItButton.GetComponentInChildren<UISprite>().spriteName = "btMedium_Disabled";

        this.feedbackLabel.text = string.Empty;
    }

	public void OnDone()
    {
        // GUIManager is notified before this screen destroys itself.
        GUIManager.GetInstance().OnUsableBoostersEnd();
		NGUITools.Destroy(this.gameObject);
	}
}
