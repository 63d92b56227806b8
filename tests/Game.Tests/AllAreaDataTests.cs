/*
 * With areas of 10 and 5 levels, level 12 is in the second area, which starts at 10, and level 15,
 * past the end, has no definition but still reports index 1.
 */
using Xunit;

public class AllAreaDataTests : GameTest
{
    [Fact]
    public void LevelsMapToTheirAreas()
    {
        AllAreaData data = MapScene.AreaData("main", new BoardTemplate[0], new[] { 10, 5 });
        AreaDefinition second = data.GetArea(1);

        Assert.Same(second, data.GetAreaDefinitionFor(12));
        Assert.Equal(1, data.GetAreaIndexFor(12));
        Assert.Equal(10, data.GetStartLevelIndexForAreaDefinition(second));
        Assert.Null(data.GetAreaDefinitionFor(15));
        Assert.Equal(1, data.GetAreaIndexFor(15));
    }
}
