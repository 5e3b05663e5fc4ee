/*
 * Counts a wave's enemies per type, keeping one WaveEnemyInfo entry per type in a list.
 */
using System.Collections.Generic;

public class WaveEnemyInfo
{
    public WaveEnemyInfo(int count_, string type_, int level_)
    {
        count = count_;
        type = type_;
        level = level_;
    }

    public int count { get; set; }
    public string type { get; set; }
    public int level { get; set; }
}

public class WaveInfo
{
    public WaveInfo()
    {
        this.enemyInfoList = new List<WaveEnemyInfo>();
    }

    public List<WaveEnemyInfo> enemyInfoList { get; set; }

    /// <summary>
    /// Returns 0 when no entry has this type.
    /// </summary>
    public int GetCountForType(string type)
    {
        int count = 0;
        foreach (WaveEnemyInfo enemyInfo in this.enemyInfoList)
        {
            if (enemyInfo.type == type)
            {
                count = enemyInfo.count;
                break;
            }
        }
        return count;
    }

    /// <summary>
    /// The level is used only when the type is first added; later calls only raise the existing
    /// count, so an earlier level is kept.
    /// </summary>
    public void AddEnemy(string type, int level = 1)
    {
        bool found = false;
        foreach (WaveEnemyInfo enemyInfo in this.enemyInfoList)
        {
            if (enemyInfo.type == type)
            {
                found = true;
                ++enemyInfo.count;
                break;
            }
        }

        if (!found)
        {
            WaveEnemyInfo info = new WaveEnemyInfo(1, type, level);
            this.enemyInfoList.Add(info);
        }
    }
}
