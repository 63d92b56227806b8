/*
 * Shows the friends' high score list for the selected level. Start hooks the friend list refresh
 * event and runs it once; each run toggles the logged-in and logged-out panels and, when logged
 * in, starts a coroutine that rebuilds the rows from the friends plus the local player, keeping
 * those with a positive score, best first.
 */
using UnityEngine;
using System.Collections;
using ZalviZo;
using System.Collections.Generic;
using System.Linq;

public class HighScoreDisplayArea : MonoBehaviour
{
	[SerializeField]
	private GameObject m_loggedIn;

	[SerializeField]
	private GameObject m_loggedOut;

	[SerializeField]
	private GameObject m_highScoreItemPrefab;

	[SerializeField]
	private LayoutGrid m_layoutGrid;

	[SerializeField]
	private tk2dUIScrollableArea m_scrollArea;

	[SerializeField]
	private GameObject m_maintainanaceDisplay;

	private bool m_refreshing;

	// Use this for initialization
	private void Start ()
	{
		Singleton<FriendData>.Instance.OnFriendListRefresh += HandleOnLeaderboardSync;
		HandleOnLeaderboardSync();
	}

	private void OnDestroy ()
	{
		// Unsubscribes only while the singleton instance still exists.
		if (Singleton<FriendData>.Instance != null)
		{
			Singleton<FriendData>.Instance.OnFriendListRefresh -= HandleOnLeaderboardSync;
		}
	}

	private void HandleOnLeaderboardSync()
	{
		if (!m_refreshing)
		{
			m_refreshing = true;
			bool isLoggedIn = Singleton<FacebookManager>.Instance.IsLoggedInToFacebook();
			m_maintainanaceDisplay.SetActive(false);
			m_loggedIn.SetActive(isLoggedIn);
			m_loggedOut.SetActive(!isLoggedIn);
			
			if (isLoggedIn)
			{
				StartCoroutine(RefreshHighscoreItems());
			}
			
			m_refreshing = false;
		}
	}

	private IEnumerator RefreshHighscoreItems()
	{
		m_layoutGrid.ClearChildren();

		// Waits frame by frame until the grid has no children before adding new rows.
		while(m_layoutGrid.transform.childCount > 0)
		{
			yield return null;
		}

		List<PlayerStatusModel> psmList = Singleton<FriendData>.Instance.GetAllFriends();
		List<PlayerStatusModel> copyList = new List<PlayerStatusModel>();
		if(psmList != null)
		{
			copyList.AddRange(psmList);
		}
		// The local player is always added, after the friends.
		copyList.Add(Singleton<SaveData>.Instance.StatusModel);

		List<TempHighScore> scores = new List<TempHighScore>();
		foreach (PlayerStatusModel psm in copyList)
		{
			int? score =
				psm.GetHighScoreForLevel(Singleton<SelectedLevel>.Instance.Get().GetHighScoreTableName());

			if(score != null && score.Value>0)
			{
				TempHighScore ths = new TempHighScore();
				ths.player = psm;
				ths.score = score.Value;
				
				scores.Add (ths);
			}
				
		}

		// Sorting by int.MaxValue minus the score puts the highest first; OrderBy is stable, so
		// equal scores keep list order and the local player follows friends with the same score.
		scores = scores.OrderBy(x=>int.MaxValue - x.score).ToList();


		int index = 0;
		foreach (TempHighScore highScore in scores)
		{
			GameObject highScoreGameObject = 
				SpawningHelpers.InstantiateUnderWithIdentityTransforms
					(m_highScoreItemPrefab, m_layoutGrid.transform);
			
			HighScoreDisplayItem highScoreDisplayItem = 
				highScoreGameObject.GetComponent<HighScoreDisplayItem>();
			
			// The position in the sorted list becomes the rank, starting at 0.
			highScoreDisplayItem.SetUp(highScore.player, highScore.score, index);
			index++;
		}
		
		yield return null;
		
		m_layoutGrid.RepositionChildren ();

		// With no rows the content length is not measured and the scroll bar, if there is one, is
		// hidden.
		if (scores.Count > 0)
		{
			m_scrollArea.ContentLength = m_scrollArea.MeasureContentLength ();
		}
		else if (m_scrollArea.scrollBar != null)
		{
			m_scrollArea.scrollBar.gameObject.SetActive (false);
		}
	}

	private class TempHighScore
	{
		public long score;
		public PlayerStatusModel player;
	}
}
