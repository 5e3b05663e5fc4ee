/*
 * Shows a pawn's facial expressions by swapping the main texture of its face material. Awake finds
 * that material and builds textureList, indexed by FacialType, from the material's current texture
 * and the textures array. It also builds a name-keyed dictionary that ChangeTexture uses for
 * animation events. Game events drive the rest: OnFaceSetup can move control to a separate face
 * object, OnPawnStateChange resets to Open and picks an expression for the new state, and
 * OnAnimHitTrigger briefly shows Angry. While the pawn is Idle, Update counts down timer and
 * starts the Blink coroutine; blockAutomatic stops Blink and HitAngry from overwriting a texture
 * set by an animation event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FacialAnimation : MonoBehaviour
{
    /// <summary>
    /// Each value is also an index into textureList; Count gives the list size and is the "no
    /// match" result of GetFacialTypeFromName.
    /// </summary>
    public enum FacialType
    {
        Open,
        MidOpen,
        Close,
        Counter,
        Hit,
        Happy,
        Dizzy,
        Angry,
        Count
    }

    /// <summary>
    /// Each texture's name decides which expression slot it fills.
    /// </summary>
    public Texture[] textures;
    public Material facialMaterial { get; set; }
    public Dictionary<string, Texture> textureDict { get; set; }
    public Dictionary<FacialType, Texture> textDict { get; set; }
    public List<Texture> textureList { get; set; }
    public Pawn pawn { get; set; }

    /// <summary>
    /// Seconds until the next blink; 0 means no countdown is running, either because a blink is
    /// playing or because blinking is off.
    /// </summary>
    public float timer { get; set; }
    public float timingToUse { get; set; }
    /// <summary>
    /// Set when an animation event picks a texture; coroutines check it after each wait and stop
    /// changing the face. It is cleared on every state change of this pawn.
    /// </summary>
    public bool blockAutomatic { get; set; }
    private Renderer faceRenderer { get; set; }
    private Renderer pawnRenderer { get; set; }

    private void Awake()
    {
        //  Get the material.
        if (facialMaterial == null)
        {
            SkinnedMeshRenderer skinnedMeshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
            if(skinnedMeshRenderer)
            {
                GameObject gameObject = skinnedMeshRenderer.gameObject;
                facialMaterial = GetFacialMaterial(gameObject);
            }
        }

        //  Create the texture list with default size.
        textureList = new List<Texture>((int)FacialType.Count);
        // Filling with nulls lets slots be assigned by index; a slot left null reads as a missing
        // expression in HasFacialType and HasBlink.
        for (int i = 0; i < (int)FacialType.Count; ++i)
        {
            textureList.Add(null);
        }

        //  Set the base textue.
        if (facialMaterial)
        {
            // This is only the default for Open; a texture in the array whose name matches Open
            // replaces it below.
            textureList[(int)FacialType.Open] = facialMaterial.mainTexture;
        }

        //  Get the list of facial texture.
        if (textures.Length > 0)
        {
            textureDict = new Dictionary<string, Texture>();
            for (int i = 0; i < textures.Length; i++)
            {
                string key = textures[i].name;
                // If two textures share a name, the later one wins.
                textureDict[key] = textures[i];

                // Names that match no keyword still go into the dictionary but not into the list.
                FacialType type = GetFacialTypeFromName(key);
                if (type != FacialType.Count)
                {
                    textureList[(int)type] = textures[i];
                }
            }
        }

        GameEventManager.OnFaceSetup += OnFaceSetup;
    }

    // Use this for initialization
    private void Start ()
    {
        pawn = transform.parent.GetComponent<Pawn>();

        //  Blink.
        timer = 0;
        timingToUse = Tweakables.facialTimingLong;
        blockAutomatic = false;

        if (HasBlink())
        {
            // The first blink comes 0.5 to 2 seconds after start, and only if Open, MidOpen and
            // Close all exist.
            timer = GetNextBlinkTime();
        }

        GameEventManager.OnPawnStateChange += OnPawnStateChange;
        GameEventManager.OnAnimHitTrigger += OnAnimHitTrigger;
    }

    public FacialType GetFacialTypeFromName(string textureName)
    {
        FacialType type = FacialType.Count;
        // The order matters: "Mid_Open" also contains "Open", so it must be checked first, or a
        // name like "Face_Mid_Open" would map to Open. Both "Attack" and "Angry" map to Angry.
        if (StringContains(textureName, "Mid_Open"))
        {
            type = FacialType.MidOpen;
        }
        else if (StringContains(textureName, "Open"))
        {
            type = FacialType.Open;
        }
        else if (StringContains(textureName, "Close"))
        {
            type = FacialType.Close;
        }
        else if (StringContains(textureName, "Counter"))
        {
            type = FacialType.Counter;
        }
        else if (StringContains(textureName, "Hit"))
        {
            type = FacialType.Hit;
        }
        else if (StringContains(textureName, "Joie"))
        {
            type = FacialType.Happy;
        }
        else if (StringContains(textureName, "Dizzy"))
        {
            type = FacialType.Dizzy;
        }
        else if (StringContains(textureName, "Attack") || StringContains(textureName, "Angry"))
        {
            type = FacialType.Angry;
        }

        return type;
    }

    public bool StringContains(string name, string subName)
    {
        // Matching is ordinal and ignores case, so "face_CLOSE" matches "Close".
        return (name.IndexOf(subName, System.StringComparison.OrdinalIgnoreCase) >= 0);
    }

    private void OnDestroy()
    {
        GameEventManager.OnFaceSetup -= OnFaceSetup;
        GameEventManager.OnPawnStateChange -= OnPawnStateChange;
        GameEventManager.OnAnimHitTrigger -= OnAnimHitTrigger;
    }

    /// <summary>
    /// Every instance receives this event, so only the one whose own GameObject is the given mesh
    /// reacts.
    /// </summary>
    private void OnFaceSetup(GameObject mesh, GameObject face)
    {
        //  If the face we got refer to this one.
        if(gameObject == mesh)
        {
            //  Get the material.
            facialMaterial = GetFacialMaterial(face);

            //  Set the base sprite.
            textureList[(int)FacialType.Open] = facialMaterial.mainTexture;

            //  Change the render order to be sure we will be in front of the face.
            SkinnedMeshRenderer skinnedMeshRenderer = mesh.GetComponentInChildren<SkinnedMeshRenderer>();
            // One queue step above the body material, so the face is drawn after it.
            facialMaterial.renderQueue = skinnedMeshRenderer.material.renderQueue + 1;

            //  Store the faceObj renderer.
            faceRenderer = face.GetComponentInChildren<Renderer>();
            pawnRenderer = mesh.GetComponentInChildren<SkinnedMeshRenderer>();
        }
    }

    private Material GetFacialMaterial(GameObject gameObject)
    {
        Material returnMaterial = null;
        if (gameObject && gameObject.renderer)
        {
            Material[] materialArray = gameObject.renderer.materials;
            foreach (Material mat in materialArray)
            {
                // The first material whose name contains "_Face_" is used; the result is null if
                // there is no renderer or no match.
                if (mat.name.Contains("_Face_"))
                {
                    returnMaterial = mat;
                    break;
                }
            }
        }

        return returnMaterial;
    }
    
    /// <summary>
    /// The event's locatorName must equal a texture name exactly, since the dictionary uses the
    /// default case-sensitive string comparison.
    /// </summary>
    public void ChangeTexture(AnimationEventInfo aei)
    {
        Texture texture;
        if (textureDict != null && facialMaterial != null && textureDict.TryGetValue(aei.locatorName, out texture))
        {
            facialMaterial.mainTexture = texture;
            blockAutomatic = true;
        }
    }
    
	public void OnPawnStateChange(Pawn pawn_, Pawn.PawnState oldState, Pawn.PawnState newState) 
	{
        //  if the pawn is this pawn.
        if (facialMaterial && pawn_.gameObject == transform.parent.gameObject)
        {
            blockAutomatic = false;
            facialMaterial.mainTexture = textureList[(int)FacialType.Open];  

            // When leaving Idle, a timer of 0 may mean a blink is playing, which StopAllCoroutines
            // ends (any HitAngry stops too); otherwise zeroing the timer cancels the pending
            // blink.
            if (oldState == Pawn.PawnState.Idle)
            {
                if(timer == 0)
                {
                    StopAllCoroutines();
                }
                else
                {
                    timer = 0;
                }
            }

            if (newState == Pawn.PawnState.Idle)
            {
                OnIdleStart();
            }
            else if(newState == Pawn.PawnState.CounterGuard)
            {
                OnFacialStateStart(FacialType.Counter);
            }
            else if (newState == Pawn.PawnState.IdleGround)
            {
                OnFacialStateStart(FacialType.Close);
            }
            else if(newState == Pawn.PawnState.ReceiveHit 
                    || newState == Pawn.PawnState.ReceiveHitDead
                    || newState == Pawn.PawnState.ReceiveHitPropulsed)
            {
                OnFacialStateStart(FacialType.Hit);
            }
            else if (newState == Pawn.PawnState.GettingUp
                    || Pawn.IsDistanceAttackAnticipationState(newState))
            {
                OnFacialStateStart(FacialType.MidOpen);
            }
            else if (newState == Pawn.PawnState.Dizzy)
            {
                OnFacialStateStart(FacialType.Dizzy);
            }
            else if (newState == Pawn.PawnState.Victory)
            {
                OnFacialStateStart(FacialType.Happy);
            }

            //  Powermove.
            else if (newState == Pawn.PawnState.Attack && oldState == Pawn.PawnState.DistanceAttackAnticipationRush)
            {
                OnAnimHitTrigger(pawn_);
            }
        }
	}

    private void Update()
    {
        //  Blinking.
        if (pawn.pawnState == Pawn.PawnState.Idle)
        {
            if (timer > 0)
            {
                timer -= Time.deltaTime;
                // Clamping to 0 stops the countdown until Blink or OnIdleStart sets a new delay.
                if (timer <= 0)
                {
                    timer = 0;
                    StartCoroutine(Blink());
                }
            }
        }
        
        //  Face display.
        if (faceRenderer && pawnRenderer)
        {
            // The separate face object is shown only while the pawn's mesh renderer is enabled.
            faceRenderer.enabled = pawnRenderer.enabled;
        }
    }

    private bool HasBlink()
    {
        bool returnValue = false;
        if (textureList[(int)FacialType.Open] && textureList[(int)FacialType.MidOpen] && textureList[(int)FacialType.Close])
        {
            returnValue = true;
        }

        return returnValue;
    }

    private void OnIdleStart()
    {
        if (HasBlink())
        {
            timer = GetNextBlinkTime();
        }
    }

    private float GetNextBlinkTime()
    {
        // Random.Range with floats can return either bound, so the delay lies within [0.5, 2].
        return Random.Range(0.5f, 2f);
    }

    private void OnFacialStateStart(FacialType facialType)
    {
        if (HasFacialType(facialType))
        {
            // If the slot is empty, the Open texture set just before stays.
            facialMaterial.mainTexture = textureList[(int)facialType];
        }
    }

    private bool HasFacialType(FacialType facialType)
    {
        bool returnValue = false;
        if (textureList[(int)facialType])
        {
            returnValue = true;
        }

        return returnValue;
    }

    private void OnAnimHitTrigger(Pawn pawn_)
    {
        if(pawn == pawn_ && HasFacialType(FacialType.Angry))
        {
            StartCoroutine(HitAngry());
        }
    }

    IEnumerator Blink()
    {
        if (!blockAutomatic)
        {
            // With short time t, a blink shows MidOpen for t, Close for 2t and MidOpen for t, then
            // Open, 4t in all. If blocked partway, timer stays 0 and no blink follows until the
            // pawn enters Idle again.
            float time = Tweakables.facialTimingShort;
            facialMaterial.mainTexture = textureList[(int)FacialType.MidOpen];
            yield return new WaitForSeconds(time);
            if (!blockAutomatic)
            {
                facialMaterial.mainTexture = textureList[(int)FacialType.Close];
                yield return new WaitForSeconds(time * 2);
                if (!blockAutomatic)
                {
                    facialMaterial.mainTexture = textureList[(int)FacialType.MidOpen];
                    yield return new WaitForSeconds(time);
                    if (!blockAutomatic)
                    {
                        facialMaterial.mainTexture = textureList[(int)FacialType.Open];
                        timer = GetNextBlinkTime();
                    }
                }
            }
        }
    }

    IEnumerator HitAngry()
    {
        if (!blockAutomatic)
        {
            // Power moves hold the angry face for the short timing, all other attacks for the long
            // one.
            if(pawn.attackInfo != null && pawn.attackInfo.attackType == Pawn.AttackType.PowerMove)
            {
                timingToUse = Tweakables.facialTimingShort;
            }
            else
            {
                timingToUse = Tweakables.facialTimingLong;
            }
            facialMaterial.mainTexture = textureList[(int)FacialType.Angry];
            yield return new WaitForSeconds(timingToUse);
            if (!blockAutomatic)
            {
                // Open is restored only if the pawn is still attacking; otherwise a state change
                // has already set the face.
                if (Pawn.IsAttackState(pawn.pawnState))
                {
                    facialMaterial.mainTexture = textureList[(int)FacialType.Open];
                }
            }
        }
    }
}
