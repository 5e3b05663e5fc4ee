/*
 * Buttons are laid out from the character dictionary's keys in Start, and each button's clicks are
 * routed back here by method name, where a button-to-character map turns them into a name.
 */
using UnityEngine;
using System.Collections.Generic;

// Character choice popup: one CharacterSelectionButton per character; the clicked one goes to PopUpMainPanel.CharacterChosen.
public class CharacterSelectionPanel : PopUpPanel
{
	public GameObject characterButtonPrefab;
	public GameObject charactersSection;

	private float spaceBetweenButtons = 250f;

	private Dictionary<GameObject, string> buttonCharacters = new Dictionary<GameObject, string>();

	void Start()
	{
		int i = 0;
		foreach (string character in PlayerParameters.getInstance().charactersDict.Keys)
		{
			GameObject button = NGUITools.AddChild(charactersSection, characterButtonPrefab);
			button.name = character;
			// Buttons sit in one row, 250 apart: the third character's button is at x = 500.
			button.transform.localPosition = new Vector3(i * spaceBetweenButtons, 0f, 0f);
			button.GetComponent<CharacterSelectionButton>().Init(character);

			UIButtonMessage message = button.GetComponent<UIButtonMessage>();
			message.target = gameObject;
			// The method is looked up by this name, so renaming OnCharacterClicked stops the
			// clicks.
			message.functionName = "OnCharacterClicked";

			buttonCharacters[button] = character;
			i++;
		}
	}

	private void OnCharacterClicked(GameObject button)
	{
		// Only buttons made in Start are keys here; any other button throws.
		PopUpMainPanel.CharacterChosen(buttonCharacters[button]);
	}
}
