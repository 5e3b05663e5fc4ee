using UnityEngine;

public class LoginPanel : MonoBehaviour
{
	public string _login;
	public string _password;
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	#region LINKED EVENTS
	public void OnSubmitLogin (string login)
	{
		_login = login;
	}

	public void OnSubmitPassword (string password)
	{
		_password = password;
	}
	#endregion
}
