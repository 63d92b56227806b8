using System;
using System.Collections.Generic;

/// <summary>
/// The player's friends who play the game, as their server profiles.
/// </summary>
public class FriendData : Singleton<FriendData>
{
	/// <summary>
	/// Fired each time the friend list is replaced.
	/// </summary>
	public event Action OnFriendListRefresh;

	private List<PlayerStatusModel> m_friends;

	/// <summary>
	/// The friends, or null while none have been fetched.
	/// </summary>
	public List<PlayerStatusModel> GetAllFriends()
	{
		return m_friends;
	}

	public void SetFriends(List<PlayerStatusModel> friends)
	{
		m_friends = friends;

		if (OnFriendListRefresh != null)
		{
			OnFriendListRefresh();
		}
	}
}
