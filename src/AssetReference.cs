using System;
using UnityEngine;

/// <summary>
/// Asset reference.
/// </summary>
[Serializable]
public class AssetReference
{
	[SerializeField]
	private string 			m_assetReferenceString;

	//not serialised, only wat to be local to runtime instance of Unity
	private UnityEngine.Object			m_asset;
	private int m_gotAtVersion;

	/// <summary>
	/// A null asset gives a null name, and GetAsset then always returns null.
	/// </summary>
	public AssetReference(UnityEngine.Object asset)
	{
		if(asset != null )
		{
			m_assetReferenceString = asset.name;
		}
		else
		{
			m_assetReferenceString = null;
		}
	}

	public T Get<T>() where T : UnityEngine.Object
	{
		UnityEngine.Object asset = GetAsset();
		
		if( asset == null ) return null;
		
		// A direct cast, so it throws if the resolved object is not a T.
		return (T)GetAsset();
	}
	
	/// <summary>
	/// Gets the asset string. This is the name of the scriptable object.
	/// </summary>
	/// <returns>The asset string.</returns>
	private string GetAssetString()
	{
		return( m_assetReferenceString );
	}
	
	/// <summary>
	/// Gets the asset.
	/// Always ask asset arbitrator when this object is Get-ed incase it can get (new) more data.
	/// </summary>
	/// <returns>The asset.</returns>
	public UnityEngine.Object GetAsset()
	{
		if( ! string.IsNullOrEmpty( m_assetReferenceString ) )
		{
			// Re-resolves when nothing is cached or when the arbitrator has loaded newer packs
			// since the last lookup.
			if( m_asset == null || AssetArbitrator.Instance.GetCurrentVersion() > m_gotAtVersion )
			{
				m_gotAtVersion = AssetArbitrator.Instance.GetCurrentVersion();
				m_asset = AssetArbitrator.Instance.GetAssetFromString<UnityEngine.Object>( m_assetReferenceString );
			}
		}
		return m_asset;
	}
	
	public static implicit operator AssetReference(UnityEngine.Object asset)
	{
		return new AssetReference(asset);
	}
	
	public static implicit operator UnityEngine.Object(AssetReference reference)
	{
		return reference.GetAsset();
	}
}
