/*
 * Fills one game entry in the main menu list from a MenuGame, or sets it up as a new-game slot
 * when given null. Init destroys the parts a state doesn't need and fills portraits, names, health
 * bars and the main button label per game state, keeping the game for later presses. The main
 * button forwards the game to MainMenuScene. The cancel button opens a confirmation popup whose
 * one-shot handler passes the game to MenuGamesManager.
 */
using UnityEngine;

public class TowerGameItem : MonoBehaviour {

    /// <summary>
    /// Null until Init receives a game; isNewGame and the button handlers rely on it.
    /// </summary>
    private MenuGame menuGame = null;

    public GameObject modeObject;

    public UILabel roundLabel;

    // me
    public GameObject myCharacter;
    public HealthBar myHealthBar;
    public UISprite myPortrait;    
    public UILabel myPlayerName;

    //other player
    public GameObject otherCharacter;
    public HealthBar otherHealthBar;
    public UISprite otherPortrait;
    public UILabel otherPlayerName;

    // buttons
    public GameObject mainButton;
    public GameObject cancelButton;

    /// <summary>
    /// Names longer than this many characters are cut to this length and suffixed with "...".
    /// </summary>
    private int displaynameMaxLenght = 10;

    /// <summary>
    /// Expected to run once per item, since it destroys child objects that it does not recreate.
    /// </summary>
    public void Init(MenuGame game) {

        // New-game slot: only the main button remains, centred and labelled for a new game.
        if (game == null) {
            // Rescue is a new game                        
            NGUITools.Destroy(modeObject);

            UILabel mainButtonLabel = mainButton.GetComponentInChildren<UILabel>();
            mainButtonLabel.text = Localization.instance.Get("main_menu_game_item_new_game");
            mainButton.transform.localPosition = new Vector3(0, 0, 0);            

            NGUITools.Destroy(myCharacter);            
            NGUITools.Destroy(cancelButton);
            NGUITools.Destroy(otherCharacter);
        } else {
            menuGame = game;

            // waiting, relay
            if ((menuGame.state == MenuGame.EMenuGameState.AwaitingTurn) || (menuGame.state == MenuGame.EMenuGameState.Waiting) || (menuGame.state == MenuGame.EMenuGameState.Relay) || (menuGame.state == MenuGame.EMenuGameState.LostAfterRelay)) {
                roundLabel.text = menuGame.round.ToString();
            }
                        
            // my character
            bool myHealthBarInitialized = false;
            // My health bar is filled only in those same states and only when a character has been
            // played, with the maximum taken from that character's definition. In every other case
            // the bar is destroyed.
            if ((menuGame.state == MenuGame.EMenuGameState.AwaitingTurn) || (menuGame.state == MenuGame.EMenuGameState.Waiting) || (menuGame.state == MenuGame.EMenuGameState.LostAfterRelay) || (menuGame.state == MenuGame.EMenuGameState.Relay)) {
                if (menuGame.GetEffectivelyPlayedCurrentCharacter().CompareTo(string.Empty) != 0) {
                    int currentPlayerCharacterMaxHealth = PlayerParameters.getInstance().getCharacter(menuGame.GetEffectivelyPlayedCurrentCharacter()).getMaxHealth();
                    int currentHealth = menuGame.currentHealth;

                    myHealthBar.Init(currentPlayerCharacterMaxHealth, currentHealth);
                    myHealthBarInitialized = true;
                } 
            }
            if (!myHealthBarInitialized) {
                NGUITools.Destroy(myHealthBar.gameObject);
            }

            // The portrait sprite is "Avatar_" plus the played character string; for example, "x"
            // gives "Avatar_x". An empty string gives the unknown avatar.
            if (menuGame.GetEffectivelyPlayedCurrentCharacter().CompareTo(string.Empty) == 0) {
                myPortrait.spriteName = "Avatar_unknown";
            } else{
                myPortrait.spriteName = "Avatar_" + menuGame.GetEffectivelyPlayedCurrentCharacter();
            }

	        // my displayname
	        string currentPlayerDisplayname = PlayerParameters.getInstance().getCloudBuilderDisplayName();
            // A 12-character name such as "abcdefghijkl" becomes "abcdefghij...". A missing or
            // empty name falls back to the localized "me" label.
            if (currentPlayerDisplayname != null && currentPlayerDisplayname.CompareTo(string.Empty) != 0) {
                if (currentPlayerDisplayname.Length > displaynameMaxLenght) {
                    currentPlayerDisplayname = currentPlayerDisplayname.Remove(displaynameMaxLenght);
                    currentPlayerDisplayname += "...";
                }
                myPlayerName.text = currentPlayerDisplayname;
            } else {
                myPlayerName.text = Localization.instance.Get("main_menu_game_item_me");
            }

            // Other character
            if ((menuGame.relayPlayer == null) || (menuGame.relayPlayer.CompareTo(string.Empty) == 0)) {
                NGUITools.Destroy(otherCharacter);
            } else {
                string otherPlayerDisplayname = menuGame.relayPlayer;
                if (menuGame.mode == MenuGame.EMenuGameMode.Multi && menuGame.state == MenuGame.EMenuGameState.Relay) {
                    otherPlayerDisplayname = menuGame.owner;
                }
                otherPlayerDisplayname = FriendsManager.instance.GetUserDisplayname(otherPlayerDisplayname);

                if (otherPlayerDisplayname.Length > displaynameMaxLenght) {
                    otherPlayerDisplayname = otherPlayerDisplayname.Remove(displaynameMaxLenght);
                    otherPlayerDisplayname += "...";
                }
                otherPlayerName.text = otherPlayerDisplayname;

                // An unknown opponent character gets HealthBar.Init(1, 1). A negative stored
                // maximum also falls back to 1 and 1, so a negative maximum never reaches Init.
                if (menuGame.GetEffectivelyPlayedOtherCharacter().CompareTo(string.Empty) == 0) {
                    otherPortrait.spriteName = "Avatar_unknown";
                    otherHealthBar.Init(1, 1);
                } else{
                    otherPortrait.spriteName = "Avatar_" + menuGame.GetEffectivelyPlayedOtherCharacter();
                    int otherPlayerCharacterMaxHealth = menuGame.otherHealthMax;
                    int otherHealth = menuGame.otherHealth;

                    if (otherPlayerCharacterMaxHealth < 0) {
                        otherPlayerCharacterMaxHealth = 1;
                        otherHealth = 1;
                    }
                    otherHealthBar.Init(otherPlayerCharacterMaxHealth, otherHealth);
                }
            }

	        // main button
            if (menuGame.state == MenuGame.EMenuGameState.AwaitingTurn) {
                UILabel mainButtonLabel = mainButton.GetComponentInChildren<UILabel>();
                if (menuGame.mode == MenuGame.EMenuGameMode.Duo) {
                    mainButtonLabel.text = mainButtonLabel.text = Localization.instance.Get("main_menu_game_item_fight");
                } else {
                    mainButtonLabel.text = Localization.instance.Get("main_menu_game_item_fight");
                }
            } else if (menuGame.state == MenuGame.EMenuGameState.Waiting) {
                UIImageButtonDisabled mainImageButton = mainButton.GetComponent<UIImageButtonDisabled>();
                // Both the button script and its collider are turned off, so the button ignores
                // presses.
                mainImageButton.enabled = false;
                BoxCollider mainButtonCollider = mainButton.GetComponent<BoxCollider>();
                mainButtonCollider.enabled = false;

                if (menuGame.relayPlayer != null) {
                    UILabel mainButtonLabel = mainButton.GetComponentInChildren<UILabel>();
                    mainButtonLabel.text = Localization.instance.Get("main_menu_game_item_away");
                }
            } else if (menuGame.state == MenuGame.EMenuGameState.Relay) {
                // This is a "take relay button"
                UILabel mainButtonLabel = mainButton.GetComponentInChildren<UILabel>();
                mainButtonLabel.text = string.Format(Localization.instance.Get("main_menu_game_item_take_relay_for"), FriendsManager.instance.GetUserDisplayname(menuGame.owner));
            } else if (menuGame.state == MenuGame.EMenuGameState.LostAfterRelay) {
                UILabel mainButtonLabel = mainButton.GetComponentInChildren<UILabel>();
                mainButtonLabel.text = Localization.instance.Get("main_menu_game_item_game_over");
            }
	    }
    }

