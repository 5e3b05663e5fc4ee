/*
 * Drives the main menu screen: it shows the player's medal and score stats, the Combo Crew button
 * and its unlock animation, the list of ongoing games, the cloud connection icon, a scrolling news
 * ticker and a pull-to-refresh header over the games list. OnEnable and the event handlers mostly
 * raise flags, and Update does the deferred work on the next frame, so rebuilds run on the main
 * loop rather than inside callbacks. The news ticker is a loop: UpdateNewsLabel builds labels and
 * starts a scroll tween, its finish handler clears them through InitNewsLabel, and that sets
 * shouldUpdateNews so Update builds them again. Picking a game or starting a new one goes through
 * the character selection popup, whose callback reads MenuManager's currentMenuGame to choose
 * between launching an existing game and starting a new Multi game.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MainMenuScene : MenuScene
{
	public UISprite cloudBuilderStateSprite;
	public GameObject newsLabelContainer;
	public GameObject panelGamesScrollView;
	public GameObject scrollViewTitle;
	public GameObject otherButton;
	public GameObject towerGameItemPrefab;
	public GameObject newIcon;
	public UITweener kotExplanationTweener;
	public UITweener ccExplanationTweener;
	public GameObject modeExplanationPanel;
	public UILabel modeExplanationTitleLabel;
	public UILabel modeExplanationContentLabel;
	public UILabel perfectFlowsLabel;
	public UILabel goldMedalsLabel;
	public UILabel bestRoundNumberLabel;
	public UILabel multiHighScoreLabel;
	public GameObject perfectFlowsObject;
	public GameObject goldMedalsObject;
	public GameObject bestRoundObject;
	public GameObject multiHighScoreObject;
	public GameObject comboCrewButton;
	public GameObject unlockCollider;
	public GameObject fakeCCButtonUnlockSprite;
	public GameObject ccButtonNewIcon;
	public GameObject startHereItem;
	public GameObject manageCrewButton;
	
	/// <summary>
	/// True at construction so the first Update builds the news ticker; InitNewsLabel sets it again
	/// to rebuild the ticker.
	/// </summary>
	bool shouldUpdateNews = true;
	/// <summary>
	/// Makes the next Update refresh the stats, buttons and explanation hints, then it is cleared.
	/// </summary>
	bool wasJustEnabled;
	bool shouldReloadGames;
	bool shouldCheckCBState;
	/// <summary>
	/// Set in the frame that rebuilds the list, so bounds are restricted on the following frame.
	/// </summary>
	bool gamesWereJustReloaded;
	/// <summary>
	/// Seconds for the fake Combo Crew sprite to fade in during the unlock animation.
	/// </summary>
	float ccButtonFadeDuration = 1.0f;
	
	public PullToRefreshItemMain pullToRefreshItem;
	/// <summary>
	/// Set after a frame in which auto-hide conditions held; the spring back only starts when they
	/// hold on two frames in a row.
	/// </summary>
	bool willHidePullToRefresh;
	
	/// <summary>
	/// Returns Up only when going to the welcome scene; every other destination returns Down.
	/// </summary>
	public override MenuScene.ETransitionDirection GetTransitionDirection(MenuManager.EMenuState destScreen)
	{
		switch (destScreen)
		{
		case MenuManager.EMenuState.WelcomeScene:
			return MenuScene.ETransitionDirection.Up;
		}
		
		return MenuScene.ETransitionDirection.Down;
	}
	
	void OnDestroy()
	{
	}
	
	/// <summary>
	/// Each subscription here has a matching removal in OnDisable; the flags make the next Update
	/// refresh the whole screen.
	/// </summary>
	protected override void OnEnable()
	{
		base.OnEnable();
		wasJustEnabled = true;
		shouldReloadGames = true;
		shouldCheckCBState = true;
		
		PlayerParameters.getInstance().NewsChanged += NewChanged;
		panelGamesScrollView.GetComponent<UIDraggablePanel>().onDragFinished += OnDragFinished;

		CloudBuilder.instance.CloudBuilderStateChanged += CloudBuilderStateChanged;

		MenuGamesManager.getInstance().GamesListChanged += gamesListChanged;
	}
	
	/// <summary>
	/// Also detaches OnNewsFinished from the news tween so a scroll ending while disabled does not
	/// rebuild labels.
	/// </summary>
	protected override void OnDisable()
	{
		base.OnDisable();
		PlayerParameters.getInstance().NewsChanged -= NewChanged;
		
		UITweener tw = newsLabelContainer.GetComponent<UITweener>();	
		tw.onFinished -= OnNewsFinished;
		
		panelGamesScrollView.GetComponent<UIDraggablePanel>().onDragFinished -= OnDragFinished;

		CloudBuilder.instance.CloudBuilderStateChanged -= CloudBuilderStateChanged;
		
		MenuGamesManager.getInstance().GamesListChanged -= gamesListChanged;
	}
	
	void Start()
	{

	}
	
	void Update()
	{
		// hack to make first label disappear
		if (onlineAccountSynched)
		{
			// When onlineAccountSynched is set, the screen refreshes as if just enabled and the
			// flag is cleared.
			wasJustEnabled = true;
			onlineAccountSynched = false;
		}
		
		if (shouldUpdateNews)
		{
			UpdateNewsLabel();
			shouldUpdateNews = false;
		}
		
		// Enable everything, since some of those values are set in the inspector.
		if (wasJustEnabled)
		{
			// Any explanation panel left open is closed on each refresh.
			NGUITools.SetActive(modeExplanationPanel, false);
			
			// Enable Perfect Flows / Gold Medals items if needed.
			// Also update info numbers.
			int numberOfGoldMedals = 0;
			// Rounds are numbered from 1 in list order; after the loop roundNumber equals the
			// number of rounds, so with 10 rounds, 3 of them gold, the label reads "3/10".
			int numberOfPerfectFlows = 0;
			bool foundBronzeMedal = false;
			int roundNumber = 0;
			foreach (RoundInfo roundInfo in GameParameters.GetInstance().roundLists)
			{
				roundNumber++;
				if (PlayerParameters.getInstance().getBestScoreSoloForFloor(roundNumber) >= roundInfo.goldScore)
					numberOfGoldMedals++;
				if (PlayerParameters.getInstance().DidPlayerMakePerfectFlow(roundNumber))
					numberOfPerfectFlows++;
				if (!foundBronzeMedal && PlayerParameters.getInstance().getBestScoreSoloForFloor(roundNumber) >= roundInfo.bronzeScore)
					foundBronzeMedal = true;
			}
			// Reaching bronze on any single round is enough to swap the start-here hint for the
			// two stat counters.
			if (foundBronzeMedal)
			{
				NGUITools.SetActive(perfectFlowsObject, true);
				NGUITools.SetActive(goldMedalsObject, true);
				perfectFlowsLabel.text = numberOfPerfectFlows.ToString() + "/" + roundNumber.ToString();
				goldMedalsLabel.text = numberOfGoldMedals.ToString() + "/" + roundNumber.ToString();
				NGUITools.SetActive(startHereItem, false);
			}
			else
			{
				NGUITools.SetActive(startHereItem, true);
				NGUITools.SetActive(perfectFlowsObject, false);
				NGUITools.SetActive(goldMedalsObject, false);
			}
			
			// The multiplayer score and best floor are shown only once the best multi score is
			// above zero.
			if (PlayerParameters.getInstance().getBestScoreForMulti() > 0)
			{
				NGUITools.SetActive(multiHighScoreObject, true);
				NGUITools.SetActive(bestRoundObject, true);
				multiHighScoreLabel.text = Localization.instance.Get("main_menu_high_score_cc") + "\n";
				long score = PlayerParameters.getInstance().getBestScoreForMulti();
				string formattedScore = Helper.GetSpacedScore(score);
				multiHighScoreLabel.text += formattedScore;
				bestRoundNumberLabel.text = PlayerParameters.getInstance().GetBestFloorMulti().ToString();
			}
			else
			{
				NGUITools.SetActive(multiHighScoreObject, false);
				NGUITools.SetActive(bestRoundObject, false);
			}
			
			// Disable Combo Crew if needed.
			int lastFloorInChapterOne = (int) (long) ((Dictionary<String, System.Object>) GameParameters.GetInstance().chaptersSettings[0])["chEnd"];
			long scoreAtLastFloor = PlayerParameters.getInstance().getBestScoreSoloForFloor(lastFloorInChapterOne);
			int bronzeScoreAtLastFloor = GameParameters.GetInstance().roundLists[lastFloorInChapterOne-1].bronzeScore;
			// Combo Crew stays locked until that floor's best solo score reaches its bronze score;
			// a locked button hides every unlock and new-icon item.
			if (scoreAtLastFloor < bronzeScoreAtLastFloor)
			{
				DisableButton(comboCrewButton);
				NGUITools.SetActive(ccButtonNewIcon, false);
				NGUITools.SetActive(fakeCCButtonUnlockSprite, false);
				NGUITools.SetActive(unlockCollider, false);
				ccExplanationTweener.transform.localScale = new Vector3(1f, 1f, 1f);
				ccExplanationTweener.enabled = false;
			}
			else
			{
				bool didPlayerJustUnlockCCMode = PlayerParameters.getInstance().DidPlayerJusteUnlockCCMode();
				// First time seen after unlocking: the real button stays disabled while a fake
				// sprite fades in from alpha 0 to white, and the unlock flag is cleared at once so
				// the animation plays only once. OnCCButtonFadeFinished carries on the sequence.
				if (didPlayerJustUnlockCCMode)
				{
					DisableButton(comboCrewButton);
					NGUITools.SetActive(ccButtonNewIcon, false);
					// The unlock collider stays active until OnCCNewIconScaleEnd, and OnBack
					// ignores the back key while it is active.
					NGUITools.SetActive(unlockCollider, true);
					NGUITools.SetActive(fakeCCButtonUnlockSprite, true);
					fakeCCButtonUnlockSprite.GetComponent<UISprite>().alpha = 0.0f;
					UITweener tweener = TweenColor.Begin(fakeCCButtonUnlockSprite, ccButtonFadeDuration, Color.white);
					tweener.onFinished += OnCCButtonFadeFinished;
					SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.UnlockCharacter);
					PlayerParameters.getInstance().PlayerJustSawUnlockedCCMode();
				}
				else
				{
					EnableButton(comboCrewButton);
					NGUITools.SetActive(fakeCCButtonUnlockSprite, false);
					// The new icon pulses between scale 1 and 1.3 until the player has launched a
					// Combo Crew game.
					if (PlayerParameters.getInstance().DidPlayerLaunchACCGame())
						NGUITools.SetActive(ccButtonNewIcon, false);
					else
					{
						NGUITools.SetActive(ccButtonNewIcon, true);
						ccButtonNewIcon.transform.localScale = Vector3.one;
						UITweener tw = TweenScale.Begin(ccButtonNewIcon, 0.5f, new Vector3(1.3f, 1.3f, 1.3f));
						tw.method = UITweener.Method.BounceOut;
						tw.style = UITweener.Style.PingPong;
						tw.ignoreTimeScale = true;
					}
					NGUITools.SetActive(unlockCollider, false);
				}
			}
			
			// Disable New icon if needed.
			if (!PlayerParameters.getInstance().IsThereAnUnseenAttack())
				NGUITools.SetActive(newIcon, false);
			
			// Hide King of the Tower explanation if needed
			if (PlayerParameters.getInstance().DidPlayerSeeKOTExplanation())
			{
				// An explanation hint already seen is frozen at full scale with its tweener
				// stopped.
				kotExplanationTweener.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				kotExplanationTweener.enabled = false;
			}
			
			// Hide Combo Crew explanation if needed
			if (PlayerParameters.getInstance().DidPlayerSeeCCExplanation())
			{
				ccExplanationTweener.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				ccExplanationTweener.enabled = false;
			}

			// Desactivate pull to refresh
			NGUITools.SetActive(pullToRefreshItem.gameObject, false);

			// Cleared before InitNewsLabel, which only raises shouldUpdateNews for the next frame.
			wasJustEnabled = false;

			// For this setup type the manage crew button is disabled; CheckCBState applies the
			// same rule.
			if (BuildVersion.GetInstance().setupType == BuildVersion.SetupType.DaldeTo)
			{
				DisableButton(manageCrewButton);
			}

			// Discards the labels built earlier this frame by the shouldUpdateNews block, so the
			// ticker is rebuilt on the next frame.
			InitNewsLabel();
		}

		if (gamesWereJustReloaded)
		{
			// Comes before the reload block, so the list is held within bounds one frame after its
			// items are added.
			panelGamesScrollView.GetComponent<UIDraggablePanel>().RestrictWithinBounds(true);
			gamesWereJustReloaded = false;
		}

		if (shouldReloadGames)
		{
			// The old items are destroyed before the list is rebuilt, so items are not duplicated.
			RemoveAllGames();
			LoadGames();
			shouldReloadGames = false;
			gamesWereJustReloaded = true;
		}

		if (shouldCheckCBState)
		{
			// Also called directly from the CloudBuilderStateChanged event; this flag covers the
			// state already current on enable.
			CheckCBState();
			shouldCheckCBState = false;
		}
		
		// Update PullToRefresh/Scroll view status
		if (panelGamesScrollView.transform.localPosition.y >= -4.0f && 
		    pullToRefreshItem.gameObject.activeSelf && 
		    !pullToRefreshItem.ShouldStayVisible())
			NGUITools.SetActive(pullToRefreshItem.gameObject, false);
		else if (panelGamesScrollView.transform.localPosition.y < -5.0f && 
		         !pullToRefreshItem.gameObject.activeSelf)
			NGUITools.SetActive(pullToRefreshItem.gameObject, true);
		
		// Check if the panel should have bounced back
		bool shouldAutoHide;
		// In the block above, the header hides at y of -4 or more and shows below -5, so between
		// the two it keeps its state. Here auto-hide needs no mouse button or touch down, the
		// panel below y 10, and the header either disabled or not asking to stay; the spring to y
		// 10 starts only after this holds on two frames in a row.
		if (!Input.GetMouseButton(0) && Input.touchCount == 0 && 
		    panelGamesScrollView.transform.localPosition.y < 10.0f && 
		    (!pullToRefreshItem.enabled || !pullToRefreshItem.ShouldStayVisible()))
			shouldAutoHide = true;
		else
			shouldAutoHide = false;
		
		// Spring the panel to autohide if the player has not dragged it enough.
		if (shouldAutoHide && willHidePullToRefresh)
			SpringPanel.Begin(panelGamesScrollView, new Vector3(0.0f, 10.0f, 0.0f), 20.0f);
		
		// Cleared every frame and set again only while shouldAutoHide holds, so one frame without
		// it resets the two-frame wait.
		if (willHidePullToRefresh)
			willHidePullToRefresh = false;
		if (shouldAutoHide)
			willHidePullToRefresh = true;
			
		// Hide pull to refresh when needed.
		if (pullToRefreshItem.enabled)
		{
			// The header counts as fully visible once the panel is pulled past the clip softness
			// plus its height: with softness 10 and height 60 that is y below -70.
			float clipOffset = panelGamesScrollView.GetComponent<UIPanel>().clipSoftness.y;
			if (panelGamesScrollView.transform.localPosition.y < 
			    -(clipOffset + pullToRefreshItem.height))
			{
				pullToRefreshItem.IsFullyVisible();
			}
			else
			{
				pullToRefreshItem.IsNotFullyVisible();
			}
			
			// A header told to go away springs the panel back to y 10; once the panel reaches y 0
			// or above it is told it has disappeared.
			if (pullToRefreshItem.shouldDisappear)
			{
				if (panelGamesScrollView.transform.localPosition.y < 0.0f)
				{
					SpringPanel.Begin(panelGamesScrollView, new Vector3(0.0f, 10.0f, 0.0f), 20.0f);
				}
				else
				{
					pullToRefreshItem.HasDisappeared();
				}
			}
		}
	}
	
	
	/// <summary>
	/// Second step of the unlock animation: the real button is enabled, the fake sprite hidden, and
	/// the new icon grows from scale 0.1 to 1 over 0.3 seconds. The handler removes itself first so
	/// it runs once per subscription.
	/// </summary>
	void OnCCButtonFadeFinished(UITweener tweener)
	{
		tweener.onFinished -= OnCCButtonFadeFinished;
		EnableButton(comboCrewButton);
	    NGUITools.SetActive(ccButtonNewIcon, true);
		NGUITools.SetActive(fakeCCButtonUnlockSprite, false);
		ccButtonNewIcon.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		UITweener tw = TweenScale.Begin(ccButtonNewIcon, 0.3f, Vector3.one);
		tw.onFinished += OnCCNewIconScaleEnd;
	}
	
	/// <summary>
	/// Last step: starts the endless 1 to 1.3 bounce on the new icon and deactivates the unlock
	/// collider, which lets the back key work again.
	/// </summary>
	void OnCCNewIconScaleEnd(UITweener tweener)
	{
		tweener.onFinished -= OnCCNewIconScaleEnd;
		UITweener tw = TweenScale.Begin(ccButtonNewIcon, 0.5f, new Vector3(1.3f, 1.3f, 1.3f));
		tw.method = UITweener.Method.BounceOut;
		tw.style = UITweener.Style.PingPong;
		tw.ignoreTimeScale = true;
		NGUITools.SetActive(unlockCollider, false);
	}
	
	/// <summary>
	/// Called by the scroll view at the end of a drag; with the header enabled and not asked to
	/// stay visible, a panel still pulled below y 0 springs back to y 10.
	/// </summary>
	public void OnDragFinished()
	{
		if (pullToRefreshItem.enabled)
		{
			pullToRefreshItem.OnDragFinished();
			if (!pullToRefreshItem.ShouldStayVisible() && panelGamesScrollView.transform.localPosition.y < 0.0f)
			{
				SpringPanel.Begin(panelGamesScrollView, new Vector3(0.0f, 10.0f, 0.0f), 10.0f);
			}
		}
	}
	
	public void OnNews()
	{
		MenuManager.getInstance().GoToScene(MenuManager.EMenuState.NewsScene);
	}
	
	public void OnFighters()
	{
		MenuManager.getInstance().GoToScene(MenuManager.EMenuState.FightersScene);
	}
	
	public void OnShop()
	{
		MenuManager.getInstance().GoToScene(MenuManager.EMenuState.ShopScene);
	}
	
	public void OnTrophies()
	{
		MenuManager.getInstance().GoToScene(MenuManager.EMenuState.TrophiesScene);
	}
	
	/// <summary>
	/// Does nothing while the Combo Crew unlock animation runs. Otherwise back closes an open
	/// explanation panel first and leaves for the welcome scene only when none is open.
	/// </summary>
	public override void OnBack()
	{
		if (!unlockCollider.activeSelf)
		{
			if (modeExplanationPanel.activeSelf)
			{
				CloseExplanationPanel();
			}
			else
			{
				MenuManager.getInstance().GoToScene(MenuManager.EMenuState.WelcomeScene);
			}
		}
	}
	
	/// <summary>
	/// Logged in opens crew management; in Setup an information popup is shown first, then the
	/// welcome popup when it closes. Other states do nothing.
	/// </summary>
	public void OnManageCrew()
	{
		switch (CloudBuilder.instance.state)
		{
			case CloudBuilder.ECloudBuilderState.Logged:
			{
				MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.ManageCrew);
				break;
			}
			case CloudBuilder.ECloudBuilderState.Setup:
			{
				PopUpMainPanel.informationKey = "invite_friend_first_time";
				MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.Information);
				PopUpMainPanel.OnPopUpClosed += ConnexionAfterInformation;
				break;
			}
		}
	}
	
	/// <summary>
	/// Removes itself before opening the welcome popup, so it fires once whatever button closed the
	/// information popup.
	/// </summary>
	void ConnexionAfterInformation(PopUpMainPanel.EPopUpButtonType type)
	{
		PopUpMainPanel.OnPopUpClosed -= ConnexionAfterInformation;
		MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.Welcome);
	}
	
	public void OnLeaderboardsMulti()
	{
		MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.Leaderboards);
	}
	
	/// <summary>
	/// Stacks game items down the scroll view below its title. With the title at y 200 and height
	/// 40, y starts at 200 - 20 - 45 = 135; a first item of height 100 is centred at 85 and y drops
	/// to -10; a second of height 100 drops y a further 15, is centred at -75, and y becomes -170.
	/// The other button is then placed under the last item.
	/// </summary>
	void LoadGames()
	{
		float offset = 45.0f;
		float y = scrollViewTitle.transform.localPosition.y - scrollViewTitle.GetComponentInChildren<UISprite>().transform.localScale.y / 2 - offset;
		bool firstAdd = true;

		List<MenuGame> games = MenuGamesManager.getInstance().games;
		if (games != null)
		{
			foreach (MenuGame game in games)
			{
				// Only Multi games in the User, Waiting, Relay or LostAfterRelay states are
				// listed.
				bool displayable = (
				// Multi
					(game.mode == MenuGame.EMenuGameMode.Multi && 
		(game.state == MenuGame.EMenuGameState.User ||
		game.state == MenuGame.EMenuGameState.Waiting ||
		game.state == MenuGame.EMenuGameState.Relay ||
		game.state == MenuGame.EMenuGameState.LostAfterRelay)
		));
				
				// Detection of missing character packs; impossible to play these games.
				bool everyCharacterExist = (
				(string.IsNullOrEmpty(game.GetEffectivelyPlayedCurrentCharacter()) || 
		PlayerParameters.getInstance().charactersDict.ContainsKey(game.GetEffectivelyPlayedCurrentCharacter())) &&
				(string.IsNullOrEmpty(game.GetEffectivelyPlayedOtherCharacter()) || 
		PlayerParameters.getInstance().charactersDict.ContainsKey(game.GetEffectivelyPlayedOtherCharacter()))
				);
				
				// A game is also skipped if either played character name is non-empty and missing
				// from the player's characters dictionary; the reasons are logged.
				if (displayable && everyCharacterExist)
				{
					if (!firstAdd)
						y -= 15;
					else
						firstAdd = false;

					GameObject gameObject = NGUITools.AddChild(panelGamesScrollView, towerGameItemPrefab);
					
					TowerGameItem towerGameItem = gameObject.GetComponent<TowerGameItem>();
					towerGameItem.Init(game);
					
					float itemHeight = gameObject.GetComponentInChildren<UISprite>().transform.localScale.y;
					// Items are centred on their positions, so half the item height is subtracted
					// from the running top edge.
					gameObject.transform.localPosition = new Vector3(0, y - itemHeight / 2, 0);
					y -= itemHeight + offset;
				}
				else
				{
					Debug.Log("Game " + game.getGameJson() + " not displayed in main menu:");
					if (!everyCharacterExist)
						Debug.Log("One of the characters is not in player profile.");
					if (!displayable)
						Debug.Log("The mode or state is not correct.");
				}
			}
		}

		otherButton.transform.localPosition = new Vector3(0, y - otherButton.GetComponentInChildren<UISprite>().transform.localScale.y / 2, 0);
	}

	/// <summary>
	/// Destroys the game object of each TowerGameItem under the scroll view, leaving the title and
	/// other button.
	/// </summary>
	void RemoveAllGames()
	{
		TowerGameItem[] childGames = panelGamesScrollView.GetComponentsInChildren<TowerGameItem>();
		foreach (TowerGameItem childGame in childGames)
		{
			NGUITools.Destroy(childGame.gameObject);
		}
	}
	
	/// <summary>
	/// Only flags the reload; the list is rebuilt in the next Update.
	/// </summary>
	public void gamesListChanged()
	{
		Debug.Log("Games list changed; reloading it.");
		shouldReloadGames = true;
	}
	
	public void CloudBuilderStateChanged()
	{
		CheckCBState();
	}
	
	/// <summary>
	/// Maps the cloud state to the status icon: Default and Setup show disconnected; Logged shows
	/// connected only after updates are Checked, the online check is done and there is no version
	/// conflict; Setuping shows connecting only on the first setup try; the rest show connecting.
	/// Pull to refresh counts as connected only when Logged, and manage crew is enabled only when
	/// Logged or Setup and the setup type is not DaldeTo.
	/// </summary>
	public void CheckCBState()
	{
		CloudBuilder.ECloudBuilderState cbState = CloudBuilder.instance.state ;
		CloudBuilder.ECloudBuilderUpdateState cbUpdateState = CloudBuilder.instance.updateState;
		switch (cbState)
		{
		case CloudBuilder.ECloudBuilderState.Default:
			cloudBuilderStateSprite.spriteName = "iconCBDisconnected";
			break;
		case CloudBuilder.ECloudBuilderState.Logged:
			switch (cbUpdateState)
			{
			case CloudBuilder.ECloudBuilderUpdateState.NotChecked:
				cloudBuilderStateSprite.spriteName = "iconCBConnecting";
				break;
			case CloudBuilder.ECloudBuilderUpdateState.Default:
				cloudBuilderStateSprite.spriteName = "iconCBConnecting";
				break;
			case CloudBuilder.ECloudBuilderUpdateState.Checking:
				cloudBuilderStateSprite.spriteName = "iconCBConnecting";
				break;
			case CloudBuilder.ECloudBuilderUpdateState.Checked:
				if (OnlineAccountManager.instance.hasCheckedOnline && !OnlineAccountManager.instance.versionConflict)
				{
					cloudBuilderStateSprite.spriteName = "iconCBConnected";
				}
				else
				{
					cloudBuilderStateSprite.spriteName = "iconCBConnecting";
				}
				break;
			}
			break;
		case CloudBuilder.ECloudBuilderState.Logging:
			cloudBuilderStateSprite.spriteName = "iconCBConnecting";
			break;
		case CloudBuilder.ECloudBuilderState.LoggingOut:
			cloudBuilderStateSprite.spriteName = "iconCBConnecting";
			break;
		case CloudBuilder.ECloudBuilderState.Registering:
			cloudBuilderStateSprite.spriteName = "iconCBConnecting";
			break;
		case CloudBuilder.ECloudBuilderState.Setup:
			cloudBuilderStateSprite.spriteName = "iconCBDisconnected";
			break;
		case CloudBuilder.ECloudBuilderState.Setuping:
			if (CloudBuilder.instance.firstSetupTry)
				cloudBuilderStateSprite.spriteName = "iconCBConnecting";
			else
				cloudBuilderStateSprite.spriteName = "iconCBDisconnected";
			break;
		}
		if (cbState != CloudBuilder.ECloudBuilderState.Logged)
		{
			pullToRefreshItem.IsNotConnected();
		}
		else
		{
			pullToRefreshItem.IsConnected();
		}
		if ((cbState == CloudBuilder.ECloudBuilderState.Logged || cbState == CloudBuilder.ECloudBuilderState.Setup) &&
		    BuildVersion.GetInstance().setupType != BuildVersion.SetupType.DaldeTo)
		{
			EnableButton(manageCrewButton);
		}
		else
		{
			DisableButton(manageCrewButton);
		}
	}
	
	/// <summary>
	/// Stores the game first, since OnCharacterChosen reads it back from MenuManager. A null game,
	/// or a Duo or Multi game whose played character is the empty string, needs a character;
	/// anything else launches at once. Under string.Compare a null name is not equal to the empty
	/// string, so it launches.
	/// </summary>
	public void OnTowerGameItemMainButtonPressed(MenuGame game)
	{
		MenuManager.getInstance().currentMenuGame = game;
		if (game == null)
		{
			ShowCharacterSelectionPanel();
		}
		else if (game.mode == MenuGame.EMenuGameMode.Duo && string.Compare(game.GetEffectivelyPlayedCurrentCharacter(), string.Empty) == 0)
		{
			ShowCharacterSelectionPanel();
		}
		else if (game.mode == MenuGame.EMenuGameMode.Multi && string.Compare(game.GetEffectivelyPlayedCurrentCharacter(), string.Empty) == 0)
		{
			ShowCharacterSelectionPanel();
		}
		else
		{
			MenuGamesManager.getInstance().LaunchGame(game);
		}
	}
	
	/// <summary>
	/// A null current game makes OnCharacterChosen treat the pick as a new game. The first time,
	/// the launch is recorded and the pulsing new icon is hidden.
	/// </summary>
	public void OnNewCrewGameButtonPressed()
	{
		MenuManager.getInstance().currentMenuGame = null;
		ShowCharacterSelectionPanel();
		// hack : How did the CC label displaying once disappear in some devices ?
		if (!PlayerParameters.getInstance().DidPlayerLaunchACCGame())
		{
			PlayerParameters.getInstance().PlayerLaunchedACCGame();
			NGUITools.SetActive(ccButtonNewIcon, false);
		}
	}

	#region News label
	/// <summary>
	/// Destroys every news label and flags a rebuild, so the ticker starts over on the next Update.
	/// </summary>
	void InitNewsLabel ()
	{
		foreach (UILabel label in newsLabelContainer.GetComponentsInChildren<UILabel>())
		{
			NGUITools.Destroy(label.gameObject);
		}
		shouldUpdateNews = true;
	}
		
	/// <summary>
	/// Underscores mark highlighted text. For "Hello _World_ now": "Hello " becomes a white label;
	/// the remaining "_World_ now" starts with an underscore, the next one is at index 6, so
	/// "World" is highlighted and " now" is left, which the tail block adds as white. An underscore
	/// with no match is logged and dropped.
	/// </summary>
	void UpdateNewsLabel ()
	{
		string text = PlayerParameters.getInstance().GetNews();
		// Restarts the ticker at x 700 before labels are added and laid out from offset 0.
		newsLabelContainer.transform.localPosition = new Vector3(700.0f, 0.0f, 0.0f);
		float offset = 0.0f;
		float fontScale = 70;
		
		while (text.IndexOf("_") != -1)
		{
			int closingIndex = text.IndexOf("_");
			if (closingIndex != 0)
			{
				string whiteText = text.Substring(0, closingIndex);
				text = text.Substring(closingIndex);
				GameObject whiteTextObject = NGUITools.AddChild(newsLabelContainer);
				UILabel whiteTextLabel = whiteTextObject.AddComponent<UILabel>();
				whiteTextLabel.pivot = UIWidget.Pivot.Left;
				whiteTextLabel.font = ForeignFontManager.instance.GetFont();
				whiteTextLabel.text = whiteText;
				whiteTextObject.transform.localPosition = new Vector3(offset, 0f, -2);
				Vector2 scale = ForeignFontManager.instance.GetFontSizeMultiplier();
				whiteTextObject.transform.localScale = new Vector3(fontScale * scale.x, fontScale * scale.y, 1);
			}
			else
			{
				int openingIndex = text.IndexOf("_", 1);
				if (openingIndex == -1) 
				{
					Debug.Log("Error in news: opening _ has no ending match.");
					text = text.Substring(1);
				}
				else
				{
					string highlightText = text.Substring(1, openingIndex-1);
					text = text.Substring(openingIndex+1);
					GameObject highlightTextObject = NGUITools.AddChild(newsLabelContainer);
					UILabel highlightTextLabel = highlightTextObject.AddComponent<UILabel>();
					highlightTextLabel.pivot = UIWidget.Pivot.Left;
					highlightTextLabel.font = ForeignFontManager.instance.GetFont();
					highlightTextLabel.text = highlightText;
					highlightTextLabel.color = Tweakables.newsHighlightColor;
					highlightTextObject.transform.localPosition = new Vector3(offset, 0f, -2);
					Vector2 scale = ForeignFontManager.instance.GetFontSizeMultiplier();
					highlightTextObject.transform.localScale = new Vector3(fontScale * scale.x, fontScale * scale.y, 1);
				}
			}
			// Each new label starts at the measured width of all labels placed so far.
			offset = NGUIMath.CalculateRelativeWidgetBounds(newsLabelContainer.transform).size.x;
		}
		
		if (text.Length > 0)
		{
			string whiteText = text.Substring(0, text.Length);
			GameObject whiteTextObject = NGUITools.AddChild(newsLabelContainer);
			UILabel whiteTextLabel = whiteTextObject.AddComponent<UILabel>();
			whiteTextLabel.pivot = UIWidget.Pivot.Left;
			whiteTextLabel.font = ForeignFontManager.instance.GetFont();
			whiteTextLabel.text = whiteText;
			whiteTextObject.transform.localPosition = new Vector3(offset, 0f, -2);
			Vector2 scale = ForeignFontManager.instance.GetFontSizeMultiplier();
			whiteTextObject.transform.localScale = new Vector3(fontScale * scale.x, fontScale * scale.y, 1);
		}
		
		// Calculation of duration.
		float labelSize = NGUIMath.CalculateRelativeWidgetBounds(newsLabelContainer.transform).size.x;
		// Scrolls from x 700 to minus the text width minus 700; the duration depends only on the
		// text width, width / (32 * Tweakables.mainMenuNewsCelerity).
		UITweener tw = TweenPosition.Begin(newsLabelContainer, labelSize / (32 * Tweakables.mainMenuNewsCelerity), new Vector3(-labelSize - 700.0f, 0.0f, 0.0f));	
		tw.onFinished += OnNewsFinished;	
	}

	/// <summary>
	/// Removes itself, then clears the labels so the next Update builds the ticker again from the
	/// current news.
	/// </summary>
	void OnNewsFinished(UITweener tweener)
	{
		tweener.onFinished -= OnNewsFinished;
		InitNewsLabel();
	}
	
	/// <summary>
	/// Detaches the running scroll's finish handler so it does not rebuild the labels a second
	/// time, then rebuilds with the new news.
	/// </summary>
	void NewChanged()
	{
		UITweener tw = newsLabelContainer.GetComponent<UITweener>();	
		tw.onFinished -= OnNewsFinished;
		
		InitNewsLabel();
	}
	#endregion
	
	
	
	#region Character Selection Panel
	/// <summary>
	/// Each opening adds one OnCharacterChosen subscription; the handler removes it on its first
	/// call.
	/// </summary>
	void ShowCharacterSelectionPanel()
	{
		MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.CharacterSelection);
		PopUpMainPanel.OnCharacterChosen += OnCharacterChosen;
	}	
	
	// Only use this for testing !
	void FormerShowCharacterSelectionPanel()
	{
		Debug.Log("showCharacterSelectionPanel");
	}
	
	public void HideCharacterSelectionPanel()
	{
	}
	
	/// <summary>
	/// Unsubscribes first so each opening of the popup gets one reply; an empty or null name ends
	/// here without launching. A null current game stores the character and starts a new Multi
	/// game. A Duo or Multi game with no played character takes the chosen name as its new
	/// character, the closest default as its current one, and that character's max health as both
	/// current and max health before launching.
	/// </summary>
	public void OnCharacterChosen(string characterName)
	{
		PopUpMainPanel.OnCharacterChosen -= OnCharacterChosen;
		
		if (String.IsNullOrEmpty(characterName))
			return; 
		
		
		MenuGame currentMenuGame = MenuManager.getInstance().currentMenuGame;
		
		if (currentMenuGame == null) // new game
		{
			MenuManager.getInstance().selectedCharacter = characterName;
			ShowModeSelectionPanel();
		}
		else if (currentMenuGame.mode == MenuGame.EMenuGameMode.Duo && currentMenuGame.GetEffectivelyPlayedCurrentCharacter().CompareTo(string.Empty) == 0)
		{
			currentMenuGame.newCurrentCharacter = characterName;
			currentMenuGame.currentCharacter = PlayerParameters.getInstance().GetClosestDefaultChar(characterName);
			currentMenuGame.currentHealth = PlayerParameters.getInstance().getCharacter(characterName).getMaxHealth();
			currentMenuGame.currentHealthMax = PlayerParameters.getInstance().getCharacter(characterName).getMaxHealth();
			MenuGamesManager.getInstance().LaunchGame(currentMenuGame);
		}
		else if (currentMenuGame.mode == MenuGame.EMenuGameMode.Multi && currentMenuGame.GetEffectivelyPlayedCurrentCharacter().CompareTo(string.Empty) == 0)
		{
			currentMenuGame.newCurrentCharacter = characterName;
			currentMenuGame.currentCharacter = PlayerParameters.getInstance().GetClosestDefaultChar(characterName);
			currentMenuGame.currentHealth = PlayerParameters.getInstance().getCharacter(characterName).getMaxHealth();
			currentMenuGame.currentHealthMax = PlayerParameters.getInstance().getCharacter(characterName).getMaxHealth();
			MenuGamesManager.getInstance().LaunchGame(currentMenuGame);
		}
		else
		{
			Debug.Log("Weird case in OnCharacterChosen.");
		}
	}
	#endregion
	
	#region Mode Selection Panel
	
	/// <summary>
	/// Goes straight to a new Multi game with the character stored in OnCharacterChosen.
	/// </summary>
	void ShowModeSelectionPanel()
	{
		OnGameModeMulti();
	}
	
	public void OnInfoSolo()
	{
	}
	public void OnInfoDuo()
	{
	}
	public void OnInfoMulti()
	{
	}
	
	/// <summary>
	/// Opens the solo explanation, records that it was seen, and freezes its hint at full scale as
	/// Update does on later refreshes.
	/// </summary>
	public void OnNewInfoSolo()
	{
		NGUITools.SetActive(modeExplanationPanel, true);
		modeExplanationTitleLabel.text = Localization.instance.Get("solo");
		modeExplanationContentLabel.text = Localization.instance.Get("main_menu_mode_description_solo");
		
		PlayerParameters.getInstance().PlayerSawKOTExplanation();
		kotExplanationTweener.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		kotExplanationTweener.enabled = false;
		ForeignFontManager.instance.UpdateFont();
	}
	
	public void OnNewInfoCC()
	{
		NGUITools.SetActive(modeExplanationPanel, true);
		modeExplanationTitleLabel.text = Localization.instance.Get("multi");
		modeExplanationContentLabel.text = Localization.instance.Get("main_menu_mode_description_multi");
		
		// Add explanation "the game's combo crew is locked"
		int lastFloorInChapterOne = (int) (long) ((Dictionary<String, System.Object>) GameParameters.GetInstance().chaptersSettings[0])["chEnd"];
		long scoreAtLastFloor = PlayerParameters.getInstance().getBestScoreSoloForFloor(lastFloorInChapterOne);
		int bronzeScoreAtLastFloor = GameParameters.GetInstance().roundLists[lastFloorInChapterOne-1].bronzeScore;
		// Same lock test as in Update: without bronze on the last floor of chapter one, the locked
		// explanation is appended.
		if (scoreAtLastFloor < bronzeScoreAtLastFloor)
		{
			modeExplanationContentLabel.text += "\n\n" + Localization.instance.Get("main_menu_mode_description_multi_locked_explanation");
		}
		
		PlayerParameters.getInstance().PlayerSawCCExplanation();
		ccExplanationTweener.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		ccExplanationTweener.enabled = false;
	}
	
	public void CloseExplanationPanel()
	{
		NGUITools.SetActive(modeExplanationPanel, false);
	}
	
	public void OnCancelModeSelection()
	{
	}
	
	public void OnGameModeSolo()
	{
		MenuManager.getInstance().GoToScene(MenuManager.EMenuState.KingOfTheTowerScene);
	}
	
	/// <summary>
	/// Subscribes to both outcomes of the partner popup; whichever fires removes both handlers, so
	/// neither fires again later.
	/// </summary>
	public void OnGameModeDuo()
	{
		MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.PartnerSelection);
		PopUpMainPanel.OnFriendChosen += OnFriendChosenForDuo;
		PopUpMainPanel.OnFriendNotChosen += OnFriendNotChosenForDuo;
	}
	
	public void OnFriendChosenForDuo(string friendName)
	{
		MenuGamesManager.getInstance().LaunchNewGameDuo(MenuManager.getInstance().selectedCharacter, MenuGame.EMenuGameMode.Duo, friendName);
		PopUpMainPanel.OnFriendChosen -= OnFriendChosenForDuo;
		PopUpMainPanel.OnFriendNotChosen -= OnFriendNotChosenForDuo;
	}
	
	public void OnFriendNotChosenForDuo(string nothing)
	{
		PopUpMainPanel.OnFriendChosen -= OnFriendChosenForDuo;
		PopUpMainPanel.OnFriendNotChosen -= OnFriendNotChosenForDuo;
	}
	
	public void OnGameModeMulti()
	{
		MenuGamesManager.getInstance().LaunchNewGame(MenuManager.getInstance().selectedCharacter, MenuGame.EMenuGameMode.Multi);
	}
	#endregion
	
	
	#region Buttons states
	/// <summary>
	/// The child sprite and both button sprites get the same disabled image, so hovering does not
	/// change it; turning off the collider stops clicks. EnableButton reverses every step.
	/// </summary>
	void DisableButton(GameObject button)
	{
		button.GetComponentInChildren<UISprite>().spriteName = "btLarge_Disabled";
		button.GetComponent<UIImageButton>().normalSprite = "btLarge_Disabled";
		button.GetComponent<UIImageButton>().hoverSprite = "btLarge_Disabled";
		button.GetComponent<BoxCollider>().enabled = false;
	}
	
	void EnableButton(GameObject button)
	{
		button.GetComponentInChildren<UISprite>().spriteName = "btLarge_Up";
		button.GetComponent<UIImageButton>().normalSprite = "btLarge_Up";
		button.GetComponent<UIImageButton>().hoverSprite = "btLarge_Up";
		button.GetComponent<BoxCollider>().enabled = true;
	}
	#endregion
}
