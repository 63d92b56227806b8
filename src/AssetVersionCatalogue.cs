using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Parse;
using UnityEngine;
using ZalviZo;

/// <summary>
/// Holds the server's downloadable-asset records and hands each file's current record to whoever
/// registered for it. A record is current when it is valid for today and this app version, has not
/// been withdrawn and its file is in the cache (DownloadableAsset.GetPath under
/// Application.persistentDataPath); of those, the highest FileVersion wins.
///
/// The records are fetched from Parse on Start and whenever the app comes back from a pause, and
/// are kept in a cache file so that the last known records are there before the first fetch ends.
/// The contents of loaded asset bundles are added by whoever loads them (AddLoadedAssetBundle) and
/// can then be looked up by type or by name.
/// </summary>
public class AssetVersionCatalogue : Singleton<AssetVersionCatalogue>
{
	/// <summary>
	/// Receives a file's current record. Returns whether the file was handled successfully.
	/// </summary>
	public delegate bool AssetReceivedCallback(DownloadableAsset asset);

	/// <summary>
	/// Told about a record that the AssetReceivedCallback did not handle (it returned false or
	/// threw).
	/// </summary>
	public delegate void AssetFailedCallback(DownloadableAsset asset);

	private class Registration
	{
		public string m_fileIdentifier;
		public AssetReceivedCallback m_onReceived;
		public AssetFailedCallback m_onFailed;
		public bool m_hasReceived;
		public int m_receivedFileVersion;
	}

	private class LoadedBundle
	{
		public string m_name;
		public UnityEngine.Object[] m_contents;
	}

	private const string k_catalogueCacheFileName = "AssetVersionCatalogue.json";

	private List<DownloadableAsset> m_records = new List<DownloadableAsset>();
	private List<Registration> m_registrations = new List<Registration>();
	private List<LoadedBundle> m_loadedBundles = new List<LoadedBundle>();

	// The FileVersion of each file's current record, as of the last time the records changed. Used
	// to tell whether a fetch brought anything new.
	private Dictionary<string, int> m_currentFileVersions = new Dictionary<string, int>();

	private bool m_isInitialised;
	private bool m_isRefreshing;

	/// <summary>
	/// Raised when a fetch changes any file's current record, and when an asset bundle's contents
	/// are added.
	/// </summary>
	public event Action OnAnyNewData;

	private void Start()
	{
		Initialise();
		RequestRefresh();
	}

	private void OnApplicationPause(bool paused)
	{
		if(!paused)
		{
			RequestRefresh();
		}
	}

	/// <summary>
	/// Fetches the records from the server again, unless a fetch is already under way.
	/// </summary>
	public void RequestRefresh()
	{
		if(!m_isRefreshing)
		{
			StartCoroutine(RefreshFromServer());
		}
	}

	/// <summary>
	/// Calls onReceived with the file's current record now, if there is one, and again each time a
	/// record with a higher FileVersion becomes current. A record that onReceived does not handle
	/// is passed to onFailed (when given) and is not offered again.
	/// </summary>
	public void RegisterForAsset(string fileIdentifier, AssetReceivedCallback onReceived, AssetFailedCallback onFailed = null)
	{
		if(string.IsNullOrEmpty(fileIdentifier) || onReceived == null)
		{
			DebugLog.LogError("[AssetVersionCatalogue] RegisterForAsset needs a file identifier and a callback");
			return;
		}

		Initialise();

		Registration registration = new Registration();
		registration.m_fileIdentifier = fileIdentifier;
		registration.m_onReceived = onReceived;
		registration.m_onFailed = onFailed;
		m_registrations.Add(registration);

		OfferCurrentAsset(registration);
	}

