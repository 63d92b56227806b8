using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// The map of one area: a marker for each of its levels (in level order), the level nodes placed
/// on them, the player's avatar, the start portal and the map's brightness.
/// </summary>
public class AreaMap : MonoBehaviour
{
    [SerializeField]
    private LevelNodeMarker[] m_levelNodeMarkers;

    private List<LevelNode> m_levelNodes = new List<LevelNode>();

    /// <summary>
    /// The global index of the area's first level in the current level set.
    /// </summary>
    public int GetFirstLevelIndex()
    {
        AreaSessionData areaSessionData = Singleton<SessionData>.Instance.GetCurrentAreaSessionData();
        AllAreaData allAreaData = Singleton<AreaDataManager>.Instance.GetAllAreaData(areaSessionData.GetCurrentLevelSet());
        return allAreaData.GetStartLevelIndexForAreaDefinition(areaSessionData.GetCurrentlySelectedAreaDefinition());
    }

    public LevelNodeMarker GetFirstLevelNodeWorld()
    {
        return m_levelNodeMarkers[0];
    }

    public LevelNodeMarker GetLastLevelNodeWorld()
    {
        return m_levelNodeMarkers[m_levelNodeMarkers.Length - 1];
    }

    /// <summary>
    /// The marker of the level (a global index); null when the level is not on this map.
    /// </summary>
    public LevelNodeMarker GetLevelNodeWorldForIndex(int levelIndex)
    {
        int markerIndex = levelIndex - GetFirstLevelIndex();
        if (markerIndex < 0 || markerIndex >= m_levelNodeMarkers.Length)
        {
            return null;
        }

        return m_levelNodeMarkers[markerIndex];
    }

    /// <summary>
    /// The level node of the level (a global index); null when there is none on this map.
    /// </summary>
    public LevelNode GetLevelNodeForIndex(int levelIndex)
    {
        foreach (LevelNode levelNode in m_levelNodes)
        {
            if (levelNode != null && levelNode.GetLevelIndex() == levelIndex)
            {
                return levelNode;
            }
        }

        return null;
    }

    /// <summary>
    /// Brings every level node but the excluded ones up to date at once: state and stars.
    /// </summary>
    public void RefreshLevelNodes(List<LevelNode> excludedNodes)
    {
        foreach (LevelNode levelNode in m_levelNodes)
        {
            if (levelNode == null || (excludedNodes != null && excludedNodes.Contains(levelNode)))
            {
                continue;
            }

            levelNode.DisplayLockedUnlockedOrCurrentState(true);
            levelNode.ShowStars(true);
        }
    }

    /// <summary>
    /// Lights the whole map.
    /// </summary>
    public void SetFullBright()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Lights the map as far as the player's progress (and shows friends' avatars when true).
    /// </summary>
    public void SetCurrentBrightness(bool showFriends)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Shows the portal at the start of the first area.
    /// </summary>
    public void EnableStartPortal()
    {
        throw new NotImplementedException();
    }

    public void SetPlayerAvatarVisible(bool visible)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Moves the player's avatar to the target over the duration; ends when it arrives.
    /// </summary>
    public IEnumerator AnimatePlayerAvatar(Transform target, float duration, EaseType easeType)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Moves the player's avatar to the level's node over the duration; ends when it arrives.
    /// </summary>
    public IEnumerator MovePlayerToLevel(int levelIndex, float duration, EaseType easeType)
    {
        throw new NotImplementedException();
    }
}
