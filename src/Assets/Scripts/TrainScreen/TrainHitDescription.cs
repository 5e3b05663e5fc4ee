/*
 * Plays a pop-up for a property and points pair. It scales the object to 1.1 while the labels fade
 * in, settles it to 1.0, holds for half a second, then fades and shrinks it away. Each stage's
 * onFinished handler removes itself, starts the next tween and attaches the next handler. The
 * state field tracks which handler is attached.
 */
using UnityEngine;

public class TrainHitDescription : MonoBehaviour 
{
	enum ETrainHitDescriptionState
	{
		Default,
		Popping,
		PoppingEnd,
		Staying,
		Disappearing
	}

	public UILabel propertyLabel;
	public UILabel pointsLabel;

	/// <summary>
	/// Tells Trigger which onFinished handler to detach before a restart.
	/// </summary>
	private ETrainHitDescriptionState state;

	// Use this for initialization
	void Start () 
	{
	}

	void OnEnable()
	{
		// Sets the same transparent, tenth-scale look that the fade-out ends on.
		propertyLabel.color = new Color( 1.0f, 1.0f, 1.0f, 0.0f );
		pointsLabel.color = new Color( 1.0f, 1.0f, 1.0f, 0.0f );
		gameObject.transform.localScale = new Vector3( 0.1f, 0.1f, 1.0f );

		state = ETrainHitDescriptionState.Default;
	}

	void OnDisable()
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void Trigger( string property, string points )
	{
		// START POP ANIMATION
		switch ( state )
		{
		case ETrainHitDescriptionState.Popping:
		{
			UITweener ut = gameObject.GetComponent<UITweener>();
			ut.onFinished -= OnPopFinished;
			break;
		}
		case ETrainHitDescriptionState.PoppingEnd:
		{
			UITweener ut = gameObject.GetComponent<UITweener>();
			ut.onFinished -= OnPopEndFinished;
			break;
		}
		case ETrainHitDescriptionState.Staying:
		{
			UITweener ut = gameObject.GetComponent<UITweener>();
			ut.onFinished -= OnStayFinished;
			break;
		}
		}

		propertyLabel.text = property;
		pointsLabel.text = points;

		float duration = 0.15f;
		TweenColor.Begin( propertyLabel.gameObject, duration, new Color( 1.0f, 1.0f, 1.0f, 1.0f ) );
		TweenColor.Begin( pointsLabel.gameObject, duration, new Color( 1.0f, 1.0f, 1.0f, 1.0f ) );
		// The pop overshoots to 1.1 in 0.15 s, and OnPopFinished then settles it back to 1.0 in
		// 0.1 s.
		UITweener tweener = TweenScale.Begin( gameObject, duration, new Vector3( 1.1f, 1.1f, 1.0f ) );
		tweener.onFinished += OnPopFinished;
		state = ETrainHitDescriptionState.Popping;
	}

	public void OnPopFinished( UITweener tweener )
	{
		// Start the last little part of the pop animation
		tweener.onFinished -= OnPopFinished;
		float duration = 0.1f;
		tweener = TweenScale.Begin( gameObject, duration, new Vector3( 1.0f, 1.0f, 1.0f ) );
		tweener.onFinished += OnPopEndFinished;

		state = ETrainHitDescriptionState.PoppingEnd;
	}

	public void OnPopEndFinished( UITweener tweener )
	{
		// Stay visible for half a second
		tweener.onFinished -= OnPopEndFinished;
		float duration = 0.5f;
		// Scaling from 1.0 to 1.0 changes nothing visible and only works as a 0.5 s timer.
		tweener = TweenScale.Begin( gameObject, duration, new Vector3( 1.0f, 1.0f, 1.0f ) );
		tweener.onFinished += OnStayFinished;
		
		state = ETrainHitDescriptionState.Staying;
	}

	public void OnStayFinished( UITweener tweener )
	{
		// Start fade out
		tweener.onFinished -= OnStayFinished;
		float duration = 0.5f;
		// The labels fade in 0.45 s (0.9 × 0.5), so they are gone before the shrink ends at 0.5 s.
		TweenColor.Begin( propertyLabel.gameObject, 0.9f * duration, new Color( 1.0f, 1.0f, 1.0f, 0.0f ) );
		TweenColor.Begin( pointsLabel.gameObject, 0.9f * duration, new Color( 1.0f, 1.0f, 1.0f, 0.0f ) );
		TweenScale.Begin( gameObject, duration,  new Vector3( 0.1f, 0.1f, 1.0f ) );

		state = ETrainHitDescriptionState.Disappearing;
	}
}
