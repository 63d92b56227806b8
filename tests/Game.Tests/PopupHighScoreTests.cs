using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using Xunit;
using ZalviZo;
using static PopupFixture;

public class PopupHighScoreTests : GameTest
{
    private static PlayerStatusModel Player(PlayerStatusModel player, string name, int score)
    {
        player.PlayerName = name;
        player.FacebookId = name.Length.ToString();
        player.SetHighScoreForLevel(score > 0 ? "main_2" : "main_1", score);
        return player;
    }

    [Fact]
    public void ScoresShowBestFirstAndLoggedOutOnlyTheLogIn()
    {
        Boot();
        SelectedLevel.Instance.Set(new LevelReference("main", 2));
        Player(SaveData.Instance.StatusModel, "Me Myself", 500);
        FriendData.Instance.SetFriends(new List<PlayerStatusModel> { Player(new PlayerStatusModel(), "Ann Lee", 300), Player(new PlayerStatusModel(), "Bob", 900), Player(new PlayerStatusModel(), "Cy", 0) });
        FacebookManager.Instance.HandleLogInFinished(true);
        HighScoreDisplayArea area = Prefab<HighScoreDisplayArea>("Board", "m_highScoreItemPrefab", Prefab<HighScoreDisplayItem>("Row").gameObject);
        ShowHighScoreDisplayArea shower = Object.Instantiate(Prefab<ShowHighScoreDisplayArea>("Shower", "m_highScoreDisplayPrefab", area.gameObject));
        Step(2);
        Transform board = Find(shower, "highScoreParentTransform").GetChild(0);
        Transform grid = Find(board, "layoutGrid");
        string[] rows = Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i)).Select(r => Text(r, "rankText") + Text(r, "nameText") + Text(r, "scoreText")).ToArray();
        Assert.Equal(new[] { "1.Bob900", "2.Me500", "3.Ann300" }, rows);
        Assert.True(grid.GetChild(2).localPosition.y < grid.GetChild(1).localPosition.y);
        Assert.Contains("API GET 7/picture?type=square", FB.Calls);
        Assert.False(Active(board, "loggedOut"));

        FacebookManager.Instance.HandleLogInFinished(false);
        FriendData.Instance.SetFriends(null);
        Assert.False(Active(board, "loggedIn"));
        Assert.True(Active(board, "loggedOut"));
    }
}
