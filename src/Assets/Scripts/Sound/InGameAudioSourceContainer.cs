/*
 * Holds the in-game sound references and registers itself with SoundManager.Instance in Awake so
 * the manager can reach them. These are GameObjects for impacts, movement, charging, bombs, combos
 * and morphing, and AudioClips for score tallies, medals, fight announcements and results.
 */
using UnityEngine;

public class InGameAudioSourceContainer : MonoBehaviour {
	
	/// <summary>
	/// This class only stores these inspector-assigned references, and any use of them happens
	/// after the Awake registration.
	/// </summary>
	public GameObject audioSourceImpactLight;
	public GameObject audioSourceImpactStrong;
	public GameObject audioSourceImpactBlocked;
	public GameObject audioSourceImpactLaunched;
	public GameObject audioSourceImpactWall;
    public GameObject audioSourceImpactCounter;
	public GameObject audioSourceMove;
	public GameObject audioSourceChargeStart;
	public GameObject audioSourceChargeIdle;
	public GameObject audioSourceChargeRelease;
	public GameObject audioSourceWoosh;
	public GameObject audioSourceJump;
	public GameObject audioSourceBombShoot;
	public GameObject audioSourceBombExplode;
	public GameObject audioSourceCoinsAppear;
	public GameObject audioSourceComboStreak;
	public GameObject audioSourceSuperMeter;
	public GameObject audioSourceComboStreakBreak;
    public GameObject audioSourceRefillLittleOne;
	public GameObject audioSourceMorphTransform;

	public AudioClip audioClipScoreIncrement;
	public AudioClip audioClipScoreTotalIncrement;
	public AudioClip audioClipCoinsIncrement;
	public AudioClip audioClipWinPaddos;

    public AudioClip audioClipMedalAppearBronze;
    public AudioClip audioClipMedalAppearSilver;
	public AudioClip audioClipMedalAppearGold;
	public AudioClip audioClipTrophyUnlock;
	public AudioClip audioClipChallengePanelAppear;
	public AudioClip audioClipFightReady;
	public AudioClip audioClipFightStart;
	public AudioClip audioClipVictory;
	public AudioClip audioClipDefeat;
	public AudioClip audioClipPause;
	public AudioClip audioClipSuperMove;

    public AudioClip audioClipRefillRise;

    /// <summary>
    /// Awake runs before any Start in the scene, so SoundManager.Instance has to exist already and
    /// gets the references before other components start.
    /// </summary>
    void Awake()
    {
        SoundManager.Instance.LoadAllInGameAudioSources(this);
    }
}
