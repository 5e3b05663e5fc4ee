/*
 * Shows the player's pawn through its own camera viewport on the medal screen. Prepare loads the
 * pawn prefab from Resources under the pawn object and flags the next Update to move the whole
 * hierarchy onto the RefillPawn1 layer. Begin applies the current skin, sizes the camera rect,
 * places the pawn to the left and schedules a launch jumpDelay seconds later in real time.
 * LaunchPawn tweens the pawn to the origin during the bridge attack animation and listens for the
 * global animation-ended event, then plays victory once its own animator finishes. Finish and
 * SkipToEnd handle an early exit.
 */
using UnityEngine;

public class MedalPawn : MonoBehaviour
{
    public Camera pawnCamera;
    public GameObject pawn;

    private bool initialized;
    private string pawnName;

    private float pawnOriginX = -802.5f;
    private float pawnOriginY = -259.0f;
    private float pawnWidth = 1605.0f;
    private float pawnHeight = 638.0f;
    private Vector3 firstPawnFinalPosition = new Vector3(0.0f, 0.0f, 0.0f);
    private float jumpDelay = 0.5f;
    private float jumpCounter = -1.0f;

    private enum MedalPawnState
    {
        None,
        Began,
        Moving,
        Victory
    }

    private MedalPawnState state;

    public void Prepare(string _pawnName)
    {
        Debug.Log("Prepare medal pawn.");
        pawnCamera.enabled = false;
        pawnName = _pawnName;
        // Upper-cases the first letter and appends "_Basic", so "knight" becomes "Knight_Basic";
        // an empty name throws at pawnName[0].
        string changedPawnName = pawnName[0].ToString().ToUpper() + pawnName.Substring(1) + "_Basic";
        GameObject pawnPrefab = Resources.Load("Pawns/players/" + changedPawnName) as GameObject;
        NGUITools.AddChild(pawn, pawnPrefab);
        initialized = true;
    }

    public void Begin()
    {
        string skinName = PlayerParameters.getInstance().GetCurrentSkinForCharacter(pawnName);
        Debug.Log("Setting skin for medal pawn: " + skinName);
        pawn.GetComponentInChildren<Skins>().SetSkin(skinName);

        pawnCamera.enabled = true;

        int wDevice = Screen.width;
        int hDevice = Screen.height;
        // Converts a pixel rect, laid out for a 1536-pixel-high reference, into normalized
        // viewport units. On a 2048x1536 screen wNess is 2048, giving x 221.5/2048≈0.108, y
        // 509/1536≈0.331, width≈0.784 and height≈0.415.
        int hNess = 1536;
        int wNess = (hNess * wDevice) / hDevice;

        float x = (pawnOriginX + wNess / 2) / (float)wNess;
        float y = (pawnOriginY + hNess / 2) / (float)hNess;
        float width = pawnWidth / (float)wNess;
        float height = pawnHeight / (float)hNess;

        pawnCamera.rect = new Rect(x, y, width, height);

        pawn.transform.localPosition = new Vector3(-6.0f, 0.0f, 0.0f);
        // This is an absolute real-time deadline, so Time.timeScale does not delay the launch.
        jumpCounter = Time.realtimeSinceStartup + jumpDelay;

        state = MedalPawnState.Began;
    }

	private void Update () {
        if (initialized)
        {
            // Runs on the first Update after Prepare and covers everything under this object,
            // including the prefab that was just added.
            int pawnLayer = LayerMask.NameToLayer("RefillPawn1");
            changeLayerRecursively(pawnLayer, this.transform);
            initialized = false;
        }

        // A value of -1 means no launch is pending; resetting it after firing makes LaunchPawn run
        // once per Begin.
        if (jumpCounter > 0 && jumpCounter <= Time.realtimeSinceStartup)
        {
            LaunchPawn();
            jumpCounter = -1.0f;
        }
    }

    private void changeLayerRecursively(int layer, Transform child)
    {
        child.gameObject.layer = layer;

        foreach (Transform newChild in child)
        {
            changeLayerRecursively(layer, newChild);
        }
    }

    public void LaunchPawn()
    {
        // The tween duration comes from this pawn's normal_bridge attack settings.
        float timeToArrive = GameParameters.GetInstance().attackAnimSettingsDictionary[pawnName]["normal_bridge"].timeToPosition;
        TweenPosition.Begin(pawn, timeToArrive, firstPawnFinalPosition);

        PawnMenuController pmc = pawn.GetComponentInChildren<PawnMenuController>();
        pmc.PlayAnim("attack_normal_bridge");

        state = MedalPawnState.Moving;
        // The event is global, so OnPawnArrived has to filter for this pawn's animator.
        GameEventManager.OnAnimationEnded += OnPawnArrived;
    }

    public void OnPawnArrived(PawnMenuAnimController controller)
    {
        PawnMenuController pmc = pawn.GetComponentInChildren<PawnMenuController>();
        PawnMenuAnimController pmac = pmc.GetComponent<PawnMenuAnimController>();
        // Animation endings from other controllers also raise the event and are ignored here.
        if (pmac == controller)
        {
            GameEventManager.OnAnimationEnded -= OnPawnArrived;
            PlayVictory();
        }
    }

    
    public void PlayVictory()
    {
        state = MedalPawnState.Victory;
        PawnMenuController pmc = pawn.GetComponentInChildren<PawnMenuController>();
        pmc.PlayVictory();
    }

    public void Finish()
    {
        // The handler is subscribed only while Moving, so removing it here stops victory from
        // playing after Finish.
        if (state == MedalPawnState.Moving)
        {
            GameEventManager.OnAnimationEnded -= OnPawnArrived;
        }
    }

    public void SkipToEnd()
    {
        // Only starts the sequence if Begin never ran; Begin still schedules the launch, so the
        // pawn jumps afterwards.
        if(state == MedalPawnState.None)
        {
            Begin();
        }
    }
}
