/*
 * Initialise reads the cached record list once, on first use by any public method or by Start, and
 * everything else works from m_records. Start loads the current bundles and then refreshes.
 * RefreshFromServer downloads missing files and hands the new list to SetRecords, which saves it,
 * loads bundles and offers each registration its current record. SetRecords then raises
 * OnAnyNewData if any file's current version changed. Registrations and loaded bundles live only
 * in memory, and m_isRefreshing keeps one refresh running at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Parse;
using UnityEngine;
using ZalviZo;

// The server's downloadable-asset records (fetched on Start and on resume, cached in a file), their
// files (downloaded into the cache) and the contents of loaded asset bundles. A file's current record:
// valid today and for this version, not withdrawn, file cached; the highest FileVersion wins. A current
// asset-bundle record's file is loaded as a bundle named after its FileIdentifier.
public class AssetVersionCatalogue : Singleton<AssetVersionCatalogue>
{
	private class Registration
	{
		public string m_fileIdentifier;
		public Func<DownloadableAsset, bool> m_onReceived;
		public Action<DownloadableAsset> m_onFailed;
		/// <summary>
		/// These record the last version offered, whether handled or not, so each version reaches a
		/// registration only once.
		/// </summary>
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

	// Each file's current FileVersion, to tell whether a fetch brought anything new.
	private Dictionary<string, int> m_currentFileVersions = new Dictionary<string, int>();

	// The FileVersion of each asset bundle loaded from a record, by FileIdentifier.
	private Dictionary<string, int> m_loadedBundleVersions = new Dictionary<string, int>();

	private bool m_isInitialised;
	private bool m_isRefreshing;

	public event Action OnAnyNewData;

	private void Start()
	{
		Initialise();
		LoadAssetBundles();
		RequestRefresh();
	}

	private void OnApplicationPause(bool paused)
	{
		if(!paused)
		{
			RequestRefresh();
		}
	}

	private void RequestRefresh()
	{
		// The coroutine sets m_isRefreshing before its first yield, and StartCoroutine runs it up
		// to that point. So a resume during a fetch does not start a second fetch.
		if(!m_isRefreshing)
		{
			StartCoroutine(RefreshFromServer());
		}
	}

	// onReceived hears the current record now and each newer one; one it does not handle goes to onFailed.
	public void RegisterForAsset(string fileIdentifier, Func<DownloadableAsset, bool> onReceived, Action<DownloadableAsset> onFailed = null)
	{
		Initialise();

		Registration registration = new Registration();
		registration.m_fileIdentifier = fileIdentifier;
		registration.m_onReceived = onReceived;
		registration.m_onFailed = onFailed;
		m_registrations.Add(registration);

		// A registration made after records are known hears the current one at once.
		OfferCurrentAsset(registration);
	}

	public DownloadableAsset GetCurrentAsset(string fileIdentifier)
	{
		Initialise();

		DownloadableAsset best = null;
		foreach(DownloadableAsset record in m_records)
		{
			if(record.FileIdentifier == fileIdentifier && IsUsable(record))
			{
				// The comparison is strictly greater, so when two usable records share a
				// FileVersion, the earlier one in the list wins. An unknown identifier, or one
				// with no cached file, gives null.
				if(best == null || record.FileVersion > best.FileVersion)
				{
					best = record;
				}
			}
		}
		return best;
	}

	// A bundle added again under its name replaces the earlier one and counts as the latest.
	public void AddLoadedAssetBundle(string bundleName, UnityEngine.Object[] contents)
	{
		// The replacement is appended, which makes it the first bundle LoadFromAssetBundles
		// searches.
		m_loadedBundles.RemoveAll(bundle => bundle.m_name == bundleName);

		LoadedBundle loadedBundle = new LoadedBundle();
		loadedBundle.m_name = bundleName;
		loadedBundle.m_contents = contents;
		m_loadedBundles.Add(loadedBundle);

		DebugLog.Log("[AssetVersionCatalogue] Loaded asset bundle " + bundleName + " with " + loadedBundle.m_contents.Length + " objects");

		RaiseOnAnyNewData();
	}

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

	public UnityEngine.Object LoadFromAssetBundles(string assetName)
	{
		// The search runs from the last-added bundle backwards, so a name found in several bundles
		// resolves to the latest one; null entries are skipped.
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

	// The last fetch's records, read on first use so that registrations before Start get cached files.
	private void Initialise()
	{
		if(m_isInitialised)
		{
			return;
		}
		// The flag is set before the work below, because GetCurrentFileVersions calls
		// GetCurrentAsset, which calls Initialise again and would otherwise recurse.
		m_isInitialised = true;

		// This registration happens before any DownloadableAsset is deserialized or queried.
		ParseObject.RegisterSubclass<DownloadableAsset>();

		// A missing or unreadable cache leaves the list empty, so the records come only from the
		// next fetch.
		try
		{
			string cachePath = GetCatalogueCachePath();
			if(FileSystem.Provider.Exists(cachePath, FileSystem.FileType.FileCacheHighImportance))
			{
				string json = FileSystem.Provider.ReadAllText(cachePath, FileSystem.FileType.FileCacheHighImportance);
				m_records = JsonConvert.DeserializeObject<List<DownloadableAsset>>(json);
			}
		}
		catch(Exception e)
		{
			DebugLog.LogWarning("[AssetVersionCatalogue] Could not read the cached catalogue: " + e.Message);
		}

		// These versions come from the cached records, so the first fetch counts as new only if it
		// changes a current version.
		m_currentFileVersions = GetCurrentFileVersions();
	}

	private IEnumerator RefreshFromServer()
	{
		m_isRefreshing = true;
		Initialise();

		Task<IEnumerable<DownloadableAsset>> task = new ParseQuery<DownloadableAsset>().FindAsync();
		while(!task.IsCompleted)
		{
			yield return null;
		}

		// On failure, the known records, the cache file and the loaded bundles all stay as they
		// were.
		if(task.IsFaulted || task.IsCanceled)
		{
			m_isRefreshing = false;
			DebugLog.LogWarning("[AssetVersionCatalogue] Fetching the catalogue failed, keeping " + m_records.Count + " known records");
			yield break;
		}

		List<DownloadableAsset> records = new List<DownloadableAsset>(task.Result);
		DebugLog.Log("[AssetVersionCatalogue] Fetched " + records.Count + " records");

		// A failed download leaves the file uncached, so the next refresh tries it again.
		foreach(DownloadableAsset record in records)
		{
			// Only records that could be current and have no cached file are downloaded. They are
			// fetched one after another, each awaited before the next.
			if(IsWanted(record) && !IsCached(record) && record.GetCorrectURL() != null)
			{
				WWW download = new WWW(record.GetCorrectURL());
				while(!download.isDone)
				{
					yield return null;
				}
				string error = download.error;
				// A write failure is treated like a download error: it is logged and the file is
				// left uncached.
				try
				{
					if(string.IsNullOrEmpty(error))
					{
						FileSystem.Provider.WriteAllBytes(record.GetPath(), FileSystem.FileType.FileCacheHighImportance, download.bytes);
					}
				}
				catch(Exception e)
				{
					error = e.Message;
				}
				if(!string.IsNullOrEmpty(error))
				{
					DebugLog.LogWarning("[AssetVersionCatalogue] Downloading " + record.FileIdentifier + " version " + record.FileVersion + " failed: " + error);
				}
			}
		}

		// Every fetched record is kept, downloaded or not; IsUsable filters them each time they
		// are read.
		m_isRefreshing = false;
		SetRecords(records);
	}

	private void SetRecords(List<DownloadableAsset> records)
	{
		m_records = records;
		SaveCatalogueCache();
		LoadAssetBundles();

		// This loop iterates a copy, because a handler may call RegisterForAsset, which adds to
		// m_registrations and would break iteration over the list itself.
		foreach(Registration registration in new List<Registration>(m_registrations))
		{
			OfferCurrentAsset(registration);
		}

		Dictionary<string, int> currentFileVersions = GetCurrentFileVersions();
		// The versions count as changed if any identifier appears, disappears or moves version.
		// Going from {a:2} to {a:3}, or from {a:2} to {a:2, b:1}, both count.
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
		// A registration is offered a record again only for a higher version. With 3 received, a
		// current 3 is skipped and a 4 is offered.
		if(registration.m_hasReceived && current.FileVersion <= registration.m_receivedFileVersion)
		{
			return;
		}

		// The registration is marked before the call, so a handler that throws or returns false is
		// not asked again for the same version.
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

	// Each current asset-bundle record not yet loaded at its FileVersion; one that does not load is tried again later.
	private void LoadAssetBundles()
	{
		foreach(DownloadableAsset record in m_records)
		{
			int loadedVersion;
			// Only the record that is current for its identifier is loaded, and only if that
			// version is not already loaded.
			if(record.IsAssetBundle && GetCurrentAsset(record.FileIdentifier) == record
				&& !(m_loadedBundleVersions.TryGetValue(record.FileIdentifier, out loadedVersion) && loadedVersion == record.FileVersion))
			{
				AssetBundle bundle = AssetBundle.LoadFromFile(record.GetPath());
				if(bundle == null)
				{
					DebugLog.LogWarning("[AssetVersionCatalogue] Could not load the asset bundle " + record.GetPath());
					continue;
				}
				// The version is stored only after a successful load, so a failed load is retried
				// on the next Start or SetRecords.
				m_loadedBundleVersions[record.FileIdentifier] = record.FileVersion;
				// The bundle is named by FileIdentifier, so a newer version replaces the older
				// bundle's contents.
				AddLoadedAssetBundle(record.FileIdentifier, bundle.LoadAllAssets());
			}
		}
	}

	private bool IsUsable(DownloadableAsset record)
	{
		return IsWanted(record) && IsCached(record);
	}

	private bool IsWanted(DownloadableAsset record)
	{
		return !record.HasBeenWithdrawn() && record.IsValidForCurrentDate() && record.SupportsCurrentVersion();
	}

	private bool IsCached(DownloadableAsset record)
	{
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
				// Identifiers whose records are all unusable are left out, so a withdrawn or
				// uncached file changes the count.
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
