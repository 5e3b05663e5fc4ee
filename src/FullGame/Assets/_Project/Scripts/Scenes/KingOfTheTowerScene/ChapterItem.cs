/*
 * Builds one chapter row of the tower menu and animates the opening and closing of its clipped
 * floors panel. Init creates one FloorMenuItem per floor in the chapter's range and stacks them.
 * It passes each floor's lock status on to the next floor and returns the last one so the caller
 * can chain chapters. OnOpen and Close only set a direction and a deadline, and Update moves the
 * panel and its clip range toward the target each frame. When the move ends, Update flips isOpen
 * and notifies the KingOfTheTowerScene. GetHeight reports the live height so the scene can lay
 * rows out, and HideTopAndBottom requests clip trims that Update applies once.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChapterItem : MonoBehaviour
{
	public UILabel chapterName;
	public UIPanel floorsPanel;
	public GameObject floorMenuItemPrefab;
	public UISprite unlockedSprite;
	public UISprite lockedSprite;
	
	public bool isSpecialEmpty;
	
	/// <summary>
	/// Height of the stacked floors plus softness above and below; it is set once in Init from the
	/// first floor's height, e.g. 3 floors of 60 give 3*60 + 2*50 = 280.
	/// </summary>
	private float totalFloorsHeight = 0f;
	private float defaultItemHeight = 170f;
	private float defaultFloorsPanelY = -110f;
	private float floorsPanelYSoftness = 50f;
	private float floorsPanelZPosition = 5f;
	/// <summary>
	/// Panel Y and clip centre/size as of the last animated frame; Update interpolates from these,
	/// so a Close during an opening reverses from wherever the panel currently is.
	/// </summary>
	private float cachedFloorPanelYPosition = -110f;
	private float cachedFloorPanelYClippingCenter = 0f;
	private float cachedFloorPanelYClippingSize = 0.01f;
	private float openedChapterMargin = 20f;
	
	/// <summary>
	/// Clip trims requested by HideTopAndBottom; Update applies them once and then zeroes them, so
	/// they must be set again for every frame they should hold.
	/// </summary>
	private float removeTop = 0f;
	private float removeBottom = 0f;
	
	public static float moveDuration = 0.2f;
	
	private float unlockDuration = 1.5f;

	public bool isMoving = false;
	public bool isOpen = false;
	
	private float moveCounter;
	
	public FloorMenuItem firstItem;

	/// <summary>
	/// Returns the lock status for the next chapter: for an unlocked chapter it is the status
	/// returned by its last floor, and a locked chapter returns its input unchanged.
	/// </summary>
	public PlayerParameters.EStatusLocked Init(Dictionary<string, object> chapterDict, PlayerParameters.EStatusLocked statusLocked, bool willBeUnlocked = false)
	{
		string chapter = (string)chapterDict["name"];		
		chapterName.text = Localization.instance.Get("chapter_name_" + chapter);
		
		PlayerParameters.EStatusLocked chapterStatusLocked = statusLocked;
		if(statusLocked == PlayerParameters.EStatusLocked.Unlocked)
		{
			// Is it the current chapter ?
			int currentFloor = PlayerParameters.getInstance().GetCurrentKOTTLevel();
			
			// Floors
			int chBeginning = (int)((long)(chapterDict["chBeginning"]));
			int chEnd = (int)((long)chapterDict["chEnd"]);
			// A chapter whose beginning equals its end is flagged, and OnOpen then only forwards
			// the click to the scene.
			if(chBeginning == chEnd)
			{
				isSpecialEmpty = true;
			}
			
			PlayerParameters.EStatusLocked floorStatusLocked = statusLocked;
			List<RoundInfo> roundInfos = GameParameters.GetInstance().roundLists;
			// Floor numbers are 1-based and clamped to the loaded round list, so a chEnd beyond
			// the list's count builds fewer items.
			int beginning = Mathf.Max(1, chBeginning);
			int end = Mathf.Min(chEnd, roundInfos.Count);
			for(int i = beginning; i <= end; i++)
			{
				RoundInfo currentRoundInfo = roundInfos[i-1];
				
				GameObject goFloorMenuItem = NGUITools.AddChild(floorsPanel.gameObject, floorMenuItemPrefab);
				FloorMenuItem currentFloorMenuItem = goFloorMenuItem.GetComponent<FloorMenuItem>();
				
				// Each floor receives the status returned by the floor before it, so one floor
				// without a medal locks all later floors.
				floorStatusLocked = currentFloorMenuItem.Init(i, currentRoundInfo, floorStatusLocked);
				
				// Floors start unclickable while the panel is hidden; OpenImmediately and OnOpen
				// enable the colliders again.
				goFloorMenuItem.GetComponentInChildren<BoxCollider>().enabled = false;
				
				float marginInside = 10f;
				float currentHeight = currentFloorMenuItem.GetComponentInChildren<UIImageButtonDisabled>().target.transform.localScale.y + marginInside;
				
				// Items stack downward from the beginning floor, and the last floor sits at half
				// its height plus softness: with height 60 and end 3, floor 3 sits at 80 and floor
				// 1 sits at 200.
				goFloorMenuItem.transform.localPosition = new Vector3(0f, currentHeight/2f + (end-i)*(currentHeight)+floorsPanelYSoftness, 0f);
				
				if(totalFloorsHeight == 0f)
				{
					totalFloorsHeight = (end-beginning+1)*currentHeight + 2f*floorsPanelYSoftness;
				}
				
				// When the current floor lies in this chapter, it replaces the beginning floor as
				// the item returned by OpenImmediately and Unlock.
				if(i == beginning || i == currentFloor)
				{
					firstItem = currentFloorMenuItem;
				}
							
			}
			
			NGUITools.SetActive(floorsPanel.gameObject, false);
			
			// Shows only the unlocked sprite, or, when Unlock will run later, keeps the locked
			// sprite so that the fade-in covers it.
			if(!willBeUnlocked)
			{
				NGUITools.SetActive(lockedSprite.gameObject, false);	
			}
			else
			{
				NGUITools.SetActive(unlockedSprite.gameObject, false);
			}
			
			chapterStatusLocked = floorStatusLocked;
		}
		else
		{
			BoxCollider boxCollider = gameObject.GetComponentInChildren<BoxCollider>();
			boxCollider.enabled = false;
			
			NGUITools.SetActive(unlockedSprite.gameObject, false);
			
			NGUITools.SetActive(floorsPanel.gameObject, false);
		}
		
		return chapterStatusLocked;
	}
	
	// Indicate the chapters which is open from the beginning
	public FloorMenuItem OpenImmediately()
	{
		NGUITools.SetActive(floorsPanel.gameObject, true);
		
		// Jumps straight to the open state that Update would reach: the panel is lowered by
		// totalFloorsHeight, and the clip is centred at half that height and spans all of it, e.g.
		// Y -390 with a centre of 140 and a size of 280.
		floorsPanel.gameObject.transform.localPosition = new Vector3(floorsPanel.gameObject.transform.localPosition.x, defaultFloorsPanelY - totalFloorsHeight, floorsPanelZPosition);
		floorsPanel.clipRange = new Vector4(0f, totalFloorsHeight/2f, floorsPanel.clipRange.z, totalFloorsHeight);
		
		cachedFloorPanelYPosition = defaultFloorsPanelY - totalFloorsHeight;
		cachedFloorPanelYClippingCenter = totalFloorsHeight/2f;
		cachedFloorPanelYClippingSize = totalFloorsHeight;
		
		isOpen = true;
				
		FloorMenuItem[] floorMenuItems = floorsPanel.GetComponentsInChildren<FloorMenuItem>();		
		foreach(FloorMenuItem currentItem in floorMenuItems)
		{
			currentItem.GetComponentInChildren<BoxCollider>().enabled = true;
		}
			
		return firstItem;
	}
	
	public FloorMenuItem Unlock()
	{		
		SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.UnlockCharacter);
		
		NGUITools.SetActive(unlockedSprite.gameObject, true);
		unlockedSprite.alpha = 0f;
		// Fades the unlocked sprite from transparent to white over unlockDuration; the chapter
		// opens only when the tween finishes.
		TweenColor tweenColor = TweenColor.Begin(unlockedSprite.gameObject, unlockDuration, Color.white);
		tweenColor.onFinished += OnUnlockFinished;
		
		return firstItem;
	}
	
	private void OnUnlockFinished(UITweener tweener)
	{
		tweener.onFinished -= OnUnlockFinished;
		
		OnOpen();
		KingOfTheTowerScene kingOfTheTowerScene = (KingOfTheTowerScene)FindObjectOfType(typeof(KingOfTheTowerScene));
		kingOfTheTowerScene.OnChapterUnlocked();
	}
	
	public void OnOpen()
	{
		if(isSpecialEmpty)
		{
			// Not an actual class, just an animation who take the place of the chapter
			// with floors inside to inform than another chapter is available.
			
			KingOfTheTowerScene kingOfTheTowerScene = (KingOfTheTowerScene)FindObjectOfType(typeof(KingOfTheTowerScene));
			kingOfTheTowerScene.OnChapterItemClicked(this);
			return;
		}
		
		// Clicks are ignored while a move runs; an opening starts with isOpen false, which Update
		// reads as heading toward the open target.
		if(!isOpen && !isMoving)
		{
			NGUITools.SetActive(floorsPanel.gameObject, true);
			
			isMoving = true;
			moveCounter = Time.realtimeSinceStartup + moveDuration;
			
			KingOfTheTowerScene kingOfTheTowerScene = (KingOfTheTowerScene)FindObjectOfType(typeof(KingOfTheTowerScene));
			kingOfTheTowerScene.OnChapterItemClicked(this);
		
			FloorMenuItem[] floorMenuItems = floorsPanel.GetComponentsInChildren<FloorMenuItem>();		
			foreach(FloorMenuItem currentItem in floorMenuItems)
			{
				currentItem.GetComponentInChildren<BoxCollider>().enabled = true;
			}
		}
		else if(isOpen && !isMoving)
		{
			KingOfTheTowerScene kingOfTheTowerScene = (KingOfTheTowerScene)FindObjectOfType(typeof(KingOfTheTowerScene));
			kingOfTheTowerScene.OnChapterItemClicked(this);
		}
	}

	public void Close()
	{		
		// isOpen is set true even when a half-finished opening is stopped, because Update treats
		// true as heading toward closed and flips it at the end; the move then reverses from the
		// cached position.
		if(isOpen || (!isOpen && isMoving))
		{
			isOpen = true;
			isMoving = true;
			moveCounter = Time.realtimeSinceStartup + moveDuration;
			
			FloorMenuItem[] floorMenuItems = floorsPanel.GetComponentsInChildren<FloorMenuItem>();		
			foreach(FloorMenuItem currentItem in floorMenuItems)
			{
				currentItem.GetComponentInChildren<BoxCollider>().enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Computes clip trims that keep the open panel inside the visible area: heightToHide 300 gives
	/// removeTop 300 - 110 - 50 = 140, and heightVisible 300 against a height of 370 gives
	/// removeBottom 70 + 50 = 120.
	/// </summary>
	public void HideTopAndBottom(float heightToHide, float heightVisible)
	{
		// TOP
		if(heightToHide > -defaultFloorsPanelY)
		{
			removeTop = (heightToHide + defaultFloorsPanelY) - floorsPanelYSoftness;
		}
		else
		{
			removeTop = 0f;
		}
		
		// BOTTOM
		if(heightVisible < GetHeight())
		{
			removeBottom = (GetHeight() - heightVisible) + floorsPanelYSoftness;
		}
		else
		{
			removeBottom = 0f;
		}
	}
	
	private void Update()
	{	
		if(isMoving)
		{
			float remainingTime = moveCounter - Time.realtimeSinceStartup;
			float remainingRatio;
			
			if(remainingTime <= 0f)
			{
				remainingTime = 0f;
				remainingRatio = 1f;
			}
			else
			{
				// Each frame covers the share of the remaining gap that the frame takes of the
				// remaining time, so the move ends on the deadline at any frame rate: a 0.05 s
				// frame with 0.2 s left gives 0.25.
				remainingRatio = Mathf.Min(Time.deltaTime, remainingTime)/remainingTime;
			}
			
			// A target of 0 means closed, with the panel at defaultFloorsPanelY and the clip
			// shrunk to the 0.01 floor; totalFloorsHeight means open.
			float targetY = 0f;
			
			if(!isOpen)
			{
				targetY = totalFloorsHeight;
			}
			
			floorsPanel.gameObject.transform.localPosition = new Vector3(floorsPanel.gameObject.transform.localPosition.x, cachedFloorPanelYPosition + (defaultFloorsPanelY - targetY - cachedFloorPanelYPosition)*remainingRatio, floorsPanelZPosition);
			floorsPanel.clipRange = new Vector4(0f, cachedFloorPanelYClippingCenter + (targetY/2f - cachedFloorPanelYClippingCenter)*remainingRatio, floorsPanel.clipRange.z, Mathf.Max(cachedFloorPanelYClippingSize + (targetY - cachedFloorPanelYClippingSize)*remainingRatio, 0.01f));
			cachedFloorPanelYPosition = floorsPanel.gameObject.transform.localPosition.y;
			cachedFloorPanelYClippingCenter = floorsPanel.clipRange.y;
			cachedFloorPanelYClippingSize = floorsPanel.clipRange.w;
			
			// Flipping isOpen here turns the direction of the move into the final state, and the
			// scene is told so it can lay rows out again.
			if(remainingRatio == 1f)
			{
				isMoving = false;
				isOpen = !isOpen;
				
				if(!isOpen)
				{
					NGUITools.SetActive(floorsPanel.gameObject, false);
				}
				else
				{
					CheckCrowns();
				}

				KingOfTheTowerScene kingOfTheTowerScene = (KingOfTheTowerScene)FindObjectOfType(typeof(KingOfTheTowerScene));
				kingOfTheTowerScene.OnChapterClosedOrOpened();
			}
		}
		
		// Reset clipping removed
		if(isOpen || isMoving)
		{
			// Trims apply on top of the cached untrimmed clip, so they do not build up across
			// frames.
			if(removeTop >= 0 || removeBottom >= 0)
			{
				floorsPanel.clipRange = new Vector4(0f, cachedFloorPanelYClippingCenter - removeTop/2f + removeBottom/2f, floorsPanel.clipRange.z, Mathf.Max(cachedFloorPanelYClippingSize - removeTop - removeBottom, 0.01f));
			}
			
			removeTop = 0f;
			removeBottom = 0f;
		}
	}
	
	/// <summary>
	/// While moving, the height follows the clip size and scales the margin by the open fraction: a
	/// clip of 140 out of 280 gives 170 + 140 + 10 - 100 = 220.
	/// </summary>
	public float GetHeight()
	{
		if(!isMoving)
		{
			if(!isOpen)
			{
				return defaultItemHeight;
			}
			else
			{							
				return defaultItemHeight + totalFloorsHeight + openedChapterMargin - 2f*floorsPanelYSoftness;
			}
		}
		
		return defaultItemHeight + cachedFloorPanelYClippingSize + (cachedFloorPanelYClippingSize/totalFloorsHeight)*openedChapterMargin - 2f*floorsPanelYSoftness;
	}
	
	/// <summary>
	/// Height once the current move completes: during a move, isOpen false means opening, so the
	/// open height is returned, and isOpen true means closing.
	/// </summary>
	public float GetFinalHeight()
	{
		if(!isMoving)
		{
			if(!isOpen)
			{
				return defaultItemHeight;
			}
			else
			{							
				return defaultItemHeight + totalFloorsHeight + openedChapterMargin - 2f*floorsPanelYSoftness;
			}
		}
		
		if(!isOpen)
		{
			return defaultItemHeight + totalFloorsHeight + openedChapterMargin - 2f*floorsPanelYSoftness;
		}
		
		return defaultItemHeight;
	}
	
	/// <summary>
	/// Passes the mode on to every floor; each floor rechecks its crown only when the mode equals
	/// its own floor number.
	/// </summary>
	public void OnNewScoreLoaded(string mode)
	{
		FloorMenuItem[] floorMenuItems = floorsPanel.gameObject.GetComponentsInChildren<FloorMenuItem>();
		
		foreach(FloorMenuItem currentMenuItem in floorMenuItems)
		{
			currentMenuItem.CheckCrown(mode);
		}
	}
	
	public void CheckCrowns()
	{
		FloorMenuItem[] floorMenuItems = floorsPanel.gameObject.GetComponentsInChildren<FloorMenuItem>();
			
		foreach(FloorMenuItem currentMenuItem in floorMenuItems)
		{
			currentMenuItem.CheckCrown();
		}
	}
	
	void Start ()
	{
	}
}
