// File access for saves and cached downloads; paths are full (callers prefix persistentDataPath).
public static class FileSystem
{
	public enum FileType
	{
		SaveData,
		FileCacheHighImportance
	}

	public static FileSystemProvider Provider { get; } = new FileSystemProvider();
}
