using Newtonsoft.Json;
using System;
using UnityEngine;

/// <summary>
/// Asset reference generic.
/// </summary>
[Serializable]
[JsonObject( MemberSerialization.OptIn )]
public class AssetReferenceGeneric<T> where T : UnityEngine.Object
{
	[SerializeField]
	[JsonProperty]
	private string m_assetReferenceString;

	//not serialised, only wat to be local to runtime instance of Unity
	[NonSerialized]
	private AssetArbitrator m_arbitrator;

	[NonSerialized]
	private bool m_hasArbitrator;

	[NonSerialized]
	private T m_asset;

	[NonSerialized]
	private int m_gotAtVersion;
	
	#region regular functions
	
	public AssetReferenceGeneric(T asset)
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
	
	#endregion

	#region Overrides for object caching to thwart GC

	public override bool Equals(object obj)
	{
		return base.Equals (obj);
	}
	
	public override int GetHashCode()
	{
		return base.GetHashCode();
	}
	
	#endregion

	public string GetName()
	{
		return m_assetReferenceString;
	}

	public T Get()
	{
		return GetAsset();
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
	public T GetAsset()
	{
		if( ! string.IsNullOrEmpty( m_assetReferenceString ) )
		{
			// The arbitrator is looked up once and then reused for later calls.
			if( ! m_hasArbitrator )
			{
				m_arbitrator = AssetArbitrator.Instance;
				m_hasArbitrator = true;
			}

			// The cache stays valid until the arbitrator version rises; a null result is retried
			// on every call.
			if( m_asset == null || m_arbitrator.GetCurrentVersion() > m_gotAtVersion )
			{
				m_gotAtVersion = m_arbitrator.GetCurrentVersion();
				m_asset = m_arbitrator.GetAssetFromString<T>( m_assetReferenceString );
			}
		}
		return m_asset;
	}
	
	public static implicit operator AssetReferenceGeneric<T>(T asset)
	{
		return new AssetReferenceGeneric<T>(asset);
	}
	
	public static implicit operator T(AssetReferenceGeneric<T> reference)
	{
		return reference.GetAsset();
	}

	/// <summary>
	/// Compares resolved assets, not names. A null reference equals any reference whose asset
	/// resolves to null.
	/// </summary>
	public static bool operator ==(AssetReferenceGeneric<T> a, AssetReferenceGeneric<T> b)
	{
		if ( System.Object.ReferenceEquals(a, null) && System.Object.ReferenceEquals(b, null) )
			return true;
		if ( System.Object.ReferenceEquals(a, null) )
		{
			return b.Get () == null;
		}
		if ( System.Object.ReferenceEquals(b, null) )
		{
			return a.Get () == null;
		}

		return a.Get () == b.Get();
	}
	/// <summary>
	/// Mirrors ==, so it also resolves assets and may trigger lookups.
	/// </summary>
	public static bool operator !=(AssetReferenceGeneric<T> a, AssetReferenceGeneric<T> b)
	{
		if ( System.Object.ReferenceEquals(a, null) && System.Object.ReferenceEquals(b, null) )
			return false;
		if ( System.Object.ReferenceEquals(a, null) )
		{
			if( b.Get () == null )
				return false;
			return true;
		}
		if ( System.Object.ReferenceEquals(b, null) )
		{
			if( a.Get () == null )
				return false;
			return true;
		}
		return a.Get () != b.Get();
	}
}
