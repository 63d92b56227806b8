// File access for saves and cached downloads; paths are full (callers prefix persistentDataPath).
public static class FileSystem
{
	public enum FileType
	{
		SaveData,
		FileCacheHighImportance
	}

	private static readonly FileSystemProvider s_provider = new FileSystemProvider();

	public static FileSystemProvider Provider
	{
		get { return s_provider; }
	}
}
