using System.IO;
using System.Text;

/// <summary>
/// Reads and writes real files. The folder of a file is created when it is written. Text is UTF-8.
/// Save data is first written to a temporary file beside it and then moved into place, so a write
/// that fails part way leaves the previous save intact; cache files are written directly.
/// </summary>
public class FileSystemProvider
{
	private const string k_tempSuffix = ".tmp";

	public virtual bool Exists(string path, FileSystem.FileType fileType)
	{
		return File.Exists(path);
	}

	public virtual string ReadAllText(string path, FileSystem.FileType fileType)
	{
		return File.ReadAllText(path, Encoding.UTF8);
	}

	public virtual byte[] ReadAllBytes(string path, FileSystem.FileType fileType)
	{
		return File.ReadAllBytes(path);
	}

	public virtual void WriteAllText(string path, FileSystem.FileType fileType, string contents)
	{
		WriteAllBytes(path, fileType, new UTF8Encoding(false).GetBytes(contents ?? ""));
	}

	public virtual void WriteAllBytes(string path, FileSystem.FileType fileType, byte[] bytes)
	{
		CreateFolderFor(path);

		if(fileType == FileSystem.FileType.SaveData)
		{
			string tempPath = path + k_tempSuffix;
			File.WriteAllBytes(tempPath, bytes ?? new byte[0]);
			File.Move(tempPath, path, true);
		}
		else
		{
			File.WriteAllBytes(path, bytes ?? new byte[0]);
		}
	}

	/// <summary>
	/// Deleting a file that is not there does nothing.
	/// </summary>
	public virtual void Delete(string path, FileSystem.FileType fileType)
	{
		if(File.Exists(path))
		{
			File.Delete(path);
		}
	}

	private static void CreateFolderFor(string path)
	{
		string folder = Path.GetDirectoryName(Path.GetFullPath(path));
		if(!string.IsNullOrEmpty(folder))
		{
			Directory.CreateDirectory(folder);
		}
	}
}
