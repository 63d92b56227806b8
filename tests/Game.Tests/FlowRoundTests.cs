/*
 * Plays rounds through the real flow: tapping a node opens the pre-game popup, Play loads the Game
 * scene, one swap ends the round, and the map then shows the result with its sequences. Boot
 * replaces the fixture's blank boards with three copies of one built board whose star scores are
 * 1, 2 and 100000.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using ZalviZo;
using Xunit;

// Rounds played through the map, the game scene and back; the example's level set.
public class FlowRoundTests : GameTest
{
	// Level 0 and 1 are won by swapping (2,1) with (2,0); a level of one move is lost by it.
	private static void Boot(int[] levelsPerArea, int moves = 20)
	{
		FlowFixture.Boot(levelsPerArea);
		LevelSet levels = LevelSet.Build();
		BoardTemplate[] boards = new BoardTemplate[3];
		for (int i = 0; i < 3; i++)
		{
			// Thresholds of 1, 2 and 100000 make the one winning swap earn exactly two stars.
			boards[i] = levels.Board("Level" + i, moves, new[] { 1, 2, 100000 }, "BPRYG", "YGBPR", "PRYGB", "GBRPY", moves > 1 ? "rRGBP" : "RRGBg");
		}
		// Installed after FlowFixture.Boot, replacing its blank boards with these.
		MapScene.Install(MapScene.AreaData("main", boards, levelsPerArea));
	}

	private static void Play(int levelIndex)
	{
		FlowFixture.Tap(levelIndex.ToString());
		Step();
		FlowFixture.Tap("Play");
		// Three steps let the Game scene load and the board appear before Settle.
		Step(3);
		GameBoard board = Object.FindObjectOfType<GameBoard>();
		Assert.True(BoardScene.Settle(board));
		board.TrySwap(2, 1, 2, 0);
		// Steps until the main part of the round is over or 300 frames have passed, then one more.
		for (int frame = 0; frame < 300 && !GameFlowCoordinator.Instance.IsMainPartOfRoundOver(); frame++)
		{
			Step();
		}
		Step();
	}

	[Fact]
	public void TheNextNodeOpensThePreGamePopupWhoseCloseGoesBackAndWhosePlayBeginsTheRound()
	{
		Boot(new[] { 3 });
		FlowFixture.Load("Area1");
		int roundsBegun = 0;
		GameFlowCoordinator.Instance.OnRoundBegin += () => roundsBegun++;

		// Node 1 is not open yet, so tapping it shows no popup.
		FlowFixture.Tap("1");
		Assert.Null(Popup());
		FlowFixture.Tap("0");
		Assert.Equal("PreGamePopup", Popup());
		Assert.Equal(new LevelReference("main", 0), SelectedLevel.Instance.Get());
		Step();
		// Close goes back to the map without starting a round.
		FlowFixture.Tap("Close");
		Step(3);
		Assert.Null(Popup());
		Assert.Equal("Area1", SceneManager.GetActiveScene().name);

		FlowFixture.Tap("0");
		Step();
		FlowFixture.Tap("Play");
		Step(3);
		Assert.Equal("Game", SceneManager.GetActiveScene().name);
		// The round-begin event fires exactly once, on Play.
		Assert.Equal(1, roundsBegun);
		Assert.True(GameFlowCoordinator.Instance.IsRoundRunning());
		GameBoard board = Object.FindObjectOfType<GameBoard>();
		Assert.Equal(5, board.GetWidth());
		// After 6 s of idle time the hint has set a piece bumping.
		EngineHost.Advance(6f);
		Assert.Contains(board.GetSpaces().Cast<GameBoardSpace>(), s => EngineHost.GetField<bool>(s.GetActivePiece(), "m_bumping"));
	}

	[Fact]
	public void WinningSavesTheStarsAndTheMapShowsTheLevelComplete()
	{
		Boot(new[] { 3 });
		FlowFixture.Load("Area1");
		Play(0);
		Assert.Equal(1, SaveData.Instance.ProgressModel.GetNextLevelToComplete("main"));
		Assert.Equal(2, SaveData.Instance.ProgressModel.GetStarsForLevel(new LevelReference("main", 0)));

		// Two seconds after the win the map is back and a sequence runs with input and scrolling
		// off and the avatar at node 0.
		EngineHost.Advance(2f);
		Assert.Equal("Area1", SceneManager.GetActiveScene().name);
		Assert.True(MapSequenceController.Instance.IsShowingSequence);
		Assert.False(InputLayerInterface.Instance.AreAllLayersEnabled());
		tk2dUIScrollableArea scrolling = GameObject.Find("MapView").GetComponent<tk2dUIScrollableArea>();
		Assert.False(scrolling.enabled);
		Transform avatar = GameObject.Find("PlayerAvatar(Clone)").transform;
		Assert.Equal(FlowFixture.Node(0).transform.position, avatar.position);
		// Five more seconds end the sequence: the avatar stands at node 1, now the next level, and
		// scrolling works again.
		EngineHost.Advance(5f);
		Assert.False(MapSequenceController.Instance.IsShowingSequence);
		Assert.True(scrolling.enabled);
		Assert.Equal(2, FlowFixture.Stars(0));
		Assert.Equal("IsNextLevel", FlowFixture.State(1));
		Assert.Equal(FlowFixture.Node(1).transform.position, avatar.position);
		// The stars also reach the saved JSON file, read back with Newtonsoft.Json.
		string saved = System.IO.File.ReadAllText(Application.persistentDataPath + "/ProgressModel.json");
		Assert.Equal(2, Newtonsoft.Json.JsonConvert.DeserializeObject<PlayerProgressModel>(saved).GetStarsForLevel(new LevelReference("main", 0)));
	}

	[Fact]
	public void TheFirstVisitPlaysTheIntroAndTheLastLevelOfAnAreaTheOutro()
	{
		// Areas of 1 and 2 levels, so level 0 is the last of Area1 and winning it plays the outro
		// into Area2.
		Boot(new[] { 1, 2 });
		GameFlowCoordinator.Instance.TryShowMapScreen();
		Step(3);
		Assert.True(MapSequenceController.Instance.IsShowingSequence);
		EngineHost.Advance(10f);
		Assert.False(MapSequenceController.Instance.IsShowingSequence);

		Play(0);
		EngineHost.Advance(2f);
		Assert.Equal("Area1", SceneManager.GetActiveScene().name);
		EngineHost.Advance(10f);
		Assert.Contains("OWLOUTRO", WingroveAudio.WingroveRoot.Instance.PostedEvents);
		Assert.Equal("Area2", SceneManager.GetActiveScene().name);
		// OWLINTRO is posted twice, once for each area's first visit.
		Assert.Equal(2, WingroveAudio.WingroveRoot.Instance.PostedEvents.Count(e => e == "OWLINTRO"));

		// The portal activator is optional.
		MapSequenceController sequences = Set(MapSequenceController.Instance, "m_portalActivator", null);
		sequences.StartCoroutine(sequences.DoMapIntroSequence());
		EngineHost.Advance(10f);
		Assert.False(sequences.IsShowingSequence);
	}

	[Fact]
	public void OutOfMovesGivingUpShowsTheLevelLostPopupThenTheMap()
	{
		// One move, so the single swap uses it up without winning.
		Boot(new[] { 3 }, 1);
		FlowFixture.Load("Area1");
		Play(0);
		Assert.Equal("OutOfMovesPopup", Popup());
		Assert.True(GameFlowCoordinator.Instance.IsMainPartOfRoundOver());

		// Giving up leads to the lost popup; closing it returns to the map with level 0 still the
		// next one.
		FlowFixture.Tap("GiveUp");
		Assert.Equal("LevelLostPopup", Popup());
		Step();
		FlowFixture.Tap("Close");
		Step(3);
		Assert.False(GameFlowCoordinator.Instance.IsRoundRunning());
		// ActivePiece.s_lastMovedNum is back to 0 once the round has ended.
		Assert.Equal(0, ActivePiece.s_lastMovedNum);
		Assert.Equal("Area1", SceneManager.GetActiveScene().name);
		Assert.Equal("IsNextLevel", FlowFixture.State(0));
	}
}
