/*
 * GameObject reference for prefabs; assigning null stores no name, so reading back returns null,
 * and lookups return the stored prefab, not an instance.
 */
using UnityEngine;
using System;

[Serializable]
public class PrefabReference : AssetReferenceGeneric<GameObject>
{
	[SerializeField]
	private bool m_allowNullReferenceInitial;

	public PrefabReference(GameObject asset) : base(asset)
	{
		
	}
	
	public static implicit operator PrefabReference(GameObject asset)
	{
		return new PrefabReference(asset);
	}
	
	public static implicit operator GameObject(PrefabReference reference)
	{
		return reference.GetAsset();
	}
}
