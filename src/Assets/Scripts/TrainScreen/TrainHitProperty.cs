/*
 * Zooms a property label in from 1.5 scale while fading it in, and fades it out on Hide, both over
 * the shared 0.1 s duration.
 */
using UnityEngine;

public class TrainHitProperty : MonoBehaviour 
{
	public UILabel propertyLabel;
	
	float scaleDuration = 0.1f;

	void OnEnable()
	{
		// The label stays invisible until Show runs.
		propertyLabel.alpha = 0.0f;
	}

	public void Show( string property )
	{
		propertyLabel.text = property;

		float scaleMultiplier = 1.5f;
		gameObject.transform.localScale = new Vector3( scaleMultiplier, scaleMultiplier, 1.0f );
		TweenScale.Begin( gameObject, scaleDuration, new Vector3( 1.0f, 1.0f, 1.0f ) );

		// Only the alpha is tweened, so the label's current RGB is kept.
		Color color = propertyLabel.color;
		TweenColor.Begin( propertyLabel.gameObject, scaleDuration, new Color( color.r, color.g, color.b, 1.0f ) );
	}

	public void Hide()
	{
		Color color = propertyLabel.color;
		TweenColor.Begin( propertyLabel.gameObject, scaleDuration, new Color( color.r, color.g, color.b, 0.0f ) );
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
