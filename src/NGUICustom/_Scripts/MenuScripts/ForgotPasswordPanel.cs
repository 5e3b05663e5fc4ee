using UnityEngine;

// Forgotten password popup: PopUpMainPanel reads the e-mail (or user name) typed in its field.
public class ForgotPasswordPanel : PopUpPanel
{
	public UIInput emailInput;

	public string email
	{
		get { return emailInput.text; }
	}
}
