/*
 * Displays a currency amount that counts upward to new values. Subclasses supply GetValue and
 * subscribe ValueChanged or ValueChangedImmediately to their events. Counting only starts after
 * the currency pack animation end event sets canUpdate.
 */
using UnityEngine;

public class MoneyLabel : MonoBehaviour
{
    int currentValue = 0;
    int realValue = 0;

    float counterDuration = 1.5f;
    float counter = 0;

    bool canUpdate;

	// Use this for initialization
	void Start ()
    {
        realValue = GetValue();
        currentValue = realValue;
        UpdateText();
	}
	
	/// <summary>
	/// Only increases get the count-up deadline; a decrease or an equal value is shown at once.
	/// </summary>
	protected void ValueChanged()
    {
        realValue = GetValue();

        if (realValue > currentValue)
        {
            counter = Time.realtimeSinceStartup + counterDuration;
        }
        else
        {
            currentValue = realValue;
            UpdateText();
        }
    }

    protected void ValueChangedImmediately()
    {
        realValue = GetValue();

        currentValue = realValue;
        UpdateText();
    }

    protected virtual int GetValue()
    {
        return 0;
    }

    // Update is called once per frame
    void Update()
    {
        // The step is the frame time divided by the squared fraction of time left, capped at 1.
        // With 0.75 s left out of 1.5, the fraction is 0.5 and its square is 0.25, so a 0.016 s
        // frame moves 6.4% of the gap. Steps grow near the deadline and reach the full gap after
        // it.
        if (canUpdate && currentValue != realValue)
        {
            float proportion = (counter - Time.realtimeSinceStartup) / counterDuration;

            if (proportion <= 0.0f)
            {
                proportion =  0.001f;
            }

            proportion = proportion * proportion;

            float incr = Time.deltaTime;
            proportion = Mathf.Min(incr / proportion, 1.0f);

            currentValue = (int)(currentValue + (realValue - currentValue) * proportion);

            if (currentValue == realValue)
            {
                // Once the target is reached, further increases wait for another animation end
                // event before counting.
                canUpdate = false;
            }

            UpdateText();
        }
    }

    void UpdateText()
    {
        UILabel label = gameObject.GetComponent<UILabel>();
        label.text = currentValue.ToString();
    }

    void CanUpdate()
    {
        canUpdate = true;
    }

    void OnEnable()
    {
        realValue = GetValue();
        currentValue = realValue;
        UpdateText();

        SubscribeToEvent(true);

        GameEventManager.OnCurrencyPackAnimationEnd += CanUpdate;

        // Each enable waits for a new animation end event before counting.
        canUpdate = false;
    }

    void OnDisable()
    {
        SubscribeToEvent(false);

        GameEventManager.OnCurrencyPackAnimationEnd -= CanUpdate;
    }

    protected virtual void SubscribeToEvent(bool subscribe)
    {
        
    }
}
