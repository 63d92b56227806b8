/*
 * Describes a downloadable file stored as a Parse object: its validity window, its supported app
 * version range, a withdrawal flag and where the file can be fetched, plus helpers that read the
 * locally cached copy. The cache path is built from the identifier and file version, and GetText,
 * GetBytes and RegisterLoadAsTexture all read that path through FileSystem.Provider. Only members
 * marked JsonProperty take part in JSON serialization, so the file and S3 location fields and
 * Status are left out of it.
 */
using System;
using System.IO;
using Parse;
using UnityEngine;
using ZalviZo;
using Newtonsoft.Json;
using System.Text;
using System.IO.Compression;

[ParseClassName("DownloadableAsset")]
[JsonObject(MemberSerialization.OptIn)]
public class DownloadableAsset : ParseObject 
{
	public DownloadableAsset ()
	{
	}
	
	[JsonProperty] [ParseFieldName("minVersion")]		public double 	MinVersion 					{ get { 	return GetProperty<double>(								"MinVersion");	} set { 	SetProperty<double>(value,							"MinVersion");	} }
	[JsonProperty] [ParseFieldName("maxVersion")]		public double 	MaxVersion					{ get { 	return GetProperty<double>(								"MaxVersion");	} set { 	SetProperty<double>(value,							"MaxVersion");	} }
	[JsonProperty] [ParseFieldName("fileVersion")] 		public int 		FileVersion					{ get { 	return GetProperty<int>(								"FileVersion");	} set { 	SetProperty<int>(value,								"FileVersion");	} }
	/// <summary>
	/// Nullable so an unset flag can be told apart from false; HasBeenWithdrawn treats null as not
	/// withdrawn.
	/// </summary>
	[JsonProperty] [ParseFieldName("invalidated")]		public bool? 	Invalidated 				{ get { 	return GetProperty<bool?>(								"Invalidated"); } set { 	SetProperty<bool?>(value,							"Invalidated"); } }	
	/// <summary>
	/// A null ValidFrom or ValidUntil leaves that side of the window open in IsValidForCurrentDate.
	/// </summary>
	[JsonProperty] [ParseFieldName("validFrom")] 		public DateTime? ValidFrom 					{ get { 	return GetProperty<DateTime?>(							"ValidFrom");	} set { 	SetProperty<DateTime?>(value,						"ValidFrom");	} }
	[JsonProperty] [ParseFieldName("validUntil")] 		public DateTime? ValidUntil 				{ get { 	return GetProperty<DateTime?>(							"ValidUntil");	} set { 	SetProperty<DateTime?>(value,						"ValidUntil");	} }
	[ParseFieldName("file")] 			public ParseFile File 						{ get { 	return GetProperty<ParseFile>(							"File");		} 																	}
	[ParseFieldName("fileIOS")] 			public ParseFile FileIOS 					{ get { 	return GetProperty<ParseFile>(							"FileIOS");		} 																	}
	[ParseFieldName("fileANDROID")] 		public ParseFile FileANDROID 				{ get { 	return GetProperty<ParseFile>(							"FileANDROID");	} 																	}
	[ParseFieldName("fileS3")] 			public string FileS3 						{ get { 	return GetProperty<string>(								"FileS3");		} 																	}
	[ParseFieldName("fileIOSS3")] 		public string FileIOSS3 					{ get { 	return GetProperty<string>(								"FileIOSS3");	} 																	}
	[ParseFieldName("fileANDROIDS3")]	public string FileANDROIDS3 				{ get { 	return GetProperty<string>(								"FileANDROIDS3");} 																	}
	[JsonProperty] [ParseFieldName("abTestTag")] 		public string AbTestTag 					{ get { 	return GetProperty<string>(								"AbTestTag");	} set { 	SetProperty<string>(value,							"AbTestTag");	} }

	private string m_hash;
	private string m_status;

