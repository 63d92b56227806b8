using Xunit;

public class AssetVersionTests : GameTest
{
    [Theory]
    [InlineData(1, 20, "1.20", 1.2f)]
    [InlineData(2, 5, "2.5", 2.05f)]
    public void VersionStringAndNumber_FromMajorAndMinor(int major, int minor, string text, float number)
    {
        VersionNumber version = AssetFixture.Version(major, minor);

        Assert.Equal(text, version.GetVersionString());
        Assert.Equal(number, version.GetVersionFloatingPointNumber());
    }
}
