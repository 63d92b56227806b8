/// <summary>
/// Turns the app's major and minor version numbers into the forms the game uses.
/// </summary>
public static class VersionUtils
{
	/// <summary>
	/// "major.minor", for example 1 and 12 give "1.12" and 1 and 2 give "1.2".
	/// </summary>
	public static string GetVersionString(int major, int minor)
	{
		return major + "." + minor;
	}

	/// <summary>
	/// version = major + minor / 100: major 1 with minor 2 gives 1.02, with minor 20 gives 1.2.
	/// Each minor version is 0.01 apart, so the +-0.0005 tolerance of DownloadableAsset's version
	/// window only absorbs rounding and never lets a neighbouring version in (a window of 1.2 to 1.5
	/// takes minor versions 20 to 50 of major 1). Minor versions run from 0 to 99.
	/// </summary>
	public static float GetVersionFloatingPointNumber(int major, int minor)
	{
		return major + minor / 100f;
	}
}
