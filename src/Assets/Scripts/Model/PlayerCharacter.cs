/*
 * Holds a playable character's lock status, skin, attacks and store ids, and converts it to and
 * from a compact JSON string with short keys. Reading JSON rebuilds the character through the
 * constructor and then checks the stored skin against GameParameters. Writing JSON stores the
 * name, lock status, assigned attacks keyed by attack name, and the skin. Setting lock status
 * through the property saves the character through PlayerParameters at once. Health, cost and
 * charge time are looked up in GameParameters by name.
 */
using UnityEngine;
using MiniJSON;
using System;
using System.Collections.Generic;

/// <summary>
/// Personaje jugable
/// </summary>
public class PlayerCharacter
{	
	private const string PLAYER_CHARACTER_NAME_KEY = "na";
	public const string PLAYER_CHARACTER_STATUS_LOCKED_KEY = "sl";
	public const string PLAYER_CHARACTER_ASSIGNED_ATTACKS_KEY = "aa";
	public const string PLAYER_CHARACTER_SKIN_KEY = "sk";	
	public const string PLAYER_FINISH_KOT_UNLOCK_CONDITION = "finish_kot";
	
	public readonly string name;	
	private PlayerParameters.EStatusLocked _statusLocked;
	public bool costsRealMoney;
	public string appleId;
	public string androidId;
	public string amazonId;
	public string currentSkin = string.Empty;
	public string unlockCondition;
	
	public List<PlayerAttack> attackList;	
	public Dictionary<PlayerAttack.EPowerMoveTouchType, PlayerAttack> assignedAttackDict;
	public string fightersAtlas;
	public string messageAtlas;
	
	
	public PlayerCharacter (string _name, PlayerParameters.EStatusLocked istatusLocked)
	{
		this.name = _name;
		this._statusLocked = istatusLocked;
		attackList = new List<PlayerAttack>();
		assignedAttackDict = new Dictionary<PlayerAttack.EPowerMoveTouchType, PlayerAttack>();
		// Requires the name to exist in GameParameters' skin settings with at least one entry; the
		// first entry is the skin until another is assigned.
		currentSkin = GameParameters.GetInstance().skinSettingsDictionary[_name][0].name;
	}
	
	public PlayerParameters.EStatusLocked statusLocked
	{
		get
		{
			return _statusLocked;
		}
		set
		{
			_statusLocked = value;
			PlayerParameters.getInstance().saveCharacter(this);
		}
	}
		
	/// <summary>
    /// Retorna un PlayerCharacter a partir del FIT (Formato de Intercambio de Texto). En este caso el FIT es un JSON generado por getValuesPlayer
    /// </summary>
    /// <returns>
    /// A <see cref="PlayerCharacter"/>
    /// </returns>
    /// <param name='jsonCharacter'>
    /// A <see cref="System.String"/>
    /// </param>
    public static PlayerCharacter PlayerCharacterFromJson(string jsonCharacter)
	{
		Dictionary<string,object> dict;
		dict = (Dictionary<string,object>)Json.Deserialize (jsonCharacter);
		string name = (string)dict[PLAYER_CHARACTER_NAME_KEY];
		// MiniJSON returns JSON integers as long, so the value is unboxed as long before narrowing
		// to int.
		int statusLocked = (int)((long)dict[PLAYER_CHARACTER_STATUS_LOCKED_KEY]);
		PlayerParameters.EStatusLocked playerStatus = (PlayerParameters.EStatusLocked)statusLocked;
		PlayerCharacter playerPersonaje = new PlayerCharacter(name, playerStatus);
		
		string skin = string.Empty;
		if (dict.ContainsKey(PLAYER_CHARACTER_SKIN_KEY))
			skin = (string)dict[PLAYER_CHARACTER_SKIN_KEY];
		// Fallback order is the stored skin, then the character's default_skin, then the first
		// skin in its settings; a missing key leaves the skin empty and it goes through the same
		// check.
		if (!GameParameters.GetInstance().DoesSkinExistForCharacter(name, skin))
		{
			skin = (string)((Dictionary<string,object>)GameParameters.GetInstance().characters[name])["default_skin"];
			if (!GameParameters.GetInstance().DoesSkinExistForCharacter(name, skin))
			{
				skin = GameParameters.GetInstance().skinSettingsDictionary[name][0].name;
			}
		}
		playerPersonaje.currentSkin = skin;
	
        return playerPersonaje;
	}
	
	/// <summary>
	/// Devuelve el PlayerCharacter en formato de texto
	/// </summary>
	/// <returns></returns>
	public string getJsonPlayer()
	{
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add(PLAYER_CHARACTER_NAME_KEY,name);
		dic.Add(PLAYER_CHARACTER_STATUS_LOCKED_KEY,(int)_statusLocked);
		
		Dictionary<string,object> listAttackAssigned = new Dictionary<string,object>();
		foreach (KeyValuePair<PlayerAttack.EPowerMoveTouchType, PlayerAttack> assignedAttack in assignedAttackDict)
		{
			// An attack bound to several touch types is written once, with whichever touch type
			// the enumeration reaches first.
			if (!listAttackAssigned.ContainsKey(assignedAttack.Value.attackName))
				listAttackAssigned.Add(assignedAttack.Value.attackName, assignedAttack.Value.GetStringTouchType());
		}
		dic.Add(PLAYER_CHARACTER_ASSIGNED_ATTACKS_KEY,listAttackAssigned);
		dic.Add(PLAYER_CHARACTER_SKIN_KEY,currentSkin);
		
		return Json.Serialize(dic);
	}

	public int getMaxHealth() 
	{
		return GameParameters.GetInstance().getMaxHealthForCharacter(name, false) + PlayerParameters.getInstance().GetMaxHpMod();
	}
	
	public int getBuyingCost()
	{
		return GameParameters.GetInstance().getBuyingCostForCharacter(name);						
	}
	
	public float getChargeTime()
	{
		return GameParameters.GetInstance().getChargeTimeForCharacter(name);
	}
	
	public float getUnlockedMovesRatio()
	{
		// Starting at -4 and dividing by Count - 4 leaves four moves out of both sides: 10 attacks
		// with 7 unlocked give 3 / 6 = 0.5. The 4f makes the division floating-point, and a list
		// of exactly four gives 0/0, which is NaN.
		int unlockedMoveCount = -4; 
		foreach (PlayerAttack attack in attackList)
		{
			if (attack.statusLocked == PlayerParameters.EStatusLocked.Unlocked)
				unlockedMoveCount++;
		}
		return unlockedMoveCount / (attackList.Count - 4f);
	}
	

	public string GetId()
	{
		// Chooses the Amazon or the Google Play product id from a global flag; appleId is not read
		// here.
		if (Tweakables.useAmazonIAPInsteadOfGooglePlay)
			return amazonId;
		else
			return androidId;
	}
	
	/// <summary>
	/// Changes the lock status without the save that the statusLocked setter performs.
	/// </summary>
	public void SetStatusLockedWithoutSave(PlayerParameters.EStatusLocked newStatusLocked)
	{
		_statusLocked = newStatusLocked;
	}
}
