/*
 * Takes one downloadable record from the cache to its uses, then checks the rules for which record
 * the catalogue hands out: the newest cached one that is not withdrawn and lies inside its date
 * and app-version windows. It also checks which file field supplies the URL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Parse;
using UnityEngine;
using Xunit;
using static AssetFixture;

public class AssetDownloadableTests : GameTest
{
    [Fact]
    public void CachedFileReachesRegistrantAsTextBytesAndSharedTexture()
    {
        // The accented text, repeated 10000 times and published gzipped, checks that GetText both
        // decompresses and decodes beyond ASCII.
        string longText = string.Concat(Enumerable.Repeat("pièce ", 10000));
        Publish("Offer", 3, Gzip(longText), true);
        byte[] png = new Texture2D(2, 3, TextureFormat.RGBA32, false).EncodeToPNG();
        Publish("Banner", 1, png);
        Boot();
        Step();
        DownloadableAsset text = null;
        DownloadableAsset image = null;
        AssetVersionCatalogue.Instance.RegisterForAsset("Offer", da => { text = da; return true; });
        AssetVersionCatalogue.Instance.RegisterForAsset("Banner", da => { image = da; return true; });

        Assert.Equal(Application.persistentDataPath + "/Offer_VER_3", text.GetPath());
        Assert.Equal(longText, text.GetText());
        Assert.Equal(png, image.GetBytes());
        Texture2D texture = image.RegisterLoadAsTexture();
        Assert.Equal(3, texture.height);
        // Registering twice gives the same texture, so it takes two deregistrations and a Step to
        // destroy it, and the next registration loads a fresh one.
        Assert.Same(texture, image.RegisterLoadAsTexture());
        image.DeRegisterLoadAsTexture();
        Step();
        Assert.False(texture == null);
        image.DeRegisterLoadAsTexture();
        Step();
        Assert.True(texture == null);
        Assert.NotSame(texture, image.RegisterLoadAsTexture());
        // A record with no cached file gives null for both bytes and texture instead of throwing.
        Assert.Null(new DownloadableAsset { FileIdentifier = "Missing" }.GetBytes());
        Assert.Null(new DownloadableAsset { FileIdentifier = "Missing" }.RegisterLoadAsTexture());
    }

    [Fact]
    public void CatalogueHandsHighestVersionCachedForThisAppAndNotWithdrawn()
    {
        Publish("Map", 1, "one");
        Publish("Map", 2, "twö");
        Publish("Map", 3, "withdrawn", da => da.Invalidated = true);
        Publish("Map", 4, "for 0.9", da => da.MaxVersion = 0.9);
        Publish("Map", 5, (byte[])null);
        Boot();
        Step();
        List<string> heard = new List<string>();
        AssetVersionCatalogue.Instance.RegisterForAsset("Map", da => { heard.Add(da.GetText()); return true; });

        // Version 5 has no file, 4 is for apps up to 0.9 and 3 is withdrawn, so 2 is the highest
        // eligible, and the registrant is called once, already during registration.
        Assert.Equal(new[] { "twö" }, heard);
    }

    [Fact]
    public void DateWindowNullEndsOpenFromNowHasBegunUntilNowHasEnded()
    {
        DateTime now = DateTime.UtcNow;

        Assert.True(new DownloadableAsset().IsValidForCurrentDate());
        Assert.True(new DownloadableAsset { ValidFrom = now }.IsValidForCurrentDate());
        // An end equal to the captured now counts as passed, while a start equal to it counts as
        // begun.
        Assert.False(new DownloadableAsset { ValidUntil = now }.IsValidForCurrentDate());
        Assert.False(new DownloadableAsset { ValidFrom = now.AddMinutes(1) }.IsValidForCurrentDate());
        Assert.True(new DownloadableAsset { ValidFrom = now.AddMinutes(-1), ValidUntil = now.AddMinutes(1) }.IsValidForCurrentDate());
    }

    [Fact]
    public void VersionWindowTakesItsEndsButNotTheNeighbouringMinorVersions()
    {
        DownloadableAsset record = new DownloadableAsset { MinVersion = 1.2, MaxVersion = 1.5 };
        VersionNumber version = Version(1, 0);
        bool[] taken = new[] { 19, 20, 50, 51 }.Select(minor =>
        {
            Set(version, "m_versionNumberMinor", minor);
            return record.SupportsCurrentVersion();
        }).ToArray();

        // With major 1, minor 19 reads as 1.19, below 1.2, and 51 as 1.51, above 1.5, while 20 and
        // 50 hit the ends, which are included.
        Assert.Equal(new[] { false, true, true, false }, taken);
    }

    [Fact]
    public void UrlAndroidBeforeGenericS3BeforeParseFileAlwaysHttps()
    {
        AssetRecord record = new AssetRecord();
        Assert.Null(record.GetCorrectURL());
        record.Set("File", new ParseFile("f", new Uri("http://parse/f")));
        Assert.Equal("https://parse/f", record.GetCorrectURL());
        record.Set("FileANDROID", new ParseFile("a", new Uri("http://parse/a")));
        Assert.Equal("https://parse/a", record.GetCorrectURL());
        record.Set("FileS3", "http://s3/f");
        Assert.Equal("https://s3/f", record.GetCorrectURL());
        record.Set("FileANDROIDS3", "http://s3/a");
        Assert.Equal("https://s3/a", record.GetCorrectURL());
    }
}
