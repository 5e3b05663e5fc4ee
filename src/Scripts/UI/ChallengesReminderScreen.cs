/*
 * Shows up to three current challenges as panels that slide in from the right, then waits for a
 * tap. After the tap it slides them out to the left, tells the GUI manager the screen has ended,
 * and destroys itself. Only the first panel's tween drives each step: its arrival enables tapping
 * and its departure ends the screen. With no challenges the screen ends at once.
 */
using UnityEngine;

public class ChallengesReminderScreen : MonoBehaviour 
{
    #region Variables

    public GameObject		challenge1;
    public GameObject		challenge2;
    public GameObject		challenge3;
    public GameObject       challengeObject1;
    public GameObject       challengeObject2;
    public GameObject       challengeObject3;
	public BoxCollider		tapCollider;
	public UISprite			darkSprite;

    public TapHandSprite    tapHandSprite;
    /// <summary>
    /// Seconds for the slide-in tween; awayTime is the slide-out duration.
    /// </summary>
    private float           travelTime = 0.5f;
    private float           awayTime = 0.5f;
    #endregion

    // Use this for initialization
	void Start () 
    {
		// Kept off until the panels arrive, so the tap step cannot start during the slide-in.
		tapCollider.enabled = false;

        Challenge[] challenges = ChallengesManager.instance.currentChallenges;
        if (challenges == null || challenges.Length == 0)
        {
            OnEnd();
            return ;
        }
        if (challenges != null)
        {
            int numChallenges = challenges.Length;
            // Slot i maps to fixed fields, so challenges beyond the third are not shown.
            for (int i = 0; i < 3; ++i)
            {
                GameObject obj = null;
                GameObject parent = null;
                switch (i)
                {
                    case 0: parent = challenge1; obj = challengeObject1; break;
                    case 1: parent = challenge2; obj = challengeObject2; break;
                    case 2: parent = challenge3; obj = challengeObject3; break;
                }

                if (i < numChallenges)
                {
                    Challenge challenge = challenges[i];
                    ChallengesManager.instance.AddChallengeDescription(obj, challenge, challenge.statusLocked == PlayerParameters.EStatusLocked.Unlocked, 1480f);

                    Vector3 position = parent.transform.localPosition;
                    // Each panel starts at x = 2200 and tweens back to its layout position,
                    // keeping its y.
                    parent.transform.localPosition = new Vector3(2200f, position.y, 0f);
                    
                    UITweener tweener = TweenPosition.Begin(parent, travelTime, position);
                    // All panels share travelTime and finish together, so one callback is enough.
                    if (i == 0)
                        tweener.onFinished += OnChallengesArrived;
                }
                else
                {
                    // Unused slots are removed; with two challenges, challenge3 is destroyed and
                    // OnTap's null check then skips it.
                    NGUITools.Destroy(parent.gameObject);
                }
            }
        }

    }

    void OnChallengesArrived(UITweener tweener)
    {
        // Unsubscribed so that the handler runs only once.
        tweener.onFinished -= OnChallengesArrived;
		tapCollider.enabled = true;
        tapHandSprite.Begin();
    }

    void OnTap()
    {
        tapHandSprite.Stop();
		tapCollider.enabled = false;

        for (int i = 0; i < 3; ++i)
        {
            GameObject parent = null;
            switch (i)
            {
                case 0: parent = challenge1; break;
                case 1: parent = challenge2; break;
                case 2: parent = challenge3; break;
            }
            if (parent != null)
            {
                // Slides each panel to x = -2200, keeping its current y.
                UITweener tweener = TweenPosition.Begin(parent, awayTime, new Vector3(-2200f, parent.transform.localPosition.y, 0f));
                if (i == 0)
                    tweener.onFinished += OnEndTravel;
            }
        }
    }

    void OnEndTravel(UITweener tweener)
    {
        tweener.onFinished -= OnEndTravel;
        // OnEnd is reached either here after the slide-out or directly from Start when there are
        // no challenges.
        OnEnd();
    }

    void OnEnd()
    {
        GUIManager.GetInstance().OnChallengesReminderScreenEnd();
        NGUITools.Destroy(this.gameObject);
    }

    #region Misc
    Vector3 GetFarPosition()
    {
        int angle = Random.Range(0, 359);

        // Gives a point at distance 1500 from the origin.
        float fl_positionX = Mathf.Cos(angle) * 1500f;
        float fl_positionY = Mathf.Sin(angle) * 1500f;

        return new Vector3(fl_positionX, fl_positionY, 0f);
    }

    #endregion
}
