/*
 * Fills its label with the account manager's mean save interval each time it is enabled, or clears
 * the label when the tweakable option is off.
 */
using UnityEngine;

public class MeanTimeBetweenSavesLabel : MonoBehaviour
{
	void OnEnable()
    {
        UILabel label = GetComponent<UILabel>();

        if (label != null)
        {
            if (Tweakables.activeDelayBetweenSavesOptionsLabel)
            {
                label.text = "Mean saves interval: " + OnlineAccountManager.instance.GetMeanInterval().ToString();
            }
            else
            {
                label.text = string.Empty;
            }
        }
    }
}
