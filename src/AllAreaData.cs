/*
 * Treats levels as one running sequence across the areas in array order, so a global level index
 * maps to an area by adding up each earlier area's level count. The map template, level set name
 * and completion reward are returned as stored.
 */
using UnityEngine;

[System.Serializable]
public class RewardCooldownBonus
{
	public int m_numberOfStars;
	public int m_cooldownTotalHours;
}

[System.Serializable]
public class AllAreaData : ScriptableObject
{
	[SerializeField]
	private MapTemplate m_mapTemplate;

	[SerializeField]
	private AreaDefinition[] m_areaDefinitions;

	[SerializeField]
	private string m_levelSetReference;

	[SerializeField]
	private PlayerReward m_playerReward;

	public MapTemplate GetMapTemplate()
	{
		return m_mapTemplate;
	}

	public PlayerReward GetCompletionReward()
	{
		return m_playerReward;
	}

	public string GetLevelSetReference()
	{
		return m_levelSetReference;
	}

	public AreaDefinition GetArea(int index)
	{
		return m_areaDefinitions[index];
	}

	public int GetNumAreas()
	{
		return m_areaDefinitions.Length;
	}

	/// <summary>
	/// With areas of 10, 12 and 8 levels the third starts at 22; matching is by reference, and an
	/// area not in the array gets the total, 30.
	/// </summary>
	public int GetStartLevelIndexForAreaDefinition(AreaDefinition ad)
    {        
        int levelCounter = 0;
        foreach(AreaDefinition eachArea in m_areaDefinitions)
        {
            if (eachArea == ad)
            {
                return levelCounter;
            }

            levelCounter += eachArea.GetNumLevels();

        }        
        return levelCounter;
    }

	/// <summary>
	/// Level 15 fails 15 &lt; 10, passes 15 &lt; 22 and returns the second area; an index of 30 or
	/// more returns null.
	/// </summary>
	public AreaDefinition GetAreaDefinitionFor (int levelIndex)
    {        
        int counter = 0;
        int index = 0;
        foreach(AreaDefinition eachArea in m_areaDefinitions)
        {
            if (levelIndex < (counter + eachArea.GetNumLevels()))
            {
                return eachArea;
            }
            
            index++;   
            counter += eachArea.GetNumLevels();
        }
        
        return null;
    }

	public int GetAreaIndexFor (int levelIndex)
    {        
        int counter = 0;
        int index = 0;
        foreach(AreaDefinition eachArea in m_areaDefinitions)
        {
            if (levelIndex < (counter + eachArea.GetNumLevels()))
            {
                return index;
            }
            
            index++;   
            counter += eachArea.GetNumLevels();
        }
        // Past the last level this gives the last area's index.
        return m_areaDefinitions.Length-1;
    }
}
