using UnityEngine;
using Xunit;

public class AllAreaDataTests : GameTest
{
    private static AreaDefinition Area(int levels)
    {
        AreaDefinition area = ScriptableObject.CreateInstance<AreaDefinition>();
        EngineHost.SetField(area, "m_numLevels", levels);
        return area;
    }

    [Fact]
    public void LevelsMapToTheirAreas()
    {
        AreaDefinition first = Area(10);
        AreaDefinition second = Area(5);
        AllAreaData data = ScriptableObject.CreateInstance<AllAreaData>();
        EngineHost.SetField(data, "m_areaDefinitions", new[] { first, second });

        Assert.Same(second, data.GetAreaDefinitionFor(12));
        Assert.Equal(1, data.GetAreaIndexFor(12));
        Assert.Equal(10, data.GetStartLevelIndexForAreaDefinition(second));
        Assert.Null(data.GetAreaDefinitionFor(15));
        Assert.Equal(1, data.GetAreaIndexFor(15));
    }
}
