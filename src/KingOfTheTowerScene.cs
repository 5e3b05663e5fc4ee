/*
 * Runs the King of the Tower menu screen: it builds a scrolling column of chapter items from the
 * chapter settings, keeps one floor selected, and shows that floor's preview card and leaderboard.
 * OnEnable subscribes to score, lost-crown, drag and connection events. Those handlers and the
 * click callbacks mostly raise flags such as needsPreviewUpdate or shouldReloadFloorsSection.
 * Update then does the deferred work each frame: rebuilding the list, redrawing the preview,
 * clamping the scroll panel, driving the pull-to-refresh item, and firing a delayed chapter
 * unlock. selectedChapterItem and selectedFloorMenuItem are shared by the rebuild, the click
 * handlers and UpdatePreview.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class KingOfTheTowerScene : MenuScene {
	public GameObject chapterItemPrefab;
	public GameObject FloorList;

	/// <summary>
	/// The floor whose card and leaderboard are shown. UpdatePreview does nothing while this is
	/// null.
	/// </summary>
	FloorMenuItem selectedFloorMenuItem = null;

	/// <summary>
	/// The screen always slides up, whatever the destination.
	/// </summary>
	public override ETransitionDirection GetTransitionDirection(MenuManager.EMenuState destScreen) {
		return ETransitionDirection.Up;
	}

	private void ConnexionAfterInformation(PopUpMainPanel.EPopUpButtonType type){
		if(BuildVersion.GetInstance().setupType == BuildVersion.SetupType.DaldeTo){
			return;
		}
		PopUpMainPanel.OnPopUpClosed-=ConnexionAfterInformation;
		MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.Welcome);

	}

	// Use this for initialization
	void Start() {
	}

	public UILabel floorLabel;
	public UILabel bronzeScore;
	public UILabel silverScore;
	public UILabel goldScore;
	public UISprite previewSprite;
	public UISprite bgCardSprite;
	public UISprite iconPerfect;
	public UILabel leaderboardsLabel;
	public GameObject leaderboardPanel;
	public GameObject scoreElementPrefab;
	public GameObject scoreSection;

	public BoxCollider unlockCollider;
	/// <summary>
	/// Realtime stamp taken when a chapter unlock is pending. Any value at or below zero means
	/// nothing is pending, and OnEnable sets it to -1 to cancel.
	/// </summary>
	float preChapterUnlockCounter = 0f;
	float preChapterUnlockDuration = 0.5f;

	public UIDraggablePanel scrollPanel;

	public PullToRefreshItemKotT pullToRefreshItem;
	/// <summary>
	/// One-frame delay flag: set when shouldHide holds in a frame, so the hide spring only starts
	/// if shouldHide still holds on the next frame.
	/// </summary>
	private bool willHidePullToRefresh = false;

	private bool shouldReloadFloorsSection = true;

	/// <summary>
	/// Raised by OnChapterClosedOrOpened and consumed once in Update.
	/// </summary>
	private bool shouldRestrictScrollPanelToBounds = false;


	/// <summary>
	/// Each handler added here is removed in OnDisable. checkCBState makes the next Update read the
	/// connection state once, because the state-change event only reports later changes.
	/// </summary>
	protected override void OnEnable()
	{
		base.OnEnable();


		shouldReloadFloorsSection = true;
		OnlineScoreManager.instance.NewScoreLoaded += OnNewScoreLoaded;
		OnlineScoreManager.instance.OnLostCrowns += OnLostCrowns;

		scrollPanel.onDragFinished += OnDragFinished;
		CloudBuilder.instance.CloudBuilderStateChanged += OnCloudBuilderStateChange;
		checkCBState = true;

		preChapterUnlockCounter = -1;

	}

	protected override void OnDisable() {
		base.OnDisable();
		
		
		OnlineScoreManager.instance.NewScoreLoaded -= OnNewScoreLoaded;
		OnlineScoreManager.instance.OnLostCrowns -= OnLostCrowns;
		scrollPanel.onDragFinished -= OnDragFinished;
		CloudBuilder.instance.CloudBuilderStateChanged -= OnCloudBuilderStateChange;
	}

	bool needsPreviewUpdate = true;

	public GameObject findFriendButton;

	/// <summary>
	/// False shows the friends board from GetSortedScores, true the world board from
	/// GetWorldSortedScores. OnWorldLB toggles it.
	/// </summary>
	bool worldLB = false;
	public UIImageButton worldLBButton;
	public UIImageButton friendsLBButton;

	/// <summary>
	/// Does all deferred screen work once per frame, in order: account sync flags, connection
	/// check, list rebuild, preview redraw, bounds clamp, pull-to-refresh handling, chapter
	/// culling, pending unlock and lost-crown sound.
	/// </summary>
	void Update() {
		if(onlineAccountSynched){
			shouldReloadFloorsSection = true;
			needsPreviewUpdate = true;
			onlineAccountSynched = false;
		}

		//connection verification
		if(checkCBState){
			// Same checks as OnCloudBuilderStateChange, run once after enabling. Only Logged
			// counts as connected, while Logged or Setup enables the find-friend button.
			CloudBuilder.ECloudBuilderState state = CloudBuilder.instance.state;
			if(state == CloudBuilder.ECloudBuilderState.Logged){
				pullToRefreshItem.IsConnected();
			}else{
				pullToRefreshItem.IsNotConnected();
			}
			if(state == CloudBuilder.ECloudBuilderState.Logged || state == CloudBuilder.ECloudBuilderState.Setup){
				EnableFindFriendButton(findFriendButton);
			}else{
				DisableFindFriendButton(findFriendButton);
			}
			checkCBState = false;
		}


		// True only in the frame that rebuilt the list. It stops the pull-to-refresh hide spring
		// from being started in the same frame as the spring that moves to the selected chapter.
		bool didReload_shouldEvent = false;

		//INIT: create floor list, add events
		if(shouldReloadFloorsSection)
		{
			//destroy old items
			ChapterItem[] items = FloorList.GetComponentsInChildren<ChapterItem>();
			// Old chapter items are destroyed before new ones are added under FloorList.
			foreach(ChapterItem item in items)
			{
				NGUITools.Destroy(item.gameObject);
			}


			//setup variables
			float posY = 0;
			ChapterItem pastChapter = null;
			PlayerParameters.EStatusLocked locked = PlayerParameters.EStatusLocked.Unlocked;
			int floorID = PlayerParameters.getInstance().GetCurrentKOTTLevel();

			// A stored level that is locked falls back to floor 1, and floor 1 is saved as the
			// current level.
			if(!PlayerParameters.getInstance().IsFloorUnlocked(floorID))
			{
				floorID = 1;
				PlayerParameters.getInstance().SetCurrentKOTTLevel(1);
			}

			//create the intro chapter item
			GameObject chapterItemIntroGO = NGUITools.AddChild(FloorList, chapterItemPrefab);
			chapterItemIntroGO.name = "Chapter" + 0;
			ChapterItem chapterItemIntro = chapterItemIntroGO.GetComponent<ChapterItem>();
			Dictionary<string, object> introInfo = new Dictionary<string, object>();
			introInfo.Add("name", "intro");
			introInfo.Add("chBeginning", 0L);
			introInfo.Add("chEnd", 0L);
			chapterItemIntro.Init(introInfo, PlayerParameters.EStatusLocked.Unlocked);
			float itemHeight = chapterItemIntro.GetHeight();
			chapterItemIntroGO.transform.localPosition = new Vector3(0, posY, 0);
			posY -= itemHeight;

			//get "unlockable" chapter (only when player doesn't have it yet)
			int justUnlocked = PlayerParameters.getInstance().GetJustUnlockedChapter();
			bool shouldUnlock = GameParameters.GetInstance().chaptersSettings.Count >=justUnlocked;
			if(!shouldUnlock)
			{
				PlayerParameters.getInstance().PlayerJustSawUnlockedChapter();
				justUnlocked = -1;
			}

			//hide unlock collider if nothing just unlocked
			if(justUnlocked <= 0)
			{
				NGUITools.SetActive(unlockCollider.gameObject, false);
			}

			//create chapter items
			int chapter = 1;
			foreach (Dictionary<string, object> chapterInfo in GameParameters.GetInstance().chaptersSettings)
			{
				GameObject chapterItemGO = NGUITools.AddChild(FloorList, chapterItemPrefab);
				chapterItemGO.name = "Chapter" + chapter;
				ChapterItem chapterItem = chapterItemGO.GetComponent<ChapterItem>();
				// Each Init receives the lock status returned by the previous chapter's Init, so
				// lock state chains down the list. The third argument marks the chapter that is
				// about to unlock.
				locked = chapterItem.Init(chapterInfo, locked, justUnlocked == chapter);

				//open the chapter containing current KoT level without any animation
				if(justUnlocked <= 0)
				{
					if(pastChapter == null)
					{
						int beginning = (int)((long)chapterInfo["chBeginning"]);
						int ending = (int)((long)chapterInfo["chEnd"]);
						
						if(floorID <= ending &&
						   floorID >= beginning)
						{
							//open it!
							FloorMenuItem opened = chapterItem.OpenImmediately();
							selectedChapterItem = chapterItem;
							if(opened != null)
								OnItemClicked(opened);

							//warn that there is new crowns to show
							chapterItem.CheckCrowns();
						}
					}
				}
				else if(justUnlocked == chapter)
				{
					FloorMenuItem opened = chapterItem.firstItem;
					preChapterUnlockCounter = Time.realtimeSinceStartup;
					selectedChapterItem = chapterItem;
					if(opened != null)
						OnItemClicked(opened);
				}


				// Height is read after Init and any opening, so an opened chapter pushes the
				// chapters below it further down.
				float finalItemHeight = chapterItem.GetHeight();
				chapterItemGO.transform.localPosition = new Vector3(0, posY, 0);
				posY -= finalItemHeight;

				chapter++;
			}

			// position panel
			if(selectedChapterItem != null)
				SpringPanel.Begin(scrollPanel.gameObject, new Vector3(0, -selectedChapterItem.transform.localPosition.y, 0), 10000);

			//don't need to reload next time
			shouldReloadFloorsSection = false;
			didReload_shouldEvent = true;

			//no floor item selected: select the last floor item opened instead
			if(selectedFloorMenuItem == null)
			{
				if(selectedChapterItem != null && !selectedChapterItem.isSpecialEmpty)
				{
					//get first floor item in selected chapter
					FloorMenuItem floorItem = selectedChapterItem.firstItem;
					if(floorItem != null)
					{
						selectedFloorMenuItem = floorItem;
						OnItemClicked(selectedFloorMenuItem);
					}
					else
					{
						//get first floor item in selected chapter if floor list was already opened
						floorItem = selectedChapterItem.floorsPanel.GetComponentInChildren<FloorMenuItem>();
						
						if(floorItem != null)
						{
							selectedFloorMenuItem = floorItem;
							OnItemClicked(selectedFloorMenuItem);
						}
					}
				}
				else
				{
					//selected chapter is no good, check all chapters
					foreach(ChapterItem otherChapter in FloorList.GetComponentsInChildren<ChapterItem>()) {
						if(!otherChapter.isSpecialEmpty) {
							//get first floor item in chapter
							FloorMenuItem floorItem = otherChapter.firstItem;
							if(floorItem != null)
							{
								selectedChapterItem = otherChapter;
								OnChapterItemClicked(selectedChapterItem);
								selectedFloorMenuItem = floorItem;
								OnItemClicked(selectedFloorMenuItem);
								break;
							}
							else
							{
								//get first floor item in chapter if floor menu was opened
								floorItem = otherChapter.floorsPanel.GetComponentInChildren<FloorMenuItem>();
								
								if(floorItem != null)
								{
									selectedChapterItem = otherChapter;
									OnChapterItemClicked(selectedChapterItem);
									selectedFloorMenuItem = floorItem;
									OnItemClicked(selectedFloorMenuItem);
									break;
								}
							}
						}
					}
				}
				
			}

			if(selectedFloorMenuItem == null)
			{
				Debug.Log("WARNING: selected floor menu item is null.");
				Debug.Log("Current KoT level is " + floorID);
			}
		}

		// Runs after the rebuild, so a selection made during the rebuild is drawn in the same
		// frame.
		if(needsPreviewUpdate)
		{
			UpdatePreview();
			needsPreviewUpdate = false;
		}

		if(shouldRestrictScrollPanelToBounds)
		{
			scrollPanel.RestrictWithinBounds(false);
			shouldRestrictScrollPanelToBounds = false;
		}

		// Show or hide with a gap: hidden at y >= -4 unless it must stay visible, shown below -5.
		// Between -5 and -4 nothing changes, so the item does not flip each frame at one edge.
		if(scrollPanel.gameObject.transform.localPosition.y >= -4.0f &&
		   pullToRefreshItem.gameObject.activeSelf &&
		   !pullToRefreshItem.ShouldStayVisible())
		{
			NGUITools.SetActive(pullToRefreshItem.gameObject, false);
		}
		else if(scrollPanel.gameObject.transform.localPosition.y < -5.0f && !pullToRefreshItem.gameObject.activeSelf)
		{
			NGUITools.SetActive(pullToRefreshItem.gameObject, true);
		}
		
		// y = 10 is where the springs below park the panel with the item hidden. shouldHide means
		// the panel is below that, no mouse button or touch is down, and the item is disabled or
		// not pinned visible.
		bool shouldHide = (scrollPanel.gameObject.transform.localPosition.y < 10f &&
		                   (!Input.GetMouseButton(0) && Input.touchCount == 0) &&
		                   (!pullToRefreshItem.enabled || !pullToRefreshItem.ShouldStayVisible()));
		// The spring only starts if shouldHide also held in the previous frame
		// (willHidePullToRefresh) and no rebuild happened this frame.
		if(shouldHide && willHidePullToRefresh && !didReload_shouldEvent)
		{
			SpringPanel.Begin(scrollPanel.gameObject, new Vector3(0, 10, 0), 20);
		}
		
		if(willHidePullToRefresh)
		{
			willHidePullToRefresh = false;
		}
		
		// Armed for the next frame's check; it was cleared just above.
		if(shouldHide)
		{
			willHidePullToRefresh = true;
		}
		
		if(pullToRefreshItem.enabled)
		{
			// The item is fully visible once the panel is pulled below clip softness plus item
			// height. For example, softness 4 and height 60 means y < -64.
			float scrollPanelYClipOffset = scrollPanel.gameObject.GetComponent<UIPanel>().clipSoftness.y;
			if(scrollPanel.transform.localPosition.y < -(scrollPanelYClipOffset + pullToRefreshItem.height))
			{
				pullToRefreshItem.IsFullyVisible();
			}
			else
			{
				pullToRefreshItem.IsNotFullyVisible();
			}
			
			// After a refresh finishes, the panel springs back toward y = 10 while it is below 0.
			// Once it reaches 0 or above, the item is told it has disappeared.
			if(pullToRefreshItem.shouldDisappear)
			{
				if(scrollPanel.transform.localPosition.y < 0)
				{
					SpringPanel.Begin(scrollPanel.gameObject, new Vector3(0, 10, 0), 20);
				}
				else
				{
					pullToRefreshItem.HasDisappeared();
				}
			}
		}
		
		//hide top chapter while dragging to prevent the top chapter to cover the pull to refresh item when dragging and to ensure the top chapter gets closed when above the pull to refresh item
		ChapterItem[] chapters = FloorList.GetComponentsInChildren<ChapterItem>();
		foreach(ChapterItem chapter in chapters)
		{
			if(chapter.isMoving || chapter.isOpen)
			{
				Vector4 scrollPanelClipRange = scrollPanel.GetComponent<UIPanel>().clipRange;
				float visibleYTop = 0;
				// visibleYTop is the chapter's top relative to the panel, and the bottom adds the
				// clip height (clipRange.w). For example, panel y 200, chapter y -300 and clip
				// height 400 give top -100 and bottom 300.
				float visibleYBottom = scrollPanelClipRange.w + scrollPanel.transform.localPosition.y + chapter.gameObject.transform.localPosition.y;
				
				visibleYTop = scrollPanel.transform.localPosition.y + chapter.gameObject.transform.localPosition.y;
				
				
				chapter.HideTopAndBottom(visibleYTop, visibleYBottom);
			}
		}

		// Fires once: the counter is reset to -1, and only positive stamps count as pending.
		if(preChapterUnlockCounter > 0 && Time.realtimeSinceStartup - preChapterUnlockCounter > preChapterUnlockDuration)
		{
			//start by opening first floor menu
			UnlockSelectedChapter();

			preChapterUnlockCounter = -1;
		}

		// Set by LostCrown, so the sound plays from Update.
		if(shouldPlayLostCrownSound) {
			SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.LostCrown);
			shouldPlayLostCrownSound = false;
		}
	}

	/// <summary>
	/// Relies on the rebuild having set selectedChapterItem to the pending chapter.
	/// </summary>
	void UnlockSelectedChapter() {
		selectedChapterItem.Unlock();
	}

	/// <summary>
	/// Hides the collider, which allows OnBack again, and marks the pending chapter as seen so the
	/// next rebuild does not replay its unlock.
	/// </summary>
	public void OnChapterUnlocked() {
		NGUITools.SetActive(unlockCollider.gameObject, false);
		
		int justUnlocked = PlayerParameters.getInstance().GetJustUnlockedChapter();
		if(justUnlocked > 0)
		{
			PlayerParameters.getInstance().PlayerJustSawUnlockedChapter();
		}
	}

	private bool checkCBState = false;

	/// <summary>
	/// The refresh item handles the drag first, and may start a retrieval that pins it. If it is
	/// not pinned and the panel is pulled below 0, the panel springs back to y = 10.
	/// </summary>
	public void OnDragFinished() {
		if(pullToRefreshItem.enabled)
		{
			pullToRefreshItem.OnDragFinished();
			if(!pullToRefreshItem.ShouldStayVisible())
			{
				if(scrollPanel.transform.localPosition.y < 0)
				{
					SpringPanel.Begin(scrollPanel.gameObject, new Vector3(0, 10, 0), 10);
				}
			}
		}
		

	}

	/// <summary>
	/// Redraws the floor card and the leaderboard rows for selectedFloorMenuItem. Every call
	/// destroys the previous ScoreElement children first. The floor number is padded to three
	/// digits, so 7 becomes "007".
	/// </summary>
	void UpdatePreview()
	{
		if(selectedFloorMenuItem == null)
			return;
		RoundInfo ri = selectedFloorMenuItem.roundInfo;

		//update info
		previewSprite.spriteName = "bgFloorThumb_" + ri.backgroundPrefabName;
		floorLabel.text = string.Format(Localization.instance.Get("kot_level_name"), string.Format("{0:000}", selectedFloorMenuItem.floor));
		bronzeScore.text = Helper.GetSpacedScore(ri.bronzeScore);
		silverScore.text = Helper.GetSpacedScore(ri.silverScore);
		goldScore.text = Helper.GetSpacedScore(ri.goldScore);

		if(PlayerParameters.getInstance().DidPlayerMakePerfectFlow(selectedFloorMenuItem.floor))
		{
			bgCardSprite.spriteName = "bgFloorCardGold";
			iconPerfect.alpha = 1;
		}
		else
		{
			bgCardSprite.spriteName = "bgFloorCard";
			iconPerfect.alpha = 0;
		}
		
		previewSprite.color = new Color(0.6f, 0.6f, 0.6f, 1f);

		//remove scores
		ScoreElement[] scores = scoreSection.GetComponentsInChildren<ScoreElement>();
		foreach(ScoreElement score in scores)
		{
			NGUITools.Destroy(score.gameObject);
		}

		//recreate score elements
		List<object> allScoresDictionary;

		// The active tab shows the "down" sprite and has its collider disabled, so only the other
		// tab can be clicked.
		if(worldLB)
		{
			allScoresDictionary = OnlineScoreManager.instance.GetWorldSortedScores(selectedFloorMenuItem.floor.ToString());
			worldLBButton.normalSprite = "btWorld_down";
			worldLBButton.hoverSprite = "btWorld_down";
			worldLBButton.target.spriteName = "btWorld_down";
			
			friendsLBButton.normalSprite = "btWorld_up";
			friendsLBButton.hoverSprite = "btWorld_up";
			friendsLBButton.target.spriteName = "btWorld_up";
			
			worldLBButton.GetComponent<BoxCollider>().enabled = false;
			friendsLBButton.GetComponent<BoxCollider>().enabled = true;
		}
		else
		{
			allScoresDictionary = OnlineScoreManager.instance.GetSortedScores(selectedFloorMenuItem.floor.ToString());
			worldLBButton.normalSprite = "btWorld_up";
			worldLBButton.hoverSprite = "btWorld_up";
			worldLBButton.target.spriteName = "btWorld_up";
			
			friendsLBButton.normalSprite = "btWorld_down";
			friendsLBButton.hoverSprite = "btWorld_down";
			friendsLBButton.target.spriteName = "btWorld_down";
			
			worldLBButton.GetComponent<BoxCollider>().enabled = true;
			friendsLBButton.GetComponent<BoxCollider>().enabled = false;
		}
		
		float posY;
		
		// With no scores, only the message is shown; the old rows were already removed.
		if(allScoresDictionary == null || allScoresDictionary.Count == 0)
		{
			//clear
			leaderboardsLabel.text = Localization.instance.Get("kot_no_score_yet");
		}
		else
		{
			// Resets the leaderboard scroll to the top before the rows are refilled.
			SpringPanel.Begin(leaderboardPanel, Vector3.zero, 1000);

			leaderboardsLabel.text = "";

			// Rows are ranked from 1 in list order. Each row goes below the previous one by its
			// measured height.
			int i = 1;
			posY = 0;

			bool foundMe = false;

			foreach(object dictAsObject in allScoresDictionary)
			{
				Dictionary<string, object> dictionary = (Dictionary<string, object>)dictAsObject;
				// The score arrives as a string and is parsed to long. The name comes from
				// displayname, then pseudo, else "???".
				long lscore_n_score = long.Parse((string)dictionary["score"]);
				string score_n_pseudo;
				if(dictionary.ContainsKey("displayname"))
				{
					score_n_pseudo = (string)dictionary["displayname"];
				}
				else if(dictionary.ContainsKey("pseudo"))
				{
					score_n_pseudo = (string)dictionary["pseudo"];
				}
				else
				{
					score_n_pseudo = "???";
					Debug.Log("Error: no name for user in leaderboards.");
				}
				// The player's own row is recognised by a name equal to the localized "me" label.
				bool me = (score_n_pseudo.CompareTo(Localization.instance.Get("main_menu_game_item_me"))) == 0;
				
				GameObject scoreElementGO = NGUITools.AddChild(scoreSection, scoreElementPrefab);
				ScoreElement scoreElement = scoreElementGO.GetComponent<ScoreElement>();
				scoreElement.Init(i, score_n_pseudo, lscore_n_score, me);
				scoreElementGO.transform.localPosition = new Vector3(0, posY, 0);
				posY -= NGUIMath.CalculateRelativeWidgetBounds(scoreElementGO.transform).size.y;
				if(me)
				{
					foundMe = true;
				}

				i++;
			}

			// On the world board without the player's row, the player's rank is fetched. If it is
			// positive, a row with the local best score is appended, with a closing separator
			// after it. A leading separator is added unless rank equals i, the rank just after the
			// last row. For example, after 10 rows i is 11: rank 11 adds no leading separator,
			// while rank 250 does.
			if(worldLB && !foundMe)
			{
				int rank = OnlineScoreManager.instance.GetRank(selectedFloorMenuItem.floor);
				if(rank > 0)
				{
					//add separator : end of leaderboard
					if(rank != i)
					{
						GameObject separatorElementGO = NGUITools.AddChild(scoreSection, scoreElementPrefab);
						ScoreElement separatorElement = separatorElementGO.GetComponent<ScoreElement>();
						separatorElement.InitSeparator();
						separatorElementGO.transform.localPosition = new Vector3(0, posY, 0);
						posY -= NGUIMath.CalculateRelativeWidgetBounds(separatorElementGO.transform).size.y;
					}

					//add me
					GameObject scoreElementGO = NGUITools.AddChild(scoreSection, scoreElementPrefab);
					ScoreElement scoreElement = scoreElementGO.GetComponent<ScoreElement>();
					scoreElement.Init(rank, Localization.instance.Get("main_menu_game_item_me"), PlayerParameters.getInstance().getBestScoreSoloForFloor(selectedFloorMenuItem.floor), true);
					scoreElementGO.transform.localPosition = new Vector3(0, posY, 0);
					posY -= NGUIMath.CalculateRelativeWidgetBounds(scoreElementGO.transform).size.y;

					//add separator : end of region around me
					GameObject separatorElementGO2 = NGUITools.AddChild(scoreSection, scoreElementPrefab);
					ScoreElement separatorElement2 = separatorElementGO2.GetComponent<ScoreElement>();
					separatorElement2.InitSeparator();
					separatorElementGO2.transform.localPosition = new Vector3(0, posY, 0);
				}
			}
			else if(worldLB)
			{
				//add separator : end of region around me
				GameObject separatorElementGO2 = NGUITools.AddChild(scoreSection, scoreElementPrefab);
				ScoreElement separatorElement2 = separatorElementGO2.GetComponent<ScoreElement>();
				separatorElement2.InitSeparator();
				separatorElementGO2.transform.localPosition = new Vector3(0, posY, 0);
			}
		}
	}

	/// <summary>
	/// Only flips the tab; the redraw happens in the next Update.
	/// </summary>
	void OnWorldLB()
	{
		worldLB = !worldLB;
		needsPreviewUpdate = true;
	}

	/// <summary>
	/// mode is a floor number as a string. The preview refreshes only when it matches the selected
	/// floor, and an open selected chapter also receives the event to check its crowns.
	/// </summary>
	public void OnNewScoreLoaded(string mode)
	{
		if(selectedFloorMenuItem != null && mode.CompareTo(selectedFloorMenuItem.floor.ToString()) == 0)
			UpdatePreview();

		//maybe new crowns
		if(selectedChapterItem != null && selectedChapterItem.isOpen)
		{
			selectedChapterItem.OnNewScoreLoaded(mode);
		}
	}

	bool shouldPlayLostCrownSound = false;
	/// <summary>
	/// Records the lost crown with the score manager and leaves the sound to the next Update.
	/// </summary>
	public void LostCrown(FloorMenuItem item)
	{
		OnlineScoreManager.instance.LostCrownOnFloor(item.floor);
		shouldPlayLostCrownSound = true;
	}

	public void OnLostCrowns(int crownsAmount)
	{
		string rewardText = string.Empty;
		// Counts above 1 use the plural text, and 0 or 1 use the singular text.
		if(crownsAmount > 1)
			rewardText = string.Format(Localization.instance.Get("king_of_the_tower_lost_crown"), crownsAmount.ToString());
		else
			rewardText = string.Format(Localization.instance.Get("king_of_the_tower_lost_crown_singular"), crownsAmount.ToString());

		RewardFeedbackManager.instance.PlayReward(rewardText, RewardFeedbackManager.ERewardType.LostCrown);

	}

	//receive on touch preview infos + refresh
	public void OnItemClicked(FloorMenuItem item)
	{
		if(selectedFloorMenuItem != null)
		{
			selectedFloorMenuItem.Unselect();
		}

		item.Select();
		selectedFloorMenuItem = item;

		//get current rount info
		needsPreviewUpdate = true;

		//remember last seen level
		PlayerParameters.getInstance().SetCurrentKOTTLevel(selectedFloorMenuItem.floor);

		if(pullToRefreshItem.enabled)
		{
			pullToRefreshItem.RetrieveScore(item.floor.ToString());
		}

	}

	ChapterItem selectedChapterItem;
	/// <summary>
	/// Closes the previously open chapter, then tweens every chapter to stacked positions using
	/// each one's final height. For example, heights 100 and 300 give positions 0, -100 and -400. A
	/// special empty chapter instead leaves for the intro cinematic.
	/// </summary>
	public void OnChapterItemClicked(ChapterItem chapter)
	{
		if(!chapter.isSpecialEmpty)
		{
			//close the last opened chapter
			if(selectedChapterItem != null && selectedChapterItem.isOpen)
			{
				selectedChapterItem.Close();
			}
			//this chapter is open
			selectedChapterItem = chapter;
			
			float posY = 0;
			foreach(ChapterItem item in FloorList.GetComponentsInChildren<ChapterItem>()) {
				TweenPosition.Begin(item.gameObject, ChapterItem.moveDuration, new Vector3(0, -posY, 0));
				posY += item.GetFinalHeight();
			}
		}
		else
		{
			MenuManager.getInstance().introFromSplash = false;
			MenuManager.getInstance().GoToScene(MenuManager.EMenuState.IntroCinematic);
		}
		
	}

	public void OnChapterClosedOrOpened()
	{
		shouldRestrictScrollPanelToBounds = true;
	}

	/// <summary>
	/// Back is ignored while the unlock collider is active.
	/// </summary>
	public override void OnBack()
	{
		if(unlockCollider.gameObject.activeSelf)
			return;

		MenuManager.getInstance().GoToScene(MenuManager.EMenuState.MainMenuScene);
	}

	/// <summary>
	/// The handler unsubscribes itself in OnCharacterChosen, so each fight request gets one answer.
	/// </summary>
	public void OnFight() {
		MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.CharacterSelection);

		PopUpMainPanel.OnCharacterChosen+=OnCharacterChosen;
	}

	/// <summary>
	/// A null or empty choice means cancel, and no game starts.
	/// </summary>
	public void OnCharacterChosen(string chosenCharacter)
	{
		PopUpMainPanel.OnCharacterChosen-=OnCharacterChosen;

		if(!string.IsNullOrEmpty(chosenCharacter))
		{
			MenuGamesManager.getInstance().LaunchNewGameSolo(selectedFloorMenuItem.floor, chosenCharacter);
		}
	}

	private void OnCloudBuilderStateChange()
	{
		CloudBuilder.ECloudBuilderState state = CloudBuilder.instance.state;
		if(state == CloudBuilder.ECloudBuilderState.Logged){
			pullToRefreshItem.IsConnected();
		}else{
			pullToRefreshItem.IsNotConnected();
		}
		if(state == CloudBuilder.ECloudBuilderState.Logged || state == CloudBuilder.ECloudBuilderState.Setup){
			EnableFindFriendButton(findFriendButton);
		}else{
			DisableFindFriendButton(findFriendButton);
		}
	}

	/// <summary>
	/// The first time, an information popup opens, the flag is saved at once, and
	/// InviteFriendForFirstTimeDone continues after the popup closes. Later calls open
	/// InviteFriends when Logged or Welcome when in Setup; other states do nothing.
	/// </summary>
	private void OnInviteFriends(){
		//check if it's the first time we try to find friends through facebook
		if(PlayerPrefsX.GetBool("inviteFriendFirstTime", false) == false)
		{
			//add a popup to explain what's going to happen
			PopUpMainPanel.informationKey = "invite_friend_first_time";
			MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.Information);
			PopUpMainPanel.OnPopUpClosed += InviteFriendForFirstTimeDone;
			
			PlayerPrefsX.SetBool("inviteFriendFirstTime", true);
		}
		else if(CloudBuilder.instance.state == CloudBuilder.ECloudBuilderState.Logged){
			MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.InviteFriends);
			//no connexion
		}else if(CloudBuilder.instance.state == CloudBuilder.ECloudBuilderState.Setup){
			MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.Welcome);
		}
	}
	
	/// <summary>
	/// Unsubscribes first so this runs once per first-time popup.
	/// </summary>
	private void InviteFriendForFirstTimeDone(PopUpMainPanel.EPopUpButtonType button)
	{
		PopUpMainPanel.OnPopUpClosed -= InviteFriendForFirstTimeDone;
		
		if(CloudBuilder.instance.state == CloudBuilder.ECloudBuilderState.Logged){
			MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.InviteFriends);
			//no connexion
		}else if(CloudBuilder.instance.state == CloudBuilder.ECloudBuilderState.Setup){
			MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.Welcome);
		}
	}

	/// <summary>
	/// Shows the disabled sprite and turns off the collider so the button cannot be pressed.
	/// MakePixelPerfect resizes the sprite to the new image.
	/// </summary>
	private void DisableFindFriendButton(GameObject button){
		button.GetComponentInChildren<UISprite>().spriteName = "floorCardButton_Disabled";
		button.GetComponent<UIImageButton>().normalSprite = "floorCardButton_Disabled";
		button.GetComponent<UIImageButton>().hoverSprite = "floorCardButton_Disabled";
		button.GetComponent<BoxCollider>().enabled = false;
		button.GetComponentInChildren<UISprite>().MakePixelPerfect();
	}
	
	private void EnableFindFriendButton(GameObject button){
		button.GetComponentInChildren<UISprite>().spriteName = "floorCardButton_Up";
		button.GetComponent<UIImageButton>().normalSprite = "floorCardButton_Up";
		button.GetComponent<UIImageButton>().hoverSprite = "floorCardButton_Up";
		button.GetComponent<BoxCollider>().enabled = true;
		button.GetComponentInChildren<UISprite>().MakePixelPerfect();
	}
}