	/// <summary>
	/// The file's current record, or null when no record of it is usable now.
	/// </summary>
	public DownloadableAsset GetCurrentAsset(string fileIdentifier)
	{
		Initialise();

		DownloadableAsset best = null;
		foreach(DownloadableAsset record in m_records)
		{
			if(record.FileIdentifier == fileIdentifier && IsUsable(record))
			{
				if(best == null || record.FileVersion > best.FileVersion)
				{
					best = record;
				}
			}
		}
		return best;
	}

	/// <summary>
	/// Adds the objects of a loaded asset bundle. A bundle added again under the same name replaces
	/// its earlier contents and counts as the latest loaded.
	/// </summary>
	public void AddLoadedAssetBundle(string bundleName, UnityEngine.Object[] contents)
	{
		m_loadedBundles.RemoveAll(bundle => bundle.m_name == bundleName);

		LoadedBundle loadedBundle = new LoadedBundle();
		loadedBundle.m_name = bundleName;
		loadedBundle.m_contents = contents ?? new UnityEngine.Object[0];
		m_loadedBundles.Add(loadedBundle);

		DebugLog.Log("[AssetVersionCatalogue] Loaded asset bundle " + bundleName + " with " + loadedBundle.m_contents.Length + " objects");

		RaiseOnAnyNewData();
	}

	/// <summary>
	/// Every object of type T in the loaded asset bundles, in the order the bundles were loaded.
	/// </summary>
	public List<T> LoadAllFromAssetBundles<T>() where T : UnityEngine.Object
	{
		List<T> found = new List<T>();
		foreach(LoadedBundle bundle in m_loadedBundles)
		{
			foreach(UnityEngine.Object content in bundle.m_contents)
			{
				T typed = content as T;
				if(typed != null)
				{
					found.Add(typed);
				}
			}
		}
		return found;
	}

