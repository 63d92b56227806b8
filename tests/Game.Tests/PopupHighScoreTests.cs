/*
 * Checks the high-score board. While logged out, only the log-in section shows. After a Facebook
 * log-in and a friend list, the rows list scores best first as rank, first name and score, stacked
 * downward. Each row loads its player's picture. The test FB layer accepts the log-in, serves a
 * picture by id and records API calls.
 */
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
        // The id is the name's length, so Me Myself gets 9 and Ann Lee gets 7. The picture served
        // for 7 must land in Ann's row.
        player.FacebookId = name.Length.ToString();
        // A positive score goes on main_2, the selected level; a zero score goes on main_1, so Cy
        // has nothing on this board.
        player.SetHighScoreForLevel(score > 0 ? "main_2" : "main_1", score);
        return player;
    }

    [Fact]
    public void LoggedOutOnlyTheLogInThenScoresBestFirstWithPictures()
    {
        Boot();
        SelectedLevel.Instance.Set(new LevelReference("main", 2));
        Player(SaveData.Instance.StatusModel, "Me Myself", 500);
        HighScoreDisplayArea area = Prefab<HighScoreDisplayArea>("Board", "m_highScoreItemPrefab", Prefab<HighScoreDisplayItem>("Row").gameObject);
        ShowHighScoreDisplayArea shower = Object.Instantiate(Prefab<ShowHighScoreDisplayArea>("Shower", "m_highScoreDisplayPrefab", area.gameObject));
        Step(2);
        Transform board = Find(shower, "highScoreParentTransform").GetChild(0);
        Assert.False(Active(board, "loggedIn"));
        Assert.True(Active(board, "loggedOut"));

        FB.AcceptNextLogIn("9", "Me Myself");
        Texture2D picture = new Texture2D(2, 2, TextureFormat.RGB24, false);
        FB.SetPicture("7", picture);
        UserManager.Instance.DoFacebookLogIn(null, false);
        Assert.Equal("9", FacebookManager.Instance.Profile.ProfileData.RawId);
        FriendData.Instance.SetFriends(new List<PlayerStatusModel> { Player(new PlayerStatusModel(), "Ann Lee", 300), Player(new PlayerStatusModel(), "Bob", 900), Player(new PlayerStatusModel(), "Cy", 0) });
        Step(2);
        Transform grid = Find(board, "layoutGrid");
        string[] rows = Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i)).Select(r => Text(r, "rankText") + Text(r, "nameText") + Text(r, "scoreText")).ToArray();
        // Only first names show, and Cy, with no main_2 score, is left out.
        Assert.Equal(new[] { "1.Bob900", "2.Me500", "3.Ann300" }, rows);
        Assert.True(grid.GetChild(2).localPosition.y < grid.GetChild(1).localPosition.y);
        Assert.Contains("API GET 9/picture?type=square", FB.Calls);
        Assert.Same(picture, Find(grid.GetChild(2), "facebookTextureSpriteController/renderer").GetComponent<Renderer>().material.mainTexture);
        Assert.False(Active(board, "loggedOut"));
    }
}