	/// <summary>
	/// Hash and Status live only in this instance's memory rather than on the Parse object; of the
	/// two, only Hash is written to JSON.
	/// </summary>
	[JsonProperty]
	public string Hash { get { return m_hash; } set { m_hash = value; } }

	public string Status { get { return m_status; } set { m_status = value; } }

	/// <summary>
	/// Gets the correct URL.  For S3, we're trying to force HTTPS. Parse is using HTTPS by default.
	/// </summary>
	/// <returns>The correct URL.</returns>
	public string GetCorrectURL() 
	{
		ParseFile usedParseFile = null;
		string usedURL = null;
		
		usedParseFile = FileANDROID == null ? File : FileANDROID;
		usedURL = string.IsNullOrEmpty(FileANDROIDS3) ? FileS3 : FileANDROIDS3;

		if(string.IsNullOrEmpty(usedURL))
		{
			if (usedParseFile != null) 	return( usedParseFile.Url.AbsoluteUri.Replace( "http://", "https://" ) );
			else						return( null );
		}
		else							return( usedURL.Replace( "http://", "https://" ) );
	}

	[JsonProperty] [ParseFieldName("fileIdentifier")]	public string 	FileIdentifier 			{ get { return GetProperty<string>("FileIdentifier" ); } set { SetProperty<string>(value, "FileIdentifier"); } }
	[JsonProperty] [ParseFieldName("isAssetBundle")]	public bool 	IsAssetBundle			{ get { return GetProperty<bool>  ("IsAssetBundle"	); } set { SetProperty<bool>  (value, "IsAssetBundle"	); } }
	[JsonProperty] [ParseFieldName("compressed")] 		public bool		Compressed				{ get { return GetProperty<bool> ("Compressed"		); } set { SetProperty<bool> (value, "Compressed"	); } }
	
	/// <summary>
	/// A 20000-byte buffer is allocated for each instance, and GetText copies decompressed data
	/// through it in chunks.
	/// </summary>
	private static int	t_bufferSize = 20000;
	private byte[] 		t_buffer = new byte[t_bufferSize];
	private Texture2D	m_loadedTexture;
	/// <summary>
	/// Counts the callers currently sharing m_loadedTexture; DeRegisterLoadAsTexture frees the
	/// texture when this count drops to zero.
	/// </summary>
	private int 		m_textureUsers;
	
	public Texture2D RegisterLoadAsTexture()
	{
		// The first caller loads and compresses the cached image, and later callers share it and
		// only raise the count. If the file is absent, null is returned and the count is left
		// unchanged, so the next call tries the load again.
		if(m_loadedTexture == null)
		{
			try
			{
				if(FileSystem.Provider.Exists(GetPath(), FileSystem.FileType.FileCacheHighImportance))
				{
					// The 4x4 size is only a starting size, because LoadImage resizes the texture
					// to the decoded image.
					m_loadedTexture = new Texture2D(4,4, TextureFormat.RGBA32, false);
					m_loadedTexture.LoadImage(FileSystem.Provider.ReadAllBytes(GetPath(),FileSystem.FileType.FileCacheHighImportance));
					m_loadedTexture.Compress(true);
					m_textureUsers++;
				}
			}
			catch
			{
				// Any failure while reading or decoding discards the partly built texture, so the
				// next call starts the load from scratch.
				GameObject.Destroy(m_loadedTexture);
				m_loadedTexture = null;
			}
		}
		else
		{
			m_textureUsers++;
		}
		return(m_loadedTexture);
	}
	
	public void DeRegisterLoadAsTexture()
	{
		// Each call is meant to pair with a registration that returned a texture; once the count
		// reaches zero or below, the texture is destroyed.
		m_textureUsers--;
		if(m_textureUsers <= 0)
		{
			GameObject.Destroy(m_loadedTexture);
			m_loadedTexture = null;
		}
	}

