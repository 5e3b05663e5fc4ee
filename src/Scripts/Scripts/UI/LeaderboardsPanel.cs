/*
 * Shows an online leaderboard for one mode and sets up the score line and buttons around it.
 * Launch must run first: it stores the mode, fills the title and score label, and removes the
 * button groups that do not apply. It then builds the rows through Init and subscribes
 * OnNewScoreLoaded, which rebuilds the rows when fresh scores for the same mode arrive. For a solo
 * victory, Init also updates the server crown state from the player's rank. Update clears the
 * loading label once, and OnDestroy unsubscribes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LeaderboardsPanel : PopUpPanel
{
	public GameObject popupLeaderboardScoreItemPrefab;
	public GameObject scoresSection;
	public GameObject victoryScreenSoloItems;
	public GameObject victoryScreenMultiItems;
	public GameObject menuItems;
	public GameObject multiNextButton;
	public GameObject multiGameOverButton;
	public UILabel titleLabel;
	public UILabel loadingLabel;
	public UILabel yourScoreLabel;
	
	public GameObject soloRestartButton;
	public GameObject soloMenuButton;
	public GameObject soloContinueButton;

	private string currentMode;
	private bool soloVictory = false;
	private bool initialized = false;
	
	// ----------------------------------------------------------------------
    // Use this for initialization
    private void Start ()
	{
		initialized = false;
	}
	
	// ----------------------------------------------------------------------
    // Update is called once per frame
    private void Update ()
	{ 
		// Checked every frame until it first passes. The loading label is cleared the first time
		// RetrieveScore returns false for currentMode while the label still exists, and
		// initialized then stops further checks.
		if (!initialized && !OnlineScoreManager.instance.RetrieveScore(currentMode, false) && loadingLabel != null)
		{
			loadingLabel.text = string.Empty;
			initialized = true;
		}
	}
	
	// ----------------------------------------------------------------------
	public void Launch(string mode, bool solo, bool victoryScreen)
	{
		currentMode = mode;
		
		if (solo == true)
		{
			// Solo modes are floor numbers stored as strings and padded to three digits, so mode
			// "7" is parsed to 7 and shown as "007" inside the floor title.
			titleLabel.text = Localization.instance.Get("pop_up_leaderboard_title") + " - " + string.Format(Localization.instance.Get("pop_up_leaderboard_kot_title"), string.Format("{0:000}", int.Parse(mode)));
		}
		else
		{
			titleLabel.text = Localization.instance.Get("pop_up_leaderboard_cc_title");
		}
		
		// Every branch below overwrites this value. A solo victory uses the total just scored, a
		// multi victory uses the current game's score, and outside a victory the stored best for
		// the floor or for multi is used.
		long bestScore = 0;
		
		// check if we come from a victory screen
		if (victoryScreen == true)
		{
			// solo game victory screen
			if (solo == true)
			{
				soloVictory = true;
				bestScore = ScoreManager.GetInstance().scoreTotal;
			}
		
			// multi game victory screen
			else
			{
				bestScore = MenuManager.getInstance().currentMenuGame.score;
			}
		}
		
		else
		{
			// solo game
			if (solo == true)
			{
				bestScore = PlayerParameters.getInstance().getBestScoreSoloForFloor(mode);
			}
		
			// multi game
			else
			{
				bestScore = PlayerParameters.getInstance().getBestScoreForMulti();
			}
		}
		
		string sBestScore = Helper.GetSpacedScore(bestScore);
		
		// new title for victory screen in multi
		if (victoryScreen == true && MenuManager.getInstance().currentMenuGame.mode == MenuGame.EMenuGameMode.Multi && MenuManager.getInstance().currentMenuGame.currentHealth != 0)
		{
			yourScoreLabel.text = string.Format(Localization.instance.Get("pop_up_leaderboard_current_score"), sBestScore);
		}
		else
		{
			yourScoreLabel.text = string.Format(Localization.instance.Get("pop_up_leaderboard_your_score"), sBestScore);
		}
		
		// Each case removes the button groups it does not use: a solo victory keeps only the solo
		// items, a multi victory keeps only the multi items, and outside a victory both victory
		// groups are removed.
		if (victoryScreen == true)
		{
			// solo game victory screen
			if (solo == true)
			{
				// remove multi variant
				NGUITools.Destroy(victoryScreenMultiItems);
				NGUITools.Destroy(menuItems);
				
				// if tuto, need to check flag
				if (MenuManager.getInstance().currentMenuGame.round == 2 && PlayerPrefsX.GetBool("specialTutoCase", false) == false)
				{
					PlayerPrefsX.SetBool("specialTutoCase", true);
					
					// how many characters locked
					bool isThereOneCharacterLeft = false;
					// Looks for any attack still Locked in any character and leaves both loops at
					// the first one. If nothing is locked, Continue and Restart are disabled.
					foreach(KeyValuePair<string, PlayerCharacter> ent in PlayerParameters.getInstance().charactersDict)
					{									
						foreach(PlayerAttack att in ent.Value.attackList)
						{
							if (att.statusLocked == PlayerParameters.EStatusLocked.Locked )
							{
								isThereOneCharacterLeft = true;
								break;
							}
						}
						
						if (isThereOneCharacterLeft == true)
						{
							break;
						}
					}
					
					if (isThereOneCharacterLeft == false)
					{
						DisableButton(soloContinueButton);
						DisableButton(soloRestartButton);
					}
				}
				
				// The floor number is 1-based while roundLists is 0-based, so mode "3" reads the
				// bronze score of roundLists[2].
				int intMode = int.Parse(mode);
				int currentBronzeScore = (GameParameters.GetInstance().roundLists[intMode - 1]).bronzeScore;
				long currentBestScore = PlayerParameters.getInstance().getBestScoreSoloForFloor(mode);
				
				// A newly unlocked chapter disables Menu and Restart. Otherwise, a best score
				// below bronze disables Continue. These can add to the buttons the tutorial case
				// already disabled.
				if (PlayerParameters.getInstance().GetJustUnlockedChapter() > 0)
				{
					DisableButton(soloMenuButton);
					DisableButton(soloRestartButton);
				}
				else if (currentBestScore < currentBronzeScore)
				{
					DisableButton(soloContinueButton);
				}
			}
		
			// multi game victory screen
			else
			{
				// remove solo variant
				NGUITools.Destroy(victoryScreenSoloItems);
				NGUITools.Destroy(menuItems);
				
				// In the game-over scene the Next button is removed and the game-over button
				// stays; in any other state it is the reverse.
				if (MenuManager.getInstance().menuState == MenuManager.EMenuState.GameOverScene)
				{
					NGUITools.Destroy(multiNextButton);
				}
				else
				{
					NGUITools.Destroy(multiGameOverButton);
				}
			}
		}
		
		else
		{
			// not from a victory screen, remove both
			NGUITools.Destroy(victoryScreenSoloItems);
			NGUITools.Destroy(victoryScreenMultiItems);
		}
		
		// first init the list
		Init();
		
		// listen to new score loaded
		OnlineScoreManager.instance.NewScoreLoaded += OnNewScoreLoaded;
	}
	
	// ----------------------------------------------------------------------
	private void OnDestroy()
	{
		// dont listen anymore
		OnlineScoreManager.instance.NewScoreLoaded -= OnNewScoreLoaded;
	}
	
	// ----------------------------------------------------------------------
	private void Init()
	{
		// destroy all item from this list
		PopupLeaderboardScoreItem[] listItems = scoresSection.GetComponentsInChildren<PopupLeaderboardScoreItem>();
		
		// Removes the rows from any earlier call, so a rebuild from OnNewScoreLoaded does not
		// stack duplicate rows.
		foreach(PopupLeaderboardScoreItem s in listItems)
		{
			NGUITools.Destroy(s.gameObject);
		}
		
		List<object> associatedGameData = OnlineScoreManager.instance.GetSortedScores(currentMode);
		// A null or empty list leaves the section with no rows.
		if (associatedGameData == null || associatedGameData.Count == 0)
		{
		}
		else
		{
			// Rows are numbered from 1 in list order. Each row is placed at ecart, then ecart
			// moves down by the row's height plus 30. Rows 40 units tall land at y = 0, -70, -140.
			int rank = 1;

			// height position
			float ecart = 0;
	
			foreach(object intermediateObject in associatedGameData)
			{
				// Each entry is cast to a string-keyed dictionary whose "score" is a numeric
				// string; any other shape throws here.
				Dictionary<string, object> intermediateData = (Dictionary<string, object>)intermediateObject;
			
				long score = long.Parse((string)intermediateData["score"]);
				string username;
				
				// The name comes from "displayname", then from "pseudo", then falls back to "???".
				// For rank 3, the label reads "3. " + name + ":".
				if (intermediateData.ContainsKey("displayname") == true)
				{
					username = (string)intermediateData["displayname"];	
				}
				else
				{
					if (intermediateData.ContainsKey("pseudo") == true)
					{
						username = (string)intermediateData["pseudo"];	
					}
					else
					{
						Debug.Log("Error: no name for user in leaderboards.");
						username = "???";
					}
				}
			
				string rankedName = rank.ToString() + ". " + username + ":";
				
				string info = string.Empty;
				if (intermediateData.ContainsKey("info") == true)
				{
					info = (string)intermediateData["info"];
				}
				
				// check if it's me
				bool isMe = username.CompareTo(Localization.instance.Get("main_menu_game_item_me")) == 0;
		
				// insert it in the list all items
				GameObject scoreItem = NGUITools.AddChild(scoresSection, popupLeaderboardScoreItemPrefab);
				
				// set label and text
				PopupLeaderboardScoreItem sT = scoreItem.GetComponent<PopupLeaderboardScoreItem>();
				// isMe is true only when the name exactly equals the localized "me" string; that
				// flag feeds both the row's display and the crown check below.
				sT.Init(rankedName, score, info, isMe);
				
				// insert it in the list
				scoreItem.transform.localPosition = new Vector3(0, ecart, 0);
				
				// compute ecart
				ecart -= NGUIMath.CalculateRelativeWidgetBounds(scoreItem.transform).size.y + 30;
		
				// detect if victory screen
				if (isMe == true && soloVictory == true)
				{
					// Runs only on the player's own row after a solo victory. Rank 1 without a
					// recorded crown claims it; any other rank with a recorded crown gives it up.
					int floorNumber = int.Parse(currentMode);
								
					// detect if i was the first, and if so, does the server knows i have the crown...
					if (rank == 1 && OnlineScoreManager.instance.DoIHaveCrownOnFloor(floorNumber) == false)
					{
						// no? then update it
						OnlineScoreManager.instance.ObtainedCrownOnFloor(floorNumber);
					}
		
					// i was not the first
					else if (rank != 1 && OnlineScoreManager.instance.DoIHaveCrownOnFloor(floorNumber) == true)
					{
						// but the server said i was, so unregister it
						OnlineScoreManager.instance.LostCrownOnFloor(int.Parse(currentMode));
					}
				}
			
				rank++;
			}
		}
	}

	// ----------------------------------------------------------------------
	// new score loaded
	public void OnNewScoreLoaded(string mode)
	{
		// same mode?
		if (mode.CompareTo(currentMode) == 0)
		{
			// The label may already be destroyed, hence the null check before clearing it.
			if (loadingLabel != null)
			{
				loadingLabel.text = string.Empty;
			}
			Init();
		}
	}
	
	/// <summary>
	/// Swaps every sprite state to the disabled image and turns off the collider so the button
	/// stops getting clicks. The button needs a child UISprite, a UIImageButton and a BoxCollider.
	/// </summary>
	private void DisableButton(GameObject button)
	{
		button.GetComponentInChildren<UISprite>().spriteName = "btLarge_Disabled";
		button.GetComponent<UIImageButton>().normalSprite = "btLarge_Disabled";
		button.GetComponent<UIImageButton>().hoverSprite = "btLarge_Disabled";
		button.GetComponent<BoxCollider>().enabled = false;
	}
}
