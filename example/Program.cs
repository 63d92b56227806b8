/*
 * Drives the game from typed text commands, one line at a time. Run sets the save folder, builds
 * the boot scene and a map area from the level set's boards, loads the Start scene, then reads
 * lines. Each accepted tap, swap or wait acts on live scene objects. Settle then steps 1/30-second
 * frames until the text from Show stops changing and Busy reports nothing in motion, and prints
 * that text plus any new errors. s_logShown is the shared cursor into the engine log that keeps
 * errors from printing twice.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using ZalviZo;
using Object = UnityEngine.Object;

// The start: Unity's part. Builds the boot scene, loads the first scene, runs frames and takes the
// player's input as typed lines; after each line it prints what the screen would show.
public static class Program
{
    private const float FrameTime = 1f / 30f;
    private const string Help = "commands: tap NAME | swap X1 Y1 X2 Y2 | wait SECONDS | quit";

    public static void Main(string[] args)
    {
        // The first argument, when given, is the save folder. Echo is on when input is redirected,
        // so a script's commands appear in the output above their results.
        Run(Console.In, Console.Out, args.Length > 0 ? args[0] : "save", Console.IsInputRedirected);
    }

    // Plays the lines of input to their end or to quit; echo repeats each line (for scripted input).
    public static void Run(TextReader input, TextWriter output, string saveFolder, bool echo)
    {
        EngineHost.PersistentDataPath = Path.GetFullPath(saveFolder);
        // Resetting the cursor before the boot scene is built lets the first Settle report errors
        // logged during boot as well.
        s_logShown = 0;
        Boot.Build();
        LevelSet levels = LevelSet.Build();
        MapScene.Install(MapScene.AreaData("main", levels.Boards, new[] { levels.Boards.Length }));
        MapScene.Configure();
        SceneManager.LoadScene("Start");
        // One frame is stepped so the loaded scene is running before Settle takes its first
        // snapshot.
        EngineHost.Step(FrameTime);
        output.Write(Settle());
        string line;
        while ((line = input.ReadLine()) != null)
        {
            // A null separator splits on any whitespace, and empty entries are dropped, so an
            // all-space line gives zero words and is skipped without echo.
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            if (echo)
            {
                output.WriteLine("> " + line.Trim());
            }
            if (words[0] == "quit")
            {
                break;
            }
            string refused = Command(words);
            if (refused != null)
            {
                output.WriteLine(refused);
                // A refused command prints only its reason; no frames are stepped.
                continue;
            }
            output.Write(Settle());
        }
    }

    // Does one command; returns why it was refused, or null.
    private static string Command(string[] words)
    {
        // int.MinValue marks an argument that is not an integer. For example, "swap 1 2 x 3" gives
        // [1, 2, MinValue, 3], which the swap check rejects, so the help line is returned.
        int[] n = words.Skip(1).Select(w => int.TryParse(w, out int v) ? v : int.MinValue).ToArray();
        InputLayerInterface layers = InputLayerInterface.Instance;
        // With no InputLayerInterface in the scene, input counts as on.
        bool inputOn = layers == null || layers.AreAllLayersEnabled();
        if (words[0] == "tap" && words.Length == 2)
        {
            // The last made is the one on top (a popup's button over the screen behind it).
            tk2dUIItem item = Object.FindObjectsOfType<tk2dUIItem>().LastOrDefault(i => i.name == words[1] && i.enabled);
            // The name is checked before the lock, so an unknown name is reported even while input
            // is locked.
            if (item == null)
            {
                return "nothing to tap named " + words[1];
            }
            if (!inputOn)
            {
                return "input is locked";
            }
            item.SimulateClick();
            return null;
        }
        if (words[0] == "swap" && n.Length == 4 && n.All(v => v != int.MinValue))
        {
            GameBoard board = ActiveBoard();
            if (board == null || UIPopupManager.Instance.IsCurrentlyShowingPopup)
            {
                return "no board to play";
            }
            // The Manhattan distance must be 1. Swapping 2 3 with 2 4 gives 0 + 1 = 1 and is
            // allowed; 2 3 with 3 4 gives 2, so diagonals and longer jumps never reach TrySwap.
            if (Math.Abs(n[0] - n[2]) + Math.Abs(n[1] - n[3]) != 1)
            {
                return "a swap is between two neighbouring spaces";
            }
            if (!inputOn || !board.IsInteractive())
            {
                return "input is locked";
            }
            board.TrySwap(n[0], n[1], n[2], n[3]);
            return null;
        }
        // Invariant culture makes "0.5" parse the same under any system locale. NaN fails the >= 0
        // test and falls through to help.
        if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float seconds) && seconds >= 0f)
        {
            EngineHost.Advance(seconds, FrameTime);
            return null;
        }
        // An unknown word or a wrong argument count ends here, and Run prints this as a refusal.
        return Help;
    }

    private static GameBoard ActiveBoard()
    {
        GameFlowCoordinator flow = GameFlowCoordinator.Instance;
        GameBoard board = Object.FindObjectOfType<GameBoard>();
        // A board counts only while a round runs and its m_gameBoard field, read through
        // EngineHost.GetField, is non-null.
        return flow != null && flow.IsRoundRunning() && board != null && EngineHost.GetField(board, "m_gameBoard") != null ? board : null;
    }

    // Steps frames until nothing moves and the screen has stayed the same for a second (at most ten
    // minutes of game time), then returns the screen.
    private static string Settle()
    {
        string screen = Show();
        // 30 unchanged frames at 30 per second is one second; 18000 frames is ten minutes. If the
        // cap is reached, whatever the screen shows then is returned.
        for (int same = 0, frame = 0; same < 30 && frame < 18000; frame++)
        {
            EngineHost.Step(FrameTime);
            string now = Show();
            // A changed screen or a busy frame resets the count. A change on frame 10 means
            // settling needs frames 11 to 40 to be quiet.
            same = now == screen && !Busy() ? same + 1 : 0;
            screen = now;
        }
        return screen + Log();
    }

    private static int s_logShown;

    // Errors logged since the last screen, one line each.
    private static string Log()
    {
        StringBuilder s = new StringBuilder();
        // The cursor passes every message, including ones not printed, so each message is looked
        // at once across all Settle calls.
        for (; s_logShown < EngineHost.LogMessages.Count; s_logShown++)
        {
            var (type, message) = EngineHost.LogMessages[s_logShown];
            if (type == LogType.Error || type == LogType.Exception)
            {
                // Only the first line is kept, so stack traces are dropped.
                s.AppendLine("! " + message.Split('\n')[0]);
            }
        }
        return s.ToString();
    }

    /// <summary>
    /// &amp;&amp; binds tighter than ||. A board is busy when it is non-interactive without the
    /// tutorial waiting, or when the round's main part is over, and only while no popup shows.
    /// </summary>
    private static bool Busy()
    {
        GameBoard board = ActiveBoard();
        return (SceneTransitionManager.Instance != null && SceneTransitionManager.Instance.IsShowing())
            || (InputLayerInterface.Instance != null && !InputLayerInterface.Instance.AreAllLayersEnabled())
            || (MapSequenceController.Instance != null && MapSequenceController.Instance.IsShowingSequence)
            || (board != null && (!board.IsInteractive() && !TutorialWaits() || GameFlowCoordinator.Instance.IsMainPartOfRoundOver()) && !UIPopupManager.Instance.IsCurrentlyShowingPopup);
    }

    // The level's tutorial waits for the player: its Continue button or its finger shows.
    private static bool TutorialWaits()
    {
        BoardTutorialRunner runner = BoardTutorialRunner.Instance;
        // The tutorial waits when either field's object is active in the hierarchy.
        return runner != null && runner.GetIsTutorialRunning() && new[] { "m_continueButton", "m_boardFingerPointer" }.Any(f => EngineHost.GetField<Component>(runner, f).gameObject.activeInHierarchy);
    }

    // What the screen shows: the scene, the popup on top, the map's levels, the board, the texts
    // and what can be tapped.
    private static string Show()
    {
        StringBuilder s = new StringBuilder();
        s.Append("== ").Append(SceneManager.GetActiveScene().name);
        Object popup = UIPopupManager.Instance == null ? null : UIPopupManager.Instance.CurrentPopup;
        if (popup != null)
        {
            // The clone suffix is stripped so the popup shows under its prefab's name.
            s.Append(" | popup: ").Append(popup.name.Replace("(Clone)", ""));
        }
        s.AppendLine();
        LevelNode[] nodes = Object.FindObjectsOfType<LevelNode>();
        if (nodes.Length > 0)
        {
            s.AppendLine("map: " + string.Join(", ", nodes.OrderBy(l => l.GetLevelIndex()).Select(Node)));
        }
        GameBoard board = ActiveBoard();
        if (board != null)
        {
            LevelSessionData level = SessionData.Instance.GetCurrentLevelSessionData();
            s.AppendLine("score " + level.GetScore() + "  moves left " + level.GetMovesLeft());
            // Rows print from the top y down, so y 0 is the last row, each led by its y padded to
            // two characters.
            for (int y = board.GetHeight() - 1; y >= 0; y--)
            {
                string row = y.ToString().PadLeft(2) + " ";
                for (int x = 0; x < board.GetWidth(); x++)
                {
                    row += " " + Cell(board.Get(x, y));
                }
                s.AppendLine(row.TrimEnd());
            }
            // Each column label is padded with a space on both sides to match the two-character
            // cells and their separators. This lines up for single-digit columns.
            s.AppendLine("   " + string.Concat(Enumerable.Range(0, board.GetWidth()).Select(x => " " + x + " ")).TrimEnd());
        }
        // Texts and taps inside level nodes are left out because Node already reports each node's
        // own line.
        List<string> texts = Object.FindObjectsOfType<tk2dTextMesh>().Where(t => !string.IsNullOrEmpty(t.text) && !InLevelNode(t.transform)).Select(t => t.name + " \"" + t.text + "\"").ToList();
        if (texts.Count > 0)
        {
            s.AppendLine("texts: " + string.Join("  ", texts));
        }
        // Distinct lists a repeated name once; tap acts on the last object with that name.
        List<string> taps = Object.FindObjectsOfType<tk2dUIItem>().Where(i => i.enabled && !InLevelNode(i.transform)).Select(i => i.name).Distinct().ToList();
        if (taps.Count > 0)
        {
            s.AppendLine("tap: " + string.Join(" ", taps));
        }
        return s.ToString();
    }

    private static bool InLevelNode(Transform t)
    {
        // Walks up the parents until a LevelNode is found or the root is passed.
        return t != null && (t.GetComponent<LevelNode>() != null || InLevelNode(t.parent));
    }

    private static string Node(LevelNode node)
    {
        int stars = EngineHost.GetField<GameObject[]>(node, "m_stars").Count(star => star != null && star.activeInHierarchy);
        string state = EngineHost.GetField(node, "m_state").ToString();
        // Any state other than the three named ones shows as "gated".
        state = state == "IsNextLevel" ? "next" : state == "Unlocked" ? "done" : state == "Locked" ? "locked" : "gated";
        // The level index prints 1-based. Index 0 in state Unlocked with two active stars gives "1
        // done** (tap NAME)".
        return (node.GetLevelIndex() + 1) + " " + state + new string('*', stars) + " (tap " + node.name + ")";
    }

    // A piece is its colour's initial (lower case when it carries a special modification), then its
    // bomb's countdown, ! for another behaviour, or * on a space still to be cleared; a hole is blank.
    private static string Cell(GameBoardSpace space)
    {
        if (space == null || space.GetSpaceType() == null)
        {
            // A space with no type is a hole, two blanks wide so columns stay aligned.
            return "  ";
        }
        ActivePiece piece = space.GetActivePiece();
        string mark = space.GetSpaceType().CountsAsUncleared() ? "*" : " ";
        if (piece == null || piece.GetPieceType() == null)
        {
            return "." + mark;
        }
        BehaviourModification behaviour = piece.GetBehaviourModification();
        if (behaviour != null)
        {
            // The countdown is clamped to one digit, so a bomb at 12 shows 9 and the cell stays
            // two characters.
            mark = behaviour.GetCountdown() > 0 ? Math.Clamp(EngineHost.GetField<int>(piece, "m_bombCountdown"), 0, 9).ToString() : "!";
        }
        // A type name with no letter gives '\0' here.
        char letter = piece.GetPieceType().name.FirstOrDefault(char.IsLetter);
        return (space.GetPieceModification() != null ? char.ToLowerInvariant(letter) : char.ToUpperInvariant(letter)) + mark;
    }
}
