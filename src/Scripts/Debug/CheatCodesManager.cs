/*
 * Runs a debug cheat panel: OnNext and OnPrevious step a shared index through the cheat list, the
 * label shows the selected cheat, and ApplyCheat runs it. Cheats change saved player progress
 * (money, rounds, perks, characters, attacks, challenges) or runtime switches (HUD, one-hit death,
 * god mode). The panel destroys itself when cheat codes are turned off, and Show makes it visible.
 * Most cheats that change saved data call Save on the player parameters themselves. Cheats whose
 * label depends on current state refresh the label after being applied.
 */
using System.Collections.Generic;
using UnityEngine;

public class CheatCodesManager : MonoBehaviour 
{
	public bool visible = false;
	
	/// <summary>
	/// Static, so the selected cheat stays the same across panel instances and scene reloads.
	/// </summary>
	private static int currentCheat = 0;
	private int maxCheats { get {
		// Index 10 (god mode) is only reachable while the god-mode cheat flag is set; otherwise
		// the cycle covers indices 0 to 9.
		return Tweakables.activeGodModeCheatCode ? 11 : 10;
	}}  // Increase when adding a new cheat
	public UILabel cheatLabel;

	void Start () 
	{
		// The label is filled before the cheat-codes check, so it is set even on a panel that is
		// about to be destroyed.
		UpdateText();
		if (!Tweakables.activeCheatCodes)
			NGUITools.Destroy(gameObject);
	}
	
	void Update ()
	{
		// The panel stays inactive every frame until Show sets visible.
		if (!visible)
			NGUITools.SetActive(gameObject, false);
	}
	
	public void Show()
	{
		visible = true;
		NGUITools.SetActive(gameObject, true);
	}

	public void ApplyCheat()
	{
		switch (currentCheat) 
		{
		case 0:
			CoinsUp();
			break;
		case 1:
			FistosUp();
			break;
		case 2:
			UnlockAllRounds();
			break;
		case 3:
			UnlockedAllPerks();
			break;
		case 4:
			UnlockAllCharsAndMoves();
			break;
		case 5:
			UltimateCheat();
			break;
		case 6:
			PowerChange();
			// These branches call UpdateText because their label shows a state that the cheat has
			// just changed.
			UpdateText();
			break;
		case 7:
			ToggleHud();
			UpdateText();
			break;
		case 8:
			Tweakables.oneHitDeath = !Tweakables.oneHitDeath;
			UpdateText();
			break;
		case 9:
			ValidateChallenges();
			break;
		case 10:
			GodMode();
			UpdateText();
			break;
		}
	}
	
	string GetTextForCurrentCheat()
	{
		switch (currentCheat) 
		{
		case 0:
			return "Coins up!";
		case 1:
			return "Fistos up!";
		case 2:
			return "Unlock all floors!";
		case 3:
			return "Unlock all perks!";
		case 4:
			return "Unlock all chars and Power Moves!";
		case 5:
			return "Ultimate cheat!";
		case 6:
			return "Ch. move (current: " + GetCurrentPowerMoveName() + ")";
		case 7:
			return PlayerPrefsX.GetBool("noHud") ? "Display hud" : "Hide hud";
		case 8:
			return Tweakables.oneHitDeath ? "One Hit Death ON" : "One Hit Death OFF";
		case 9:
			return "Validate challenges.";
		case 10:
			bool isOn = Tweakables.godMode;
			return isOn ? "God mode! (Tap to turn OFF)" : "God mode! (Tap to turn ON)";
		}
		
		// Fallback for an index outside 0 to 10.
		return "WTF";
	}
	
	void UpdateText()
	{
		cheatLabel.text = GetTextForCurrentCheat();
	}
	
	public void OnNext()
	{
		currentCheat++;
		currentCheat %= maxCheats;
		UpdateText();
	}
	
	public void OnPrevious()
	{
		// Adding maxCheats - 1 instead of subtracting 1 keeps the value non-negative before the
		// modulo: with 10 cheats, 0 becomes 9.
		currentCheat += maxCheats-1;
		currentCheat %= maxCheats;
		UpdateText();
	}
	
	void CoinsUp()
	{
		PlayerParameters.getInstance().addMoneyCoin(500000);
		PlayerParameters.getInstance().Save ();
	}
	
	void FistosUp()
	{
		PlayerParameters.getInstance().addMoneyFist(500);
		PlayerParameters.getInstance().Save ();
	}
	
	void UnlockAllRounds()
	{
		// Round numbers are 1-based and follow the order of roundLists.
		int nextRound = 1;
		foreach (RoundInfo info in GameParameters.GetInstance().roundLists)
		{
			long currentBestScore = PlayerParameters.getInstance().getBestScoreSoloForFloor(nextRound);

			// Only raises scores below bronze, so better existing scores are kept.
			if (currentBestScore < info.bronzeScore)
			{
				PlayerParameters.getInstance().setBestScoreForFloor(info.bronzeScore, nextRound, string.Empty, false);
			}

			nextRound ++;
		}
		PlayerParameters.getInstance().Save();
	}
	
