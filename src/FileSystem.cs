// File access for saves and cached downloads; paths are full (callers prefix persistentDataPath).
public static class FileSystem
{
	public enum FileType
	{
		SaveData,
		FileCacheHighImportance
	}

	private static FileSystemProvider s_provider;

	// Setting null goes back to a plain file provider.
	public static FileSystemProvider Provider
	{
		get
		{
			if(s_provider == null)
			{
				s_provider = new FileSystemProvider();
			}
			return s_provider;
		}
		set
		{
			s_provider = value;
		}
	}
}
