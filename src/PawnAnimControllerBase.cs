/*
 * Base animation controller for a pawn's legacy Animation component. When the pawn's mesh is
 * attached, it finds the component, lets the subclass add clips through LoadAnimations, and then
 * adds animation events from GameParameters and from facial-animation text files, once per mesh
 * type. PlayAnim turns a pawn state into a clip list from GameParameters, starts the first clip,
 * queues the rest and records the state on the Pawn. Update calls OnAnimEnd whenever nothing is
 * playing, and by default that returns to idle. Helpers measure sequence durations and time to the
 * hit event, and load clips from Resources folders named by PawnSetup.
 */
#define ENABLE_PROFILING

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


/// <summary>
/// Base class responsible for initialising animations and triggering
/// </summary>
public class PawnAnimControllerBase : MonoBehaviour
{
    /// <summary>
    /// Subfolder names below animationFolder for basic clips and for power move clips.
    /// </summary>
    private static string basicsAnimFolder = "Basics";
    private static string powerMovesAnimFolder = "PowerMoves";
    /// <summary>
    /// Root path used by GetCharacterAnimFolder.
    /// </summary>
    private static string characterPath = "Artworks/Character";

    public Pawn pawnModel { get; set; }
    public Animation animationComponent { get; set; }
    /// <summary>
    /// Original speed of each state changed by SetAnimationSpeed. It is non-empty while a speed
    /// change is active.
    /// </summary>
    public Dictionary<AnimationState, float> animSpeedBackup { get; set; }
    /// <summary>
    /// Clips of the anim now playing, in order. Event validation and the charge check compare
    /// against this list.
    /// </summary>
    public List<AnimInfo> playingAnimList { get; set; }
    /// <summary>
    /// Set in Start. ResetVariables plays idle only once this is true.
    /// </summary>
    public bool initialized { get; set; }
    /// <summary>
    /// When true, PlayAnim blends into clips over fadeLength seconds instead of cutting to them.
    /// </summary>
    public bool crossFade = false;
    public float fadeLength;
    /// <summary>
    /// Per attack input, the seconds until the hit for each variant. It is filled by the subclass.
    /// </summary>
    public Dictionary<Pawn.AttackInput, List<float>> timeToHitDictionary { get; set; }

    protected virtual void Awake()
    {
        pawnModel = GetComponent<Pawn>();
        animSpeedBackup = new Dictionary<AnimationState, float>();
        playingAnimList = new List<AnimInfo>();

        // Subscribing in Awake means a mesh-attached event raised between this Awake and Start is
        // still received.
        GameEventManager.OnPawnMeshAttached += OnPawnMeshAttached;
    }

    protected virtual void Start()
    {
        initialized = true;
        // Playing idle uses animationComponent, so the mesh must already be attached when Start
        // runs.
        this.PlayIdleAnim();
    }

    /***=== Init ===***/

    protected virtual void OnPawnMeshAttached(GameObject pawnGameObject)
    {
        // The event is raised for every pawn, so only this pawn's own mesh is handled.
        if (this.gameObject == pawnGameObject)
        {
            // The Animation component sits on a child, the mesh. Every clip lookup below uses it,
            // so it is set before LoadAnimations.
            this.animationComponent = this.GetComponentInChildren<Animation>();

            LoadAnimations();

            SkinnedMeshRenderer skinnedMeshRenderer = this.GetComponentInChildren<SkinnedMeshRenderer>();
            if (skinnedMeshRenderer != null)
            {
                // Events are added onto clips, so this runs after LoadAnimations has added them.
                LoadAnimationEvents(pawnModel.pawnType);
            }
        }
    }

    protected virtual void LoadAnimations()
    {
    }

    /// <summary>
    /// Events are added to the AnimationClip assets themselves, which every pawn using those clips
    /// shares. The list from meshAnimEvents() therefore lets each mesh type be processed once;
    /// running it twice would duplicate every event.
    /// </summary>
    private void LoadAnimationEvents(string meshType)
    {
        //used static because the stuff I want to add to the list is the anim events, and if I don't want to mess up the order of some anims, it has to be static.
        if (!meshAnimEvents().Contains(meshType))
        {
            List<AnimationEventInfo> animationEventInfoList;
            if (GameParameters.GetInstance().animationEventDictionary.TryGetValue(meshType, out animationEventInfoList))
            {
                foreach (AnimationEventInfo animationEventInfo in animationEventInfoList)
                {
                    AddAnimationEvent(animationEventInfo);
                }
            }
            LoadFacialAnimationsEvents(meshType);
            // The type is marked done even when GameParameters has no event list for it.
            meshAnimEvents().Add(meshType);
        }
    }

