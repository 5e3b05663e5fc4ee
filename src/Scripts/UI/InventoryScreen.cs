/*
 * Lets the player pick boosters for a game: Start lays out a centered row of equip slots and a row
 * with one inventory slot per booster in the shop's booster list. Taps move single items between
 * the two rows through OnItemSelected and OnItemRemoved, which keep the inventory dictionary of
 * equipped counts in step with each slot's quantity. OnDone hands that dictionary to the current
 * MenuGame, saves, tells GUIManager the screen ended and destroys it.
 */
using UnityEngine;
using System.Collections.Generic;

public class InventoryScreen : MonoBehaviour
{
	public GameObject inventorySlotItemPrefab;
	public GameObject equipSlots;
	public GameObject inventoryItems;

	/// <summary>
	/// Horizontal distance between slot centers, in the parent's local units.
	/// </summary>
	const float itemWidth = 280.0f;

	private List<InventoryItemSlot> equipSlotList;
	private List<InventoryItemSlot> inventorySlotList;

	// boosters taken into the game: item name -> amount
	private Dictionary<string, object> inventory;

	void Start()
	{
		inventory = new Dictionary<string, object>();
		equipSlotList = new List<InventoryItemSlot>();
		inventorySlotList = new List<InventoryItemSlot>();

		int slotCount = Tweakables.baseAvailableSlotAmount;
		for (int i = 0; i < slotCount; i++)
		{
			InventoryItemSlot equipSlot = AddSlot(equipSlots, i, slotCount);
			equipSlot.InitEquipSlot(false);
			equipSlotList.Add(equipSlot);
		}

		Dictionary<string, object> boosters = GameParameters.GetInstance().GetShopDictionary(MenuManager.EShopType.Boosters);
		int index = 0;
		foreach (string itemName in boosters.Keys)
		{
			InventoryItemSlot inventorySlot = AddSlot(inventoryItems, index, boosters.Count);
			inventorySlot.InitInventoryItem(itemName);
			inventorySlot.UpdateItem();
			inventorySlotList.Add(inventorySlot);
			index++;
		}
	}

	InventoryItemSlot AddSlot(GameObject parent, int index, int count)
	{
		GameObject slotObject = NGUITools.AddChild(parent, inventorySlotItemPrefab);
		// Centers the row on the parent: with count 3, x is -280, 0 and 280 for index 0, 1 and 2.
		slotObject.transform.localPosition = new Vector3(-(count - 1) * itemWidth / 2.0f + index * itemWidth, 0.0f, 0.0f);
		return slotObject.GetComponent<InventoryItemSlot>();
	}

	InventoryItemSlot GetInventorySlot(string itemName)
	{
		foreach (InventoryItemSlot inventorySlot in inventorySlotList)
		{
			if (inventorySlot.itemName == itemName)
			{
				return inventorySlot;
			}
		}
		// Null when no inventory slot has that name.
		return null;
	}

	int GetEquippedAmount(string itemName)
	{
		object amount;
		if (inventory.TryGetValue(itemName, out amount))
		{
			// Values are stored as boxed ints, so the cast unboxes them; a name that is absent
			// counts as 0.
			return (int)amount;
		}
		return 0;
	}

	// An inventory item was tapped (its slot has already taken one from its amount): put it in a free equip slot
	public void OnItemSelected(string itemName)
	{
		InventoryItemSlot freeSlot = null;
		foreach (InventoryItemSlot equipSlot in equipSlotList)
		{
			// Takes the first equip slot, in creation order, that is neither locked nor filled.
			if (!equipSlot.locked && !equipSlot.isFilled)
			{
				freeSlot = equipSlot;
				break;
			}
		}

		if (freeSlot != null)
		{
			freeSlot.Fill(itemName);
			inventory[itemName] = GetEquippedAmount(itemName) + 1;
		}
		else
		{
			// every slot is taken: the item goes back
			InventoryItemSlot inventorySlot = GetInventorySlot(itemName);
			inventorySlot.currentQuantity++;
			inventorySlot.UpdateItem();
		}
	}

	// An equip slot was emptied: the item goes back to the inventory
	public void OnItemRemoved(string itemName)
	{
		int amount = GetEquippedAmount(itemName) - 1;
		// At zero the key is removed, so the dictionary that OnDone saves holds only boosters with
		// a positive count.
		if (amount > 0)
		{
			inventory[itemName] = amount;
		}
		else
		{
			inventory.Remove(itemName);
		}

		InventoryItemSlot inventorySlot = GetInventorySlot(itemName);
		inventorySlot.currentQuantity++;
		inventorySlot.UpdateItem();
	}

	// Done button: the chosen boosters are saved with the game
	public void OnDone()
	{
		MenuGame currentMenuGame = MenuManager.getInstance().currentMenuGame;
		currentMenuGame.inventory = inventory;
		PlayerParameters.getInstance().saveGame(currentMenuGame);
		PlayerParameters.getInstance().Save();

		GUIManager.GetInstance().OnInventoryEnd();
		NGUITools.Destroy(this.gameObject);
	}
}
