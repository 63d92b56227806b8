/*
 * PieceModification reference: assigning a PieceModification stores only its name, and converting
 * back looks the asset up through AssetArbitrator, refreshing after new bundles load.
 */
using UnityEngine;
using System;

[Serializable]
public class PieceModificationReference : AssetReferenceGeneric<PieceModification>
{
	public PieceModificationReference(PieceModification asset) : base(asset)
	{
		
	}
	
	public static implicit operator PieceModificationReference(PieceModification asset)
	{
		return new PieceModificationReference(asset);
	}
	
	public static implicit operator PieceModification(PieceModificationReference reference)
	{
		return reference.GetAsset();
	}
}