    private void LoadFacialAnimationsEvents(string meshType)
    {
        PawnSetup pawnSetup = this.GetComponent<PawnSetup>();
        if (pawnSetup && !String.IsNullOrEmpty(pawnSetup.facialAnimationFolder))
        {
            // Each TextAsset is named after the clip it drives, and each line "frame texture"
            // becomes a FacialChange event. For example, line "30 eyes" on a 30 fps clip gives an
            // event at 1.0 s.
            UnityEngine.Object[] animationClips = Resources.LoadAll(pawnSetup.facialAnimationFolder, typeof(TextAsset));
            foreach (TextAsset textAsset in animationClips)
            {
                string clipName = textAsset.name;
                AnimationState animationState = animationComponent[clipName];
                if (animationState)
                {
                    string text = textAsset.text;
                    string[] lines = text.Split(new char[] { '\n' });
                    foreach (string aline in lines)
                    {
                        string[] tokens = aline.Split(new char[] { ' ' });
                        // Lines without exactly two space-separated tokens, such as blank lines,
                        // are skipped. A non-numeric frame makes int.Parse throw.
                        if (tokens.Length == 2)
                        {
                            int numFrame = int.Parse(tokens[0]);
                            float eventTime = numFrame / animationState.clip.frameRate;
                            string textureName = tokens[1];
                            // Created as a ScriptableObject so it can travel in
                            // objectReferenceParameter, which holds a UnityEngine.Object.
                            AnimationEventInfo animationEventInfo = ScriptableObject.CreateInstance<AnimationEventInfo>();
                            animationEventInfo.clipName = clipName;
                            animationEventInfo.eventName = "FacialChange";
                            animationEventInfo.time = eventTime;
                            // locatorName carries the texture name to the FacialChange handler.
                            animationEventInfo.locatorName = textureName;

                            //Data not exposed in file
                            animationEventInfo.triggerName = string.Empty;
                            animationEventInfo.damage = 0;
                            animationEventInfo.sound = SoundManager.SoundEvent.MaxCount;
                            animationEventInfo.cameraShakeIndex = -1;

                            this.AddAnimationEvent(animationEventInfo);
                        }
                    }
                }
                else
                {
                    Debug.LogWarning("Can't add facial animation events for " + clipName + " because it can't be found");
                }
            }
        }
    }

    /// <summary>
    /// Subclasses return the shared list of mesh types whose events are already loaded.
    /// </summary>
    protected virtual List<string> meshAnimEvents()
    {
        return null;
    }

    /// <summary>
    /// functionName is the method that Unity's legacy animation calls on the model's scripts;
    /// PawnAnimEventMessenger has methods matching the event names. The info object rides along in
    /// objectReferenceParameter. Events for clips missing from this component are dropped without a
    /// warning.
    /// </summary>
    public void AddAnimationEvent(AnimationEventInfo animationEventInfo)
    {
        AnimationEvent animationEvent = new AnimationEvent();
        animationEvent.stringParameter = animationEventInfo.clipName;
        animationEvent.functionName = animationEventInfo.eventName;
        animationEvent.time = animationEventInfo.time;
        animationEvent.objectReferenceParameter = animationEventInfo;

        AnimationState animationState = animationComponent[animationEventInfo.clipName];
        if (animationState)
        {
            animationState.clip.AddEvent(animationEvent);
        }
    }

    /***=== Destroy ===***/

    protected virtual void OnDestroy()
    {
        GameEventManager.OnPawnMeshAttached -= OnPawnMeshAttached;
    }

    /***=== Public functions ===***/

    public virtual void ResetVariables()
    {
        // Before Start, nothing is played.
        if (initialized)
        {
            this.PlayIdleAnim();
        }
    }

    protected virtual void Update()
    {
        // A paused game, with timeScale 0, does not count as ended. Otherwise any frame with
        // nothing playing calls OnAnimEnd, so finishing the last clip of a sequence leads on to
        // the next anim.
        if (Time.timeScale != 0 &&
            !this.animationComponent.isPlaying)
        {
            OnAnimEnd();
        }
    }

