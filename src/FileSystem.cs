/// <summary>
/// The game's file access. Every read and write of saved data and cached downloads goes through
/// Provider, with full paths (callers prefix Application.persistentDataPath) and the kind of file,
/// so that the storage can be swapped for another provider.
/// </summary>
public static class FileSystem
{
	/// <summary>
	/// What a file holds. Save data is the player's own state and is written so that a failed
	/// write never leaves a half-written file; cache files can be downloaded again.
	/// </summary>
	public enum FileType
	{
		SaveData,
		FileCacheHighImportance
	}

	private static FileSystemProvider s_provider;

	/// <summary>
	/// The provider in use. A plain file provider is made on first use; setting null goes back to
	/// it.
	/// </summary>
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
