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

        if (m_allAreaData != null)
        {
            foreach (AllAreaData allAreaData in m_allAreaData)
            {
                if (allAreaData != null && allAreaData.GetLevelSetReference() == resolvedLevelSet)
                {
                    return allAreaData;
                }
            }
        }

        return null;
    }

    public int GetLevelProgressForLevelSet(string levelSet)
    {
        return Singleton<SaveData>.Instance.ProgressModel.GetNextLevelToComplete(levelSet);
    }

    public string GetDefaultLevelSet()
    {
        if (m_allAreaData != null && m_allAreaData.Length > 0 && m_allAreaData[0] != null)
        {
            return m_allAreaData[0].GetLevelSetReference();
        }

        return null;
    }
}
