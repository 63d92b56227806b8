/*
 * Keeps one locally stored score per player id, serialised as JSON with only the opted-in list
 * written.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

[System.Serializable]
[JsonObject(MemberSerialization.OptIn)]
public class Leaderboard
{
	[JsonProperty] private List<LocalHighScore> m_highscores = new List<LocalHighScore>();

	public void AddHighScore(LocalHighScore highScore)
	{
		AddHighScoreOrReplaceExistingScoreForUser(highScore);
	}

	private void AddHighScoreOrReplaceExistingScoreForUser(LocalHighScore highScore)
	{
		// A matching id keeps the higher of the two scores on the existing entry and leaves its
		// other fields; 500 followed by 300 stays 500.
		LocalHighScore existingScore = m_highscores.FirstOrDefault(x => x.FacebookId == highScore.FacebookId);
		if (existingScore != null)
		{
			existingScore.Score = Mathf.Max((int)highScore.Score, (int)existingScore.Score);
		}
		else
		{
			m_highscores.Add(highScore);
		}
	}

	public LocalHighScore GetHighScoreForUser(PlayerStatusModel statusModel)
	{
		return m_highscores.FirstOrDefault(x => x.FacebookId == statusModel.FacebookId);
	}

	public List<LocalHighScore> GetScores()
	{
		// Returns the stored list itself, so changes to it change the leaderboard.
		return m_highscores;
	}
}

[JsonObject(MemberSerialization.OptIn)]
public class LocalHighScore
{
	[JsonProperty] public string TableName;
	[JsonProperty] public long Score;
	[JsonProperty] public string FacebookId;

	public override string ToString()
	{
		return string.Format("[Highscore: TableName={0}, Score={1}, FacebookId={2}",
			TableName,
			Score,
			FacebookId);
	}
}