	public bool IsValidForCurrentDate()
	{
		bool metMinCheck = true;
		// ValidFrom is inclusive and ValidUntil exclusive, and both are compared against UTC now,
		// so a window from F until U accepts now equal to F but not now equal to U.
		if( ValidFrom != null )
		{
			metMinCheck = DateTime.UtcNow.CompareTo( ValidFrom ) >= 0;
		}
		
		bool metMaxCheck = true;
		if( ValidUntil != null )
		{
			metMaxCheck = DateTime.UtcNow.CompareTo( ValidUntil ) < 0;
		}
		
		return metMinCheck && metMaxCheck;
	}

	public bool SupportsCurrentVersion()
	{
		float currentVersion = VersionNumber.Instance.GetVersionFloatingPointNumber();
		// The tolerance widens both ends of the range before the float comparison. For example,
		// with MinVersion 1.2 and MaxVersion 1.4, a current version of 1.4003 passes and 1.401
		// fails.
		float epsilon = 0.0005f;
		return ( currentVersion <= (float)( MaxVersion + epsilon ) ) && ( currentVersion >= (float)( MinVersion - epsilon ) );
	}

	public bool HasBeenWithdrawn()
	{
		return Invalidated != null ? (bool)Invalidated : false;
	}

	public string GetPath()
	{
		// For example, identifier levels with FileVersion 3 gives persistentDataPath/levels_VER_3,
		// so each file version is cached under its own name.
		return Application.persistentDataPath + "/" + FileIdentifier + "_VER_" + FileVersion;
	}
	public string GetText()
	{
		// Compressed files are gzip-decompressed into memory, buffer-sized chunk by chunk, until
		// Read returns 0, and the result is decoded as UTF-8. Uncompressed files are read as text
		// directly.
		if(Compressed)
		{
			byte[] bytes = FileSystem.Provider.ReadAllBytes(GetPath(),FileSystem.FileType.FileCacheHighImportance);
			MemoryStream uncompressed = new MemoryStream();
			using (var memoryStream = new MemoryStream(bytes))
			using (var gZipStream = new GZipStream(memoryStream, CompressionMode.Decompress, true))
			{
				while(true)
				{
					int bytesRead = gZipStream.Read(t_buffer, 0, t_bufferSize);
					if(bytesRead > 0)
					{
						uncompressed.Write(t_buffer, 0, bytesRead);
					}
					else
					{
						break;
					}
				}
			}
			var unzippedString = System.Text.Encoding.UTF8.GetString(uncompressed.ToArray());
			return unzippedString;
		}
		else
		{
			return FileSystem.Provider.ReadAllText(GetPath(),FileSystem.FileType.FileCacheHighImportance);
		}
	}

	public byte[] GetBytes()
	{
		byte[] 	bytes = null;
		// Read failures are swallowed, so a missing or unreadable file yields null rather than an
		// exception.
		if( ! string.IsNullOrEmpty( GetPath() ) )
		{
			try
			{
				bytes = FileSystem.Provider.ReadAllBytes(GetPath(),FileSystem.FileType.FileCacheHighImportance);
			}
			catch
			{
			}
		}
		return bytes;
	}

	public override string ToString()
	{
		return "[DownloadableAsset: FileVersion=" + FileVersion + ", " +
			   "Invalidated=" + Invalidated + ", " + 
			   "ValidFrom=" + ValidFrom + ", " +
			   "ValidUntil=" + ValidUntil + ", " +
			   "File=" + File + ", " +
			   "FileIOS=" + FileIOS + ", " +
			   "FileANDROID=" + FileANDROID + ", " +
			   "FileS3=" + FileS3 + ", " +
			   "FileIOSS3=" + FileIOSS3 + ", " +
			   "FileANDROIDS3=" + FileANDROIDS3 + ", " +
			   "Status=" + Status + ", " +
			   "FileIdentifier=" + FileIdentifier + ", " +
			   "IsAssetBundle=" + IsAssetBundle + "]";
	}
}
