/*
 * SpaceType reference converting to and from SpaceType; the looked-up asset is cached until
 * AssetArbitrator's version rises or the cache is null.
 */
using System;
using UnityEngine;

[Serializable]
public class SpaceTypeReference : AssetReferenceGeneric<SpaceType>
{
	public SpaceTypeReference(SpaceType asset) : base(asset)
	{
		
	}

	public static implicit operator SpaceTypeReference(SpaceType asset)
	{
		return new SpaceTypeReference(asset);
	}

	public static implicit operator SpaceType(SpaceTypeReference reference)
	{
		return reference.GetAsset();
	}
}
