/*
 * Binds the animated money label to the fist currency balance. Fist changes go through the
 * animated path, and an online account sync sets the shown value at once.
 */
using UnityEngine;

public class MoneyFistLabel : MoneyLabel
{
    protected override void SubscribeToEvent(bool subscribe)
    {
        if (subscribe)
        {
            PlayerParameters.getInstance().MoneyFistChanged += ValueChanged;
            OnlineAccountManager.instance.OnlineAccountSynched += ValueChangedImmediately;
        }
        else
        {
            // Removes both handlers added above, as OnDisable requires.
            PlayerParameters.getInstance().MoneyFistChanged -= ValueChanged;
            OnlineAccountManager.instance.OnlineAccountSynched -= ValueChangedImmediately;
        }
    }

    protected override int GetValue()
    {
        return PlayerParameters.getInstance().getMoneyFist();
    }
}
