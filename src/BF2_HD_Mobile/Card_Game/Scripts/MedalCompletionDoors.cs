/*
 * Animates a pair of doors, an arrow and a light that gate the bronze segment. Init shows them
 * open and green, or closed and red. MedalCompletion then drives the opening through
 * UpdateWithCompletionPercent. Finish sets them fully open, and Close starts a sequence in Update
 * that jitters the doors, slams them shut and shakes the MedalPanel. SkipToEnd cancels that
 * sequence and sets a final look.
 */
using UnityEngine;

public class MedalCompletionDoors : MonoBehaviour {

    public Transform arrowT;
    public Transform leftDoorT;
    public Transform rightDoorT;
    public UISprite lightSprite;

    /// <summary>
    /// Public so MedalCompletion can avoid calling Close again while this is set.
    /// </summary>
    public bool closing;
    /// <summary>
    /// Last progress applied, from 0 for closed to 1 for open. Both the driven opening and the
    /// closing sequence use it.
    /// </summary>
    private float currentProgress;
    private bool finalClosing;
    private float hesitationFrameTimer;
    private bool closingForward = true;
    /// <summary>
    /// Decreases by one frame's deltaTime on each jitter step, not by the gap between steps, so the
    /// jitter lasts well beyond 0.3 seconds of real time.
    /// </summary>
    private float closingHesitationTimer = 0.3f;
    private float minTimeBetweenHesitation = 0.05f;

    private float openLeftDoorXOffset = -122.0f;
    private float openRightDoorXOffset = 116.0f;

    public void Init(bool alreadyAchieved)
    {
        if (alreadyAchieved)
        {
            leftDoorT.localPosition = new Vector3(openLeftDoorXOffset, 0.0f, 0.0f);
            rightDoorT.localPosition = new Vector3(openRightDoorXOffset, 0.0f, 0.0f);
            lightSprite.spriteName = "MedalLightGreen";
            arrowT.localRotation = Quaternion.Euler(new Vector3(0, 0, -90));
        }
        else
        {
            lightSprite.spriteName = "MedalLightRed";
            arrowT.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
        }
    }

    /// <summary>
    /// Doors slide toward their open offsets in proportion to completion, and the arrow turns from
    /// +90 to -90 degrees. At 0.5 the left door is at -61, the right door at 58, and the arrow at
    /// 0.
    /// </summary>
    public void UpdateWithCompletionPercent(float completion)
    {
        leftDoorT.localPosition = new Vector3(completion * openLeftDoorXOffset, 0.0f, 0.0f);
        rightDoorT.localPosition = new Vector3(completion * openRightDoorXOffset, 0.0f, 0.0f);

        arrowT.localRotation = Quaternion.Euler(new Vector3(0, 0, 90 - 180 * completion));

        currentProgress = completion;
    }

    public void Finish()
    {
        leftDoorT.localPosition = new Vector3(openLeftDoorXOffset, 0.0f, 0.0f);
        rightDoorT.localPosition = new Vector3(openRightDoorXOffset, 0.0f, 0.0f);
        lightSprite.spriteName = "MedalLightGreen";
        arrowT.localRotation = Quaternion.Euler(new Vector3(0, 0, -90));
    }

    public void Close()
    {
        hesitationFrameTimer = 0.0f;
        closing = true;
    }

    private void Update()
    {
        if (finalClosing)
        {
            // Progress drops by deltaTime/0.15 per frame, so the doors go from fully open to shut
            // in 0.15 seconds.
            currentProgress -= Time.deltaTime / 0.15f;
            currentProgress = Mathf.Max(0.0f, currentProgress);
            UpdateWithCompletionPercent(currentProgress);

            if (currentProgress <= 0.0f)
            {
                closing = false;
                finalClosing = false;
                MedalPanel medalPanel = (MedalPanel)FindObjectOfType(typeof(MedalPanel));
                medalPanel.Shake();
            }
        }
        else if (closing)
        {
            hesitationFrameTimer += Time.deltaTime;
            if (hesitationFrameTimer >= minTimeBetweenHesitation)
            {
                // Steps alternate between +0.05 and -0.035, a net +0.015 per pair capped at 1, so
                // the doors shudder slightly further open before the slam.
                currentProgress = currentProgress + (closingForward ? 0.05f : -0.035f);
                currentProgress = Mathf.Min(currentProgress, 1.0f);
                UpdateWithCompletionPercent(currentProgress);
                closingHesitationTimer -= Time.deltaTime;
                closingForward = !closingForward;
                hesitationFrameTimer = 0.0f;

                if (closingHesitationTimer <= 0.0f)
                {
                    finalClosing = true;
                }
            }
        }
    }

    /// <summary>
    /// Clearing both flags stops Update's closing sequence before the final pose is set. The closed
    /// pose puts both doors at zero offset.
    /// </summary>
    public void SkipToEnd(bool open)
    {
        closing = false;
        finalClosing = false;

        if(open)
        {
            leftDoorT.localPosition = new Vector3(openLeftDoorXOffset, 0.0f, 0.0f);
            rightDoorT.localPosition = new Vector3(openRightDoorXOffset, 0.0f, 0.0f);
            lightSprite.spriteName = "MedalLightGreen";
            arrowT.localRotation = Quaternion.Euler(new Vector3(0, 0, -90));
        }
        else
        {
            leftDoorT.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            rightDoorT.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            lightSprite.spriteName = "MedalLightRed";
            arrowT.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
        }
    }
}
