/*
 * Highlights one menu button for a tutorial by cloning it under rootPanel on the "Tutos" layer and
 * placing an explanation label above or below the clone. StartTuto hides the panel's widgets and
 * sets the waiting flag. Update then calls Launch every frame until the button for the tutorial's
 * achieve case exists. Launch waits one more frame, copies the button at its position summed up
 * the hierarchy, and fades every widget back in. The panel deactivates itself in Start and enables
 * its child camera on the first Update after each enable.
 */
using System.Collections.Generic;
using UnityEngine;

public class FrontendTutosPanel : MonoBehaviour
{
    public GameObject FightersButton;
    public GameObject buyPowerMoveButton;
    public GameObject equipPowerMoveButton;
    public GameObject assignedMovesPanelButton1;

    private static FrontendTutosPanel mInst = null;

    /// <summary>
    /// Returns the instance set in Awake, or searches the scene for one; it logs and returns null
    /// if none is found.
    /// </summary>
    public static FrontendTutosPanel instance
    {
        get
        {
            if (mInst == null)
            {
                mInst = FindObjectOfType(typeof(FrontendTutosPanel)) as FrontendTutosPanel;

                if (mInst == null)
                {
                    Debug.Log("No mInst of FrontendTutosPanel?");
                }
            }

            return mInst;
        }
    }

    public GameObject rootPanel;
    public GameObject tutoExplanation;

    private GameObject copy;
    private bool waiting;
    /// <summary>
    /// Set on the first Launch call that finds a target while waiting, so the clone is built one
    /// call later.
    /// </summary>
    private bool oneMoreFrame;

    private Tuto waitingTuto;
    
    public UILabel explanationLabel;

    private bool justEnabled;

    private void Awake()
    {
        mInst = this;
    }

    private void OnEnable()
    {
        justEnabled = true;
    }

    // Use this for initialization
    void Start()
    {
        NGUITools.SetActive(gameObject, false);
    }

    public void StartTuto(Tuto tuto)
    {
        // Widgets start fully transparent so nothing shows before Launch has positioned the clone.
        UIWidget[] elements = rootPanel.GetComponentsInChildren<UIWidget>();

        foreach (UIWidget widget in elements)
        {
            widget.alpha = 0.0f;
        }

        waiting = true;
        waitingTuto = tuto;
    }

    public void Launch()
    {
        Debug.Log("Start tuto on FrontendTutosPanel.");

        GameObject targetGO = GetTargetGO(waitingTuto.achieveCase);

        // Each call destroys the previous clone first, so at most one copy exists, even across
        // retries.
        if (copy != null)
        {
            NGUITools.Destroy(copy);
        }

        if (targetGO != null)
        {
            // The first time a target is found, the call returns early; the next Update builds the
            // clone.
            if (waiting && !oneMoreFrame)
            {
                oneMoreFrame = true;
                return;
            }

            // An inactive target closes the whole panel and leaves waiting set.
            if (!targetGO.activeSelf)
            {
                Debug.Log("Target is not active... Not good...");
                NGUITools.SetActive(gameObject, false);
                return;
            }
            
            explanationLabel.text = Localization.instance.Get("tuto_" + waitingTuto.tutoName + "_explanation");

            copy = (GameObject)Instantiate(targetGO);
            copy.transform.parent = rootPanel.transform;

            int iLayer = LayerMask.NameToLayer("Tutos");
            changeLayerRecursively(iLayer, copy.transform);

            // Adds local positions up the parent chain, stopping below the first ancestor with a
            // MenuScene or UIAnchor. For example, a target at (10,20) under a parent at (0,100)
            // whose own parent is the anchor gives (10,120).
            Vector3 pos = targetGO.transform.localPosition;
            Transform tr = targetGO.transform.parent;
            while (tr.gameObject.GetComponent<MenuScene>() == null && tr.gameObject.GetComponent<UIAnchor>() == null)
            {
                pos += tr.localPosition;
                tr = tr.parent;
            }
            copy.transform.localPosition = pos;
            copy.transform.localScale = targetGO.transform.localScale;

            Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(copy.transform);
            Debug.Log("ItemCenter " + bounds.center.y + " and size " + bounds.size.y);

            //Position tutoExplanation
            if (pos.y >= 0)
            {
                tutoExplanation.transform.localPosition = new Vector3(0, pos.y - bounds.center.y - bounds.size.y / 2.0f - 300.0f, 0);
            }
            else
            {
                tutoExplanation.transform.localPosition = new Vector3(0, pos.y + bounds.center.y + bounds.size.y / 2.0f + 300.0f, 0);

            }

            UIWidget[] elements = rootPanel.GetComponentsInChildren<UIWidget>();

            foreach (UIWidget widget in elements)
            {
                widget.alpha = 0.0f;
                // Each widget fades from transparent to opaque white over half a second.
                TweenColor.Begin(widget.gameObject, 0.5f, new Color(1.0f, 1.0f, 1.0f, 1.0f));
            }

            waiting = false;
            oneMoreFrame = false;
        }
        else
        {
            // No target yet, so Update tries again next frame.
            Debug.Log("Waiting for frontendTutosPanel");
            waiting = true;
            oneMoreFrame = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (waiting)
        {
            Launch();
        }

        if (justEnabled)
        {
            GetComponentInChildren<Camera>().enabled = true;

            justEnabled = false;
        }
    }

    /// <summary>
    /// Returns null for any case or menu not matched below, which keeps Launch waiting.
    /// </summary>
    GameObject GetTargetGO(DetectionCase achieveCase)
    {
        if (achieveCase.type == DetectionCase.EDetectionCaseType.Menu)
        {
            if (achieveCase.destMenu == MenuManager.EMenuState.FightersScene)
            {
                return FightersButton;
            }
            else if (achieveCase.destMenu == MenuManager.EMenuState.TrainScene)
            {
                //Select an unlocked character to see his training button
                string unlockedCharacter = null;

                // Takes the first unlocked character in dictionary order; if none is unlocked, the
                // current character is left unchanged.
                foreach (KeyValuePair<string, PlayerCharacter> kpv in (PlayerParameters.getInstance()).charactersDict)
                {
                    if (kpv.Value.statusLocked.Equals(PlayerParameters.EStatusLocked.Unlocked))
                    {
                        unlockedCharacter = kpv.Key;
                        break;
                    }
                }

                if (unlockedCharacter != null)
                {
                    MenuManager.getInstance().currentCharacter = unlockedCharacter;
                }

                FightersScene fightersScene = (FightersScene)FindObjectOfType(typeof(FightersScene));
                return fightersScene != null ? fightersScene.GetATrainButton() : null;
            }
        }
        else
        {
            if (achieveCase.type == DetectionCase.EDetectionCaseType.PowerMoveBought)
            {
                return buyPowerMoveButton;
            }
            else if (achieveCase.type == DetectionCase.EDetectionCaseType.AssignedMovePanelOpen)
            {
                return equipPowerMoveButton;
            }
            else if (achieveCase.type == DetectionCase.EDetectionCaseType.PowerMoveEquipped)
            {
                return assignedMovesPanelButton1;
            }
        }

        return null;
    }

    /// <summary>
    /// Sets the layer depth-first on the object and all of its descendants.
    /// </summary>
    void changeLayerRecursively(int layer, Transform child)
    {
        child.gameObject.layer = layer;
        foreach (Transform c in child)
        {
            changeLayerRecursively(layer, c);
        }
    }
}
