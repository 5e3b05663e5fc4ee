/*
 * Keeps the login button enabled only while both the email and the password are non-empty. Start
 * disables it, and each submit handler stores its field and re-checks both values, so clearing
 * either field disables the button again.
 */
using UnityEngine;

public class NeedToBeConnectedPanel : MonoBehaviour
{
	public GameObject loginButton;
	
	public string password = string.Empty;
	public string email = string.Empty;

	// Use this for initialization
	void Start ()
	{
		DisableButton(loginButton);
	}
	
	// -----------------------------------------------------------------------
	private void CheckButtons()
	{
		// check password && login
		if (email.CompareTo(string.Empty) != 0 && password.CompareTo(string.Empty) != 0)
		{
			EnableButton(loginButton);
		}
		else
		{
			DisableButton(loginButton);
		}
	}
	
	// -----------------------------------------------------------------------
	private void DisableButton(GameObject button)
	{
		// Changing the sprites alone would not stop clicks; turning off the collider does.
		button.GetComponentInChildren<UISprite>().spriteName = "btLarge_Disabled";
		button.GetComponent<UIImageButton>().normalSprite = "btLarge_Disabled";
		button.GetComponent<UIImageButton>().hoverSprite = "btLarge_Disabled";
		button.GetComponent<BoxCollider>().enabled = false;
	}
	
	// -----------------------------------------------------------------------
	private void EnableButton(GameObject button)
	{
		button.GetComponentInChildren<UISprite>().spriteName = "btLarge_Up";
		button.GetComponent<UIImageButton>().normalSprite = "btLarge_Up";
		button.GetComponent<UIImageButton>().hoverSprite = "btLarge_Up";
		button.GetComponent<BoxCollider>().enabled = true;
	}
	
	/// <summary>
	/// Each submit replaces the stored value, so an empty submission disables login again.
	/// </summary>
	public void OnSubmitPassword(string r)
	{
		password = r;
		CheckButtons();
	}
	
	public void OnSubmitEmail(string r)
	{
		email = r;
		CheckButtons();
	}
	
	
	// -----------------------------------------------------------------------
	
}
