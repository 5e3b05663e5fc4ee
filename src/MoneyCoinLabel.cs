/*
 * Binds the animated money label to the coin balance. Normal coin changes animate the count, while
 * an online account sync snaps the label straight to the stored value.
 */
using UnityEngine;

public class MoneyCoinLabel : MoneyLabel
{
    protected override void SubscribeToEvent(bool subscribe)
    {
        if (subscribe)
        {
            PlayerParameters.getInstance().MoneyCoinChanged += ValueChanged;
            OnlineAccountManager.instance.OnlineAccountSynched += ValueChangedImmediately;
        }
        else
        {
            // Unsubscribing mirrors the subscription so a disabled label no longer reacts to
            // either event.
            PlayerParameters.getInstance().MoneyCoinChanged -= ValueChanged;
            OnlineAccountManager.instance.OnlineAccountSynched -= ValueChangedImmediately;
        }
    }

    protected override int GetValue()
    {
        return PlayerParameters.getInstance().getMoneyCoin();
    }
}
