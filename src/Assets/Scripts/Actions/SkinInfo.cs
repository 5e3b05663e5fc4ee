/*
 * Holds one skin's name, the texture file names it applies, its price and lock state, and
 * per-store purchase ids.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkinInfo
{
    public SkinInfo(string name_, List<string> textureNameList_)
    {
        name = name_;
        textureNameList = textureNameList_;
    }
    public string name { get; set; }
    public List<string> textureNameList { get; set; }

    public string appleId;
    public string androidId;
    public string amazonId;

    public PlayerParameters.EStatusLocked initialStatusLocked { get; set; }
    public int cost { get; set; }
    public bool costsFists { get; set; }
    public bool costsRealMoney { get; set; }

    /// <summary>
    /// Returns the Amazon id when Tweakables.useAmazonIAPInsteadOfGooglePlay is set, otherwise the
    /// Android id; appleId is not read here.
    /// </summary>
    public string GetId()
    {
        if (Tweakables.useAmazonIAPInsteadOfGooglePlay)
        {
            return amazonId;
        }

        return androidId;
    }
}
