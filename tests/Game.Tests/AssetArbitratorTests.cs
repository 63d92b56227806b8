/*
 * Asset lookup goes by type and name: downloaded groups override the built-in one, a later
 * download wins over an earlier one, and new data raises OnAnyNewAssets, advances the version and
 * empties the pool. Asset references hold only a name, so each Get finds the current asset and a
 * JSON round trip still resolves.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;
using static AssetFixture;

public class AssetArbitratorTests : GameTest
{
    [Fact]
    public void DownloadedGroupsWinOverBuiltInAndNewDataBumpsVersionAndClearsPools()
    {
        PieceType red = Named<PieceType>("Red");
        SpaceType plain = Named<SpaceType>("Plain");
        // Within one group a later entry of the same name wins and the null is passed over, since
        // the next assertion expects red and not the first Red.
        Boot(Group(Named<PieceType>("Red"), null, red, plain));
        Step();
        AssetArbitrator arbitrator = AssetArbitrator.Instance;
        int raised = 0;
        arbitrator.OnAnyNewAssets += () => raised++;
        GameObject prefab = new GameObject("Spark");
        prefab.SetActive(false);
        GameObject pooled = PoolManager.Instance.Spawn(prefab);
        PoolManager.Instance.ReturnToPool(pooled);
        Assert.Same(red, arbitrator.GetAssetFromString<PieceType>("Red"));

        PieceType redB = Named<PieceType>("Red");
        // Both downloads carry a Red, and the one added last, in b, is the one the lookup returns.
        Download("a", Group(Named<PieceType>("Red")));
        Download("b", Group(redB));
        Step();

        Assert.Same(redB, arbitrator.GetAssetFromString<PieceType>("Red"));
        Assert.Same(plain, arbitrator.GetAssetFromString<SpaceType>("Plain"));
        // Lookups are per type, so the PieceType named Red is not found as a SpaceType.
        Assert.Null(arbitrator.GetAssetFromString<SpaceType>("Red"));
        Assert.Null(arbitrator.GetAssetFromString<PieceType>("Blue"));
        Assert.Equal(2, arbitrator.GetCurrentVersion());
        Assert.Equal(2, raised);
        Assert.True(pooled == null);
    }
}

public class AssetReferenceTests : GameTest
{
    [Fact]
    public void TypedAndUntypedReferencesResolveByNameFollowNewDataAndRoundTripThroughJson()
    {
        PieceType red = Named<PieceType>("Red");
        Boot(Group(red));
        Step();

        PieceTypeReference redRef = red;
        AssetReference untyped = red;
        Assert.Same(red, redRef.Get());
        Assert.Same(red, untyped.Get<PieceType>());
        Assert.Throws<InvalidCastException>(() => untyped.Get<SpaceType>());

        PieceType newRed = Named<PieceType>("Red");
        Download("update", Group(newRed));
        PieceTypeReference loaded = JsonConvert.DeserializeObject<PieceTypeReference>(JsonConvert.SerializeObject(redRef));

        // redRef was made before the download yet now returns newRed, because a reference resolves
        // its name on each Get.
        Assert.Same(newRed, redRef.Get());
        Assert.Same(newRed, untyped.Get<PieceType>());
        Assert.Equal("Red", loaded.GetName());
        Assert.Same(newRed, loaded.Get());
        Assert.True(loaded == redRef);
    }
}
