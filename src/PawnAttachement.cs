/*
 * Attaches one instance of a prefab to a named bone in this object's hierarchy at Start, using the
 * given local position and rotation offsets. A missing bone name, bone or prefab only logs a
 * warning.
 */
using UnityEngine;
using System;

public class PawnAttachement : MonoBehaviour
{
    public GameObject attachementPrefab;
    public string boneAttachementName;
    public Vector3 positionOffset;
    public Vector3 rotationOffset;

    void Start()
    {
        if (String.IsNullOrEmpty(boneAttachementName) == false)
        {
            Transform boneAttachementTransform = Helper.FindTransform(transform, boneAttachementName);
            if (boneAttachementTransform)
            {
                if (attachementPrefab)
                {
                    GameObject handGO = (GameObject)Instantiate(attachementPrefab);
                    // The parent is set before the offsets so that they apply relative to the
                    // bone.
                    handGO.transform.parent = boneAttachementTransform;
                    handGO.transform.localRotation = Quaternion.Euler(rotationOffset);
                    handGO.transform.localPosition = positionOffset;
                }
                else
                {
                    Debug.LogWarning(ToString() + " PawnAttachement: No attachementPrefab");
                }

            }
            else
            {
                Debug.LogWarning(ToString() + " can't find bone " + boneAttachementName);
            }
        }
        else
        {
            Debug.LogWarning(ToString() + " PawnAttachement: No boneAttachementName");
        }
    }
}