	void UnlockedAllPerks()
	{
		Dictionary<string, object> detailedPerksDict = GameParameters.GetInstance().GetShopDictionary(MenuManager.EShopType.Perks);
		
		foreach (KeyValuePair<string, object> pair in detailedPerksDict) 
		{
			string perk = pair.Key;
			// Grants one unit only to perks that are not owned, so repeated use does not stack.
			if (PlayerParameters.getInstance().GetItemAmount(perk) < 1)
			{
				PlayerParameters.getInstance().AddItemAmount(perk, 1);
			}
		}
		PlayerParameters.getInstance().Save();
	}
	
	void UnlockAllCharsAndMoves()
	{
		foreach (KeyValuePair<string, PlayerCharacter> pair in PlayerParameters.getInstance().charactersDict)
		{			
			PlayerCharacter character = pair.Value;
			// Bought and Secret characters keep their status; all others become Unlocked. For
			// attacks, only Bought ones keep their status.
			if(character.statusLocked != PlayerParameters.EStatusLocked.Bought &&
			   character.statusLocked != PlayerParameters.EStatusLocked.Secret)
			{
				character.statusLocked = PlayerParameters.EStatusLocked.Unlocked;
			}
			
			foreach (PlayerAttack attack in character.attackList)
			{
				if(attack.statusLocked != PlayerParameters.EStatusLocked.Bought)
				{
					attack.statusLocked = PlayerParameters.EStatusLocked.Unlocked;
				}
			}
		}
		PlayerParameters.getInstance().Save();
	}
	
	/// <summary>
	/// Each step saves separately, so the player data is saved five times.
	/// </summary>
	void UltimateCheat()
	{
		CoinsUp();
		FistosUp();
		UnlockAllRounds();
		UnlockedAllPerks();
		UnlockAllCharsAndMoves();
	}

	void GodMode()
	{
		Tweakables.godMode = !Tweakables.godMode;
	}

	void PowerChange()
	{
		// find player
		PawnPlayer player = PawnManager.GetInstance().GetPlayerPawn();
		PlayerCharacter character = PlayerParameters.getInstance().getCharacter(player.pawnName);
		
		// check which power move the player has, then start from there
		PlayerAttack attack = null;
		
		// The current move is read from the first filled slot, checked in the order UpUp,
		// DownDown, LeftRight, RightLeft. This matches the order in GetCurrentPowerMoveName.
		if(character.assignedAttackDict.ContainsKey(PlayerAttack.EPowerMoveTouchType.UpUp))
		{
			attack = character.assignedAttackDict[PlayerAttack.EPowerMoveTouchType.UpUp];
		}
		else if(character.assignedAttackDict.ContainsKey(PlayerAttack.EPowerMoveTouchType.DownDown))
		{
			attack = character.assignedAttackDict[PlayerAttack.EPowerMoveTouchType.DownDown];
		}
		else if(character.assignedAttackDict.ContainsKey(PlayerAttack.EPowerMoveTouchType.LeftRight))
		{
			attack = character.assignedAttackDict[PlayerAttack.EPowerMoveTouchType.LeftRight];
		}
		else if(character.assignedAttackDict.ContainsKey(PlayerAttack.EPowerMoveTouchType.RightLeft))
		{
			attack = character.assignedAttackDict[PlayerAttack.EPowerMoveTouchType.RightLeft];
		}
		
		// "cycle" the selection
		int nextIndex = 0;
		if(attack!=null)
			nextIndex = attack.index+1;
		// The index wraps to 0 past the list end. With 3 attacks and current index 2, nextIndex
		// becomes 3 and wraps to 0.
		if(nextIndex >= character.attackList.Count)
			nextIndex = 0;
		
		// get the next attack
		PlayerAttack nextAttack = null;
		// Matches on each attack's index field, not its list position. If no attack has that
		// index, nextAttack stays null and nothing changes.
		foreach(var item in character.attackList)
		{
			if(item.index == nextIndex)
			{
				nextAttack = item;
				break;
			}
		}
		
		// work your powerful magic
		List<PlayerAttack.EPowerMoveTouchType> powersEnums = new List<PlayerAttack.EPowerMoveTouchType>();
		powersEnums.Add(PlayerAttack.EPowerMoveTouchType.DownDown);
		powersEnums.Add(PlayerAttack.EPowerMoveTouchType.LeftRight);
		powersEnums.Add(PlayerAttack.EPowerMoveTouchType.RightLeft);
		powersEnums.Add(PlayerAttack.EPowerMoveTouchType.UpUp);

		if(nextAttack != null)
		{
			Dictionary<PlayerAttack.EPowerMoveTouchType, PlayerAttack> dict = character.assignedAttackDict;
			// Puts the same attack into all four touch slots and clears isAssigned on each attack
			// it replaces.
			foreach(var item in powersEnums)
			{
				if(dict.ContainsKey(item))
				{
					PlayerAttack updated = dict[item];
					updated.isAssigned = false;
					dict[item] = nextAttack;
				}
				else
				{
					dict.Add(item, nextAttack);
				}
			}
			
			// new
			nextAttack.isAssigned = true;

			PlayerParameters.getInstance().saveCharacter(character);
			PawnPlayerController controller = player.gameObject.GetComponent<PawnPlayerController>();
			if (controller != null)
			{
				// The controller's four inputs are bound again so the new assignment takes effect
				// in the running match.
				controller.SetupPowerMove(player, Pawn.AttackInput.PowerMoveA1, PlayerAttack.EPowerMoveTouchType.DownDown);
				controller.SetupPowerMove(player, Pawn.AttackInput.PowerMoveA2, PlayerAttack.EPowerMoveTouchType.UpUp);
				controller.SetupPowerMove(player, Pawn.AttackInput.PowerMoveB1, PlayerAttack.EPowerMoveTouchType.LeftRight);
				controller.SetupPowerMove(player, Pawn.AttackInput.PowerMoveB2, PlayerAttack.EPowerMoveTouchType.RightLeft);
			}
		}
	}
	
