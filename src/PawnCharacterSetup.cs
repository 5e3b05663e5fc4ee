/*
 * Assigning facePrefab instantiates it onto the "loc_face" bone with zero local offset, puts it on
 * the pawn layer and raises FaceSetup. The lifecycle methods are empty.
 */
using UnityEngine;

public class PawnCharacterSetup : MonoBehaviour
{
    private GameObject _facePrefab;

    public GameObject facePrefab
    {
        get
        {
            return _facePrefab;
        }
        // Each assignment of a non-null prefab adds a new face instance, and this setter removes
        // no earlier one. Assigning null only clears the field.
        set
        {
            _facePrefab = value;
            if (_facePrefab)
            {
                string toBoneName = "loc_face";
                Transform toBone = Helper.FindTransform(transform, toBoneName);
                if (toBone)
                {
                    //add face
                    GameObject go = (GameObject)Instantiate(_facePrefab);
                    if (go)
                    {
                        go.transform.parent = toBone;
                        go.transform.localPosition = Vector3.zero;
                        go.transform.localEulerAngles = Vector3.zero;
                        go.layer = Tweakables.layerPawn;
                        GameEventManager.FaceSetup(gameObject, go);
                    }
                    else
                    {
                        Debug.LogWarning("Error instantiating " + _facePrefab);
                    }
                }
                else
                {
                    Debug.LogWarning(ToString() + "Face setup problem, can't find bone " + toBoneName);
                }
            }
        }
    }

    void Awake()
    {
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
