/*
 * At Awake, instantiates the mesh prefab under this object and moves it and all its children to
 * the pawn layer. It optionally turns the mesh, adds the animation-event messenger and the face
 * setup, and builds the Resources folder paths for the animation models. Finally it announces that
 * the mesh is attached.
 */
using UnityEngine;

public class PawnSetup : MonoBehaviour
{
    public GameObject meshModel;
    public GameObject faceModel;
    public string facialAnimationModel;
    public string animationModel;
    public bool noInitialRotation;

    #region Properties
    
    public string facialAnimationFolder
    {
        get;
        set;
    }

    public string animationFolder
    {
        get;
        set;
    }
    #endregion

    void Awake()
    {
        if (meshModel)
        {
            GameObject meshInstance = (GameObject)Instantiate(meshModel);

            // Assigning the parent keeps the world rotation and changes localRotation, so saving
            // and restoring it keeps the prefab's own rotation relative to the pawn.
            Quaternion initialRotation = meshInstance.transform.localRotation;
            meshInstance.transform.parent = transform;
            meshInstance.transform.localRotation = initialRotation;

            int layer = Tweakables.layerPawn;
            meshInstance.layer = layer;
            // Passing true includes inactive children, and the result also contains the root
            // transform.
            foreach (var trans in meshInstance.GetComponentsInChildren<Transform>(true))
                trans.gameObject.layer = layer;

            if (noInitialRotation == false)
                meshInstance.transform.Rotate(new Vector3(0, 90, Tweakables.cameraAngle));

            meshInstance.AddComponent<PawnAnimEventMessenger>();

            if (faceModel)
            {
                PawnCharacterSetup pawnSetup = meshInstance.AddComponent<PawnCharacterSetup>();
                if (pawnSetup)
                    pawnSetup.facePrefab = faceModel;
            }
        }
        else
            Debug.LogWarning("MeshModel missing for " + gameObject);

        // The paths are built even without a mesh. For example, animationModel "Hero" gives
        // "Artworks/Character/Hero/_Anims".
        facialAnimationFolder = "Artworks/Character/" + facialAnimationModel + "/_Anm";
        animationFolder = "Artworks/Character/" + animationModel + "/_Anims";

        // Fires in both branches, after both folder paths are set.
        GameEventManager.PawnMeshAttached(gameObject);
    }

	// Update is called once per frame
	void Update()
	{
	}
}
