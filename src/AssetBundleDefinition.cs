/*
 * Holds a list of objects to bundle and the identifier of their bundle.
 */
using ZalviZo;
using UnityEngine;

public class AssetBundleDefinition : ScriptableObject 
{
	public UnityEngine.Object[] m_objectsToBundle;
	public string m_assetBundleId;
}
