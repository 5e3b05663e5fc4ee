using UnityEngine;

/// <summary>
/// Shows a darkened background and a remaining-character count while its input field is selected,
/// fading both in and out with colour tweens. Selection fades in and refreshes the count;
/// deselection fades out and deactivates the objects when the fade ends. hasSuscribed records
/// whether the fade-out handler is attached, so each path that detaches it checks the flag first.
/// </summary>
public class RemainingCharactersPanel : MonoBehaviour
{
    public UIInput input;
    public GameObject objects;
    public UILabel descriptionlabel;
    public UISprite darkBg;

    private bool justEnabled;
    private bool hasSuscribed;
    private float transitionDuration = 0.2f;

    // Use this for initialization
    void Start ()
    {
        darkBg.alpha = 0.0f;
        descriptionlabel.alpha = 0.0f;
        NGUITools.SetActive(objects, false);

        input.OnSelected += new UIInput.UIInputEvents(OnSelected);
        input.OnUnselected += new UIInput.UIInputEvents(OnUnselected);
        input.OnChanged += new UIInput.UIInputEvents(OnChanged);
    }

    void OnDestroy()
    {
        input.OnSelected -= new UIInput.UIInputEvents(OnSelected);
        input.OnUnselected -= new UIInput.UIInputEvents(OnUnselected);
        input.OnChanged -= new UIInput.UIInputEvents(OnChanged);

        if (hasSuscribed)
        {
            darkBg.gameObject.GetComponent<UITweener>().onFinished -= new UITweener.OnFinished(OnHidden);
            hasSuscribed = false;
        }
    }

    void OnEnable()
    {
        // The flag makes Update hide the overlay on the next frame after each enable.
        justEnabled = true;
    }

    void OnDisable()
    {
        if (hasSuscribed)
        {
            darkBg.gameObject.GetComponent<UITweener>().onFinished -= new UITweener.OnFinished(OnHidden);
            hasSuscribed = false;
        }
    }

    private void OnSelected()
    {
        Show();
        OnChanged();
    }

    private void OnUnselected()
    {
        Hide();   
    }

    void Show()
    {
        // When activating, alpha is reset to zero first so the fade starts from transparent.
        if (!objects.activeInHierarchy)
        {
            NGUITools.SetActive(objects, true);

            darkBg.alpha = 0.0f;
            descriptionlabel.alpha = 0.0f;
        }
        else if (hasSuscribed)
        {
            darkBg.gameObject.GetComponent<UITweener>().onFinished -= new UITweener.OnFinished(OnHidden);
            hasSuscribed = false;
        }

        TweenColor.Begin(darkBg.gameObject, transitionDuration, Color.white);
        TweenColor.Begin(descriptionlabel.gameObject, transitionDuration, Color.white);
    }

    void Hide()
    {
        // Only the background tween carries the completion handler; both tweens use the same
        // duration.
        UITweener t = TweenColor.Begin(darkBg.gameObject, transitionDuration, new Color(1.0f, 1.0f, 1.0f, 0.0f));
        TweenColor.Begin(descriptionlabel.gameObject, transitionDuration, new Color(1.0f, 1.0f, 1.0f, 0.0f));

        t.onFinished += new UITweener.OnFinished(OnHidden);
        hasSuscribed = true;
    }

    private void OnHidden(UITweener tweener)
    {
        if (hasSuscribed)
        {
            tweener.onFinished -= new UITweener.OnFinished(OnHidden);
            hasSuscribed = false;
        }

        NGUITools.SetActive(objects, false);
    }

    void OnChanged()
    {
        // The count is the input's limit minus the current length: a limit of 140 with 100
        // characters typed shows 40 in the localized message.
        int remainingChars = input.maxChars - input.text.Length;
        descriptionlabel.text = string.Format(Localization.instance.Get("other_or_message_remaining_chars"), remainingChars.ToString());
    }

    // Update is called once per frame
    void Update()
    {
        if (justEnabled)
        {
            darkBg.alpha = 0.0f;
            descriptionlabel.alpha = 0.0f;
            NGUITools.SetActive(objects, false);

            justEnabled = false;
        }
        
    }
}
