/*
 * Wraps a BehaviourModification so it can be stored as a reference, with implicit conversion in
 * both directions.
 */
using UnityEngine;
using System;

// By-name reference to a BehaviourModification, resolved through the asset arbitrator.
[Serializable]
public class BehaviourModificationReference : AssetReferenceGeneric<BehaviourModification>
{
    public BehaviourModificationReference(BehaviourModification asset) : base(asset)
    {

    }

    public static implicit operator BehaviourModificationReference(BehaviourModification asset)
    {
        return new BehaviourModificationReference(asset);
    }

    public static implicit operator BehaviourModification(BehaviourModificationReference reference)
    {
        // A null reference throws here, because GetAsset is called on it.
        return reference.GetAsset();
    }
}
