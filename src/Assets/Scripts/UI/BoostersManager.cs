using UnityEngine;
using System.Collections.Generic;

public class BoostersManager
{
	// The boosters, in the order of the shop items they are (shopSettings "items")
	public enum BoosterType
	{
		SuperMultiplier,
		Health,
		Damage,
		Coins,
		Fists,
		Shield,
		Combo,
		Charge,
		Score,
		Max
	}

	// Shop item id of each booster type
	public static readonly string[] boosterString =
	{
		"superMultiplier",
		"health",
		"damage",
		"coins",
		"fists",
		"shield",
		"combo",
		"charge",
		"score"
	};

	// Weight of each booster type when an enemy drops a booster
	public static readonly int[] rewardBoosterChances = { 20, 10, 10, 10, 10, 10, 10, 10, 10 };

	private static BoostersManager mInst;

	// Boosters used in the current game since its items were last consumed
	private List<string> usedItems = new List<string>();
	private MenuGame usedItemsGame;

	private BoostersManager()
	{
	}

	public static BoostersManager GetInstance()
	{
		if (mInst == null)
		{
			mInst = new BoostersManager();
		}
		return mInst;
	}

	public static BoosterType GetBoosterType(string itemName)
	{
		for (int i = 0; i < boosterString.Length; i++)
		{
			if (boosterString[i].Equals(itemName))
			{
				return (BoosterType)i;
			}
		}
		return BoosterType.Max;
	}

	// A booster can be used once a round, and only if it is one of the shop's boosters
	public bool IsBoosterUsable(string itemName)
	{
		if (GetBoosterType(itemName) == BoosterType.Max)
		{
			return false;
		}

		CheckCurrentGame();
		return !usedItems.Contains(itemName);
	}

	// Uses one booster of the current game's inventory
	public void UseBooster(string itemName)
	{
		CheckCurrentGame();

		MenuGame menuGame = MenuManager.getInstance().currentMenuGame;
		if (menuGame != null && menuGame.inventory != null && menuGame.inventory.ContainsKey(itemName))
		{
			int amount = System.Convert.ToInt32(menuGame.inventory[itemName]) - 1;
			if (amount > 0)
			{
				menuGame.inventory[itemName] = amount;
			}
			else
			{
				menuGame.inventory.Remove(itemName);
			}
			PlayerParameters.getInstance().saveGame(menuGame);
			PlayerParameters.getInstance().Save();
		}

		usedItems.Add(itemName);

		BoosterType boosterType = GetBoosterType(itemName);
		Debug.Log("Use booster " + itemName + " (" + boosterType + ")");

		if (boosterType == BoosterType.SuperMultiplier && ScoreManager.GetInstance() != null)
		{
			ScoreManager.GetInstance().UseSuperMoveBooster();
		}

		GameEventManager.UseBooster(boosterType);
		GameEventManager.BoosterUse(itemName);
	}

	// The round was won: the boosters used in it leave the player's stock
	public void ConsumeUsedItems()
	{
		foreach (string itemName in usedItems)
		{
			PlayerParameters.getInstance().AddItemAmount(itemName, -1);
		}
		usedItems.Clear();
		PlayerParameters.getInstance().Save();
	}

	// Used boosters belong to one game: another game starts with none used
	private void CheckCurrentGame()
	{
		MenuGame menuGame = MenuManager.getInstance().currentMenuGame;
		if (menuGame != usedItemsGame)
		{
			usedItems.Clear();
			usedItemsGame = menuGame;
		}
	}
}
