using UnityEngine;

// Display name popup: PopUpMainPanel reads the name typed in its field.
public class DisplayNameChoicePanel : PopUpPanel
{
	public UIInput usernameInput;

	public string username
	{
		get { return usernameInput.text; }
	}
}
