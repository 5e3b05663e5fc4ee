/*
 * Shows a tapping-hand hint after a delay. Begin arms a deadline waitDuration seconds ahead and
 * hides the sprite. Once that deadline passes, Update shows the sprite and swaps between two
 * sprite names every imageDuration seconds until Stop is called. All timing uses
 * realtimeSinceStartup.
 */
using UnityEngine;

public class TapHandSprite : MonoBehaviour
{
    private float waitDuration = 3;
    /// <summary>
    /// A value of -1 means no deadline is pending, which Update's &gt;= 0 check relies on.
    /// </summary>
    private float waitCounter = -1;
    private float imageDuration = 0.3f;
    private bool isFingerUp = true;
    private bool showingAnim = false;
    private float animCounter;

    public GameObject spriteObject;

	// Use this for initialization
	void Start ()
    {
        NGUITools.SetActive(spriteObject, false);
	}

    public void Begin()
    {
        this.waitCounter = Time.realtimeSinceStartup + this.waitDuration;
        NGUITools.SetActive(this.spriteObject, false);
    }

    public void Stop()
    {
        this.waitCounter = -1;
        this.showingAnim = false;
        NGUITools.SetActive(this.spriteObject, false);
    }
	
	// Update is called once per frame
	void Update ()
    {
		//If we are waiting
        if (this.waitCounter >= 0 && Time.realtimeSinceStartup >= this.waitCounter)
        {
            this.showingAnim = true;
            NGUITools.SetActive(this.spriteObject, true);

            this.isFingerUp = true;
            this.spriteObject.GetComponent<UISprite>().spriteName = "handOneFinger";
            this.animCounter = Time.realtimeSinceStartup + this.imageDuration;
            // Disarming the deadline makes this reveal run once per Begin.
            this.waitCounter = -1;
        }

        //If we are showing the animation
        if (this.showingAnim && Time.realtimeSinceStartup >= this.animCounter)
        {
            // For example, if shown at 3.0 s, the tap frame appears at 3.3 s and the raised finger
            // again at 3.6 s.
            this.isFingerUp = !this.isFingerUp;
            if (this.isFingerUp)
            {
                this.spriteObject.GetComponent<UISprite>().spriteName = "handOneFinger";
            }
            else
            {
                this.spriteObject.GetComponent<UISprite>().spriteName = "handTap";
            }

            this.animCounter = Time.realtimeSinceStartup + this.imageDuration;
        }
	}
}