    //animation event triggered the PawnAnimController because it's attached to the character model
    public virtual void OnAnimEventHit(AnimationEventInfo animationEventInfo)
    {
    }

    public virtual void OnAnimEventCharging(AnimationEventInfo animationEventInfo)
    {
    }

    //animation event triggered the PawnAnimController because it's attached to the character model
    public virtual void OnAnimEventThrow(AnimationEventInfo animationEventInfo)
    {
        TriggerInfo triggerInfo = null;
        AnimInfo animInfo = null;
        if (ValidateAnimEvent(animationEventInfo, out triggerInfo, out animInfo))
        {
            if (triggerInfo != null)
            {
                PawnControllerBase pawnController = this.GetComponent<PawnControllerBase>();
                pawnController.OnAnimThrow(triggerInfo, animInfo, animationEventInfo);
            }
        }
    }

    /// <summary>
    /// Returns true only while the event's clip is still playing, which filters out events from
    /// clips that were cut off. triggerInfo is looked up by trigger name, and animInfo is the first
    /// entry in playingAnimList with that clip name, or null.
    /// </summary>
    public bool ValidateAnimEvent(AnimationEventInfo animationEventInfo, out TriggerInfo triggerInfo, out AnimInfo animInfo)
    {
        bool result = false;
        triggerInfo = null;
        animInfo = null;

        string clipName = animationEventInfo.clipName;
        if (this.animationComponent.IsPlaying(clipName))
        {
            result = true;
            triggerInfo = GameParameters.GetInstance().GetTriggerInfo(animationEventInfo.triggerName);

            foreach (AnimInfo singleAnimInfo in this.playingAnimList)
            {
                if (singleAnimInfo.animClipName == animationEventInfo.clipName)
                {
                    animInfo = singleAnimInfo;
                    break;
                }
            }
        }

        return result;
    }

    public virtual void PlayAnim(Pawn.PawnState pawnState)
    {
        List<AnimInfo> animList = playingAnimList;
        // GetAnimListForState replaces animList. A null result means the state has no clips: the
        // current anim keeps playing and the state is left unchanged.
        GetAnimListForState(pawnState, out animList);
        if (animList == null)
        {
            Debug.LogError(pawnModel.ToString() + " no anims found for pawnState " + Pawn.GetPawnStateString(pawnState));
            return;
        }

        playingAnimList = animList;

        float personalSpeed = 1.0f;
        // During super move execution, a player pawn's clips play scaled by
        // superMoveSpeedModifier, while enemies keep normal speed.
        if (pawnModel.isEnemy == false && FightManager.GetInstance() != null && FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.Execution)
        {
            personalSpeed = Tweakables.superMoveSpeedModifier;
        }

        int i = 0;
        foreach (AnimInfo animInfo in playingAnimList)
        {
            i++;

            AnimationState animationState = this.animationComponent[animInfo.animClipName];
            if (animationState)
            {
                float playAnimSpeed = animInfo.speed * personalSpeed;
                // The first clip starts now. If it is already playing, it is rewound and restarted
                // so that repeating a state replays from the beginning. Later clips are queued
                // behind it.
                if (i == 1)
                {
                    this.animationComponent[animInfo.animClipName].speed = playAnimSpeed;

                    if (this.animationComponent.IsPlaying(animInfo.animClipName))
                    {
                        this.animationComponent.Rewind(animInfo.animClipName);
                        this.animationComponent.Play(animInfo.animClipName);
                    }
                    else if (crossFade == true)
                    {
                        this.animationComponent.CrossFade(animInfo.animClipName, fadeLength);
                    }
                    else
                    {
                        this.animationComponent.Play(animInfo.animClipName);
                    }
                }
                else
                {
                    if (crossFade == true)
                    {
                        animationState = this.animationComponent.CrossFadeQueued(animInfo.animClipName, fadeLength);
                    }
                    else
                    {
                        animationState = this.animationComponent.PlayQueued(animInfo.animClipName);
                    }
                    // The speed is set on the state returned by the queue call, not on the named
                    // state.
                    animationState.speed = playAnimSpeed;
                }
            }
            else
            {
                Debug.LogWarning("no AnimState " + animInfo.animClipName + " for pawn " + pawnModel.pawnName);
            }
        }

        // The state is recorded only after the clips start, which is why
        // PawnAnimController.PlayAnim can still read the previous state.
        pawnModel.pawnState = pawnState;
    }

