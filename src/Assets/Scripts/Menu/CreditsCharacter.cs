/*
 * A tappable credits letter that reports taps to the scene's MenuSceneOtherCredits and fades
 * itself through Select and Unselect.
 */
using UnityEngine;

public class CreditsCharacter : MonoBehaviour {

    public string character;
    private UISprite linkedSprite;
    private float fadeTime = 0.1f;
	
    // Use this for initialization
    void Start()
    {
        this.linkedSprite = this.GetComponent<UISprite>();
    }

    // Update is called once per frame
    void Update()
    {
    
    }

    void OnTap()
    {
        MenuSceneOtherCredits _credits = (MenuSceneOtherCredits)FindObjectOfType(typeof(MenuSceneOtherCredits));
        _credits.OnItemClicked(this);
    }

    /// <summary>
    /// Tweens to opaque white over 0.1 s, and is skipped when alpha is already exactly 1. Unselect
    /// dims to 20% alpha the same way.
    /// </summary>
    public void Select()
    {
        if (this.linkedSprite.alpha != 1.0f) {
            TweenColor.Begin(this.gameObject, fadeTime, Color.white);
        }
    }

    public void Unselect()
    {
        if (this.linkedSprite.alpha != 0.2f) {
            TweenColor.Begin(this.gameObject, fadeTime, new Color(1.0f, 1.0f, 1.0f, 0.2f));
        }
    }
}
