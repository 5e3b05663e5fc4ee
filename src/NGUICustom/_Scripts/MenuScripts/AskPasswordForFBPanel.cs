using UnityEngine;

// Facebook login popup asking for the account's password: PopUpMainPanel reads the password typed in its field.
public class AskPasswordForFBPanel : PopUpPanel
{
	public UIInput passwordInput;

	public string password
	{
		get { return passwordInput.text; }
	}
}
