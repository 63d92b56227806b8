using System;
using System.Collections.Generic;
using Parse;

// A player's public profile on the server (the player's own is SaveData's StatusModel).
[ParseClassName("PlayerStatus")]
public class PlayerStatusModel : ParseObject
{
	[ParseFieldName("playerName")]
	public string PlayerName
	{
		get { return GetProperty<string>("PlayerName"); }
		set { SetProperty<string>(value, "PlayerName"); }
	}

	[ParseFieldName("facebookId")]
	public string FacebookId
	{
		get { return GetProperty<string>("FacebookId"); }
		set { SetProperty<string>(value, "FacebookId"); }
	}

	[ParseFieldName("currentLevel")]
	public int CurrentLevel
	{
		get { return GetProperty<int>("CurrentLevel"); }
		set { SetProperty<int>(value, "CurrentLevel"); }
	}

	[ParseFieldName("highScores")]
	public IDictionary<string, object> HighScores
	{
		get { return GetProperty<IDictionary<string, object>>("HighScores"); }
		set { SetProperty<IDictionary<string, object>>(value, "HighScores"); }
	}

	public int? GetHighScoreForLevel(string tableName)
	{
		IDictionary<string, object> highScores = HighScores;
		object score;
		if (tableName != null && highScores != null && highScores.TryGetValue(tableName, out score) && score != null)
		{
			// The server hands numbers back as long or double.
			return Convert.ToInt32(score);
		}
		return null;
	}

	public void SetHighScoreForLevel(string tableName, int score)
	{
		IDictionary<string, object> highScores = HighScores != null
			? new Dictionary<string, object>(HighScores)
			: new Dictionary<string, object>();
		highScores[tableName] = score;
		// Set again so the server copy is marked as changed.
		HighScores = highScores;
	}
}
