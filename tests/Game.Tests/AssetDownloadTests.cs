/*
 * A throwaway folder acts as the server. Serve writes a version's file there and publishes its
 * record, and Resume sends an unpause and steps twice so the catalogue checks again. The
 * kill-switch test walks through new, missing, late and malformed files, and the bundle test
 * checks that a downloaded board replaces the one of the same name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Parse;
using UnityEngine;
using Xunit;
using static AssetFixture;

// Records whose files the catalogue downloads from the server's file: URLs into its cache.
public class AssetDownloadTests : GameTest, IDisposable
{
    private readonly string m_server = Directory.CreateTempSubdirectory("asset-server-").FullName;

    /// <summary>
    /// xUnit makes a new instance for each test and disposes it afterwards, so each test gets its
    /// own empty server folder.
    /// </summary>
    public void Dispose() => Directory.Delete(m_server, true);

    // The server's copy of the file is missing when text is null.
    private string Serve(string id, int fileVersion, string text, bool isAssetBundle = false)
    {
        string path = Path.Combine(m_server, id + fileVersion);
        if (text != null)
        {
            File.WriteAllText(path, text);
        }
        ParseServer.Add(new AssetRecord { FileIdentifier = id, FileVersion = fileVersion, MinVersion = 1, MaxVersion = 1, IsAssetBundle = isAssetBundle }.Set("FileS3", new Uri(path).AbsoluteUri));
        return path;
    }

    private static void Resume()
    {
        EngineHost.SendApplicationPause(false);
        Step(2);
    }

    [Fact]
    public void KillSwitchFileIsDownloadedANewerOneReplacesItAndAFailedDownloadOrBadJsonKeepsTheValue()
    {
        Serve("KillSwitchData", 1, "{\"m_data\":{\"HELPSHIFT_ENABLED\":false}}");
        Boot();
        List<bool> heard = new List<bool>();
        KillSwitchManager.Instance.GetIsEnabled("HELPSHIFT_ENABLED", heard.Add);
        Step(2);
        Assert.True(File.Exists(Application.persistentDataPath + "/KillSwitchData_VER_1"));

        Serve("KillSwitchData", 2, "{\"m_data\":{\"HELPSHIFT_ENABLED\":true}}");
        Resume();
        string missing = Serve("KillSwitchData", 3, null);
        Resume();
        Assert.Contains(EngineHost.LogMessages, m => m.type == LogType.Warning && m.message.Contains("KillSwitchData version 3 failed"));
        File.WriteAllText(missing, "{\"m_data\":{\"HELPSHIFT_ENABLED\":false}}");
        Resume();
        Serve("KillSwitchData", 4, "{\"m_data\":{\"HELPSHIFT_ENABLED\":tru");
        Resume();
        KillSwitchManager.Instance.GetIsEnabled("NEW_FEATURE", heard.Add);

        // The listener for HELPSHIFT_ENABLED hears each accepted file: false from version 1, true
        // from 2, nothing while 3 is missing, false once 3 appears, and nothing for the broken 4.
        // The last true is for NEW_FEATURE, a key that no file holds.
        Assert.Equal(new[] { false, true, false, true }, heard);
        Assert.Contains(EngineHost.LogMessages, m => m.type == LogType.Error && m.message.Contains("Failed to load kill switch"));
    }

    [Fact]
    public void AssetBundleRecordIsDownloadedLoadedAndItsBoardWinsInTheMapTemplate()
    {
        BoardTemplate updated = Named<BoardTemplate>("main1");
        // The bundle is registered under the cache name, which is the file identifier, _VER_ and
        // the version, as with the kill-switch file above.
        EngineHost.RegisterAssetBundle("levels_VER_1", updated);
        Serve("levels", 1, "bundle", true);
        Boot();
        MapTemplate map = Named<MapTemplate>("Map");
        map.m_boardTemplates = new[] { Named<BoardTemplate>("main0"), Named<BoardTemplate>("main1") };
        Step(2);

        Assert.Same(updated, map.GetBoardForLevelIndex(1));
    }
}
