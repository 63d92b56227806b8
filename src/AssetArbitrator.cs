using UnityEngine;
using System.Collections.Generic;
using ZalviZo;

/// <summary>
/// Asset arbitrator. Allows us to inject/replace asstets from external bundles.
/// </summary>
public class AssetArbitrator : Singleton<AssetArbitrator>
{
	[SerializeField]
	private AssetGroup[] 	m_assetGroupBuiltIn;

	[SerializeField]
	private AssetGroup 		m_looseAssetsGroup;

	private List<AssetGroup> m_assetGroupsAdditional = new List<AssetGroup>();
	private int m_currentVersion;

	public event System.Action OnAnyNewAssets;
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		LoadFromNewData();
		// Rebuilds immediately, then again whenever the catalogue reports new data.
		AssetVersionCatalogue.Instance.OnAnyNewData += LoadFromNewData;
	}

	/// <summary>
	/// Load asset bundles, if there are any new ones, bump version number.
	/// </summary>
	private void LoadFromNewData()
	{				
		// Additional groups are cleared before reloading, so a reload that finds no packs leaves
		// only the built-in ones and does not bump the version.
		m_assetGroupsAdditional.Clear();

		List<AssetGroup> assetGroups = AssetVersionCatalogue.Instance.LoadAllFromAssetBundles<AssetGroup>();

		DebugLog.Log("[AssetArbitrator] Update - with: " + assetGroups.Count + " new packs!");
		
		if(assetGroups.Count > 0)
		{
			// Pooled objects may come from replaced prefabs, so every pool is cleared.
			PoolManager.Instance.ClearAllPools();

			// A version bump makes asset references re-resolve on their next Get.
			++m_currentVersion;
			
			foreach(AssetGroup assetGroup in assetGroups)
			{
				// Inserting at the front reverses the load order, so later-loaded groups win
				// lookups.
				m_assetGroupsAdditional.Insert(0, assetGroup);
			}
			
			if (OnAnyNewAssets != null)
			{
				OnAnyNewAssets();
			}			
		}
	}
	
	/// <summary>
	/// Gets the current asset version.  Used to bust caches etc in client code.
	/// </summary>
	/// <returns>The current version.</returns>
	public int GetCurrentVersion()
	{
		return m_currentVersion;
	}
		
	/// <summary>
	/// Gets the asset by string. Loops from now -> most recent -> earlies -> default.
	/// </summary>
	/// <returns>For GameObjects, internal prefab - not instantiated version.</returns>
	public T GetAssetFromString<T>( string assetName ) where T : UnityEngine.Object
	{
		// The first match wins: additional groups first, in list order, then built-in groups in
		// array order.
		int additionalAmount = m_assetGroupsAdditional.Count;
		for(int i = 0; i < additionalAmount; i ++)
		{
			T alt = m_assetGroupsAdditional[i].GetAsset<T>( assetName );
			if( alt != null)
			{
				return alt;
			}
		}

		if( m_assetGroupBuiltIn != null )
		{
			for(int i = 0; i < m_assetGroupBuiltIn.Length; i ++)
			{
				T asset = m_assetGroupBuiltIn[i].GetAsset<T>( assetName );
				if( asset != null)
				{
					return asset;
				}
			}
		}

		return null;
	}
}