    public virtual void PlayIdleAnim()
    {
        this.PlayAnim(Pawn.PawnState.Idle);
    }

    public virtual void GetAnimListForState(Pawn.PawnState pawnState, out List<AnimInfo> animList)
    {
        // Attack clips are looked up by the anim id chosen for the current attack,
        // attackInfo.animIdUsed. Other states are looked up by the state itself.
        if (pawnState == Pawn.PawnState.Attack)
        {
            GameParameters.GetInstance().GetAnimNameList(pawnModel.pawnName, pawnModel.attackInfo.animIdUsed, out animList);
        }
        else
        {
            GameParameters.GetInstance().GetAnimNameList(pawnModel.pawnName, pawnState, out animList);
        }
    }

    public virtual void OnAnimEnd()
    {
        OnAnimEndNextAnim();
    }

    public virtual void OnAnimEndNextAnim()
    {
        PlayIdleAnim();
    }

    /***=== Other funtions ===***/

    public void ResetAnimationToDefaultSpeed()
    {
        // Restores each backed-up speed and then clears the backup, so the next SetAnimationSpeed
        // starts fresh.
        foreach (AnimationState animationState in animSpeedBackup.Keys)
        {
            float backupAnimSpeed;
            if (animSpeedBackup.TryGetValue(animationState, out backupAnimSpeed))
            {
                animationState.speed = backupAnimSpeed;
            }
        }
        animSpeedBackup.Clear();
    }

    /// <summary>
    /// Adds up each clip's length divided by its speed, stopping at the first clip whose event for
    /// this mesh type is "Hit"; that clip adds only the time to the event. For example, clip A is
    /// 1.2 s at speed 2 and clip B has its hit at 0.4 s at speed 1, so the result is 0.6 + 0.4 =
    /// 1.0 s. GetAnimationInfo returns the first event listed for a clip. An empty id gives 0.
    /// </summary>
    public float GetTimeToHitForAnimId(string animId)
    {
		float result = 0.0f;

	    if (!String.IsNullOrEmpty(animId))
	    {
		    List<AnimInfo> animList;
		    GameParameters.GetInstance().GetAnimNameList(pawnModel.pawnName, animId, out animList);
		    if (animList != null)
		    {
			    foreach (AnimInfo animInfo in animList)
			    {
				    float animSpeed = animInfo.speed;
				    AnimationState animationState = this.animationComponent[animInfo.animClipName];
				    if (animationState)
				    {
					    AnimationEventInfo animationEventInfo = GetAnimationInfo(pawnModel.pawnType, animInfo.animClipName);
					    if (animationEventInfo != null && animationEventInfo.eventName == "Hit")
					    {
						    result += (animationEventInfo.time / animSpeed);
						    break;
					    }
					    else
					    {
						    result += (animationState.length / animSpeed);
					    }
				    }
				    else
				    {
					    Debug.LogWarning("Animation " + animInfo.animClipName + " doesn't exist. Used for animId " + animId);
				    }
			    }
		    }
	    }

	    return result;
    }

	/// <summary>
	/// The full sequence length, with each clip's length divided by its speed. For example, 1.0 s
	/// at speed 0.5 plus 0.5 s at speed 1 gives 2.5 s. animList is used without a null check.
	/// </summary>
	public float GetAnimationSequenceDuration(string animId)
	{
		float playDurationForAnimId = 0.0f;
		List<AnimInfo> animList;
		GameParameters.GetInstance().GetAnimNameList(pawnModel.pawnName, animId, out animList);
		foreach (AnimInfo animInfo in animList)
		{
			float animSpeed = animInfo.speed;
			AnimationState animationState = this.animationComponent[animInfo.animClipName];
			if (animationState)
			{
				playDurationForAnimId += (animationState.length / animSpeed);
			}
			else
			{
				Debug.LogWarning("Animation " + animInfo.animClipName + " doesn't exist. Used for animId " + animId);
			}
		}

		return playDurationForAnimId;
	}
    /// <summary>
    /// Returns the first event in GameParameters for that mesh type whose clip name matches, or
    /// null.
    /// </summary>
    public AnimationEventInfo GetAnimationInfo(string meshType, string clipName)
    {
        AnimationEventInfo result = null;
        List<AnimationEventInfo> animationEventList;
        if (GameParameters.GetInstance().animationEventDictionary.TryGetValue(meshType, out animationEventList))
        {
            foreach (AnimationEventInfo animationEventInfo in animationEventList)
            {
                if (clipName == animationEventInfo.clipName)
                {
                    result = animationEventInfo;
                    break;
                }
            }
        }

        return result;
    }

