/*
 * Harvestable reference whose implicit conversions let a Harvestable be assigned directly and read
 * back, resolved by name through AssetArbitrator.
 */
using UnityEngine;
using System;

[Serializable]
public class HarvestableReference : AssetReferenceGeneric<Harvestable>
{
	public HarvestableReference(Harvestable asset) : base(asset)
	{
		
	}
	
	public static implicit operator HarvestableReference(Harvestable asset)
	{
		return new HarvestableReference(asset);
	}
	
	public static implicit operator Harvestable(HarvestableReference reference)
	{
		return reference.GetAsset();
	}
}
