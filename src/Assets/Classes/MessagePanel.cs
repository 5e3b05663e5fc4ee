/*
 * Shows the current character's avatar and lets the player type a message, then hands it on to the
 * victory screen. Start picks the avatar atlas, using the character's own one when set and a
 * shared one otherwise, and disables the send button. OnMessageSubmit stores each submitted text
 * and enables the button only when that text is non-empty. OnSend passes the stored message to the
 * VictoryScreen and advances it, while OnSkip advances without passing anything.
 */
using UnityEngine;

public class MessagePanel : MonoBehaviour
{
	public UISprite characterAvatar;
	public GameObject sendButton;

	private string message = string.Empty;

	private void Start()
	{
		// The button starts disabled because the stored message starts empty and no text has been
		// submitted yet.
		DisableButton(sendButton);
		
		MenuGame menuGame = MenuManager.getInstance().currentMenuGame;
		
		string character = menuGame.GetEffectivelyPlayedCurrentCharacter();
		
		string messageAtlas = PlayerParameters.getInstance().getCharacter( character ).messageAtlas;
		if( !string.IsNullOrEmpty( messageAtlas ) ) 
		{
			// Atlas resources are loaded as prefab GameObjects, and the UIAtlas is taken from the
			// loaded object's component.
			characterAvatar.atlas = ((GameObject)Resources.Load(messageAtlas, typeof(GameObject))).GetComponent<UIAtlas>();
		} 
		else 
		{
			characterAvatar.atlas = ((GameObject)Resources.Load("MessageAvatars", typeof(GameObject))).GetComponent<UIAtlas>();
		}
		
		characterAvatar.spriteName = character;
		
		characterAvatar.MakePixelPerfect();
		
		// Shrinks the pixel-perfect size to 94 percent on x and y, leaving z untouched.
		characterAvatar.transform.localScale = new Vector3 (characterAvatar.transform.localScale.x * 0.94f,
				characterAvatar.transform.localScale.y * 0.94f, 
				characterAvatar.transform.localScale.z);
	}

	private void Update()
	{
	}
		
	public void OnMessageSubmit( string _message ) 
	{
		message = _message;
		
		if( message.CompareTo( string.Empty ) == 0 )
		{
			DisableButton( sendButton );
		} 
		else 
		{
			EnableButton( sendButton );
		}
	}
	
	public void OnSend()
	{
		Debug.Log( "DidWriteAMessage: " + message );
		
		VictoryScreen victory = (VictoryScreen)FindObjectOfType( typeof( VictoryScreen ) );
		
		victory.OnMessageWritten( message );
		
		victory.OnNext();
	}
	
	public void OnSkip()
	{
		Debug.Log( "No message" );
		
		VictoryScreen victory = (VictoryScreen)FindObjectOfType( typeof( VictoryScreen ) );
		
		victory.OnNext();
	}
	
	private void DisableButton( GameObject button )
	{
		// Disabling sets all three sprite slots to the disabled look, so hovering cannot show the
		// active one, and turns off the collider so clicks are no longer received.
		button.GetComponentInChildren<UISprite>().spriteName = "btMedium_Disabled";
		button.GetComponent<UIImageButton>().normalSprite = "btMedium_Disabled";
		button.GetComponent<UIImageButton>().hoverSprite = "btMedium_Disabled";
		
		button.GetComponent<BoxCollider>().enabled = false;
	}
	
	private void EnableButton( GameObject button )
	{
		button.GetComponentInChildren<UISprite>().spriteName = "btMedium_Up";
		button.GetComponent<UIImageButton>().normalSprite = "btMedium_Up";
		button.GetComponent<UIImageButton>().hoverSprite = "btMedium_Up";
		
		button.GetComponent<BoxCollider>().enabled = true;
	}
}
