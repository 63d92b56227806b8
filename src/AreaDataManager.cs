using System;
using UnityEngine;

// The area data of every level set; the first entry is the default set.
public class AreaDataManager : Singleton<AreaDataManager>
{
    [SerializeField]
    private AllAreaData[] m_allAreaData;

    // A null name means the current level set; null when no level set has that name.
    public AllAreaData GetAllAreaData(string levelSet)
    {
        string resolvedLevelSet = LevelReference.ResolveLevelSet(levelSet);

        return m_allAreaData != null ? Array.Find(m_allAreaData, allAreaData => allAreaData.GetLevelSetReference() == resolvedLevelSet) : null;
    }

    public int GetLevelProgressForLevelSet(string levelSet)
    {
        return Singleton<SaveData>.Instance.ProgressModel.GetNextLevelToComplete(levelSet);
    }

    public string GetDefaultLevelSet()
    {
        return m_allAreaData != null && m_allAreaData.Length > 0 ? m_allAreaData[0].GetLevelSetReference() : null;
    }
}