	/// <summary>
	/// The object of that name in the most recently loaded bundle that has one, or null.
	/// </summary>
	public UnityEngine.Object LoadFromAssetBundles(string assetName)
	{
		for(int i = m_loadedBundles.Count - 1; i >= 0; i--)
		{
			foreach(UnityEngine.Object content in m_loadedBundles[i].m_contents)
			{
				if(content != null && content.name == assetName)
				{
					return content;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Loads the records cached by the last fetch. Done when the catalogue is first used, so that
	/// registrations made before its Start already get the cached files.
	/// </summary>
	private void Initialise()
	{
		if(m_isInitialised)
		{
			return;
		}
		m_isInitialised = true;

		ParseObject.RegisterSubclass<DownloadableAsset>();

		try
		{
			string cachePath = GetCatalogueCachePath();
			if(FileSystem.Provider.Exists(cachePath, FileSystem.FileType.FileCacheHighImportance))
			{
				string json = FileSystem.Provider.ReadAllText(cachePath, FileSystem.FileType.FileCacheHighImportance);
				List<DownloadableAsset> cached = JsonConvert.DeserializeObject<List<DownloadableAsset>>(json);
				if(cached != null)
				{
					m_records = cached;
					m_records.RemoveAll(record => record == null);
				}
			}
		}
		catch(Exception e)
		{
			DebugLog.LogWarning("[AssetVersionCatalogue] Could not read the cached catalogue: " + e.Message);
		}

		m_currentFileVersions = GetCurrentFileVersions();
	}

	private IEnumerator RefreshFromServer()
	{
		m_isRefreshing = true;
		Initialise();

		Task<IEnumerable<DownloadableAsset>> task = null;
		try
		{
			task = new ParseQuery<DownloadableAsset>().FindAsync();
		}
		catch(Exception e)
		{
			DebugLog.LogWarning("[AssetVersionCatalogue] Could not start the catalogue query: " + e.Message);
		}

		while(task != null && !task.IsCompleted)
		{
			yield return null;
		}

		m_isRefreshing = false;

		if(task == null || task.IsFaulted || task.IsCanceled || task.Result == null)
		{
			DebugLog.LogWarning("[AssetVersionCatalogue] Fetching the catalogue failed, keeping " + m_records.Count + " known records");
			yield break;
		}

		List<DownloadableAsset> records = new List<DownloadableAsset>();
		foreach(DownloadableAsset record in task.Result)
		{
			if(record != null)
			{
				records.Add(record);
			}
		}

		DebugLog.Log("[AssetVersionCatalogue] Fetched " + records.Count + " records");
		SetRecords(records);
	}

	private void SetRecords(List<DownloadableAsset> records)
	{
		m_records = records;
		SaveCatalogueCache();

		foreach(Registration registration in new List<Registration>(m_registrations))
		{
			OfferCurrentAsset(registration);
		}

		Dictionary<string, int> currentFileVersions = GetCurrentFileVersions();
		bool changed = currentFileVersions.Count != m_currentFileVersions.Count;
		foreach(KeyValuePair<string, int> pair in currentFileVersions)
		{
			int previousVersion;
			if(!m_currentFileVersions.TryGetValue(pair.Key, out previousVersion) || previousVersion != pair.Value)
			{
				changed = true;
			}
		}
		m_currentFileVersions = currentFileVersions;

		if(changed)
		{
			RaiseOnAnyNewData();
		}
	}

	private void OfferCurrentAsset(Registration registration)
	{
		DownloadableAsset current = GetCurrentAsset(registration.m_fileIdentifier);
		if(current == null)
		{
			return;
		}
		if(registration.m_hasReceived && current.FileVersion <= registration.m_receivedFileVersion)
		{
			return;
		}

		registration.m_hasReceived = true;
		registration.m_receivedFileVersion = current.FileVersion;

		bool handled = false;
		try
		{
			handled = registration.m_onReceived(current);
		}
		catch(Exception e)
		{
			DebugLog.LogError("[AssetVersionCatalogue] Handling " + current + " threw: " + e);
		}

		if(!handled)
		{
			DebugLog.LogWarning("[AssetVersionCatalogue] " + registration.m_fileIdentifier + " version " + current.FileVersion + " was not handled");
			if(registration.m_onFailed != null)
			{
				registration.m_onFailed(current);
			}
		}
	}

	private bool IsUsable(DownloadableAsset record)
	{
		if(record.HasBeenWithdrawn() || !record.IsValidForCurrentDate())
		{
			return false;
		}
		if(VersionNumber.Instance == null)
		{
			DebugLog.LogWarning("[AssetVersionCatalogue] No VersionNumber, so no record supports this version");
			return false;
		}
		if(!record.SupportsCurrentVersion())
		{
			return false;
		}
		return FileSystem.Provider.Exists(record.GetPath(), FileSystem.FileType.FileCacheHighImportance);
	}

	private Dictionary<string, int> GetCurrentFileVersions()
	{
		Dictionary<string, int> versions = new Dictionary<string, int>();
		foreach(DownloadableAsset record in m_records)
		{
			string fileIdentifier = record.FileIdentifier;
			if(fileIdentifier != null && !versions.ContainsKey(fileIdentifier))
			{
				DownloadableAsset current = GetCurrentAsset(fileIdentifier);
				if(current != null)
				{
					versions[fileIdentifier] = current.FileVersion;
				}
			}
		}
		return versions;
	}

	private void SaveCatalogueCache()
	{
		try
		{
			string json = JsonConvert.SerializeObject(m_records);
			FileSystem.Provider.WriteAllText(GetCatalogueCachePath(), FileSystem.FileType.FileCacheHighImportance, json);
		}
		catch(Exception e)
		{
			DebugLog.LogWarning("[AssetVersionCatalogue] Could not write the catalogue cache: " + e.Message);
		}
	}

	private string GetCatalogueCachePath()
	{
		return Application.persistentDataPath + "/" + k_catalogueCacheFileName;
	}

	private void RaiseOnAnyNewData()
	{
		if(OnAnyNewData != null)
		{
			OnAnyNewData();
		}
	}
}
