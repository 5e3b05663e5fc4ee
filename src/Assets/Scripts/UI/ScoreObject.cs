/*
 * Animates one score row through its stages. OnEnable resets it to the waiting state and flattens
 * it vertically. Init must run before Begin, because it finds the score and description labels.
 * Begin grows the row to full height, OnScaleFinished then starts the child IncrementingLabel
 * counting, and OnIncrementFinished raises ScoreObjectDidEndAnimation. The state field records
 * which stage is running, so SkipToEnd can detach the matching handler before it snaps the row and
 * its label to the end. ChangeDescriptionText swaps the description text at the midpoint of a
 * grow-then-shrink pulse.
 */
using UnityEngine;

public class ScoreObject : MonoBehaviour
{
	public delegate void ScoreObjectEvent();
	
	enum EScoreObjectState
	{
		waiting,
		scaling,
		incrementing,
		ended
	}
	
    public IncrementingLabel scoreLabel;
    public UILabel descriptionLabel;
    private UITweener tweener;
    private string newDescription;
    private EScoreObjectState state;
    public event ScoreObjectEvent ScoreObjectDidEndAnimation;
    private float scaleDuration = 0.1f;
    private float descriptionHighlightScale = 1.2f;

    void OnEnable()
    {
        this.state = EScoreObjectState.waiting;
        // The Y scale is set to almost zero so the Begin tween can grow the row back to 1. This
        // reset runs on every enable, together with the state reset.
        this.gameObject.transform.localScale = new Vector3(1.0f, 0.00001f, 1.0f);
    }

    // Use this for initialization
    void Start ()
    {
    }

    public void Init(long baseScore, long finalScore)
    {
        this.scoreLabel = this.GetComponentInChildren<IncrementingLabel>();
        this.scoreLabel.Init(baseScore, finalScore, string.Empty);

        //Retrieve the other label in my children
        UILabel[] labelList = this.GetComponentsInChildren<UILabel>();
        foreach (UILabel l in labelList)
        {
            // Every UILabel other than the one on the score label's GameObject becomes the
            // description label, so if several exist, the last one in the returned order wins.
            if (l.gameObject != this.scoreLabel.gameObject)
            {
                this.descriptionLabel = l;
            }
        }
    }

    public void Begin()
    {
        // The tweener is kept in a field so that OnScaleFinished can detach from it and SkipToEnd
        // can disable it.
        this.tweener = TweenScale.Begin(this.gameObject, scaleDuration, new Vector3(1.0f, 1.0f, 1.0f));
        this.tweener.onFinished += OnScaleFinished;
        this.state = EScoreObjectState.scaling;
    }

    public void ChangeDescriptionText(string _newDescription)
    {
        this.newDescription = _newDescription;

        //Animate the size of the text
        Vector3 currentScale = this.descriptionLabel.gameObject.transform.localScale;

        // Starts the first half of the pulse. For example, a scale of 1 grows to 1.2 over 0.2 s,
        // and OnChangeDescriptionTextMiddle then divides by 1.2 to bring it back to 1.
        UITweener tweener = TweenScale.Begin(this.descriptionLabel.gameObject, 0.2f, new Vector3(currentScale.x * this.descriptionHighlightScale, currentScale.y * this.descriptionHighlightScale, 1.0f));
        tweener.onFinished += OnChangeDescriptionTextMiddle;
    }

    public void OnChangeDescriptionTextMiddle(UITweener _tweener)
    {
        // Unsubscribes first so the text swap runs once per pulse, because the shrink tween below
        // is started on the same GameObject.
        _tweener.onFinished -= OnChangeDescriptionTextMiddle;

        //Change Text
        this.descriptionLabel.text = this.newDescription;

        //Animate the size of the text
        Vector3 currentScale = this.descriptionLabel.gameObject.transform.localScale;

        TweenScale.Begin(this.descriptionLabel.gameObject, 0.2f, new Vector3(currentScale.x / this.descriptionHighlightScale, currentScale.y / this.descriptionHighlightScale, 1.0f));
    }

    public void HighlightScoreLabel()
    {
        //Animate the color of the text
        this.scoreLabel.gameObject.GetComponent<UILabel>().color = new Color(0.7f, 0.0f, 0.0f, 1.0f);
    }

    public void OnScaleFinished(UITweener _tweener)
    {
        // Detaches through the stored field, which holds the tweener that Begin subscribed to.
        this.tweener.onFinished -= OnScaleFinished;

        // The end handler is attached before counting starts so the label's end event is not
        // missed.
        this.scoreLabel.labelDidEndIncrementing += OnIncrementFinished;
        this.scoreLabel.Begin();
        this.state = EScoreObjectState.incrementing;
    }
    public void OnIncrementFinished()
    {
        this.scoreLabel.labelDidEndIncrementing -= OnIncrementFinished;

        // Having no subscribers is allowed; the row still moves to the ended state.
        if (this.ScoreObjectDidEndAnimation != null)
        {
            this.ScoreObjectDidEndAnimation();
        }

        this.state = EScoreObjectState.ended;
    }

    public void SkipToEnd()
    {
        // While scaling, the tween is stopped and unhooked so it cannot start the count later.
        // While incrementing, only the end handler is detached. After a skip, neither
        // OnIncrementFinished nor ScoreObjectDidEndAnimation fires for this row, and state keeps
        // its current value.
        if (this.state == EScoreObjectState.scaling)
        {
            this.tweener.enabled = false;
            this.tweener.onFinished -= OnScaleFinished;
        }
        else if (this.state == EScoreObjectState.incrementing)
        {
            this.scoreLabel.labelDidEndIncrementing -= OnIncrementFinished;
        }

        this.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        this.scoreLabel.SkipToEnd();
    }

	// Update is called once per frame
	void Update () 
    {
	}
}
