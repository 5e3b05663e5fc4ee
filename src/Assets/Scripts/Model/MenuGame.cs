/*
 * Models one menu game as plain fields and converts it to and from a JSON string through MiniJSON.
 * getGameJson writes the enums as ints and lastMove as ticks. menuGameFromJson reads each key back
 * through GetString and GetLong, which give an empty string or 0 for missing or null keys, so
 * partial JSON still loads. The public constructor starts a new game with a fresh id.
 */
using System;
using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// One game as the menu lists it (King of the Tower solo, Combo Crew multi/relay, duo), kept as JSON in the profile.
/// </summary>
public class MenuGame
{
	/// <summary>
	/// Saved by its int value, so reordering or inserting members changes what saved games read
	/// back.
	/// </summary>
	public enum EMenuGameMode
	{
		Any,
		Solo,
		Duo,
		Multi,
		Standard
	}

	/// <summary>
	/// Also saved as an int: the member order is part of the stored format.
	/// </summary>
	public enum EMenuGameState
	{
		Started,
		Running,
		User,
		Waiting,
		AwaitingTurn,
		Relay,
		Continue,
		Won,
		Lost,
		LostAfterRelay
	}

	/// <summary>
	/// Key names of the JSON object; renaming one makes saved games lose that field, which then
	/// reads as empty or 0.
	/// </summary>
	private const string MG_ID_KEY = "id";
	private const string MG_MODE_KEY = "mode";
	private const string MG_STATE_KEY = "state";
	private const string MG_CURRENT_CHARACTER_KEY = "currentCharacter";
	private const string MG_NEW_CURRENT_CHARACTER_KEY = "newCurrentCharacter";
	private const string MG_OTHER_CHARACTER_KEY = "otherCharacter";
	private const string MG_NEW_OTHER_CHARACTER_KEY = "newOtherCharacter";
	private const string MG_CURRENT_HEALTH_KEY = "currentHealth";
	private const string MG_CURRENT_HEALTH_MAX_KEY = "currentHealthMax";
	private const string MG_OTHER_HEALTH_KEY = "otherHealth";
	private const string MG_OTHER_HEALTH_MAX_KEY = "otherHealthMax";
	private const string MG_OWNER_KEY = "owner";
	private const string MG_OWNER_SKIN_KEY = "ownerSkin";
	private const string MG_RELAY_PLAYER_KEY = "relayPlayer";
	private const string MG_RELAY_PLAYER_SKIN_KEY = "relayPlayerSkin";
	private const string MG_REFILLED_LIFE_KEY = "refilledLife";
	private const string MG_REFILL_SCORE_KEY = "refillScore";
	private const string MG_ROUND_KEY = "round";
	private const string MG_SCORE_KEY = "score";
	private const string MG_MESSAGE_KEY = "message";
	private const string MG_INVENTORY_KEY = "inventory";
	private const string MG_LAST_MOVE_KEY = "lastMove";

	public string id;
	public EMenuGameMode mode;
	public EMenuGameState state;
	public string currentCharacter = string.Empty;
	public string newCurrentCharacter = string.Empty;
	public string otherCharacter = string.Empty;
	public string newOtherCharacter = string.Empty;
	public int currentHealth;
	public int currentHealthMax;
	public int otherHealth;
	public int otherHealthMax;
	public string owner = string.Empty;
	public string ownerSkin = string.Empty;
	public string relayPlayer = string.Empty;
	public string relayPlayerSkin = string.Empty;
	public int refilledLife;
	public long refillScore;
	/// <summary>
	/// New games start at 1, but a load without a round key gives 0, since GetLong returns 0 for
	/// missing keys.
	/// </summary>
	public int round = 1;
	public long score;
	public string message = string.Empty;
	public Dictionary<string, object> inventory;
	public DateTime lastMove = DateTime.MinValue;

	/// <summary>
	/// Used by menuGameFromJson, which sets the fields from the JSON.
	/// </summary>
	private MenuGame()
	{
	}

	public MenuGame(string character, EMenuGameMode _mode)
	{
		// The "N" format gives 32 hex digits without hyphens.
		id = Guid.NewGuid().ToString("N");
		currentCharacter = character;
		mode = _mode;
		state = EMenuGameState.Started;
		// Local time, not UTC; its ticks are what getGameJson saves.
		lastMove = DateTime.Now;
	}

	/// <summary>
	/// The character that the player really plays (a newer character than the one older versions know, if any).
	/// </summary>
	public string GetEffectivelyPlayedCurrentCharacter()
	{
		// A non-empty new character wins; a null currentCharacter gives an empty string rather
		// than null.
		if (!string.IsNullOrEmpty(newCurrentCharacter))
			return newCurrentCharacter;
		return currentCharacter ?? string.Empty;
	}

	/// <summary>
	/// Same rule as for the current character, applied to the other side.
	/// </summary>
	public string GetEffectivelyPlayedOtherCharacter()
	{
		if (!string.IsNullOrEmpty(newOtherCharacter))
			return newOtherCharacter;
		return otherCharacter ?? string.Empty;
	}

