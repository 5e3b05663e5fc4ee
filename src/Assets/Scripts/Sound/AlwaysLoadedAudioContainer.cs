/*
 * Holds the interface sounds that are always available: a woosh source object plus button, popup,
 * challenge and tutorial clips. It hands itself to SoundManager.Instance in Awake.
 */
using UnityEngine;

public class AlwaysLoadedAudioContainer : MonoBehaviour {

    public GameObject audioSourceWoosh;
    public AudioClip audioClipButtonPressed;
    public AudioClip audioClipButtonReleasedVerySmall;
    public AudioClip audioClipButtonReleasedSmall;
    public AudioClip audioClipButtonReleasedBig;
    public AudioClip audioClipPopupAlert;
    public AudioClip audioClipChallengeChecked;
    public AudioClip audioClipTutoChecked;
	
    void Awake()
    {
        SoundManager.Instance.LoadAllAlwaysLoadedAudioSources(this);
    }
}
