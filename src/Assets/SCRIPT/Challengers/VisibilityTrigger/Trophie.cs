/*
 * Holds one trophy's configuration, read from a dictionary, and works out its lock state from the
 * challenge whose item number equals the trophy's threshold. Unlock sets the state, grants gold
 * and fist rewards, saves the player data and raises the trophy-unlocked event. compare orders
 * trophies by threshold.
 */
using UnityEngine;
using System.Collections.Generic;

public class Trophie
{
	public string 							trophieName;	
	public PlayerParameters.EStatusLocked	statusLocked;

	public int	itemNumber;
	public int	threshold;
	public int goldReward;
	public int fistReward;
	public string category;
	
	public string picture;
	public string link;
	public string androidLink;
	public string gameName;
	public string atlasName;


	public	Trophie(string _trophieName, Dictionary<string, object> trophieDict, List<Challenge> challengesList)
	{
		trophieName = _trophieName;
		// Numbers in the dictionary are boxed longs, so they are unboxed to Int64 before narrowing
		// to int. Unboxing straight to int would throw InvalidCastException. A missing key throws
		// KeyNotFoundException.
		itemNumber = (int)(System.Int64)trophieDict["item_number"];
		threshold = (int)(System.Int64)trophieDict["threshold"];
		goldReward = (int)(System.Int64)trophieDict["gold_reward"];
		fistReward = (int)(System.Int64)trophieDict["fist_reward"];
		category = (string)trophieDict["category"];
		picture = (string)trophieDict["picture"];
		link = (string)trophieDict["link"];
		androidLink = (string)trophieDict["linkandroid"];
		gameName = (string)trophieDict["game_name"];
		atlasName = (string)trophieDict["atlas_name"];

		// With this tweak set, every trophy starts unlocked and the challenge lookup is skipped.
		if (Tweakables.unlockAllTrophies )
		{
			statusLocked = PlayerParameters.EStatusLocked.Unlocked;
			return ;
		}

		Challenge chall = null;

		// The loop has no break, so if several challenges match the threshold, the last match in
		// the list decides the state.
		foreach (Challenge challenge in challengesList)
		{
			if ( challenge.itemNumber == threshold )
			{
				chall = challenge;
			}
		}
		// Any challenge status other than Unlocked makes the trophy Locked. If no challenge
		// matches, statusLocked is left unassigned by this constructor.
		if ( chall != null )
		{
			if (chall.statusLocked == PlayerParameters.EStatusLocked.Unlocked)
			{
				statusLocked = PlayerParameters.EStatusLocked.Unlocked;
			}
			else
			{
				statusLocked = PlayerParameters.EStatusLocked.Locked;
			}
		}
		else
		{
			Debug.Log("Error: no challenge with item number "+ threshold + " to unlock trophie " + trophieName);
		}
	}

	public void Unlock()
	{
		statusLocked = PlayerParameters.EStatusLocked.Unlocked;

		PlayerParameters.getInstance().addMoneyCoin(goldReward);
		PlayerParameters.getInstance().addMoneyFist(fistReward);
		// Saving comes after both rewards are added, so both are stored together.
		PlayerParameters.getInstance().Save();

		GameEventManager.TrophyUnlocked();
		Debug.Log("Unlock trophie "+trophieName);
	}

	/// <summary>
	/// Orders trophies by threshold in ascending order, in the form List.Sort accepts. Thresholds 5
	/// and 10 give -1, and equal thresholds give 0.
	/// </summary>
	public static int compare(Trophie aTrophie, Trophie otherTrophie)
	{
		if (aTrophie.threshold < otherTrophie.threshold)
		{
			return -1;
		}
		else if (aTrophie.threshold > otherTrophie.threshold)
		{
			return 1;
		}
		else
		{
			return 0;
		}
	}
}
