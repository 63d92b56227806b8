/*
 * Maps a stored high score object to typed properties and converts it to the JSON-ready
 * LocalHighScore, taking the player id from the linked user.
 */
using System;
using Parse;
using UnityEngine;

using Object = System.Object;

[Serializable]
[ParseClassName("HighScore")]
public class ParseHighScore : ParseObject
{
    [ParseFieldName("tableName")]
    public string TableName
    {
        get { return GetProperty<string>("TableName"); }
        set { SetProperty<string>(value, "TableName"); }
    }

    [ParseFieldName("score")]
    public long Score
    {
        get { return GetProperty<long>("Score"); }
        set { SetProperty<long>(value, "Score"); }
    }

    [ParseFieldName("user")]
    public PlayerStatusModel User
    {
        get { return GetProperty<PlayerStatusModel>("User"); }
        set { SetProperty<PlayerStatusModel>(value, "User"); }
    }

    public override string ToString()
    {
        return string.Format("[Highscore: TableName={0}, Score={1}, User={2}]", TableName, Score, User.ObjectId);
    }

    public LocalHighScore ToLocalHighScore()
    {
        // Reads User.FacebookId, so User must be set or this throws; ToString reads User.ObjectId
        // the same way.
        return new LocalHighScore
        {
            Score = Score,
            TableName = TableName,
            FacebookId = User.FacebookId
        };
    }
}
