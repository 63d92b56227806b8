using UnityEngine;

/// <summary>
/// Holds the area data of every level set and answers which one belongs to a level set name. The
/// first entry is the default level set.
/// </summary>
public class AreaDataManager : Singleton<AreaDataManager>
{
    [SerializeField]
    private AllAreaData[] m_allAreaData;

    /// <summary>
    /// The area data whose level set reference is the given name; a null name means the current
    /// level set (see LevelReference.ResolveLevelSet). Null when no level set has that name.
    /// </summary>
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

    /// <summary>
    /// The index of the next level to complete in the level set (null = the current one): every
    /// level below it has been completed.
    /// </summary>
    public int GetLevelProgressForLevelSet(string levelSet)
    {
        return Singleton<SaveData>.Instance.ProgressModel.GetNextLevelToComplete(levelSet);
    }

    /// <summary>
    /// The level set of the first area data, or null when there is none.
    /// </summary>
    public string GetDefaultLevelSet()
    {
        if (m_allAreaData != null && m_allAreaData.Length > 0 && m_allAreaData[0] != null)
        {
            return m_allAreaData[0].GetLevelSetReference();
        }

        return null;
    }
}
