/*
 * Holds serialized major and minor version numbers and a changelist number. It exposes them as
 * integers and, through VersionUtils, as a display string and as the float that DownloadableAsset
 * compares against its version range.
 */
using ZalviZo;
using UnityEngine;

public class VersionNumber : Singleton<VersionNumber> 
{
	[SerializeField] 
	private int 	m_versionNumber;
	
	[SerializeField] 
	private int 	m_versionNumberMinor;
	
	[SerializeField] 
	private int 	m_perforceChangeListNumber;
	
	public int GetMajorVersion()
	{
		return m_versionNumber;
	}
	
	public int GetMinorVersion()
	{
		return m_versionNumberMinor;
	}
	
	public int GetPerforceChangelistNumber()
	{
		return m_perforceChangeListNumber;
	}
	
	/// <summary>
	/// Only the changelist number can be set at runtime.
	/// </summary>
	public void SetPerforceChangelist( int p4c )
	{
		m_perforceChangeListNumber = p4c;
	}
	
	public string GetVersionString()
	{
		return VersionUtils.GetVersionString(m_versionNumber, m_versionNumberMinor);
	}
	
	public float GetVersionFloatingPointNumber()
	{
		return VersionUtils.GetVersionFloatingPointNumber(m_versionNumber, m_versionNumberMinor); 
	}

	void Awake()
	{
	}
}
