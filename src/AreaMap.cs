using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

// The map of one area: a marker for each of its levels (in level order), the level nodes it places
// on them, the player's avatar, the start portal and the map's brightness.
public class AreaMap : MonoBehaviour
{
    [SerializeField]
    private LevelNodeMarker[] m_levelNodeMarkers;

    // Optional: the portal at the start of the first area.
    [SerializeField]
    private GameObject m_startPortal;

    // Optional: shades the map; the more of the area is done the lighter it is.
    [SerializeField]
    private tk2dSprite m_darknessSprite;

    [SerializeField]
    private float m_maxDarkness = 0.6f;

    // Where the way to the next area starts (none on the last area).
    [SerializeField]
    private Transform m_nextWorldMarker;

    private List<LevelNode> m_levelNodes = new List<LevelNode>();
    private GameObject m_playerAvatar;

    private void Start()
    {
        string levelSet = Singleton<SessionData>.Instance.GetCurrentAreaSessionData().GetCurrentLevelSet();
        MapUIReferenceBreaker references = Singleton<MapUIReferenceBreaker>.Instance;
        int firstLevelIndex = GetFirstLevelIndex();

        for (int i = 0; i < m_levelNodeMarkers.Length; i++)
        {
            GameObject node = SpawningHelpers.InstantiateUnderWithIdentityTransforms(references.GetLevelNodePrefab(), m_levelNodeMarkers[i].transform);
            node.SetActive(true);
            LevelNode levelNode = node.GetComponent<LevelNode>();
            levelNode.SetUp(firstLevelIndex + i, levelSet);
            m_levelNodes.Add(levelNode);
        }

        if (m_nextWorldMarker != null && references.GetChangeWorldPrefab() != null)
        {
            SpawningHelpers.InstantiateUnderWithIdentityTransforms(references.GetChangeWorldPrefab(), m_nextWorldMarker).SetActive(true);
        }

        m_playerAvatar = SpawningHelpers.InstantiateUnderWithIdentityTransforms(references.GetPlayerMapAvatarPrefab(), transform);
        m_playerAvatar.SetActive(true);
        PlacePlayerAvatarAtLevel(Singleton<AreaDataManager>.Instance.GetLevelProgressForLevelSet(levelSet));

        SetCurrentBrightness(true);
    }

    // The global index of the area's first level in the current level set.
    private int GetFirstLevelIndex()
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

    public Transform GetNextWorldMarker()
    {
        return m_nextWorldMarker;
    }

    // Null when the level is not on this map.
    public LevelNodeMarker GetLevelNodeWorldForIndex(int levelIndex)
    {
        int markerIndex = levelIndex - GetFirstLevelIndex();
        if (markerIndex < 0 || markerIndex >= m_levelNodeMarkers.Length)
        {
            return null;
        }

        return m_levelNodeMarkers[markerIndex];
    }

    public LevelNode GetLevelNodeForIndex(int levelIndex)
    {
        foreach (LevelNode levelNode in m_levelNodes)
        {
            if (levelNode.GetLevelIndex() == levelIndex)
            {
                return levelNode;
            }
        }

        return null;
    }

    // Brings every level node but the excluded ones up to date at once: state and stars.
    public void RefreshLevelNodes(List<LevelNode> excludedNodes)
    {
        foreach (LevelNode levelNode in m_levelNodes)
        {
            if (excludedNodes != null && excludedNodes.Contains(levelNode))
            {
                continue;
            }

            levelNode.DisplayLockedUnlockedOrCurrentState(true);
            levelNode.ShowStars(true);
        }
    }

    // At once, on the level's node (the nearest end of the map for a level off it).
    public void PlacePlayerAvatarAtLevel(int levelIndex)
    {
        int markerIndex = Mathf.Clamp(levelIndex - GetFirstLevelIndex(), 0, m_levelNodeMarkers.Length - 1);
        KillAvatarTweens();
        m_playerAvatar.transform.position = m_levelNodeMarkers[markerIndex].transform.position;
    }

    public void SetFullBright()
    {
        SetDarkness(0f);
    }

    // Shades the map by the share of its levels not yet done; friends are shown on their nodes when true.
    public void SetCurrentBrightness(bool showFriends)
    {
        int levelsDone = Singleton<AreaDataManager>.Instance.GetLevelProgressForLevelSet(null) - GetFirstLevelIndex();
        SetDarkness(m_maxDarkness * (1f - Mathf.Clamp01((float)levelsDone / m_levelNodeMarkers.Length)));

        List<PlayerStatusModel> friends = Singleton<FriendData>.Instance.GetAllFriends();
        foreach (LevelNode levelNode in m_levelNodes)
        {
            levelNode.ClearFriends();
            if (showFriends && friends != null)
            {
                levelNode.DisplayFriends(friends.FindAll(f => f.CurrentLevel == levelNode.GetLevelIndex()));
            }
        }
    }

    private void SetDarkness(float alpha)
    {
        if (m_darknessSprite != null)
        {
            m_darknessSprite.color = new Color(0, 0, 0, alpha);
        }
    }

    public void EnableStartPortal()
    {
        if (m_startPortal != null)
        {
            m_startPortal.CustomActivate(true);
        }
    }

    public void SetPlayerAvatarVisible(bool visible)
    {
        m_playerAvatar.SetActive(visible);
    }

    public IEnumerator AnimatePlayerAvatar(Transform target, float duration, EaseType easeType)
    {
        KillAvatarTweens();
        Tweener tweener = HOTween.To(m_playerAvatar.transform, duration, new TweenParms().Prop("position", target.position).Ease(easeType));
        while (!tweener.destroyed)
        {
            yield return null;
        }
    }

    public IEnumerator MovePlayerToLevel(int levelIndex, float duration, EaseType easeType)
    {
        LevelNodeMarker marker = GetLevelNodeWorldForIndex(levelIndex);
        if (marker != null)
        {
            yield return StartCoroutine(AnimatePlayerAvatar(marker.transform, duration, easeType));
        }
    }

    private void KillAvatarTweens()
    {
        foreach (Tweener tweener in HOTween.GetTweenersByTarget(m_playerAvatar.transform, false))
        {
            tweener.Kill();
        }
    }
}
