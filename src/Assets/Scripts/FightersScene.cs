/*
 * Builds a horizontal strip of fighter items, one per entry in the player's character dictionary,
 * and keeps the scroll panel centred on an inner item. Start lays the items out and springs to the
 * current character. Update re-initialises every item and re-centres when the scene is re-enabled
 * or an online sync flag is raised. After a drag the panel snaps to the nearest inner item, and
 * the selection and click callbacks write the chosen character to the menu manager.
 */
using UnityEngine;
using System.Collections.Generic;

public class FightersScene : MenuScene
{		
	public SelectedCharacterPreview selectedCharacterPreview;
	public GameObject FightersScrollViewPanel;
	public GameObject FightersScrollViewPanelContent;
	public GameObject FighterDraggableItemPrefab;

	bool needsUpdate;

	/// <summary>
	/// Item i sits at x = i * 600, so centring on item i means moving the panel to x = -i * 600.
	/// </summary>
	float spaceBetweenChars = 600f;

	public override ETransitionDirection GetTransitionDirection(MenuManager.EMenuState destScreen)
	{
		switch (destScreen)
		{
			case MenuManager.EMenuState.TrainScene:
				return ETransitionDirection.Down;			
			default:
				return ETransitionDirection.Up;				
		}
	}	

	void Start()
	{
		UIDraggablePanel draggablePanel = FightersScrollViewPanel.GetComponent<UIDraggablePanel>();
		draggablePanel.onDragFinished += OnDragFinished;

		Dictionary<string, PlayerCharacter> characters = PlayerParameters.getInstance().charactersDict;
		int i = 0;
		// Starts at 1, so the second item is centred if the current character is not found. An
		// edge match is moved one step inward: with 5 characters and the current one at index 4,
		// selectedPos becomes 3 and the panel targets x = -1800.
		int selectedPos = 1;
		foreach (KeyValuePair<string, PlayerCharacter> entry in characters)
		{
			string character = entry.Key;

			GameObject fighterDraggableItem = NGUITools.AddChild (FightersScrollViewPanelContent, FighterDraggableItemPrefab);
			FighterDraggableItem fighterDraggableItemScript = fighterDraggableItem.GetComponent<FighterDraggableItem>();
			fighterDraggableItemScript.Init(character);			

			fighterDraggableItem.transform.localPosition = new Vector3(i * spaceBetweenChars, 0f, 0f);

			fighterDraggableItem.name = "CharacterItem" + i;
			if (character.CompareTo(MenuManager.getInstance().currentCharacter) == 0)
			{
				selectedPos = i;
				if (i == 0)
				{
					selectedPos++;
				}
				else if (i == (characters.Count - 1))
				{
					selectedPos--;
				}
			}

			i++;
		}

		// A strength of 1000 makes the panel reach its start position quickly.
		SpringPanel.Begin(FightersScrollViewPanel, new Vector3(-selectedPos * spaceBetweenChars, 0f, 0f), 1000F);
	}	
	
	protected override void OnEnable()
	{
		base.OnEnable();
		needsUpdate = true;
	}

	void Update()
	{
		// The sync flag is cleared here, so one sync triggers one refresh.
		if (onlineAccountSynched) {
			needsUpdate = true;
			onlineAccountSynched = false;
		}

		if (needsUpdate)
		{
			// This applies the same edge rule as Start. A match at index 0 centres index 1, and a
			// match at the last index centres the item before it.
			FighterDraggableItem[] alItems = FightersScrollViewPanelContent.GetComponentsInChildren<FighterDraggableItem> ();

			FighterDraggableItem middleItem = null;
			for (int i = 0; i < alItems.Length; i++)
			{
				FighterDraggableItem item = alItems [i];
				// Calling Init again with the item's own character refreshes its display without
				// changing which character it holds.
				item.Init(item.currentCharacter);

				if (item.currentCharacter.Equals (MenuManager.getInstance ().currentCharacter)) {
					if (i == 0) {
						middleItem = alItems[1];
					}
					else if (i == (alItems.Length - 1)) {
						middleItem = alItems[i-1];
					}
					else {
						middleItem = item;
					}
				}
			}

			if (middleItem != null) {
				SpringPanel.Begin(FightersScrollViewPanel, new Vector3(-middleItem.gameObject.transform.localPosition.x, 0f, 0f), 1000F);
			}

			needsUpdate = false;
		}
	}

	public override void OnBack()
	{		
		MenuManager.getInstance().GoToScene(MenuManager.EMenuState.MainMenuScene);
	}

	public void OnDragFinished()
	{
		FighterDraggableItem[] alItems = FightersScrollViewPanelContent.GetComponentsInChildren<FighterDraggableItem> ();

		// The loop skips the first and last items, so a drag can only settle on an inner item. The
		// distance sums the item, panel and content x offsets, and on a tie the earlier item is
		// kept.
		float closestDistance = 100000f;
		FighterDraggableItem closestItem = null;
		for (int i = 1; i < alItems.Length - 1; i++)
		{
			FighterDraggableItem item = alItems [i];
			float distance = Mathf.Abs (item.gameObject.transform.localPosition.x +
			            FightersScrollViewPanel.gameObject.transform.localPosition.x +
			            FightersScrollViewPanelContent.transform.localPosition.x);

			if (distance < closestDistance) {
				closestDistance = distance;
				closestItem = item;
			}
		}

		if (closestItem != null) {
			// A strength of 10 gives a slow, visible snap, compared with the 1000 used when the
			// scene opens.
			SpringPanel.Begin(FightersScrollViewPanel, new Vector3(-closestItem.gameObject.transform.localPosition.x, 0f, 0f), 10F);
		}
	}

	public void OnCharacterSelected(FighterDraggableItem item)
	{
		// Only selectedCharacter is updated here, and currentCharacter is left unchanged until a
		// click.
		FighterDraggableItem[] alItems = FightersScrollViewPanelContent.GetComponentsInChildren<FighterDraggableItem> ();

		foreach (FighterDraggableItem fdItem in alItems)
		{
			if (fdItem != item)
			{
				fdItem.Unselect();
			}
		}

		MenuManager.getInstance ().selectedCharacter = item.currentCharacter;
	}

	public void OnCharacterClicked(FighterDraggableItem item)
	{
		// A click sets both current and selected characters before moving to TrainScene, which
		// slides Down per GetTransitionDirection.
		MenuManager.getInstance().currentCharacter = item.currentCharacter;
		MenuManager.getInstance ().selectedCharacter = item.currentCharacter;
		MenuManager.getInstance().GoToScene(MenuManager.EMenuState.TrainScene);
	}

	/// <summary>
	/// This springs the panel almost instantly onto the item matching selectedCharacter. It returns
	/// the UIButtonMessage object under that item's UnlockedElements, or null when no item matches.
	/// </summary>
	public GameObject GetATrainButton()
	{
		FighterDraggableItem[] alItems = FightersScrollViewPanelContent.GetComponentsInChildren<FighterDraggableItem> ();
		string selectedChar = MenuManager.getInstance ().selectedCharacter;
		foreach (FighterDraggableItem item in alItems) {
			if (item.currentCharacter.CompareTo(selectedChar) == 0)
			{
				SpringPanel.Begin(FightersScrollViewPanel, new Vector3(-item.gameObject.transform.localPosition.x, 0f, 0f), 10000F);

				return item.UnlockedElements.GetComponentInChildren<UIButtonMessage> ().gameObject;
			}
		}

		return null;
	}
	
}
