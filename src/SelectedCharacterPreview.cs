/*
 * Shows the portrait sprite named "Avatar_" plus the menu's selected character, refreshing it on
 * start and on each enable. Clicking the portrait makes that character the current one and opens
 * the fighters scene.
 */
using UnityEngine;

public class SelectedCharacterPreview : MonoBehaviour {

    public UISprite portraitSprite;

	// Use this for initialization
	void Start () {
        portraitSprite.spriteName = "Avatar_" + MenuManager.getInstance().selectedCharacter;
	}

    void OnEnable()
    {
        UpdatePreview();
    }


    public void UpdatePreview()
    {
        portraitSprite.spriteName = "Avatar_" + MenuManager.getInstance().selectedCharacter;
    }
	
	// Update is called once per frame
	void Update () {
	
	}


    public void OnPortraitClick()
    {
        // The selected character is copied into currentCharacter before the scene change.
        MenuManager.getInstance().currentCharacter = MenuManager.getInstance().selectedCharacter;
        MenuManager.getInstance().GoToScene(global::MenuManager.EMenuState.FightersScene);
    }
}
