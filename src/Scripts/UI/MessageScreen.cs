/*
 * Shows the current game's message; a tap ends the chat through GUIManager and removes the screen.
 */
using UnityEngine;

public class MessageScreen : MonoBehaviour
{
	public UILabel messageLabel;

	void Start()
	{
		messageLabel.text = MenuManager.getInstance().currentMenuGame.message;
	}

	public void OnTap()
	{
		GUIManager.GetInstance().OnChatEnd();
		NGUITools.Destroy(this.gameObject);
	}
}
