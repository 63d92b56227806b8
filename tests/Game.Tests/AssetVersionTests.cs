/*
 * Checks that a minor of 5 is padded to two digits, giving 2.05 both as text and as a float.
 */
using Xunit;

public class AssetVersionTests : GameTest
{
    [Fact]
    public void VersionStringAndNumberFromMajorAndMinor()
    {
        VersionNumber version = AssetFixture.Version(2, 5);

        Assert.Equal("2.05", version.GetVersionString());
        Assert.Equal(2.05f, version.GetVersionFloatingPointNumber());
    }
}
