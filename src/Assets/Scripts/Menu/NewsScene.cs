using UnityEngine;

public class NewsScene : MenuScene {

	// Use this for initialization
	void Start () {	
	}
	
	// Update is called once per frame
	void Update () {
	}

    public override void OnBack() {
	    MenuManager.getInstance().GoToScene(MenuManager.EMenuState.MainMenuScene);
    }

    public override ETransitionDirection GetTransitionDirection(MenuManager.EMenuState destScreen) {
        return ETransitionDirection.Up;
    }
}