	string GetCurrentPowerMoveName()
	{
		// find player
		PawnPlayer player = PawnManager.GetInstance().GetPlayerPawn();
		PlayerCharacter character = PlayerParameters.getInstance().getCharacter(player.pawnName);
		
		// check which power move the player has
		PlayerAttack attack = null;
		
		if(character.assignedAttackDict.ContainsKey(PlayerAttack.EPowerMoveTouchType.UpUp))
		{
			attack = character.assignedAttackDict[PlayerAttack.EPowerMoveTouchType.UpUp];
		}
		else if(character.assignedAttackDict.ContainsKey(PlayerAttack.EPowerMoveTouchType.DownDown))
		{
			attack = character.assignedAttackDict[PlayerAttack.EPowerMoveTouchType.DownDown];
		}
		else if(character.assignedAttackDict.ContainsKey(PlayerAttack.EPowerMoveTouchType.LeftRight))
		{
			attack = character.assignedAttackDict[PlayerAttack.EPowerMoveTouchType.LeftRight];
		}
		else if(character.assignedAttackDict.ContainsKey(PlayerAttack.EPowerMoveTouchType.RightLeft))
		{
			attack = character.assignedAttackDict[PlayerAttack.EPowerMoveTouchType.RightLeft];
		}
		
		if(attack != null)
			return attack.attackName;
		
		// Returned when no slot is filled.
		return string.Empty;
	}
	
	void ToggleHud()
	{
		// The pref is flipped first and then read back, so the branch below acts on the new value.
		PlayerPrefsX.SetBool("noHud", !PlayerPrefsX.GetBool("noHud"));
		if(PlayerPrefsX.GetBool("noHud"))
		{
			HUDManager hud = (HUDManager)GameObject.FindObjectOfType(typeof(HUDManager));
			DisableSpriteInChildren(hud.transform, false);

			// When hiding, the super button is forced active and available before HUDManager is
			// disabled, so it stays usable.
			NGUITools.SetActive(hud.superButton, true);
			hud.superAvailable = true;

			hud.enabled = false;
		}
		else
		{
			HUDManager hud = (HUDManager)GameObject.FindObjectOfType(typeof(HUDManager));
			DisableSpriteInChildren(hud.transform, true);
			
			hud.enabled = true;
		}
	}
	
	/// <summary>
	/// Recurses depth-first over all descendants, toggling each UISprite and UILabel. The starting
	/// transform's own components are left unchanged.
	/// </summary>
	void DisableSpriteInChildren(Transform t, bool enable)
	{
		var n = t.childCount;
		
		for (int i = 0; i < n; i++)
		{
			Transform child = t.GetChild(i);
			DisableSpriteInChildren(child, enable);
			var s0 = child.gameObject.GetComponent<UISprite>();
			if (s0 != null)
			{
				s0.enabled = enable;
			}
			
			var s1 = child.gameObject.GetComponent<UILabel>();
			if (s1 != null)
			{
				s1.enabled = enable;
			}
		}
	}

	void ValidateChallenges()
	{
		if (ChallengesManager.instance.currentChallenges != null)
		{
			foreach (var challenge in ChallengesManager.instance.currentChallenges)
			{
				// Keeps signalling occurrences until the challenge reports Unlocked; the loop ends
				// only once a call changes that status.
				while(challenge.statusLocked != PlayerParameters.EStatusLocked.Unlocked)
					{
						challenge.OnValidOccurence();
					}
			}
		}
	}
}
