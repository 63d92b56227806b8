/*
 * Builds a leaderboard from high scores stored on the fake Parse server and checks that it keeps
 * only each player's best score and survives a JSON round trip. Ann posts 300 and 200 and Bob
 * posts 500, so the board holds Ann 300 and Bob 500. A player with no score gets null.
 */
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Parse;
using Xunit;

public class ServiceHighScoreTests : GameTest
{
	[Fact]
	public async Task ServerScoresMakeALeaderboardOfBestScoresPerPlayer()
	{
		PlayerStatusModel ann = new PlayerStatusModel { FacebookId = "ann" };
		foreach (int score in new[] { 300, 500, 200 })
		{
			ParseServer.Add(new ParseHighScore { TableName = "Level1", Score = score, User = score == 500 ? new PlayerStatusModel { FacebookId = "bob" } : ann });
		}

		Leaderboard leaderboard = new Leaderboard();
		foreach (ParseHighScore score in await new ParseQuery<ParseHighScore>().WhereEqualTo("tableName", "Level1").FindAsync())
		{
			leaderboard.AddHighScore(score.ToLocalHighScore());
		}
		Leaderboard copy = JsonConvert.DeserializeObject<Leaderboard>(JsonConvert.SerializeObject(leaderboard));
		Assert.Equal(new[] { "ann 300 Level1", "bob 500 Level1" }, copy.GetScores().Select(s => s.FacebookId + " " + s.Score + " " + s.TableName));
		Assert.Equal(300, copy.GetHighScoreForUser(ann).Score);
		Assert.Null(copy.GetHighScoreForUser(new PlayerStatusModel { FacebookId = "cat" }));
	}
}
