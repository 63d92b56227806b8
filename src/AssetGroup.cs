using UnityEngine;
using System.Collections.Generic;
using ZalviZo;

/// <summary>
/// Asset group.
/// </summary>
public class AssetGroup : ScriptableObject
{
	[SerializeField]
	private Object[] m_assetList;

	private Dictionary<string, Object> m_optimisedDictionary;
	
	/// <summary>
	/// Go from an object array to a super fast dictionary.
	/// </summary>
	private void Optimise()
	{
		// With duplicate names, the later entry in the list overwrites the earlier one. Null
		// entries are skipped.
		m_optimisedDictionary = new Dictionary<string, Object>();
		foreach(Object o in m_assetList)
		{
			if( o != null )
			{
				m_optimisedDictionary[o.name] = o;
			}
		}
	}

	/// <summary>
	/// Gets the asset.
	/// If we haven't optimised, optimise, otherwise super-fast lookup.
	/// </summary>
	/// <returns>The asset, cast appropriately.</returns>
	/// <param name="assetName">Asset name.</param>
	public T GetAsset<T>( string assetName ) where T : UnityEngine.Object
	{ 
		// The dictionary is built lazily once, so changes to m_assetList afterwards are not seen.
		if( m_optimisedDictionary == null )
		{
			Optimise();
		}
		
		Object ret = null;
		m_optimisedDictionary.TryGetValue(assetName, out ret);
		// A name match of the wrong type returns null rather than throwing.
		if(ret is T)
		{
			return (T)ret;
		}
		return null;
	}
}
