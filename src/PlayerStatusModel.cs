using System;
using System.Collections.Generic;
using Parse;

/// <summary>
/// A player's public profile on the server: name, Facebook id, progress and the best score of
/// each high-score table. The local player's copy is SaveData's StatusModel; friends' copies come
/// from FriendData.
/// </summary>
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

	/// <summary>
	/// Index of the next level to play.
	/// </summary>
	[ParseFieldName("currentLevel")]
	public int CurrentLevel
	{
		get { return GetProperty<int>("CurrentLevel"); }
		set { SetProperty<int>(value, "CurrentLevel"); }
	}

	/// <summary>
	/// Best score per high-score table name.
	/// </summary>
	[ParseFieldName("highScores")]
	public IDictionary<string, object> HighScores
	{
		get { return GetProperty<IDictionary<string, object>>("HighScores"); }
		set { SetProperty<IDictionary<string, object>>(value, "HighScores"); }
	}

	/// <summary>
	/// The stored score of the table, or null when the player has none there.
	/// </summary>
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

	/// <summary>
	/// Stores the score of the table, replacing the one there.
	/// </summary>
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
