/*
 * Drives one booster slot in one of three modes chosen by its Init method. An equip slot stays
 * empty until Fill puts an item in, an inventory slot shows the player's stock of an item, and an
 * equipped slot shows an item with no count. OnTap acts by mode: an equip slot empties itself and
 * tells the InventoryScreen, an inventory slot spends one unit and reports the pick, and an
 * equipped slot hands itself to the UsableBoostersScreen. Locked slots ignore taps, Enable,
 * Disable and UpdateItem, and sprite names come from the boosters shop dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

public class InventoryItemSlot : MonoBehaviour
{
	public UISprite itemSprite;	
	public UISprite bgSprite;
	public UILabel itemAmount;
	
	public bool locked;	
	public bool isFilled;
	public string itemName;
	public int currentQuantity;
	
	EInventoryItemSlotType type;
	
	private enum EInventoryItemSlotType
	{
		Equip,
		Inventory,
		Equipped,
	}
	
	public void InitEquipSlot (bool _locked)
	{
		locked = _locked;
		
		NGUITools.SetActive(itemSprite.gameObject, false);
		// The count label is destroyed rather than hidden; equip slots show no count.
		NGUITools.Destroy(itemAmount.gameObject);
		
		type = EInventoryItemSlotType.Equip;
		
		if(locked)
		{
			bgSprite.spriteName = "bgBoosterSlotLocked";
		}
		else
		{
			bgSprite.spriteName = "bgBoosterSlotInventoryActive";
		}
	}
	
	public void InitInventoryItem (string _item)
	{
		// An empty item name produces a locked blank slot, so later taps and state changes do
		// nothing.
		if(_item.CompareTo(string.Empty) == 0)
		{
			NGUITools.Destroy(itemAmount.gameObject);
			NGUITools.SetActive(itemSprite.gameObject, false);
				
			bgSprite.spriteName = "bgBoosterSlotLocked";
			locked = true;
			
			return;
		}
		else
		{
			bgSprite.spriteName = "bgBoosterSlotInventoryActive";
		}	
		
		itemSprite.spriteName = GetItemImageName(_item);
		itemSprite.MakePixelPerfect();
		itemName = _item;
		// The stock is read once from PlayerParameters; OnTap lowers only this local copy.
		currentQuantity = PlayerParameters.getInstance().GetItemAmount(_item);
		
		itemAmount.text = currentQuantity.ToString();
		
		type = EInventoryItemSlotType.Inventory;
		
		locked = false;
	}
		
	public void InitEquippedItem (string _item)
	{
		itemSprite.spriteName = GetItemImageName(_item);
		itemSprite.MakePixelPerfect();
		itemName = _item;
		
		NGUITools.Destroy(itemAmount.gameObject);
		
		type = EInventoryItemSlotType.Equipped;
	}
	
	public void OnTap ()
	{
		if(locked)
		{
			return;
		}
		
		if(type == EInventoryItemSlotType.Equip)
		{
			// A filled equip slot empties itself and reports the item to the InventoryScreen found
			// in the scene; an empty one ignores the tap.
			if(isFilled)
			{
				NGUITools.SetActive(itemSprite.gameObject, false);
				isFilled = false;
			
				InventoryScreen inventory = (InventoryScreen)GameObject.FindObjectOfType(typeof(InventoryScreen));
				inventory.OnItemRemoved(itemName);
			}
		}
		else if(type == EInventoryItemSlotType.Inventory)
		{
			// The count is lowered before the screen is told, and UpdateItem greys the slot out
			// once the count reaches 0.
			currentQuantity --;
			
			UpdateItem();
					
			InventoryScreen inventory = (InventoryScreen)GameObject.FindObjectOfType(typeof(InventoryScreen));
			inventory.OnItemSelected(itemName);
		}
		else if(type == EInventoryItemSlotType.Equipped)
		{
			UsableBoostersScreen inventory = (UsableBoostersScreen)GameObject.FindObjectOfType(typeof(UsableBoostersScreen));
			inventory.OnItemSelected (this);
		}
	}
	
	public void Disable ()
	{
		if(locked)
		{
			return;
		}
		
		// Turns off the child UIButtonMessage and tints the item sprite to 60% grey.
		UIButtonMessage message = this.GetComponentInChildren<UIButtonMessage>();
		message.enabled = false;
		
		bgSprite.spriteName = "bgBoosterSlotInactive";
		itemSprite.color = new Color(0.6f, 0.6f, 0.6f, 1.0f);
	}
	
	public void Enable ()
	{
		if(locked)
		{
			return;
		}
		
		UIButtonMessage message = this.GetComponentInChildren<UIButtonMessage>();
		message.enabled = true;
		
		bgSprite.spriteName = "bgBoosterSlotInventoryActive";
		itemSprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	}
	
	public void UpdateItem ()
	{
		if(locked)
		{
			return;
		}
		
		itemAmount.text = currentQuantity.ToString();	
		
		if(currentQuantity > 0)
		{
			Enable();
		}
		else
		{
			Disable();
		}
	}
	
	public void Fill (string _item)
	{
		NGUITools.SetActive(itemSprite.gameObject, true);
		itemSprite.spriteName = GetItemImageName(_item);
		itemSprite.MakePixelPerfect();
		itemName = _item;
		
		isFilled = true;
	}
	
	public void SelectInventorySlot ()
	{
		bgSprite.spriteName = "bgBoosterSlotSelected";
		bgSprite.MakePixelPerfect();
	}
	
	public void UnselectInventorySlot ()
	{
		bgSprite.spriteName = "bgBoosterSlotInventoryActive";
		bgSprite.MakePixelPerfect();
	}
	
	private string GetItemImageName (string item)
	{
		// Looks the item up in the boosters shop dictionary and reads its sprite_name entry; an
		// item missing from the dictionary makes the indexer throw KeyNotFoundException.
		Dictionary<string, object> dictionaryToShow = GameParameters.GetInstance().GetShopDictionary(MenuManager.EShopType.Boosters);
		Dictionary<string, object> itemSelectedDictionary = (Dictionary<string, object>) dictionaryToShow[item];
		
		return (string) itemSelectedDictionary["sprite_name"];
	}

	void Start ()
	{

	}
	
	void Update ()
	{
	
	}
}
