using UnityEngine;

// E-mail connection popup: PopUpMainPanel reads the e-mail and password typed in its two fields.
public class EmailConnectPanel : PopUpPanel
{
	public UIInput emailInput;
	public UIInput passwordInput;

	public string email
	{
		get { return emailInput.text; }
	}

	public string password
	{
		get { return passwordInput.text; }
	}
}
