/*
 * Represents one tutorial entry built from a settings dictionary and decides, through game and
 * menu events, whether it may be shown and when it counts as done. GetTuto is the entry point: it
 * returns null for tutorials that are already completed or cancelled, and otherwise runs the
 * constructor, which reads every setting and subscribes to the events each gate needs. Event
 * handlers update five gating flags, and CheckActive combines them into active. It raises
 * TutoActiveStateChanged only when that result changes. The achieve case counts repetitions while
 * the tutorial is current and ready, and on the last one completes it and calls
 * UnregisterFromEvents to detach every handler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Tuto
{
	/// <summary>
	/// Picked from the "hand" setting by a case-sensitive exact match; any other string gives None.
	/// </summary>
	public enum ETutoHandType
	{
		None,
		Swipe,
		Counter,
		Charge,
		PowerMove,
		SuperButton,
		SuperGesture,
		BreakGuard,
		AirAttack,
	}

	/// <summary>
	/// Default is left in place only when the "type" setting matches none of the known strings,
	/// after an error is logged.
	/// </summary>
	public enum ETutoType
	{
		Default,
		IngameFight,
		IngameMenu,
		Menu,
	}

	/// <summary>
	/// Starts true and changes only inside CheckActive, so it keeps this value until the first
	/// gating handler runs.
	/// </summary>
	public bool active = true;

	public String tutoName;
	public int itemNumber;
	public Tuto.ETutoHandType handType;
	public bool preciseRound;
	public bool infiniteRepeat;
	public bool freeze;
	public bool closeImmediately;
	public bool explanationPopUp;
	public String specialPopUp;
	public String specialEffectWhenDisplayed;
	public String videoLink;
	public bool cancelIfWon;
	public bool hasBeenSeen;

	public Tuto.ETutoType type;
	/// <summary>
	/// Menu tutorials set this at construction; the other types get it from OnGUIStateChanged and
	/// OnMenuStateChange.
	/// </summary>
	private bool correctType;

	/// <summary>
	/// A value of zero or below means no round gate at all.
	/// </summary>
	public int roundCondition;
	private bool correctRound;

	/// <summary>
	/// Holds the item_number of a prerequisite tutorial; zero means there is none.
	/// </summary>
	private int tutoCondition;
	private bool correctTuto;

	/// <summary>
	/// Set only when OnTutoResetted was subscribed, so UnregisterFromEvents removes that handler
	/// only in that case.
	/// </summary>
	private bool registeredForTutoReset;

	private DetectionCase startConditionCase;
	public bool startConditionCaseOk;

	private DetectionCase menuConditionCase;
	public bool correctMenu;
		
	private DetectionCase fullfillCase;
	/// <summary>
	/// Kept apart from active: it does not take part in CheckActive, but OnAchieveStateChanged
	/// counts a repetition only while it is true.
	/// </summary>
	public bool readyToBeAchieved;

	public DetectionCase achieveCase;
	public int totalRepetitionsAmount;
	public int currentRepetitions;

	/// <summary>
	/// Numeric settings are unboxed as long first, because unboxing needs the exact boxed type and
	/// a direct int cast would throw. A missing key throws KeyNotFoundException.
	/// </summary>
	private Tuto(string _tutoName, Dictionary<string,object> tutoDict)
	{
		tutoName 	= _tutoName;
		itemNumber	= (int)(long) tutoDict["item_number"];

		totalRepetitionsAmount	= (int)(long)tutoDict["repetitions"];
		preciseRound 			= (bool) tutoDict["preciseRound"];
		infiniteRepeat 			= (bool) tutoDict["infiniteRepeat"];
		freeze 					= (bool) tutoDict["freeze"];
		closeImmediately 		= (bool) tutoDict["closeImmediately"];
		explanationPopUp 		= (bool) tutoDict["explanation"];
		specialPopUp 			= (string) tutoDict["special_pop_up"];

		if (Tweakables.enableCounterAnytime && !String.IsNullOrEmpty(specialPopUp) && specialPopUp.Equals("alert"))
		{
			return;
		}

		specialEffectWhenDisplayed	= (string) tutoDict["special_effect"];
		videoLink 				= (string) tutoDict["video_link"];
		cancelIfWon 			= (bool) tutoDict["cancel_if_won"];

		String handString = (string) tutoDict["hand"];

		if (handString.Equals("swipe"))			{ handType = Tuto.ETutoHandType.Swipe; }
		else if (handString.Equals("counter"))	{ handType = Tuto.ETutoHandType.Counter; }
		else if (handString.Equals("charge"))	{ handType = Tuto.ETutoHandType.Charge; }
		else if (handString.Equals("powerMove"))	{ handType = Tuto.ETutoHandType.PowerMove; }
		else if (handString.Equals("superButton"))	{ handType = Tuto.ETutoHandType.SuperButton; }
		else if (handString.Equals("superGesture"))	{ handType = Tuto.ETutoHandType.SuperGesture; }
		else if (handString.Equals("breakGuard"))	{ handType = Tuto.ETutoHandType.BreakGuard; }
		else if (handString.Equals("airAttack"))	{ handType = Tuto.ETutoHandType.AirAttack; }
		else { handType = Tuto.ETutoHandType.None; }


		String typeString = (string) tutoDict["type"];
		if (typeString.CompareTo("menu") == 0)
		{
			type = Tuto.ETutoType.Menu;
		}
		else if (typeString.CompareTo("ingameFight") == 0)
		{
			type = Tuto.ETutoType.IngameFight;
		}
		else if (typeString.CompareTo("ingameMenu") == 0)
		{
			type = Tuto.ETutoType.IngameMenu;
		}
		else
		{
			Debug.Log("ERROR: tuto "+tutoName+" has type "+typeString+", which does not exist (existing types: menu, ingameFight, ingameMenu).");
		}

		// Menu tutorials pass the type gate at once; the others wait for a GUI state event.
		if (type == Tuto.ETutoType.Menu)
		{
			correctType = true;
		}
		else
		{
			GameEventManager.OnGUIStateChanged += OnGUIStateChanged;
		}

#pragma warning disable 618
		MenuManager.getInstance().OnArrivedInState += OnMenuStateChange;
#pragma warning restore 618

		// Check if we have the right round.
		roundCondition = (int)(long) tutoDict["roundCondition"];

		if (roundCondition <= 0)
		{
			correctRound = true;
		}
		else
		{
			// For a menu tutorial with roundCondition 3, a solo best score above zero on floor 3
			// satisfies the gate now; otherwise OnGameWin waits for a win at round 3 or later.
			if (type == Tuto.ETutoType.Menu && PlayerParameters.getInstance().getBestScoreSoloForFloor(roundCondition) > 0)
			{
			  	correctRound = true;
			}
			else if (type == Tuto.ETutoType.Menu)
			{
				GameEventManager.OnGameWin += OnGameWin;
			}
			else
			{
				GameEventManager.OnGameStart += OnGameStart;
			}
		}


		// Check if we have the right tuto.
		tutoCondition = (int)(long) tutoDict["tutoCondition"];

		if (tutoCondition == 0)
		{
			correctTuto = true;
		}
		else
		{
			string previousTutoId = null;
			
			// Looks for the settings entry whose item_number equals tutoCondition and takes the
			// first match, because completion is recorded by entry key, not by number.
			foreach(var pair in GameParameters.GetInstance().tutosSettings) {
				if ((int)(long) ((Dictionary<string, object>)pair.Value)["item_number"] == tutoCondition) {
					previousTutoId = pair.Key;
					break;
				}
			}
			
			// If no entry matches or it is not yet completed, the gate opens later from
			// OnTutoCompleted.
			if (previousTutoId != null && PlayerParameters.getInstance().hasTutoBeenCompleted(previousTutoId))
			{
				correctTuto = true;
			}
			else
			{
				GameEventManager.OnTutoCompleted += OnTutoCompleted;
				GameEventManager.OnTutoResetted += OnTutoResetted;
				registeredForTutoReset = true;
			}
		}


		// Check start condition
		string startCondition = ((string) tutoDict["startCondition"]);
		// An empty start condition passes at once; otherwise the case's current isValid sets the
		// first value, and later changes come through the handler.
		if (startCondition.CompareTo(string.Empty) == 0)
		{
			startConditionCaseOk = true;
		}
		else
		{
			startConditionCase = new DetectionCase(startCondition);
			startConditionCase.ChangedState += OnStartConditionCaseStateChanged;

			if (startConditionCase.isValid)
			{
				startConditionCaseOk = true;
			}
		}

		// Check menu condition
		string menuCondition = ((string) tutoDict["menuCondition"]);
		// The initial isValid is not read here, so correctMenu stays false until the case reports
		// a change.
		if (menuCondition.CompareTo(string.Empty) == 0)
		{
			correctMenu = true;
		}
		else
		{
			menuConditionCase = new DetectionCase(menuCondition);
			menuConditionCase.ChangedState += OnMenuConditionCaseStateChanged;
		}

		// Check ready to be achieved condition
		string triggerCondition = ((string) tutoDict["triggerCondition"]);
		if (triggerCondition.CompareTo(string.Empty) == 0)
		{
			readyToBeAchieved = true;
		}
		else
		{
			fullfillCase = new DetectionCase(triggerCondition);
			fullfillCase.ChangedState += OnFullfillCaseStateChanged;
		}


		// Observe achieved condition
		string achieveCondition = ((string) tutoDict["achieveCondition"]);
		if (!String.IsNullOrEmpty(achieveCondition))
		{
			// Unlike the other cases, this one is built with the extra true argument.
			achieveCase = new DetectionCase(achieveCondition, true);
			achieveCase.ChangedState += OnAchieveStateChanged;
		}

	}


	/// <summary>
	/// Returns null when the tutorial is already completed or a cancel condition holds. In the
	/// cancel case it is also marked completed, so later calls stop at the first check. Cancel
	/// values it does not recognise are ignored.
	/// </summary>
	public static Tuto GetTuto(string _tutoName, Dictionary<string, object> tutoDict)
	{
		if (PlayerParameters.getInstance().hasTutoBeenCompleted(_tutoName))
		{
			return null;
		}

		// Check cancel conditions.
		String cancel = (String) tutoDict["cancel"];
		if (cancel.CompareTo(string.Empty) != 0)
		{
			if (cancel.CompareTo("powerMoveBought") == 0)
			{
				bool powerMoveBought = false;
				// The inner break leaves only the attack loop; the flag check below is what stops
				// the outer loop.
				foreach (KeyValuePair<string, PlayerCharacter> kvp in PlayerParameters.getInstance().charactersDict)
				{
					foreach (PlayerAttack attack in kvp.Value.attackList)
					{
						if (attack.statusLocked == PlayerParameters.EStatusLocked.Bought)
						{
							powerMoveBought = true;
							break;
						}
					}
					if (powerMoveBought) break;
				}
				
				if (powerMoveBought)
				{
					Debug.Log("Player has already bought a power move. Skipping tuto "+_tutoName);
					PlayerParameters.getInstance().tutoHasBeenCompleted(_tutoName);
					return null;
				}
			}
			else if (cancel.CompareTo("powerMoveEquipped") == 0)
			{
				bool powerMoveEquipped = false;
				foreach (KeyValuePair<string, PlayerCharacter> kvp in PlayerParameters.getInstance().charactersDict)
				{
					// One character with any assigned attack is enough.
					if (kvp.Value.assignedAttackDict.Count > 0)
					{
						powerMoveEquipped = true;
						break;
					}
				}
				
				if (powerMoveEquipped)
				{
					Debug.Log("Player already has an assigned power move. Skipping tuto "+_tutoName);
					PlayerParameters.getInstance().tutoHasBeenCompleted(_tutoName);
					return null;
				}
			}
		}

		return (new Tuto(_tutoName, tutoDict));
	}


	// Call this when we no longer need the tuto (tuto completed or tuto deleted) in order to stop listening to callbacks.
	public void UnregisterFromEvents()
	{

		// Removes the same handlers the constructor added for non-menu types.
		if (type != Tuto.ETutoType.Menu)
		{
			GameEventManager.OnGUIStateChanged -= OnGUIStateChanged;
		}

#pragma warning disable 618
		MenuManager.getInstance().OnArrivedInState -= OnMenuStateChange;
#pragma warning restore 618

		if (type != Tuto.ETutoType.Menu)
		{
			GameEventManager.OnGameStart -= OnGameStart;
		}

		if (registeredForTutoReset)
		{
			GameEventManager.OnTutoResetted -= OnTutoResetted;
		}

		// Handlers are detached before each case is unregistered and nulled, so a second call
		// skips these blocks.
		if (startConditionCase != null)
		{
			startConditionCase.ChangedState -= OnStartConditionCaseStateChanged;
		}

		if (menuConditionCase != null)
		{
			menuConditionCase.ChangedState -= OnMenuConditionCaseStateChanged;
		}

		if (fullfillCase != null)
		{
			fullfillCase.ChangedState -= OnFullfillCaseStateChanged;
		}

		if (achieveCase != null)
		{
			achieveCase.ChangedState -= OnAchieveStateChanged;
		}

		if (startConditionCase != null)
		{
			startConditionCase.UnregisterFromEvent();
			startConditionCase = null;
		}

		if (menuConditionCase != null)
		{
			menuConditionCase.UnregisterFromEvent();
			menuConditionCase = null;
		}

		if (fullfillCase != null)
		{
			fullfillCase.UnregisterFromEvent();
			fullfillCase = null;
		}

		if (achieveCase != null)
		{
			achieveCase.UnregisterFromEvent();
			achieveCase = null;
		}
	}

	public void OnStartConditionCaseStateChanged(bool valid)
	{
		if (valid)
		{
			startConditionCaseOk = true;
		}
		else
		{
			startConditionCaseOk = false;
		}

		CheckActive();
	}

	public void OnMenuConditionCaseStateChanged(bool valid)
	{
		if (valid)
		{
			correctMenu = true;
		}
		else
		{
			correctMenu = false;
		}

		CheckActive();
	}

	public void OnFullfillCaseStateChanged(bool valid)
	{
		// The event below fires only when the value actually flips.
		bool oldReadyToBeAchieved = readyToBeAchieved;

		if (valid)
		{
			readyToBeAchieved = true;
		}
		else
		{
			readyToBeAchieved = false;
		}

		if (oldReadyToBeAchieved != readyToBeAchieved)
		{
			GameEventManager.TutoReadyStateChanged(this);
		}
	}

	public void OnAchieveStateChanged(bool valid)
	{
		// With repetitions set to 3, the first two valid reports raise TutoStepCompleted and the
		// third completes the tutorial.
		if (readyToBeAchieved && active && TutosManager.instance.currentTuto == this && valid)
		{
			currentRepetitions++;

			if (currentRepetitions >= totalRepetitionsAmount)
			{
				GameEventManager.TutoCompleted(this);
				SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.TutoChecked);

				UnregisterFromEvents();

				// Only menu tutorials are recorded and saved at this point.
				if (type == Tuto.ETutoType.Menu)
				{
					TutoCompletedAndGameWin();
				}
			}
			else
			{
				GameEventManager.TutoStepCompleted(this);
			}
		}
	}

	/// <summary>
	/// Records the tutorial as completed under its name and saves player data.
	/// </summary>
	public void TutoCompletedAndGameWin()
	{
		PlayerParameters.getInstance().tutoHasBeenCompleted(tutoName);
		PlayerParameters.getInstance().Save();
	}

	public void CheckActive()
	{
		bool oldActive = active;

		// All five gates must hold. For example, a passed start condition with correctMenu still
		// false keeps the tutorial inactive.
		active = correctType && correctTuto && correctRound && correctMenu && startConditionCaseOk;

		bool showTutoActiveDebug = false;

		if (showTutoActiveDebug) 
		{
			Debug.Log("Tuto "+tutoName+":");
			if (correctType) { Debug.Log("Has correctType");}
			else { Debug.Log("Does not have correctType"); }

			if (correctTuto) { Debug.Log("Has correctTuto");}
			else { Debug.Log("Does not have correctTuto"); }

			if (correctRound) { Debug.Log("Has correctRound"); }
			else {Debug.Log("Does not have correctRound"); }

			if (startConditionCaseOk) { Debug.Log("Start condition ok"); }
			else { Debug.Log("Start condition not ok"); }

			if (correctMenu) { Debug.Log("Has correctMenu"); }
			else { Debug.Log("Does not have correctMenu"); }
		}



		if (active != oldActive)
		{
			GameEventManager.TutoActiveStateChanged(this);
		}
	}



	public void BecameCurrentTuto()
	{
		// The "restoreSuper" effect refills the super move timer to its maximum when the tutorial
		// becomes current.
		if (!String.IsNullOrEmpty(specialEffectWhenDisplayed) && specialEffectWhenDisplayed.Equals("restoreSuper")) 
		{
			FightManager.GetInstance().superMoveTimer = FightManager.GetInstance().superMoveTimerMax;
		}
	}


	// Handle State Changes
	public void OnMenuStateChange(MenuManager.EMenuState state)
	{
		// Menu tutorials accept any menu state except IngameScene and LoadingToFrontend.
		// IngameMenu tutorials reject only LoadingToFrontend. Fight tutorials always lose the type
		// gate here until a GUI event restores it.
		if (type == Tuto.ETutoType.Menu
			&& state != MenuManager.EMenuState.IngameScene
			&& state != MenuManager.EMenuState.LoadingToFrontend)
		{
			correctType = true;
		}
		else if (type == Tuto.ETutoType.IngameMenu && state != MenuManager.EMenuState.LoadingToFrontend)
		{
			correctType = true;
		}
		else
		{
			correctType = false;
		}

		CheckActive();
	}

	private void OnGUIStateChanged(GUIManager.MenuState state)
	{
		// A fight tutorial passes only in solo mode while the game is running or a tutorial is
		// shown. IngameMenu tutorials pass in any GUI state.
		if ((state == GUIManager.MenuState.GameRunning || state == GUIManager.MenuState.TutoShown)
			&& type == Tuto.ETutoType.IngameFight 
			&& MenuManager.getInstance().currentMenuGame != null
			&& MenuManager.getInstance().currentMenuGame.mode == MenuGame.EMenuGameMode.Solo)
		{
			correctType = true;
		}
		else if (type == Tuto.ETutoType.IngameMenu)
		{
			correctType = true;
		}
		else
		{
			correctType = false;
		}

		CheckActive();
	}
	private void OnGameWin()
	{
		// Once the gate opens, the handler unsubscribes, so the round gate stays open for the menu
		// tutorial.
		if (type == Tuto.ETutoType.Menu && !correctRound)
		{
			int round = MenuManager.getInstance().currentMenuGame.round;

			if (round >= roundCondition)
			{
				correctRound = true;
				GameEventManager.OnGameWin -= OnGameWin;

				CheckActive();
			}
		}
	}

	private void OnGameStart()
	{
		if (type != Tuto.ETutoType.Menu)
		{
			int round =MenuManager.getInstance().currentMenuGame.round;

			// With roundCondition 2, a non-precise tutorial passes in rounds 2, 3 and later, and a
			// precise one only in round 2. The check runs again at every game start.
			if ((!preciseRound && round >= roundCondition) || (preciseRound && round == roundCondition))
			{
				correctRound = true;
				CheckActive();
			}
			else
			{
				correctRound = false;
				CheckActive();
			}
		}
	}

	private void OnTutoCompleted(Tuto tuto)
	{
		// The prerequisite is matched by item number; after it opens, the handler unsubscribes
		// until a reset adds it back.
		if (!correctTuto && tuto.itemNumber == tutoCondition)
		{
			correctTuto = true;
			GameEventManager.OnTutoCompleted -= OnTutoCompleted;

			CheckActive();
		}
	}

	private void OnTutoResetted(Tuto tuto)
	{
		// A reset of the prerequisite closes the gate again and re-subscribes, so a later
		// completion can reopen it.
		if (correctTuto && tuto.itemNumber == tutoCondition)
		{
			correctTuto = false;
			GameEventManager.OnTutoCompleted += OnTutoCompleted;

			CheckActive();
		}
	}
}
