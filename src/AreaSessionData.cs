/// <summary>
/// The level set and the area of it that the player is in. Until a level set is chosen it is the
/// default level set (the first one of AreaDataManager).
/// </summary>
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

    /// <summary>
    /// The chosen level set, or the default one while none is chosen (null when there is no
    /// AreaDataManager either).
    /// </summary>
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

    /// <summary>
    /// The area at the current index of the current level set's area data.
    /// </summary>
    public AreaDefinition GetCurrentlySelectedAreaDefinition()
    {
        return AreaDataManager.Instance.GetAllAreaData(GetCurrentLevelSet()).GetArea(m_areaDefinitionIndex);
    }

    public bool GetIsEventArea()
    {
        AreaDefinition areaDefinition = GetCurrentlySelectedAreaDefinition();
        return areaDefinition != null && areaDefinition.GetIsEventArea();
    }
}
