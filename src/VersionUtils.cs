public static class VersionUtils
{
	public static string GetVersionString(int major, int minor)
	{
		// The minor in two digits, as the number reads it: 2.05 for minor 5.
		return major + "." + minor.ToString("00");
	}

	// major + minor / 100 (minor 0..99): 1.20 is 1.2, so a 1.2-1.5 window takes minor 20 to 50.
	public static float GetVersionFloatingPointNumber(int major, int minor)
	{
		return major + minor / 100f;
	}
}