	public string getGameJson()
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add(MG_ID_KEY, id);
		dict.Add(MG_MODE_KEY, (int)mode);
		dict.Add(MG_STATE_KEY, (int)state);
		dict.Add(MG_CURRENT_CHARACTER_KEY, currentCharacter);
		dict.Add(MG_NEW_CURRENT_CHARACTER_KEY, newCurrentCharacter);
		dict.Add(MG_OTHER_CHARACTER_KEY, otherCharacter);
		dict.Add(MG_NEW_OTHER_CHARACTER_KEY, newOtherCharacter);
		dict.Add(MG_CURRENT_HEALTH_KEY, currentHealth);
		dict.Add(MG_CURRENT_HEALTH_MAX_KEY, currentHealthMax);
		dict.Add(MG_OTHER_HEALTH_KEY, otherHealth);
		dict.Add(MG_OTHER_HEALTH_MAX_KEY, otherHealthMax);
		dict.Add(MG_OWNER_KEY, owner);
		dict.Add(MG_OWNER_SKIN_KEY, ownerSkin);
		dict.Add(MG_RELAY_PLAYER_KEY, relayPlayer);
		dict.Add(MG_RELAY_PLAYER_SKIN_KEY, relayPlayerSkin);
		dict.Add(MG_REFILLED_LIFE_KEY, refilledLife);
		dict.Add(MG_REFILL_SCORE_KEY, refillScore);
		dict.Add(MG_ROUND_KEY, round);
		dict.Add(MG_SCORE_KEY, score);
		dict.Add(MG_MESSAGE_KEY, message);
		// The key is left out when there is no inventory, and a load then keeps inventory null.
		if (inventory != null)
			dict.Add(MG_INVENTORY_KEY, inventory);
		// DateTime.MinValue has 0 ticks, which the load maps back to MinValue.
		dict.Add(MG_LAST_MOVE_KEY, lastMove.Ticks);
		return Json.Serialize(dict);
	}

	public static MenuGame menuGameFromJson(string json)
	{
		// JSON that is not an object gives null through the as cast, and then the method returns a
		// null game.
		Dictionary<string, object> dict = Json.Deserialize(json) as Dictionary<string, object>;
		if (dict == null)
			return null;

		MenuGame game = new MenuGame();
		game.id = GetString(dict, MG_ID_KEY);
		// MiniJSON reads whole numbers as long, hence GetLong; an int outside the enum still casts
		// without error.
		game.mode = (EMenuGameMode)GetLong(dict, MG_MODE_KEY);
		game.state = (EMenuGameState)GetLong(dict, MG_STATE_KEY);
		game.currentCharacter = GetString(dict, MG_CURRENT_CHARACTER_KEY);
		game.newCurrentCharacter = GetString(dict, MG_NEW_CURRENT_CHARACTER_KEY);
		game.otherCharacter = GetString(dict, MG_OTHER_CHARACTER_KEY);
		game.newOtherCharacter = GetString(dict, MG_NEW_OTHER_CHARACTER_KEY);
		game.currentHealth = (int)GetLong(dict, MG_CURRENT_HEALTH_KEY);
		game.currentHealthMax = (int)GetLong(dict, MG_CURRENT_HEALTH_MAX_KEY);
		game.otherHealth = (int)GetLong(dict, MG_OTHER_HEALTH_KEY);
		game.otherHealthMax = (int)GetLong(dict, MG_OTHER_HEALTH_MAX_KEY);
		game.owner = GetString(dict, MG_OWNER_KEY);
		game.ownerSkin = GetString(dict, MG_OWNER_SKIN_KEY);
		game.relayPlayer = GetString(dict, MG_RELAY_PLAYER_KEY);
		game.relayPlayerSkin = GetString(dict, MG_RELAY_PLAYER_SKIN_KEY);
		game.refilledLife = (int)GetLong(dict, MG_REFILLED_LIFE_KEY);
		game.refillScore = GetLong(dict, MG_REFILL_SCORE_KEY);
		game.round = (int)GetLong(dict, MG_ROUND_KEY);
		game.score = GetLong(dict, MG_SCORE_KEY);
		game.message = GetString(dict, MG_MESSAGE_KEY);
		if (dict.ContainsKey(MG_INVENTORY_KEY))
			game.inventory = dict[MG_INVENTORY_KEY] as Dictionary<string, object>;
		long lastMoveTicks = GetLong(dict, MG_LAST_MOVE_KEY);
		// Only positive ticks make a date; 0 or a missing key leaves MinValue.
		game.lastMove = (lastMoveTicks > 0) ? new DateTime(lastMoveTicks) : DateTime.MinValue;
		return game;
	}

	private static string GetString(Dictionary<string, object> dict, string key)
	{
		object value;
		// Any non-null value becomes its ToString text, so a stored number 3 reads back as "3".
		if (dict.TryGetValue(key, out value) && value != null)
			return value.ToString();
		return string.Empty;
	}

	private static long GetLong(Dictionary<string, object> dict, string key)
	{
		object value;
		// Convert.ToInt64 accepts long, double (rounded) or numeric strings; any other value
		// throws.
		if (dict.TryGetValue(key, out value) && value != null)
			return Convert.ToInt64(value);
		return 0;
	}
}
