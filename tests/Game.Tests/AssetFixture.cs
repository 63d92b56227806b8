/*
 * Builds the asset-system test world: the boot scene's arbitrator with built-in groups, named
 * asset groups, bundles already registered as loaded, and downloadable records published to the
 * test Parse server. GameTest's setters fill private serialized fields, so fixtures never go
 * through an inspector. Boot must run before the next Step, because the arbitrator's Start reads
 * the groups then. Publish writes any cached file before the edit callback runs and before the
 * record reaches the server.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using Parse;
using UnityEngine;
using Object = UnityEngine.Object;

// A record whose read-only file fields a test fills, as the server would.
public class AssetRecord : DownloadableAsset
{
    /// <summary>
    /// Passes value and name to SetProperty in that order and returns the record, so several fields
    /// can be chained in one expression.
    /// </summary>
    public AssetRecord Set<T>(string property, T value)
    {
        SetProperty(value, property);
        return this;
    }
}

public static class AssetFixture
{
    // The boot scene with the arbitrator's built-in groups filled; Start runs in the next Step.
    public static void Boot(params AssetGroup[] builtIn)
    {
        // Builds the boot scene and writes the array into the arbitrator's private built-in group
        // field before any frame has run.
        GameTest.Set(global::Boot.Build().GetComponent<AssetArbitrator>(), "m_assetGroupBuiltIn", builtIn);
    }

    public static T Named<T>(string name) where T : ScriptableObject
    {
        // CreateInstance gives an unsaved ScriptableObject; the name is set so code that matches
        // assets by name can find it.
        T asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        return asset;
    }

    public static AssetGroup Group(params Object[] assets)
    {
        // Every group is named "Group"; the assets go into m_assetList as given, and a call with
        // no arguments stores an empty array.
        return GameTest.Set(Named<AssetGroup>("Group"), "m_assetList", assets);
    }

    public static void Download(string bundle, params AssetGroup[] groups)
    {
        // Registers the groups under the bundle name, as though that bundle had finished loading.
        AssetVersionCatalogue.Instance.AddLoadedAssetBundle(bundle, groups);
    }

    public static byte[] Gzip(string text)
    {
        // The MemoryStream is read only after the GZipStream is disposed, because disposing
        // flushes the gzip trailer; ToArray still works on the closed MemoryStream.
        MemoryStream stream = new MemoryStream();
        using (GZipStream zip = new GZipStream(stream, CompressionMode.Compress))
        {
            zip.Write(Encoding.UTF8.GetBytes(text));
        }
        return stream.ToArray();
    }

    // A record for app version 1.0 on the server, its file cached as a finished download leaves it.
    public static void Publish(string id, int fileVersion, byte[] file, bool compressed = false, Action<DownloadableAsset> edit = null)
    {
        DownloadableAsset record = new DownloadableAsset { FileIdentifier = id, FileVersion = fileVersion, MinVersion = 1, MaxVersion = 1, Compressed = compressed };
        // With a null file the record is published but nothing is cached, as for a download that
        // has not happened yet.
        if (file != null)
        {
            FileSystem.Provider.WriteAllBytes(record.GetPath(), FileSystem.FileType.FileCacheHighImportance, file);
        }
        // The edit runs after the file is written, so changing FileIdentifier or FileVersion here
        // leaves the cached file at the path of the first values.
        edit?.Invoke(record);
        ParseServer.Add(record);
    }

    public static void Publish(string id, int fileVersion, string text, Action<DownloadableAsset> edit = null)
    {
        // Text is stored as UTF-8 and never marked compressed; compressed files go through the
        // byte overload with Gzip output.
        Publish(id, fileVersion, Encoding.UTF8.GetBytes(text), false, edit);
    }

    public static VersionNumber Version(int major, int minor)
    {
        // Sets major, then minor, on a fresh component on its own GameObject; 2 and 5 read back as
        // "2.05".
        return GameTest.Set(new GameObject("Version").AddComponent<VersionNumber>(), "m_versionNumber", major, "m_versionNumberMinor", minor);
    }
}
