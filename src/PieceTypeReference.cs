/*
 * PieceType reference that stores only the asset's name; converting back to PieceType returns the
 * matching asset found through AssetArbitrator.
 */
using UnityEngine;
using System;

[Serializable]
public class PieceTypeReference : AssetReferenceGeneric<PieceType>
{
	public PieceTypeReference(PieceType asset) : base(asset)
	{
		
	}
	
	public static implicit operator PieceTypeReference(PieceType asset)
	{
		return new PieceTypeReference(asset);
	}
	
	public static implicit operator PieceType(PieceTypeReference reference)
	{
		return reference.GetAsset();
	}
}
