/*
 * Swaps textures on a pawn's skinned mesh when a skin change is requested. Awake subscribes to two
 * GameEventManager events. Once the mesh-attached event names this object, it finds the renderer,
 * builds the texture folder from PawnSetup, marks itself ready and raises the stored skin as a
 * change request. A request for this pawn's name looks up a SkinInfo and, for each texture name,
 * finds the material for the matching part and replaces its main texture with one loaded from
 * Resources.
 */
using System;
using UnityEngine;

public class Skins : MonoBehaviour
{
    enum TexturePart
    {
        Body,
        Hair,
        Skin,
        Count
    }

	/// <summary>
	/// The order must match TexturePart, because GetStringForTexturePart indexes this array by the
	/// enum value; "none" sits at Count's index.
	/// </summary>
	private static string[] TexturePartString = new string[] { "Body", "Hair", "Skin", "none" };

	private static string GetStringForTexturePart(TexturePart tp)
	{
		return TexturePartString[(int)tp];
	}

    private Pawn pawn { get; set; }
    private SkinnedMeshRenderer skinnedMeshRenderer { get; set; }
    private string textureFolder { get; set; }
    private bool isReady { get; set; }

    private void Awake()
    {
        isReady = false;
        pawn = GetComponent<Pawn>();

        GameEventManager.OnPawnMeshAttached += this.OnPawnMeshAttached;
        GameEventManager.OnSkinChangeRequest += this.OnSkinChangeRequest;
    }

    private void OnDestroy()
    {
        GameEventManager.OnPawnMeshAttached -= this.OnPawnMeshAttached;
        GameEventManager.OnSkinChangeRequest -= this.OnSkinChangeRequest;
    }

    /// <summary>
    /// Returns the first material whose name contains the part keyword, or null if the object or
    /// its renderer is missing or nothing matches.
    /// </summary>
    private Material GetMaterial(GameObject gameObject, TexturePart tp)
    {
        Material material = null;

        if (gameObject && gameObject.renderer)
        {
            foreach (Material currMaterial in gameObject.renderer.materials)
            {
                if (currMaterial.name.Contains(GetStringForTexturePart(tp)))
                {
                    material = currMaterial;
                    break;
                }
            }
        }

        return material;
    }

    /// <summary>
    /// Count means no part was found. For example, "Hero_Hair_01" contains "Hair" and gives Hair; a
    /// name holding several keywords takes the first in enum order: Body, then Hair, then Skin.
    /// </summary>
    private TexturePart GetTexturePartFromName(string textureName)
    {
        TexturePart texturePart = TexturePart.Count;

        if (!string.IsNullOrEmpty(textureName))
        {
            for (int i = 0; i < (int)TexturePart.Count; i++)
            {
                TexturePart currTexturePart = (TexturePart)i;
                if (textureName.Contains(GetStringForTexturePart(currTexturePart)))
                {
                    texturePart = currTexturePart;
                    break;
                }
            }
        }

        return texturePart;
    }

    private void OnPawnMeshAttached(GameObject pawnGameObject)
    {
        // The event is raised for every pawn, so only this object's own mesh is handled.
        if (this.gameObject == pawnGameObject)
        {
            skinnedMeshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();

            if (skinnedMeshRenderer)
            {
                PawnSetup pawnSetup = GetComponent<PawnSetup>();

                if (pawnSetup)
                {
                    // The path is relative to a Resources folder, and LoadTexture appends the
                    // texture file name to it.
                    textureFolder = "Artworks/Character/" + pawnSetup.facialAnimationModel + "/_Tex/";
                    isReady = true;

                    // isReady is already set, so this request reaches SetSkin through
                    // OnSkinChangeRequest.
                    string skinName = PlayerParameters.getInstance().GetCurrentSkinForCharacter(pawn.pawnName);
                    if (!string.IsNullOrEmpty(skinName))
                    {
                        GameEventManager.SkinChangeRequest(pawn.pawnName, skinName);
                    }
                }
            }
        }
    }

    private Texture LoadTexture(string textureName)
    {
        Texture texture = null;

        // Returns null for an empty name or before the mesh is attached.
        if (!string.IsNullOrEmpty(textureName) && isReady)
        {
            string textureNameWithPath = textureFolder + textureName;
            texture = (Texture)Resources.Load(textureNameWithPath);
        }

        return texture;
    }

    public void SetSkin(string skinName)
    {
        if (isReady)
        {
            SkinInfo skinInfo = GameParameters.GetInstance().GetSkinInfo(pawn.pawnName, skinName);
            if (skinInfo != null)
            {
                foreach (string textureFileName in skinInfo.textureNameList)
                {
                    TexturePart texturePart = GetTexturePartFromName(textureFileName);
                    // A texture name with no part keyword, a missing material or a missing texture
                    // is skipped without a warning; only an unknown skin is logged.
                    if (texturePart != TexturePart.Count)
                    {
                        Material material = GetMaterial(skinnedMeshRenderer.gameObject, texturePart);
                        if (material != null)
                        {
                            Texture newTexture = LoadTexture(textureFileName);
                            if (newTexture != null)
                            {
                                material.mainTexture = newTexture;
                            }
                        }
                    }
                }
            }
            else
            {
                Debug.LogWarning("Skin " + skinName + " not found for " + pawn.pawnName);
            }
        }
        else
        {
            Debug.LogWarning(pawn.ToString() + " not ready to change skins");
        }
    }

    private void OnSkinChangeRequest(string pawnName, string skinName)
    {
        // Matching is by pawn name, so every pawn with that name changes skin.
        if (String.Equals(pawn.pawnName, pawnName))
        {
            SetSkin(skinName);
        }
    }
}