    private string GetCharacterAnimFolder(Pawn pawn_)
    {
        return characterPath + "/" + pawn_.pawnName + "/" + pawn_.pawnName + "_Anims";
    }

    /// <summary>
    /// Basic clips are always added; power move clips only on request.
    /// </summary>
    protected void AddAllCharacterAnims(bool includePowerMoves)
    {
        AddAllAnimsFromFolder(animationFolder + "/" + basicsAnimFolder);
        if(includePowerMoves)
        {
            AddAllAnimsFromFolder(animationFolder + "/" + powerMovesAnimFolder);
        }
    }

    protected void AddAllAnimsFromFolder( string folderPath )
    {
        if (String.IsNullOrEmpty(folderPath) == false)
        {
            // Each resource is loaded as an Animation component, and its clip is added under the
            // clip's own name.
            UnityEngine.Object[] animationClips = Resources.LoadAll(folderPath, typeof(UnityEngine.Animation));
            for (int i = 0; i < animationClips.Length; i++)
            {
                UnityEngine.Animation anim = (UnityEngine.Animation)animationClips[i];

                if (anim.clip)
                {
                    this.animationComponent.AddClip(anim.clip, anim.clip.name);
                }
                else
                {
                    Debug.LogWarning(anim.ToString() + "doesn't have animation clip");
                }
            }
        }
    }

    /// <summary>
    /// Only these four power move inputs are loaded.
    /// </summary>
    protected void AddAssignedPowerMoveAnims()
    {
        AddPowerMoveAnim(this.pawnModel, Pawn.AttackInput.PowerMoveA1);
        AddPowerMoveAnim(this.pawnModel, Pawn.AttackInput.PowerMoveA2);
        AddPowerMoveAnim(this.pawnModel, Pawn.AttackInput.PowerMoveB1);
        AddPowerMoveAnim(this.pawnModel, Pawn.AttackInput.PowerMoveB2);
    }

    /// <summary>
    /// Loads only clips not yet on the component, from the path
    /// "animationFolder/PowerMoves/animationModel@clip".
    /// </summary>
    private void AddPowerMoveAnim(Pawn pawn_, Pawn.AttackInput attackInput )
    {
        AttackInfo attackInfo = GameParameters.GetInstance().GetAttackInfoForInput(pawn_.pawnName, attackInput);
        if (!String.IsNullOrEmpty(attackInfo.animId))
        {
            List<AnimInfo> animList;
            GameParameters.GetInstance().GetAnimNameList(pawn_.pawnName, attackInfo.animId, out animList);
            foreach (AnimInfo animInfo in animList)
            {
                AnimationState animationState = this.animationComponent[animInfo.animClipName];
                if (animationState == null)
                {
                    string animationPath = animationFolder + "/" + powerMovesAnimFolder + "/" + animationModel + "@" + animInfo.animClipName;
                    UnityEngine.Animation animationClip = (UnityEngine.Animation)Resources.Load(animationPath, typeof(UnityEngine.Animation));
                    if (animationClip)
                    {
                        this.animationComponent.AddClip(animationClip.clip, animationClip.clip.name);
                    }
                    else
                    {
                        Debug.LogWarning("Error loading animation at " + animationPath);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Read from PawnSetup on each access. It is empty when there is no PawnSetup.
    /// </summary>
    public string animationFolder
    {
        get
        {
            string result = string.Empty;
            PawnSetup pawnSetup = this.GetComponent<PawnSetup>();
            if (pawnSetup)
            {
                result = pawnSetup.animationFolder;
            }

            return result;
        }
    }

    /// <summary>
    /// Prefix of power move clip resource names. It is empty when there is no PawnSetup.
    /// </summary>
    public string animationModel
    {
        get
        {
            string result = string.Empty;
            PawnSetup pawnSetup = this.GetComponent<PawnSetup>();
            if (pawnSetup)
            {
                result = pawnSetup.animationModel;
            }

            return result;
        }
    }
}
