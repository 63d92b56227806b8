using System;
using System.Collections.Generic;

public class FriendData : Singleton<FriendData>
{
	public event Action OnFriendListRefresh;

	private List<PlayerStatusModel> m_friends;

	// Null until fetched.
	public List<PlayerStatusModel> GetAllFriends()
	{
		return m_friends;
	}

	// Called by the friends fetch of the game's server, which this project lacks.
	public void SetFriends(List<PlayerStatusModel> friends)
	{
		m_friends = friends;

		if (OnFriendListRefresh != null)
		{
			OnFriendListRefresh();
		}
	}
}
