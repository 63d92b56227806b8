// The level set (the default one until chosen) and the area of it that the player is in.
public class AreaSessionData
{
    private int m_areaDefinitionIndex;
    private string m_currentLevelSet;

    public int GetAreaDefinitionIndex()
    {
        return m_areaDefinitionIndex;
    }

    public void SetAreaDefinitionIndex(int areaDefinitionIndex)
    {
        m_areaDefinitionIndex = areaDefinitionIndex;
    }

    // Null when there is no AreaDataManager either.
    public string GetCurrentLevelSet()
    {
        if (m_currentLevelSet != null)
        {
            return m_currentLevelSet;
        }

        AreaDataManager areaDataManager = AreaDataManager.Instance;
        return areaDataManager != null ? areaDataManager.GetDefaultLevelSet() : null;
    }

    public void SetCurrentLevelSetName(string levelSet)
    {
        m_currentLevelSet = levelSet;
    }

    public AreaDefinition GetCurrentlySelectedAreaDefinition()
    {
        return AreaDataManager.Instance.GetAllAreaData(GetCurrentLevelSet()).GetArea(m_areaDefinitionIndex);
    }

    public bool GetIsEventArea()
    {
        return GetCurrentlySelectedAreaDefinition().GetIsEventArea();
    }
}
