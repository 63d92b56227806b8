using System.IO;
using System.Text;

// Real files, UTF-8 text. Save data goes through a temporary file so a failed write keeps the old save.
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
