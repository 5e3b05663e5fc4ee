/*
 * Sets up one character button from a character name and passes a click on to the main menu scene.
 * Init must run before OnCharacterChosen, because the click forwards the name that Init stored.
 */
using System;
public class CharacterSelectionButton : UnityEngine.MonoBehaviour
{
    private string _characterName;

    void Start()
    {
    }

    public void Init(string characterName)
    {
        var portrait = base.gameObject.GetComponentInChildren<UISlicedSprite>();
        portrait.spriteName = "portrait_" + characterName;

        var text = base.gameObject.GetComponentInChildren<UILabel>();
        text.text = Localization.instance.Get("character_name_" + characterName);
        _characterName = characterName;

        // Any status other than Unlocked greys the portrait, lightens the text and disables the
        // box collider, which NGUI needs in order to deliver clicks.
        PlayerParameters.EStatusLocked status = PlayerParameters.getInstance().getCharacter(characterName).statusLocked;
        if (status != PlayerParameters.EStatusLocked.Unlocked)
        {
            portrait.color = new UnityEngine.Color(0.5f, 0.5f, 0.5f, 1);
            text.color = new UnityEngine.Color(0.9f, 0.9f, 0.9f, 1);
            UnityEngine.BoxCollider collider = base.gameObject.GetComponent<UnityEngine.BoxCollider>();
            collider.enabled = false;
        }
        else
        {
            portrait.color = new UnityEngine.Color(1, 1, 1, 1);
            text.color = new UnityEngine.Color(1, 1, 1, 1);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnCharacterChosen()
    {
        // The first MainMenuScene found receives the name; a button that never ran Init sends
        // null.
        MainMenuScene menuScene = (MainMenuScene)UnityEngine.Object.FindObjectOfType(typeof(MainMenuScene));
        menuScene.OnCharacterChosen(_characterName);
    }
}
