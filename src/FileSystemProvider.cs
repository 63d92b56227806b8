/*
 * FileType plays no part here; every path goes to System.IO as given.
 */
using System.IO;
using System.Text;

// Real files, UTF-8 text.
public class FileSystemProvider
{
	public bool Exists(string path, FileSystem.FileType fileType)
	{
		return File.Exists(path);
	}

	public string ReadAllText(string path, FileSystem.FileType fileType)
	{
		return File.ReadAllText(path, Encoding.UTF8);
	}

	public byte[] ReadAllBytes(string path, FileSystem.FileType fileType)
	{
		return File.ReadAllBytes(path);
	}

	public void WriteAllText(string path, FileSystem.FileType fileType, string contents)
	{
		// Text is written as UTF-8 without a byte-order mark.
		WriteAllBytes(path, fileType, new UTF8Encoding(false).GetBytes(contents));
	}

	public void WriteAllBytes(string path, FileSystem.FileType fileType, byte[] bytes)
	{
		// The parent directory is created first, so writing into a new folder works.
		Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
		File.WriteAllBytes(path, bytes);
	}

	public void Delete(string path, FileSystem.FileType fileType)
	{
		// File.Delete does not throw when the file is absent.
		File.Delete(path);
	}
}
