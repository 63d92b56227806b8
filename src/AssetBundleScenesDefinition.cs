/*
 * Holds the scene names to bundle and the identifier of their bundle.
 */
using ZalviZo;
using UnityEngine;

public class AssetBundleScenesDefinition : ScriptableObject
{
	public string[] m_scenesToBundle;
	public string m_assetBundleId;
}
