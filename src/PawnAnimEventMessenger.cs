/*
 * Receives legacy animation events on the character model and routes them onward. Unity calls
 * these methods by the event's function name, with the AnimationEventInfo in
 * objectReferenceParameter. Hit, Charging and Throw go to the parent's anim controller,
 * FacialChange goes to this model's FacialAnimation, SFX and SlowMotion go out through
 * GameEventManager, and Sound plays through SoundManager. Start looks up its collaborators on
 * transform.parent, so this component has to sit on a child of the pawn.
 */
using System;
using UnityEngine;

public class PawnAnimEventMessenger : MonoBehaviour
{
    public Pawn pawn { get; set; }
    public PawnAnimControllerBase pawnAnimController { get; set; }
    public PawnController pawnController { get; set; }
    public FacialAnimation facialAnimation { get; set; }

    void Start()
    {
        pawn = transform.parent.GetComponent<Pawn>();
        pawnAnimController = transform.parent.GetComponent<PawnAnimControllerBase>();
        pawnController = transform.parent.GetComponent<PawnController>();
        facialAnimation = GetComponent<FacialAnimation>();
    }

    /// <summary>
    /// Method names must match event names exactly, for example "FacialChange" from the facial
    /// loader.
    /// </summary>
    public void Hit(AnimationEvent animEvent)
    {
        AnimationEventInfo eventInfo = (AnimationEventInfo)(animEvent.objectReferenceParameter);
        pawnAnimController.OnAnimEventHit(eventInfo);
    }

    public void SoundWoosh(AnimationEvent animEvent)
    {
        SoundManager.TriggerSound(SoundManager.SoundEvent.Woosh);
    }

    public void Sound(AnimationEvent animEvent)
    {
        AnimationEventInfo eventInfo = (AnimationEventInfo)(animEvent.objectReferenceParameter);
        // VictoryGina is replaced by the victory sound for the pawn's voice type.
        if (eventInfo.sound == SoundManager.SoundEvent.VictoryGina)
        {
            SoundManager.TriggerSound(SoundManager.GetVictorySoundEvent(pawn.characterVoiceType));
        }
        else
        {
            bool shouldTriggerSound = true;
            // soundWoosh acts as a play chance: 0.3 plays about 30% of the time, and 0 or less
            // always plays.
            if (eventInfo.soundWoosh > 0)
            {
                float rand = UnityEngine.Random.Range(0.0f, 1.0f);
                if (rand > eventInfo.soundWoosh)
                {
                    shouldTriggerSound = false;
                }
            }
            if (shouldTriggerSound)
            {
                SoundManager.TriggerSound(eventInfo.sound);
                if (pawnController)
                {
                    // Only a sound that actually played is remembered on the controller.
                    pawnController.lastSoundEvent = eventInfo.sound;
                }
            }
        }
    }

    public void Charging(AnimationEvent animEvent)
    {
        AnimationEventInfo eventInfo = (AnimationEventInfo)(animEvent.objectReferenceParameter);
        pawnAnimController.OnAnimEventCharging(eventInfo);
    }

    public void Throw(AnimationEvent animEvent)
    {
        AnimationEventInfo eventInfo = (AnimationEventInfo)(animEvent.objectReferenceParameter);
        pawnAnimController.OnAnimEventThrow(eventInfo);
    }

    public void FacialChange(AnimationEvent animEvent)
    {
        if (facialAnimation)
        {
            AnimationEventInfo eventInfo = (AnimationEventInfo)(animEvent.objectReferenceParameter);
            facialAnimation.ChangeTexture(eventInfo);
        }
    }

    public void SFX(AnimationEvent animEvent)
    {
        TriggerSfxAnimEvent(animEvent);
    }

    private void TriggerSfxAnimEvent(AnimationEvent animEvent)
    {
        AnimationEventInfo eventInfo = (AnimationEventInfo)(animEvent.objectReferenceParameter);

        GameEventManager.AnimSfxEvent(transform.parent.gameObject, eventInfo);
    }

    public void SlowMotion(AnimationEvent animEvent)
    {
        TriggerSlowMotionEvent(animEvent);
    }

    private void TriggerSlowMotionEvent(AnimationEvent animEvent)
    {
        AnimationEventInfo eventInfo = (AnimationEventInfo)(animEvent.objectReferenceParameter);

        GameEventManager.SlowMotionEvent(null, eventInfo);
    }
}
