/*
 * Shows the dialog for the current round, keyed by round and speaker, and on a tap reports its end
 * to GUIManager and destroys itself.
 */
using UnityEngine;

public class KotDialogScreen : MonoBehaviour
{
	public UILabel dialogLabel;

	void Start()
	{
		MenuGame currentMenuGame = MenuManager.getInstance().currentMenuGame;
		// roundLists is indexed from 0, while round counts from 1.
		string dialogCharacter = GameParameters.GetInstance().roundLists[currentMenuGame.round - 1].dialog;
		if (dialogCharacter.Equals("current"))
		{
			dialogCharacter = currentMenuGame.GetEffectivelyPlayedCurrentCharacter();
		}
		dialogLabel.text = Localization.instance.Get("kot_dialog_" + currentMenuGame.round.ToString() + "_" + dialogCharacter);
	}

	public void OnTap()
	{
		GUIManager.GetInstance().OnKotDialogScreenEnd();
		NGUITools.Destroy(this.gameObject);
	}
}