    public bool isNewGame() {
        return (menuGame == null);
    }

    /// <summary>
    /// Passes the stored game, which is null for a new-game slot, to the first MainMenuScene found.
    /// </summary>
    public void OnMainButtonPressed() {
        MainMenuScene mainMenuScene = (MainMenuScene)FindObjectOfType(typeof(MainMenuScene));
        mainMenuScene.OnTowerGameItemMainButtonPressed(menuGame);
    }

    /// <summary>
    /// Waiting games ask for rescue cancellation and other games ask for deletion. Either handler
    /// removes itself on close, and only Validate reaches MenuGamesManager, with the same call in
    /// both cases.
    /// </summary>
    public void OnCancelPressed() {
        if(menuGame.state == MenuGame.EMenuGameState.Waiting) {
            MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.CancelRescue);
            PopUpMainPanel.OnPopUpClosed += OnCancelRescueDecisionMade;
        } else {
            MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.DeleteGameConfirmation);
            PopUpMainPanel.OnPopUpClosed += OnDeleteGameDecisionMade;
        }
    }

    private void OnCancelRescueDecisionMade(PopUpMainPanel.EPopUpButtonType buttonType) {
        PopUpMainPanel.OnPopUpClosed -= OnCancelRescueDecisionMade;
        switch(buttonType) {
            case PopUpMainPanel.EPopUpButtonType.Validate:
            MenuGamesManager.getInstance().OnGameCancellButtonPressed(menuGame);
            break;
        }
    }

    public void OnDeleteGameDecisionMade(PopUpMainPanel.EPopUpButtonType buttonType) {
        PopUpMainPanel.OnPopUpClosed -= OnDeleteGameDecisionMade;
        switch(buttonType) {
            case PopUpMainPanel.EPopUpButtonType.Validate:
            MenuGamesManager.getInstance().OnGameCancellButtonPressed(menuGame);
            break;
        }
    }
}
