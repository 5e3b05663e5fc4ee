/*
 * Describes one power move of a character. The lock status is the one field whose setter saves:
 * assigning statusLocked passes the attack to PlayerParameters.saveAttack, while
 * SetStatusLockedWithoutSaving changes it in memory only.
 */
using System;

/// <summary>
/// A power move of a character: its gesture, animation, price, store ids and lock status.
/// </summary>
public class PlayerAttack
{
	public enum EPowerMoveTouchType
	{
		DownDown,
		UpUp,
		LeftRight,
		RightLeft
	}

	public readonly string character;
	public readonly string attackName;
	public EPowerMoveTouchType touchType;
	public string animId;
	public AnimSequence animSequence;
	public int cost;
	public bool costsFistos;
	public bool costsRealMoney;
	public string appleId;
	public string androidId;
	public string amazonId;
	public int revealConditionChapter;
	public int revealConditionChallenge;
	public bool isAssigned;
	public bool hasBeenSeen;
	public int index;

	private PlayerParameters.EStatusLocked _statusLocked;

	public PlayerAttack(string _character, string _attackName, PlayerParameters.EStatusLocked istatusLocked)
	{
		character = _character;
		attackName = _attackName;
		_statusLocked = istatusLocked;
	}

	public PlayerParameters.EStatusLocked statusLocked
	{
		get
		{
			return _statusLocked;
		}
		set
		{
			// Runs on every assignment, even when the value is unchanged.
			_statusLocked = value;
			PlayerParameters.getInstance().saveAttack(this);
		}
	}

	public void SetStatusLockedWithoutSaving(PlayerParameters.EStatusLocked newStatusLocked)
	{
		_statusLocked = newStatusLocked;
	}

	/// <summary>
	/// Key of this attack in the profile's "attacks" dictionary.
	/// </summary>
	public string GetKey()
	{
		// For character hero and attack uppercut, the key is hero_uppercut.
		return character + "_" + attackName;
	}

	public string GetStringTouchType()
	{
		return touchType.ToString();
	}

	public static EPowerMoveTouchType GetTouchTypeFromString(string touchTypeString)
	{
		// Enum.Parse here is case-sensitive and throws on a name that is not a member, an empty
		// string included.
		return (EPowerMoveTouchType)Enum.Parse(typeof(EPowerMoveTouchType), touchTypeString);
	}

	public string GetId()
	{
		// Returns the Amazon store id when the Tweakables flag is set, else the Google Play one;
		// appleId is never returned here.
		if (Tweakables.useAmazonIAPInsteadOfGooglePlay)
			return amazonId;
		else
			return androidId;
	}
}
