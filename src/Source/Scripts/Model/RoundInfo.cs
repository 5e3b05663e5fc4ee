/*
 * Plain data holder for one round: its waves, bronze/silver/gold scores, prefab names, endless
 * enemy level and dialog.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoundInfo
{
    public RoundInfo()
    {
        // Starts empty, not null, so callers can add waves at once.
        this.waveInfoList = new List<WaveInfo>();
    }

    public List<WaveInfo> waveInfoList { get; set; }
	
	public int bronzeScore;
	public int silverScore;
	public int goldScore;
	public string backgroundPrefabName;
	public string musicPrefabName;
    public int enemyLevelEndless;
	public string dialog;
}
