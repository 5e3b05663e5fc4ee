/*
 * Shows a floating damage number that rises and fades out, then destroys its own GameObject. Init
 * must be called once after the object is created, because nothing moves or fades until it runs.
 * Both tweens use the same travelTime, so the label reaches full transparency just as it reaches
 * its final height.
 */
using UnityEngine;

public class TrainSubhitObject : MonoBehaviour {
    /// <summary>
    /// Used as the absolute local y the object tweens to, not as a distance added to its current y.
    /// </summary>
    private float yOffset = 200f;
    /// <summary>
    /// Shared duration in seconds of the fade and the move.
    /// </summary>
    private float travelTime = 0.8f;

    /************************************************************************/
    /* INIT                                                                 */
    /************************************************************************/
    // Use this for initialization
    void Start () {
    }
	
    /************************************************************************/
    /* LOGIC                                                                */
    /************************************************************************/
    // Update is called once per frame
    void Update () {
    }

    /************************************************************************/
    /* PUBLIC METHODS                                                       */
    /************************************************************************/
    public void Init(int damages)
    {
        UILabel label = GetComponentInChildren<UILabel>();
        label.text = damages.ToString();
        
        // Keeps the label's RGB and tweens only alpha to 0.
        TweenColor.Begin(label.gameObject, travelTime, new Color(label.color.r, label.color.g, label.color.b, 0f));

        // Only y changes; x stays where it was and z is forced to 0.
        UITweener tweener = TweenPosition.Begin(gameObject, travelTime, new Vector3(gameObject.transform.localPosition.x, yOffset, 0f));
        tweener.onFinished += OnTravelEnd;
    }

    /************************************************************************/
    /* PRIVATE METHODS                                                      */
    /************************************************************************/
    private void OnTravelEnd(UITweener tweener)
    {
        // Detaches the handler before destruction so the tweener holds no reference to this
        // component.
        tweener.onFinished -= OnTravelEnd;
        
        NGUITools.Destroy(gameObject);
    }
}
