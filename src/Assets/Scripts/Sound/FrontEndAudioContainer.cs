/*
 * Gathers the unlock, shop and purchase clips and registers itself with SoundManager.Instance in
 * Awake.
 */
using UnityEngine;

public class FrontEndAudioContainer : MonoBehaviour {

    public AudioClip audioClipUnlockCharacter;
    public AudioClip audioClipUnlockPowerMove;
    public AudioClip audioClipShopMenuItemUnfold;
    public AudioClip audioClipBuyOk;
    public AudioClip audioClipBuyNotOk;
    public AudioClip audioClipLostCrown;

    void Awake()
    {
        SoundManager.Instance.LoadAllFrontEndAudioSources(this);
    }
}
