/*
 * Asset holding a map's board templates in level order and its lock conditions. The lookup prefers
 * an asset-bundle version of a board over the built-in one.
 */
using UnityEngine;
using System;

public class MapTemplate : ScriptableObject
{
    [SerializeField]
    public BoardTemplate[] m_boardTemplates;

    [SerializeField]
    public MapTemplateLockCondition[] m_lockConditions;

    /// <summary>
    /// Returns null for an index at or past the array length, or for an empty slot. Otherwise the
    /// catalogue is asked for an asset of the same name, and its result wins when non-null.
    /// </summary>
    public BoardTemplate GetBoardForLevelIndex(int levelIndex)
    {
        if (m_boardTemplates.Length > levelIndex)
        {
            BoardTemplate ret = m_boardTemplates[levelIndex];
            if (ret != null)
            {
                BoardTemplate updatedBoard = (BoardTemplate)ZalviZo.Singleton<AssetVersionCatalogue>.Instance.LoadFromAssetBundles(ret.name);
                if (updatedBoard != null)
                {
                    DebugLog.Log("[LevelReference] Found an updated version of " + ret.name);
                    return updatedBoard;
                }
                else
                {
                    return ret;
                }
            }
            else
            {
                return null;
            }
        }
        else
        {
            return null;
        }
    }

    public int TotalNumberOfLevels()
    {
        // Counts array slots, including empty ones.
        return m_boardTemplates.Length;
    }

    public void SortLevels()
    {
        // Orders boards by asset name with string CompareTo, so "Level10" sorts before "Level2",
        // and level indices then follow that name order.
        Array.Sort(m_boardTemplates, (a, b) => a.name.CompareTo(b.name));
    }
}
