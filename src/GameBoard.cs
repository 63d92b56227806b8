/*
 * Builds and runs a tile-matching board. SetUp reads the selected level's template, creates a grid
 * of space objects and a ring of borders, and fills the grid with preset and random pieces. It
 * then shuffles until a move exists. A swap enters through TrySwap. DoTrySwap resolves special
 * combinations and matched islands, then repeats DoProcesses (destroy step, refill through
 * DropAll, self-destroying pieces) until the board settles, and runs post-move rules. The refill
 * order comes from an accessibility index that is rebuilt before every refill pass. Setup, swaps
 * and hints share the lock counter m_interactiveLocks. Update moves pieces each frame through a
 * claim dictionary. SetUp expects TearDown to have removed the previous board first.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WingroveAudio;
using ZalviZo;

/// <summary>
/// Swaps, hints, island clearing and loading all run as coroutines on this component, so the
/// StopAllCoroutines call in TearDown cancels every one of them at once.
/// </summary>
public class GameBoard : MonoBehaviour
{
    [SerializeField]
    private GameObject m_spacePrefab;
    [SerializeField]
    private GameObject m_borderPrefab;
    /// <summary>
    /// Horizontal spacing between columns in local units. SetUp multiplies it by the column index
    /// and adds startLoc, which centres the whole grid on m_gridLocationNode.
    /// </summary>
    [SerializeField]
    private int m_tileWidth;
    [SerializeField]
    private int m_tileHeight;
    [SerializeField]
    private ScoringData m_scoringData;
    [SerializeField]
    private Transform m_gridLocationNode;
    [SerializeField]
    private PanicShuffler m_shuffler;
    /// <summary>
    /// Pause after the swap animation has finished and before DoTrySwap looks for special
    /// combinations and lines.
    /// </summary>
    [SerializeField]
    private float m_swapDelay;
    /// <summary>
    /// Offset patterns that the two move searches test against each space. Both searches read
    /// m_offsets[0] and m_offsets[1] to choose the swap partner, so every pattern needs at least
    /// two offsets.
    /// </summary>
    [SerializeField]
    private MatchableIsland[] m_matchableIsland;
    [SerializeField]
    private GameRuleSelection m_ruleSelections;
    [SerializeField]
    private PieceCreationAlgorithms m_pieceCreator;
    [SerializeField]
    private DamagePatterns m_damagePatterns;
    [SerializeField]
    private ComboTracker m_comboTracker;
    [SerializeField]
    private SpecialCombination[] m_combinationData;
    /// <summary>
    /// ClearIslands checks these in array order and applies only the first one whose Matches
    /// accepts the island size and longest line, so the array order is the priority order.
    /// </summary>
    [SerializeField]
    private MatchConsequence[] m_matchConsequences;
    [SerializeField]
    private SearchTools m_searchTools;
    [SerializeField]
    private ScoreCalculator m_scoreCalculator;
    [SerializeField]
    private GameScreen m_gameScreen;
    [SerializeField]
    private Digger m_digger;
    [SerializeField]
    private BoardSpeechTriggers m_boardSpeechTriggers;
    [SerializeField]
    private GameObject m_pregameBanner;
    [SerializeField]
    private InGameBoost[] m_boosts;
    /// <summary>
    /// Wait after ClearIslands and after a special combination, before the refill starts.
    /// </summary>
    [SerializeField]
    private float m_preDropDelay = 0.3f;
    /// <summary>
    /// Wait before each self-destroying piece is cleared in TryDoInstantDestroy. The wait is paid
    /// once per such piece, so three of them add three waits to the same step.
    /// </summary>
    [SerializeField]
    private float m_instantDestroyWaitTime = 0.75f;

    /// <summary>
    /// Template of the current level, set in SetUp. SetUp also fills in the left and right drop
    /// slot arrays when the template leaves them null.
    /// </summary>
    private BoardTemplate m_board;
    /// <summary>
    /// Indexed [x, y] with y growing upward: pieces fall from y + 1 into y, and IsTopSpace looks at
    /// y + 1. The field is null between TearDown and SetUp, which is why StopHints, ClearBoostTags,
    /// ShowHint and Update check it.
    /// </summary>
    private GameBoardSpace[,] m_gameBoard;
    /// <summary>
    /// Spawn offsets for each column. Each spawn in a column during a DropAll pass adds 1, so
    /// pieces spawned in one pass start stacked above each other. DoPostDrop resets each entry to a
    /// random fraction in [0, 1] afterwards.
    /// </summary>
    private float[] m_stackedColumns;
    /// <summary>
    /// Side-slot spawn offsets for each row. They work like m_stackedColumns, but push the start
    /// point left or right instead of up.
    /// </summary>
    private float[] m_leftOffsets;
    private float[] m_rightOffsets;
    [SerializeField]
    private Offset[] m_avoidOffsets;

    /// <summary>
    /// Count of current reasons the board is locked. 0 means the player can act.
    /// SetInteractive(false) adds one, and SetInteractive(true) removes one but never goes below 0.
    /// </summary>
    private int m_interactiveLocks;
    /// <summary>
    /// Set when DoPanicShuffle gives up or a bomb explodes. CheckIfRoundLost ends the round when it
    /// finds this flag set.
    /// </summary>
    private bool m_triggerLoseAtEnd;
    /// <summary>
    /// One claim object per column. It is created in SetUp and dropped in TearDown.
    /// </summary>
    private ActivePiece.ColumnClaim[] m_lowestInColumn;
    /// <summary>
    /// Pause between clearing successive spaces of one island in ClearIslands.
    /// </summary>
    [SerializeField]
    private float m_islandDestroyDelay = 0.05f;

    /// <summary>
    /// Tags recorded through MarkDestroyed. DoTrySwap clears the set at the end of each accepted
    /// swap, so HasBeenDestroyedThisTurn answers for the current move only.
    /// </summary>
    private HashSet<string> m_destroyedTags = new HashSet<string>();

    /// <summary>
    /// Swaps counted for each spawn rule since that rule last fired. Every swap attempt raises
    /// every counter by one, including rejected ones. Firing sets the counter back to 0. A rule
    /// missing from the dictionary reads as 0.
    /// </summary>
    private Dictionary<BoardTemplate.SpawnRule, int> m_turnsSinceProcessed = new Dictionary<BoardTemplate.SpawnRule,int>();

    private List<GameObject> m_createdBorders = new List<GameObject>();

    /// <summary>
    /// Cancels coroutines, tears down boosts, damage patterns and every piece, and destroys all
    /// spaces and borders. It then empties the accessibility list so the next SetUp builds fresh
    /// entries. Coroutines are stopped before any object is destroyed, so none of them resumes
    /// against a space that no longer exists.
    /// </summary>
    public void TearDown()
    {
        // Resets a static counter on ActivePiece. Being static, it is shared across boards and
        // would otherwise carry its value into the next level.
        ActivePiece.s_lastMovedNum = 0;

        m_lowestInColumn = null;

        m_comboTracker.Clear();

        foreach (var i in m_boosts)
        {
            i.TearDown();
        }

        StopAllCoroutines();

        m_damagePatterns.TearDown();

        if (m_gameBoard != null)
        {
            foreach (GameBoardSpace space in m_gameBoard)
            {
                if (space.GetActivePiece() != null)
                {
                    space.GetActivePiece().TearDown();
                }
                // DestroyImmediate removes the objects before this method returns. SetUp logs an
                // error if it still finds spaces or pieces from an earlier board.
                DestroyImmediate(space.gameObject);
            }
        }
        foreach (var go in m_createdBorders)
        {
            DestroyImmediate(go);
        }
        m_createdBorders.Clear();

        // Loops on childCount rather than foreach because each pass removes the first child. On
        // the ActivePiece branch only TearDown is called, so the loop ends only if that TearDown
        // takes the piece out of this node.
        while (m_pieceCreator.GetPieceNode().childCount != 0)
        {
            Transform removeChild = m_pieceCreator.GetPieceNode().GetChild(0);

            if (removeChild.GetComponent<ActivePiece>() != null)
            {
                removeChild.GetComponent<ActivePiece>().TearDown();
            }
            else
            {
                DestroyImmediate(removeChild.gameObject);
            }
         
        }

        m_gameBoard = null;
        // Emptying the list makes BuildAccessibilityIndex create new entries for the next grid.
        // The 8 by 8 index array is not cleared; its entries are overwritten when the list is
        // rebuilt.
        m_accessibilityList.Clear();

        // The forced unload and garbage collection run here, again at the start of SetUp, and once
        // more after the loading screen closes.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
    }
    
    /// <summary>
    /// Refill-order record for one space. m_accessibility is the number of fall steps from a spawn
    /// slot: 0 at a slot, 999 when no slot reaches the space. m_dir is the side of that slot: 0 for
    /// the top, 1 for the right, -1 for the left.
    /// </summary>
    public class AccessibilityIndex
    {
        public GameBoardSpace m_gameBoardSpace;
        public int m_accessibility;
        public bool m_processed;
        public int m_dir;

        public AccessibilityIndex(GameBoardSpace gbs, int ai)
        {
            m_accessibility = ai;
            m_gameBoardSpace = gbs;
            // Starts as processed. BuildAccessibilityIndex sets every entry to unprocessed before
            // each pass.
            m_processed = true;
        }
    }

    /// <summary>
    /// Indexed directly by space coordinates, so the board may be at most 8 by 8.
    /// </summary>
    private AccessibilityIndex[,] m_accessibilityIndex = new AccessibilityIndex[8, 8];

    /// <summary>
    /// Sorted by SortAccessibility at the end of each BuildAccessibilityIndex. DropAll and the
    /// post-move loop in DoTrySwap both walk it from the back.
    /// </summary>
    private List<AccessibilityIndex> m_accessibilityList = new List<AccessibilityIndex>(8 * 8);

    /// <summary>
    /// Computes one space's score by recursion along the fall-from chain. A fillable space counts
    /// as a slot space (score 0) if it is at the top of a column with a top drop slot, or at the
    /// outer end of a row with a side slot. Otherwise it takes the space it would fall from and
    /// adds 1. Example: in a plain column under a top slot, the top three spaces score 0, 1 and 2.
    /// </summary>
    private void ProcessSpace(AccessibilityIndex searchAi)
    {
        if (searchAi.m_processed)
        {
            return;
        }
        GameBoardSpace gbs = searchAi.m_gameBoardSpace;
        // 999 marks a space as unreachable. The check further down keeps an unreachable source
        // from turning into 1000, so unreachability passes down the chain unchanged.
        int highestAccessibilityFound = 999;
        int dir = 0;
        int x = gbs.GetX();
        int y = gbs.GetY();
        // The top slot is checked first, then the right slot, then the left, so a corner space
        // with both a top and a side slot is recorded as a top spawn.
        if (m_board.m_topDropSlots[x] && gbs.IsFillableSpaceIfEmpty() && IsTopSpace(x, y))
        {
            highestAccessibilityFound = 0;
        }
        else if (m_board.m_rightDropSlots[y] && gbs.IsFillableSpaceIfEmpty() && IsMostSpaceInDirection(x, y, 1, 0))
        {
            highestAccessibilityFound = 0;
            dir = 1;
        }
        else if (m_board.m_leftDropSlots[y] && gbs.IsFillableSpaceIfEmpty() && IsMostSpaceInDirection(x, y, -1, 0))
        {
            highestAccessibilityFound = 0;
            dir = -1;
        }
        else if (gbs.IsFillableSpaceIfEmpty())
        {
            // theoretical is true here, so a source only needs to be fillable, not filled. The
            // index therefore depends on the layout and not on which spaces hold pieces right now.
            GameBoardSpace fallFrom = GetFallFromSpace(x, y, true, true);

            if (fallFrom != null)
            {
                AccessibilityIndex ai = m_accessibilityIndex[fallFrom.GetX(), fallFrom.GetY()];
                if (!ai.m_processed)
                {
                    ProcessSpace(ai);
                }


                // A source that itself scores 999 leaves this space at 999 as well.
                if (ai.m_accessibility != 999)
                {
                    highestAccessibilityFound = ai.m_accessibility + 1;
                }
            }
        }
        // The flag is set only after the recursion has returned, so any space reached during the
        // recursion is finished before this one.
        searchAi.m_processed = true;
        searchAi.m_accessibility = highestAccessibilityFound;
        searchAi.m_dir = dir;
        gbs.SetAccessibility(highestAccessibilityFound);
    }

    /// <summary>
    /// On the first call after TearDown, creates one entry per space. It then recomputes every
    /// entry and sorts the list by descending score, with ties ordered by ascending column. DropAll
    /// is called once per refill pass and runs this first, so the scores always reflect the current
    /// piece types.
    /// </summary>
    public void BuildAccessibilityIndex()
    {
        if (m_accessibilityList.Count == 0)
        {
            foreach (GameBoardSpace gbs in m_gameBoard)
            {
                AccessibilityIndex ai = new AccessibilityIndex(gbs, 0);
                m_accessibilityList.Add(ai);
                m_accessibilityIndex[gbs.GetX(), gbs.GetY()] = ai;
            }
        }
        // Without this reset, the check on processed below would skip every space and keep the
        // scores from the previous pass.
        for (int i = 0; i < m_accessibilityList.Count; i++)
        {
            m_accessibilityList[i].m_processed = false;
        }

        for (int i = 0; i < m_accessibilityList.Count; i++)
        {
            AccessibilityIndex searchAi = m_accessibilityList[i];
            int x = searchAi.m_gameBoardSpace.GetX();
            int y = searchAi.m_gameBoardSpace.GetY();

            // An entry may already be finished because an earlier entry reached it through the
            // fall-from recursion.
            if (!m_accessibilityIndex[x, y].m_processed)
            {
                ProcessSpace(m_accessibilityIndex[x, y]);
            }
        }

        m_accessibilityList.Sort(SortAccessibility);
    }

    /// <summary>
    /// Higher scores sort first. For scores 3 and 1 the result is -Clamp(2, -1, 1) = -1, so the 3
    /// comes first. Equal scores are ordered by column, left first. Unreachable spaces (999)
    /// therefore come first in the list, and the backward walks in DropAll reach them last.
    /// </summary>
    private int SortAccessibility(AccessibilityIndex x, AccessibilityIndex y)
    {
        int result = -Mathf.Clamp(x.m_accessibility - y.m_accessibility, -1, 1);
        if (result == 0)
        {
            result = Mathf.Clamp(x.m_gameBoardSpace.GetX() - y.m_gameBoardSpace.GetX(), -1, 1);
        }
        return result;
    }

    /// <summary>
    /// Order matters here. The level and session are reset, the special-combination tables built,
    /// leftovers destroyed, then spaces, borders, preset pieces, random pieces, the shuffle,
    /// activation, rules, UI and the accessibility index. Finally the loading coroutine starts.
    /// </summary>
    public void SetUp()
    {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();

        m_board = SelectedLevel.Instance.Get().GetBoard();
        // The template is asked to bring its arrays in line with its width and height before any
        // of them are indexed below.
        m_board.EnsureMatchesDimensions();

        SessionData.Instance.GetCurrentLevelSessionData().StartNewLevel(m_board);

        m_digger.Reset();

        m_comboTracker.Clear();

        BoardStats.Instance.Clear();

        StopHints();

        // For each combination with both modifications set, the combination is stored under (a, b)
        // and under (b, a), so FindSpecialCombination finds it whichever swapped piece comes
        // first. A combination with one side null is stored in the single-key table under its
        // non-null side. A later combination with the same key overwrites an earlier one.
        m_specialComboFastLookup.Clear();
        m_specialComboFastLookUpNulls.Clear();
        foreach (SpecialCombination sc in m_combinationData)
        {
            foreach (SpecialCombination.Combination comb in sc.GetCombinations())
            {
                PieceModification a = comb.m_modificationAREF.Get();
                PieceModification b = comb.m_modificationBREF.Get();
                if (a != null && b != null)
                {
                    Dictionary<PieceModification, SpecialCombination> partners = null;
                    m_specialComboFastLookup.TryGetValue(a, out partners);
                    if (partners == null)
                    {
                        partners = new Dictionary<PieceModification, SpecialCombination>();
                    }
                    partners[b] = sc;
                    m_specialComboFastLookup[a] = partners;

                    partners = null;
                    m_specialComboFastLookup.TryGetValue(b, out partners);
                    if (partners == null)
                    {
                        partners = new Dictionary<PieceModification, SpecialCombination>();
                    }
                    partners[a] = sc;
                    m_specialComboFastLookup[b] = partners;
                }
                else
                {
                    if (a != null)
                    {
                        m_specialComboFastLookUpNulls[a] = sc;
                    }
                    if (b != null)
                    {
                        m_specialComboFastLookUpNulls[b] = sc;
                    }
                }
            }
        }

        //Destroy any old data remaining
        if (m_gameBoard != null)
        {
            // Spaces, pieces and grid children found here mean TearDown did not run. They are
            // logged and destroyed so the new board starts on an empty node.
            DebugLog.LogError("BOARD WAS NOT DESTROYED PROPERLY");

            foreach (GameBoardSpace space in m_gameBoard)
            {
                DestroyImmediate(space.gameObject);
            }
        }

        foreach (Transform child in m_pieceCreator.GetPieceNode())
        {
            DebugLog.LogError("BOARD WAS NOT DESTROYED PROPERLY");
            DestroyImmediate(child.gameObject);
        }

        foreach (Transform child in m_gridLocationNode)
        {
            DebugLog.LogError("BOARD WAS NOT DESTROYED PROPERLY");
            DestroyImmediate(child.gameObject);
        }

        m_ruleSelections.SetRuleData();

        //Create basic spaces
        Vector3 startLoc = new Vector3(-(m_board.m_width - 1) * m_tileWidth * 0.5f, -(m_board.m_height - 1) * m_tileHeight * 0.5f, 0);
        // startLoc on the line above centres the grid. For width 8 and tile width 100 it is -350,
        // so column 0 sits at -350 and column 7 at +350.
        m_gameBoard = new GameBoardSpace[m_board.m_width, m_board.m_height];
        m_stackedColumns = new float[m_board.m_width];
        m_leftOffsets = new float[m_board.m_height];
        m_rightOffsets = new float[m_board.m_height];

        m_lowestInColumn = new ActivePiece.ColumnClaim[m_board.m_width];

        for (int x = 0; x < m_board.m_width; x++)
        {
            m_lowestInColumn[x] = new ActivePiece.ColumnClaim();
        }

        // True where the space type exists and is fillable. The same map goes to every border
        // renderer.
        bool[,] filledMap = new bool[m_board.m_width, m_board.m_height];

        for (int x = 0; x < m_board.m_width; x++)
        {
            // Rows are created from the top down within each column. Objects are named T followed
            // by x and y, for example T3_2.
            for (int y = m_board.m_height - 1; y >= 0; y--)
            {
                GameObject go = GameObject.Instantiate(m_spacePrefab);
                go.transform.parent = m_gridLocationNode;
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = new Vector3(m_tileWidth * x, m_tileHeight * y) + startLoc;
                go.name = "T" + x + "_" + y;

                GameBoardSpace gbs = go.GetComponent<GameBoardSpace>();

                // The template layout is row-major with index x + y * width. On a board 8 wide,
                // space (3, 2) reads entry 19.
                BoardTemplate.SetUpSpace space = m_board.m_spaceLayout[x + y * m_board.m_width];

                gbs.SetUp(space.m_typeREF.Get(), this, x, y);
                m_gameBoard[x, y] = gbs;

                filledMap[x, y] = space.m_typeREF.Get() == null ? false : space.m_typeREF.Get().IsFillable();

                // Drop-from settings from a previous SetUp on this space are cleared first. The
                // additional Y array is read at the same indices as the X array, so both must have
                // the same length.
                gbs.ClearSpecificDropFrom();
                if (space.m_alterDropFromBehaviour)
                {
                    gbs.SetSpecificDropFrom(space.m_dropFromX, space.m_dropFromY);
                    if (space.m_additionalDropFromX != null)
                    {
                        for (int i = 0; i < space.m_additionalDropFromX.Length; i++)
                        {
                            gbs.SetSpecificDropFrom(space.m_additionalDropFromX[i], space.m_additionalDropFromY[i]);
                        }
                    }
                }
            }
        }

        //Create borders
        for (int x = -1; x <= m_board.m_width; x++)
        {
            // Borders cover a ring one tile outside the grid, from -1 to width and from -1 to
            // height. A w by h board therefore gets (w + 2) * (h + 2) border objects, and all of
            // them are kept in m_createdBorders for TearDown.
            for (int y = m_board.m_height; y >= -1; y--)
            {
                GameObject go = GameObject.Instantiate(m_borderPrefab);
                go.transform.parent = m_gridLocationNode;
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = new Vector3(m_tileWidth * x, m_tileHeight * y) + startLoc;
                go.name = "B" + x + "_" + y;

                BorderRenderer.FilledMapWrapper fmw = new BorderRenderer.FilledMapWrapper();
                fmw.filledMap = filledMap;

                go.GetComponent<BorderRenderer>().SetUp(x, y, fmw, m_board.m_width, m_board.m_height);
                m_createdBorders.Add(go);
            }
        }

        // The grid spacing is measured from the world positions of the first two columns, so the
        // board needs a width of at least 2.
        m_pieceCreator.SetGridSpacing(m_gameBoard[1, 0].transform.position.x - m_gameBoard[0, 0].transform.position.x);

        //Create starting pieces
        for (int x = 0; x < m_board.m_width; x++)
        {
            for (int y = m_board.m_height - 1; y >= 0; y--)
            {
                GameBoardSpace gbs = Get(x, y);

                // Preset pieces are placed before any random ones, so the random fill below can
                // see them as neighbours. A preset flagged as do-not-place leaves the space for
                // later handling.
                if (m_board.m_spaceLayout[x + y * m_board.m_width].m_filledWithPieceREF != null && !m_board.m_spaceLayout[x + y * m_board.m_width].m_filledWithPieceREF.Get().IsDontPlacePiece())
                {
                    m_pieceCreator.CreatePiece(gbs, m_board.m_spaceLayout[x + y * m_board.m_width].m_filledWithPieceREF.Get(), Vector2.zero, false, true);
                }
            }
        }

        //Create random pieces
        for (int x = 0; x < m_board.m_width; x++)
        {
            for (int y = m_board.m_height - 1; y >= 0; y--)
            {
                GameBoardSpace gbs = Get(x, y);

                // Only spaces without a preset get a random piece, and only if the space can be
                // filled right now.
                if (m_board.m_spaceLayout[x + y * m_board.m_width].m_filledWithPieceREF == null)
                {
                    if (gbs.CanBeFilledCurrently())
                    {
                        m_pieceCreator.CreatePieceWithoutMakingMatch(gbs, Vector2.zero, false);
                    }
                }

                // Modifications and behaviours are applied to whatever piece now sits here without
                // a null check, so a layout that sets either one must also put a piece in that
                // space.
                if (m_board.m_spaceLayout[x + y * m_board.m_width].m_pieceModificationREF != null)
                {
                    gbs.GetActivePiece().SetModification((PieceModification)m_board.m_spaceLayout[x + y * m_board.m_width].m_pieceModificationREF);
                }

                if (m_board.m_spaceLayout[x + y * m_board.m_width].m_behaviourModifierREF != null)
                {
                    gbs.GetActivePiece().SetBehaviourModification((BehaviourModification)m_board.m_spaceLayout[x + y * m_board.m_width].m_behaviourModifierREF, m_board.m_spaceLayout[x + y * m_board.m_width].m_healthRange);
                }

                BoardTemplate.SetUpSpace space = m_board.m_spaceLayout[x + y * m_board.m_width];

                if (space.m_isFirstPieceLocked)
                {
                    if (gbs.GetActivePiece() != null)
                    {
                        gbs.GetActivePiece().SetShuffleLocked();
                    }
                }
            }
        }

        // When the template has no side slot arrays, arrays of all false are created. Every row
        // then reads as having no side slot in ProcessSpace.
        if (m_board.m_leftDropSlots == null)
        {
            m_board.m_leftDropSlots = new bool[m_board.m_height];
        }

        if (m_board.m_rightDropSlots == null)
        {
            m_board.m_rightDropSlots = new bool[m_board.m_height];
        }

        // Shuffles until there is at least one move and no ready-made match. If it gives up, the
        // round is marked to be lost after the first move, so the flag is reset before it.
        m_triggerLoseAtEnd = false;
        DoPanicShuffle();

        // Keeps the board locked while activation, rule setup and UI setup run.
        // WaitForLoadingScreenThenRun sets the count back to 0 at its first step, and in Unity
        // that step runs inside the StartCoroutine call at the end of this method.
        m_interactiveLocks = 1;

        foreach (GameBoardSpace gbs in m_gameBoard)
        {
            // Every space gets its post-move activation once before the first move, just as
            // DoTrySwap does after each valid move.
            gbs.PostMoveActivate(this);
        }

        m_ruleSelections.GetCurrentRules().OnBoardSetUpComplete(this);

        m_gameScreen.SetUpGameUI();

        // Built once the pieces are in place. DropAll rebuilds it before every refill pass.
        BuildAccessibilityIndex();

        StartCoroutine(WaitForLoadingScreenThenRun());
    }

    /// <summary>
    /// Waits for the scene transition to finish, shows the pregame banner only when the template
    /// names one, and waits for that popup to close. It then hands the board to the tutorial runner
    /// and schedules ClearBoostTags one second later.
    /// </summary>
    private IEnumerator WaitForLoadingScreenThenRun()
    {
        // The lock count drops to 0 here, before the loading-screen and banner waits below.
        m_interactiveLocks = 0;

        while (SceneTransitionManager.Instance.IsShowing())
        {
            yield return null;
        }

        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();

        // An empty or null banner name skips the popup and its wait entirely.
        if (!string.IsNullOrEmpty(m_board.m_namedTextPreGameBanner))
        {
            //Show pregame banner
            UIPopupManager.Instance.DisplayPopup(m_pregameBanner);

            while (UIPopupManager.Instance.IsCurrentlyShowingPopup)
            {
                yield return null;
            }
        }

        BoardTutorialRunner.Instance.StartBoard(m_board, this);
        // Invoke finds the method by its name string, so renaming ClearBoostTags breaks this call
        // without any compile error.
        Invoke("ClearBoostTags", 1f);
    }

    /// <summary>
    /// Removes the boost indicator from every piece. Each piece is checked for null because empty
    /// spaces are normal.
    /// </summary>
    public void ClearBoostTags()
    {
        if (m_gameBoard != null)
        {
            foreach (GameBoardSpace space in m_gameBoard)
            {
                if (space.GetActivePiece() != null)
                {
                    space.GetActivePiece().ClearBoostIndicator();
                }
            }
        }
    }

    public float GetTileHeight()
    {
        return m_tileHeight;
    }

    public BoardTemplate.DropBiasSetup[] GetDigBiases()
    {
        return m_board.m_digPieceBiases;
    }

    /// <summary>
    /// Read through IsIn3dMode. SwitchTo3d only updates the pieces that exist at that moment.
    /// </summary>
    private bool m_3dMode = true;

    /// <summary>
    /// Stores the mode and tells each current piece to switch.
    /// </summary>
    public void SwitchTo3d(bool in3dMode)
    {
        m_3dMode = in3dMode;

        foreach (GameBoardSpace gbs in m_gameBoard)
        {
            if (gbs.GetActivePiece() != null)
            {
                gbs.GetActivePiece().Go3D(in3dMode);
            }
        }
    }

    public bool UseDirectMovement()
    {
        return m_board.m_alwaysUseDirectMovement;
    }

    /// <summary>
    /// The coroutine is started by name so that StopCoroutine with the same name can stop it.
    /// Stopping first prevents two hint timers from running at once.
    /// </summary>
    public void ShowHints()
    {
        StopCoroutine("ShowHint");
        StartCoroutine("ShowHint");
    }

    /// <summary>
    /// Stops the hint timer and calls Bump(false) on every piece to end any hint movement. SetUp
    /// calls this before the grid exists, which is why both the grid and each space are checked for
    /// null.
    /// </summary>
    public void StopHints()
    {
        StopCoroutine("ShowHint");
        if (m_gameBoard != null)
        {
            foreach (GameBoardSpace gbs in m_gameBoard)
            {
                if (gbs != null && gbs.GetActivePiece() != null)
                {
                    gbs.GetActivePiece().Bump(false);
                }
            }
        }
    }

    /// <summary>
    /// The tag stays recorded until DoTrySwap clears the set at the end of an accepted swap.
    /// </summary>
    public void MarkDestroyed(string tag)
    {
        m_destroyedTags.Add(tag);
    }

    public bool HasBeenDestroyedThisTurn(string tag)
    {
        return m_destroyedTags.Contains(tag);
    }

    /// <summary>
    /// Returns null outside the board. Neighbour lookups throughout this class rely on that null
    /// instead of checking bounds themselves.
    /// </summary>
    public GameBoardSpace Get(int x, int y)
    {
        if (x >= 0 && y >= 0 && x < m_board.m_width && y < m_board.m_height)
        {
            return m_gameBoard[x, y];
        }
        return null;
    }

    public int GetWidth()
    {
        return m_board.m_width;
    }

    public int GetHeight()
    {
        return m_board.m_height;
    }

    /// <summary>
    /// Yields one frame at a time until no piece is moving and neither the damage patterns nor the
    /// combo tracker is running. The scan of pieces stops at the first moving piece.
    /// </summary>
    public IEnumerator WaitForFinished()
    {
        while (true)
        {
            bool allClear = true;

            foreach (GameBoardSpace gbs in m_gameBoard)
            {
                ActivePiece ap = gbs.GetActivePiece();

                if (ap != null)
                {
                    if (ap.IsMoving())
                    {
                        allClear = false;
                        break;
                    }
                }
            }

            if (!m_damagePatterns.IsRunning() && !m_comboTracker.IsRunning() && allClear)
            {
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Follows the fall chain downward. It finds a fillable space whose fall-from source (diagonals
    /// allowed) is start and recurses from it, returning the last space reached, or start itself
    /// when nothing takes from it. With theoretical false, only spaces that can be filled now are
    /// considered. When several spaces take from start, the first in the grid's enumeration order
    /// wins.
    /// </summary>
    public GameBoardSpace GetLandingSpot(GameBoardSpace start, bool theoretical)
    {
        foreach (GameBoardSpace gbs in m_gameBoard)
        {
            if (gbs.CanBeFilledCurrently() || theoretical)
            {
                if (gbs.IsFillableSpaceIfEmpty() && GetFallFromSpace(gbs.GetX(), gbs.GetY(), true, false) == start)
                {
                    return GetLandingSpot(gbs, theoretical);
                }
            }
        }
        return start;
    }

    /// <summary>
    /// Walks from (x, y) one step at a time in the given direction. It returns true if it leaves
    /// the board having passed only non-fillable spaces with no fall-blocking piece, and false on
    /// reaching a fillable space or a blocker. Example: with (7, y) non-fillable and empty on a
    /// board 8 wide, (6, y) counts as the outermost space to the right.
    /// </summary>
    public bool IsMostSpaceInDirection(int x, int y, int xDir, int yDir)
    {
        GameBoardSpace gbsAbove = Get(x + xDir, y + yDir);

        if (gbsAbove == null)
        {
            return true;
        }

        if (!gbsAbove.IsFillableSpaceIfEmpty())
        {
            if (gbsAbove.GetActivePiece() != null && gbsAbove.GetPieceType().BlocksFallThrough())
            {
                return false;
            }
            return IsMostSpaceInDirection(x + xDir, y + yDir, xDir, yDir);
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Same walk as IsMostSpaceInDirection, fixed to the upward direction.
    /// </summary>
    public bool IsTopSpace(int x, int y)
    {
        GameBoardSpace gbsAbove = Get(x, y + 1);

        if (gbsAbove == null)
        {
            return true;
        }

        if (!gbsAbove.IsFillableSpaceIfEmpty())
        {
            if (gbsAbove.GetActivePiece() != null && gbsAbove.GetPieceType().BlocksFallThrough())
            {
                return false;
            }
            return IsTopSpace(x, y + 1);
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// First returns false if another space with an explicit drop-from takes its pieces from this
    /// one. It then walks downward like IsTopSpace. Each recursive step repeats the full scan of
    /// the grid.
    /// </summary>
    public bool IsBottomSpace(int x, int y)
    {
        GameBoardSpace gbsBelow = Get(x, y);

        foreach (GameBoardSpace gbs in m_gameBoard)
        {
            if (gbs != gbsBelow && gbs.HasSpecificDropFrom() && GetFallFromSpace(gbs.GetX(), gbs.GetY(), true, false) == gbsBelow)
            {
                return false;
            }
        }

        // Get(x, y) is reassigned to the space below, so from here on the name gbsBelow is
        // accurate.
        gbsBelow = Get(x, y - 1);

        if (gbsBelow == null)
        {
            return true;
        }

        if (!gbsBelow.IsFillableSpaceIfEmpty())
        {
            if (gbsBelow.GetActivePiece() != null && gbsBelow.GetPieceType().BlocksFallThrough())
            {
                return false;
            }

            return IsBottomSpace(x, y - 1);
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// In real mode a source must be fillable and hold a piece. In theoretical mode it only needs
    /// to be fillable once emptied.
    /// </summary>
    private bool AcceptableFallFrom(GameBoardSpace space, bool theoretical)
    {
        if (!theoretical)
        {
            return space.IsFillableSpace() && space.IsFilled();
        }
        else
        {
            return space.IsFillableSpaceIfEmpty();
        }
    }

    /// <summary>
    /// Picks the source in this order: the explicit drop-from, the space directly above, then by
    /// drop style either a diagonal or the first fillable space higher up in the column. Returns
    /// null when nothing qualifies. (x, y) must be on the board, because mySpace is used without a
    /// null check.
    /// </summary>
    public GameBoardSpace GetFallFromSpace(int x, int y, bool allowDiagonals, bool theoretical = false)
    {
        GameBoardSpace mySpace = Get(x, y);

        // An explicit drop-from is returned without the AcceptableFallFrom check, so it may be
        // empty or null. Callers such as DropAll check IsFilled themselves.
        if (mySpace.HasSpecificDropFrom())
        {
            GameBoardSpace specialSpace = Get(mySpace.GetDropFromX(), mySpace.GetDropFromY());
            return specialSpace;
        }

        // Directly above is preferred, so diagonals are used only when the space above is not an
        // acceptable source.
        GameBoardSpace gbsAbove = Get(x, y + 1);

        if (gbsAbove != null && AcceptableFallFrom(gbsAbove, theoretical))
        {
            return gbsAbove;
        }

        // A style value of 0 is handled the same as UseDiagonals. Diagonals are still skipped when
        // allowDiagonals is false, as in DropAll's first pass.
        if (m_board.m_defaultDropStyle == BoardTemplate.DefaultDropStyle.UseDiagonals || m_board.m_defaultDropStyle == 0)
        {
            if (allowDiagonals)
            {
                GameBoardSpace gbsLeft = Get(x - 1, y + 1);
                GameBoardSpace gbsRight = Get(x + 1, y + 1);

                // An even fall seed tries up-right first and an odd seed up-left first. DropAll
                // advances every seed at the start of each pass, so the preferred diagonal can
                // change from one pass to the next.
                if (mySpace.GetFallSeed() % 2 == 0)
                {
                    if (gbsRight != null && AcceptableFallFrom(gbsRight, theoretical))
                    {
                        return gbsRight;
                    }

                    if (gbsLeft != null && AcceptableFallFrom(gbsLeft, theoretical))
                    {
                        return gbsLeft;
                    }
                }
                else
                {
                    if (gbsLeft != null && AcceptableFallFrom(gbsLeft, theoretical))
                    {
                        return gbsLeft;
                    }

                    if (gbsRight != null && AcceptableFallFrom(gbsRight, theoretical))
                    {
                        return gbsRight;
                    }
                }
            }
        }
        else if (m_board.m_defaultDropStyle == BoardTemplate.DefaultDropStyle.JumpOverGaps)
        {
            // Starts at i = 2 because the space directly above was checked already. It stops at
            // the board edge and returns the first fillable space even if empty. This branch
            // ignores the theoretical flag.
            for (int i = 2; i < m_board.m_height; i++)
            {
                GameBoardSpace gbs = Get(x, y + i);
                if (gbs == null)
                {
                    break;
                }
                if (gbs.IsFillableSpace())
                {
                    return gbs;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Removes a piece with no invincibility, health or behaviour checks. It reports the harvest
    /// for the piece type, its modification and its original behaviour modification, then destroys
    /// the piece. The space is emptied even when it held nothing.
    /// </summary>
    public void ClearSpaceInstant(GameBoardSpace gbs)
    {
        ActivePiece ap = gbs.GetActivePiece();

        if (ap != null)
        {
            BoardStats.Instance.Remove(ap.GetPieceType());
            m_ruleSelections.GetCurrentRules().OnDestroyPiece(ap);
            m_ruleSelections.GetCurrentRules().OnHarvest(ap.GetPieceType(), gbs, null);

            if(ap.GetModification() != null)
            {
                m_ruleSelections.GetCurrentRules().OnHarvest(ap.GetModification(), gbs, null);
            }

            if (ap.GetBehaviourModificationOriginal() != null)
            {
                m_ruleSelections.GetCurrentRules().OnHarvest(ap.GetBehaviourModificationOriginal(), gbs, null);
            }

            ap.DestroyPiece();
        }

        gbs.SetActivePiece(null);
    }

    /// <summary>
    /// Passes damage to the piece at (x, y). Off-board coordinates and empty spaces do nothing.
    /// </summary>
    public void Damage(int x, int y, GameBoardSpace comboIgnoreA, GameBoardSpace comboIgnoreB, GameBoardSpace from, ActivePiece ap)
    {
        GameBoardSpace gbs = Get(x, y);

        if (gbs != null && gbs.GetActivePiece() != null)
        {
            gbs.GetActivePiece().Damage(this, gbs, from, ap);
        }
    }

    /// <summary>
    /// Damages the four orthogonal neighbours in the order left, below, right, above. Neighbours
    /// off the board are skipped by Damage.
    /// </summary>
    private void DamageAround(GameBoardSpace gbs, GameBoardSpace comboIgnoreA, GameBoardSpace comboIgnoreB, ActivePiece ap)
    {
        int x = gbs.GetX();
        int y = gbs.GetY();

        Damage(x - 1, y, comboIgnoreA, comboIgnoreB, gbs, ap);
        Damage(x, y - 1, comboIgnoreA, comboIgnoreB, gbs, ap);
        Damage(x + 1, y, comboIgnoreA, comboIgnoreB, gbs, ap);
        Damage(x, y + 1, comboIgnoreA, comboIgnoreB, gbs, ap);
    }

    /// <summary>
    /// Fire-and-forget clear with no combo spaces to skip and no island flag, so semi-invincible
    /// pieces survive it.
    /// </summary>
    public void ClearSpace(GameBoardSpace gbs)
    {
        StartCoroutine(ClearSpaceRegular(gbs, null, null, false));
    }

    /// <summary>
    /// Decides whether the piece goes. Invincible pieces never do, and semi-invincible ones only
    /// when isFromIslandDestroy is true. A behaviour modification can refuse, and a piece with
    /// health is damaged and survives while its health stays nonzero. A destroyed piece is
    /// reported, its space type may change, and its modification's destroy pattern runs. A
    /// surviving piece still changes the space type.
    /// </summary>
    public IEnumerator ClearSpaceRegular(GameBoardSpace gbs, GameBoardSpace comboIgnoreA, GameBoardSpace comboIgnoreB, bool isFromIslandDestroy)
    {
        ActivePiece ap = gbs.GetActivePiece();

        if (ap != null)
        {
            bool shouldDestroy = true;
            if (ap.GetPieceType().IsInvincible())
            {
                shouldDestroy = false;
            }
            else if (ap.GetPieceType().IsSemiInvincible() && !isFromIslandDestroy)
            {
                shouldDestroy = false;
            }
            if (ap.GetBehaviourModification() != null)
            {
                if (ap.GetBehaviourModification().OnDirectDestroy(this, gbs))
                {
                    shouldDestroy = false;
                }
            }


            // Health damage is applied even when an earlier check already kept the piece. Example:
            // an invincible piece with health is still damaged here.
            if (ap.GetHealth() > 0)
            {
                ap.Damage(this, gbs, gbs, ap);
                if (ap.GetHealth() != 0)
                {
                    shouldDestroy = false;
                }
            }
            // When several checks apply, any one of them keeps the piece. A piece with health
            // survives if health is left after Damage, even when nothing else objects.
            if (shouldDestroy)
            {
                BoardStats.Instance.Remove(ap.GetPieceType());
                m_ruleSelections.GetCurrentRules().OnDestroyPiece(ap);
                m_ruleSelections.GetCurrentRules().OnHarvest(ap.GetPieceType(), gbs, null);

                if (ap.GetModification() != null)
                {
                    m_ruleSelections.GetCurrentRules().OnHarvest(ap.GetModification(), gbs, null);
                }

                if (ap.GetBehaviourModificationOriginal() != null)
                {
                    m_ruleSelections.GetCurrentRules().OnHarvest(ap.GetBehaviourModificationOriginal(), gbs, null);
                }

                gbs.SetActivePiece(null);
                if (gbs.GetSpaceType().ChangeToType() != null)
                {
                    // The count of uncleared pieces is lowered only when the space changes from a
                    // type that counts as uncleared to one that does not, and only under the clear
                    // rule set.
                    if (!gbs.GetSpaceType().ChangeToType().CountsAsUncleared() && gbs.GetSpaceType().CountsAsUncleared() && m_ruleSelections.GetCurrentRules() is GameRuleClear)
                    {
                        ((GameRuleClear)m_ruleSelections.GetCurrentRules()).TemporaryDecreaseNumberOfUnclearedPieces();
                    }
                    BoardEffects.Instance.DoEffect(gbs.GetSpaceType().GetEffectType(), gbs.transform, BoardEffects.EffectColor.None);
                    if (!string.IsNullOrEmpty(gbs.GetSpaceType().GetChangeTypeAudioEvent()))
                    {
                        WingroveRoot.Instance.PostEvent(gbs.GetSpaceType().GetChangeTypeAudioEvent());
                    }
                    gbs.SetUp(gbs.GetSpaceType().ChangeToType(), this, gbs.GetX(), gbs.GetY());
                }
                ap.DestroyPiece();

                // Modification effects such as score, sound and the destroy pattern run for every
                // cleared space except the two passed as comboIgnoreA and comboIgnoreB.
                if (ap.GetModification() != null && gbs != comboIgnoreB && gbs != comboIgnoreA)
                {
                    PieceModification.DestroySettings ds = ap.GetModification().GetDestroySettings();

                    if (ds != null)
                    {
                        m_scoreCalculator.ScorePoints(gbs.gameObject, ds.m_scoreTypeBase, ap.GetPieceType().m_effectColor);

                        if (!string.IsNullOrEmpty(ds.m_destroyAudioEvent))
                        {
                            WingroveAudio.WingroveRoot.Instance.PostEvent(ds.m_destroyAudioEvent);
                        }

                        GameObject effectInstance = BoardEffects.Instance.DoEffect(ds.m_effectType, gbs.transform, ap.GetPieceType().m_effectColor);

                        // The destroy pattern runs as a separate coroutine that is not awaited
                        // here. WaitForFinished covers it through m_damagePatterns.IsRunning.
                        StartCoroutine(m_damagePatterns.DoDestroyStyle(this, ds.m_destroyStyle, ds.m_width,
                            ds.m_destroyPatternAudioEvent, gbs, m_scoringData.GetScoreFor(ds.m_scoreType), ds.m_delay, comboIgnoreA, comboIgnoreB, effectInstance));
                    }
                }
            }
            else
            {
                if (gbs.GetSpaceType().ChangeToType() != null)
                {
                    gbs.SetUp(gbs.GetSpaceType().ChangeToType(), this, gbs.GetX(), gbs.GetY());
                }
                // This branch never actually yields, but a method returning IEnumerator needs at
                // least one yield statement to compile as an iterator. This is the only one in the
                // method.
                bool tmp = false;

                if(tmp)
                {
                    yield return null;
                }
            }
        }
    }

    /// <summary>
    /// Works only when both coordinates are on the board, and only when both spaces are fillable
    /// unless force is set. doReal exchanges the pieces in the spaces' records, and doMovement
    /// sends each piece toward the other space and plays its move sound. An empty side makes this a
    /// one-way move, which is how DropAll drops pieces.
    /// </summary>
    public void Swap(int xa, int ya, int xb, int yb, bool addToPositions, bool drop, bool doMovement, bool doReal, bool force = false)
    {
        GameBoardSpace a = Get(xa, ya);
        GameBoardSpace b = Get(xb, yb);

        if (a != null && b != null)
        {
            if ((a.IsFillableSpace() && b.IsFillableSpace()) || force)
            {
                ActivePiece ga = a.GetActivePiece();
                ActivePiece gb = b.GetActivePiece();
                // ShowSwap passes doReal false, so the pieces animate across while each still
                // belongs to its own space.
                if (doReal)
                {
                    a.SetActivePiece(gb);
                    b.SetActivePiece(ga);
                }
                if (doMovement)
                {
                    if (ga != null)
                    {
                        ga.SetTargetSpace(b, addToPositions, drop);
                        if (!string.IsNullOrEmpty(ga.GetPieceType().GetMoveAudioEvent()))
                        {
                            WingroveRoot.Instance.PostEvent(ga.GetPieceType().GetMoveAudioEvent());
                        }
                    }
                    if (gb != null)
                    {
                        gb.SetTargetSpace(a, addToPositions, drop);

                        if (!string.IsNullOrEmpty(gb.GetPieceType().GetMoveAudioEvent()))
                        {
                            WingroveRoot.Instance.PostEvent(gb.GetPieceType().GetMoveAudioEvent());
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sends the piece back toward its own space. This undoes the animation of ShowSwap without
    /// touching the records.
    /// </summary>
    private void ReturnToHome(int xa, int ya)
    {
        GameBoardSpace a = Get(xa, ya);

        if (a != null)
        {
            if (a.IsFillableSpace())
            {
                ActivePiece ap = a.GetActivePiece();
                if (ap != null)
                {
                    ap.SetTargetSpace(a, false, false);
                }
            }
        }
    }

    /// <summary>
    /// Counts filled spaces whose type matches, where a null type matches any, and whose
    /// modification and original behaviour match. A type's forced special or modify type also
    /// counts as a match. Example: a rule with no modification or behaviour counts only plain
    /// pieces of its type.
    /// </summary>
    private int Count(PieceType type, BehaviourModification behaviour, PieceModification modification)
    {
        int count = 0;
        foreach (GameBoardSpace gbs in m_gameBoard)
        {
            if (gbs.IsFilled())
            {
                if (gbs.GetPieceType() == type || type == null)
                {
                    // When the type is null, only an exact modification match counts, because the
                    // forced-type branch needs a type.
                    if (gbs.GetPieceModification() == modification || (type != null && gbs.GetPieceModification() == type.GetForcedSpecialType() && type.GetForcedSpecialType() != null))
                    {
                        if (gbs.GetActivePiece().GetBehaviourModificationOriginal() == behaviour || (type != null && gbs.GetActivePiece().GetBehaviourModificationOriginal() == type.GetForcedModifyType() && type.GetForcedModifyType() != null))
                        {
                            count++;
                        }
                    }
                }
            }
        }

        return count;
    }

    /// <summary>
    /// EveryNTurns fires once the rule's counter reaches m_value. For example, with m_value 3 it
    /// fires from the third swap after it last fired. Count fires while fewer than m_value matching
    /// pieces are on the board. EveryNTurnsDontExceed needs both the turn count and fewer than
    /// m_valueTwo matching pieces. Any other rule type never fires.
    /// </summary>
    public bool ShouldSpawnRule(BoardTemplate.SpawnRule spawnRule)
    {
        bool shouldSpawn = false;
        if (spawnRule.m_ruleType == BoardTemplate.SpawnRule.RuleType.EveryNTurns)
        {
            if (GetTurnsSinceProcessed(spawnRule) >= spawnRule.m_value)
            {
                shouldSpawn = true;
            }
        }
        else if (spawnRule.m_ruleType == BoardTemplate.SpawnRule.RuleType.Count)
        {
            if (Count((PieceType)spawnRule.m_pieceTypeREF, (BehaviourModification)spawnRule.m_behaviourREF, (PieceModification)spawnRule.m_modificationREF) < spawnRule.m_value)
            {
                shouldSpawn = true;
            }
        }
        else if (spawnRule.m_ruleType == BoardTemplate.SpawnRule.RuleType.EveryNTurnsDontExceed)
        {
            if (GetTurnsSinceProcessed(spawnRule) >= spawnRule.m_value)
            {
                if (Count((PieceType)spawnRule.m_pieceTypeREF, (BehaviourModification)spawnRule.m_behaviourREF, (PieceModification)spawnRule.m_modificationREF) < spawnRule.m_valueTwo)
                {
                    shouldSpawn = true;
                }
            }
        }

        return shouldSpawn;
    }

    /// <summary>
    /// TryGetValue leaves turns at 0 for a rule that has never been counted.
    /// </summary>
    private int GetTurnsSinceProcessed(BoardTemplate.SpawnRule spawnRule)
    {
        int turns = 0;
        m_turnsSinceProcessed.TryGetValue(spawnRule, out turns);
        return turns;
    }

    private void SetTurnsSinceProcessed(BoardTemplate.SpawnRule spawnRule, int val)
    {
        m_turnsSinceProcessed[spawnRule] = val;
    }

    /// <summary>
    /// One refill pass. It rebuilds the index, advances the fall seeds, moves pieces straight down
    /// in accessibility order, and spawns new pieces in empty slot spaces. Only if none of that
    /// happened does it try diagonal falls. It returns whether anything moved or spawned;
    /// DoPostDrop repeats it until it returns false. numMatches limits how many matchable pieces
    /// the random spawning can create.
    /// </summary>
    private bool DropAll(int numMatches)
    {
        BuildAccessibilityIndex();

        bool somethingDropped = false;
        int matchablesCreated = 0;

        for (int y = 0; y < m_board.m_height; y++)
        {
            for (int x = 0; x < m_board.m_width; x++)
            {
                m_gameBoard[x, y].IncrementFallSeed();
            }
        }

        // Walking the sorted list backward handles the spaces nearest a slot first. A space that
        // receives a piece this way has the chance to have its own source refilled later in the
        // same pass.
        for (int i = m_accessibilityList.Count - 1; i >= 0; i--)
        {
            int x = m_accessibilityList[i].m_gameBoardSpace.GetX();
            int y = m_accessibilityList[i].m_gameBoardSpace.GetY();

            if (m_gameBoard[x, y].CanBeFilledCurrently())
            {
                m_gameBoard[x, y].MarkForNextSeed(false);
                GameBoardSpace fallFrom = GetFallFromSpace(x, y, false, false);

                if (fallFrom != null && fallFrom.IsFilled() && fallFrom.DoesDrop())
                {
                    // A swap with an empty space is a one-way move. Drop mode is set, and the
                    // piece is recorded in its new space at once.
                    Swap(x, y, fallFrom.GetX(), fallFrom.GetY(), true, true, true, true, false);
                    somethingDropped = true;
                    m_gameBoard[x, y].MarkForNextSeed(true);
                }
            }
        }

        foreach (AccessibilityIndex ai in m_accessibilityList)
        {
            int x = ai.m_gameBoardSpace.GetX();
            int y = ai.m_gameBoardSpace.GetY();

            // Only slot spaces (accessibility 0) that are still empty after the straight falls get
            // new pieces.
            if (m_gameBoard[x, y].CanBeFilledCurrently() && ai.m_accessibility == 0)
            {

                bool createdSpecial = false;

                Vector2 offset = Vector2.zero;

                // The offset starts the new piece outside the slot. Example: a column whose
                // counter was reset to 0.4 gives its first two spawns in one pass offsets of 1.4
                // and 2.4, so they arrive one above the other.
                if (ai.m_dir == 0)
                {
                    m_stackedColumns[x]++;

                    offset = new Vector2(0, m_stackedColumns[x]);
                }
                else if (ai.m_dir == 1)
                {
                    m_rightOffsets[y]++;

                    offset = new Vector2(m_rightOffsets[y], 0);
                }
                else if (ai.m_dir == -1)
                {
                    m_leftOffsets[y]++;
                    offset = new Vector2(-m_leftOffsets[y], 0);
                }

                // Rules with a piece type create that piece instead of a random one. The first
                // rule that fires wins because of the break. A counter of 0 means the rule already
                // fired since the last swap, so each rule fires at most once between swaps.
                foreach (BoardTemplate.SpawnRule spawnRule in m_board.m_spawnRules)
                {
                    if (GetTurnsSinceProcessed(spawnRule) != 0)
                    {
                        if (spawnRule.m_spawnType == BoardTemplate.SpawnRule.SpawnType.Drop)
                        {
                            if (spawnRule.m_pieceTypeREF != null)
                            {
                                if (ShouldSpawnRule(spawnRule))
                                {
                                    m_pieceCreator.CreatePiece(m_gameBoard[x, y], (PieceType)spawnRule.m_pieceTypeREF, offset, false, false);

                                    if (spawnRule.m_modificationREF != null)
                                    {
                                        m_gameBoard[x, y].GetActivePiece().SetModification((PieceModification)spawnRule.m_modificationREF);
                                    }

                                    if (spawnRule.m_behaviourREF != null)
                                    {
                                        m_gameBoard[x, y].GetActivePiece().SetBehaviourModification((BehaviourModification)spawnRule.m_behaviourREF, spawnRule.m_healthRange);
                                    }

                                    SetTurnsSinceProcessed(spawnRule, 0);
                                    createdSpecial = true;
                                    break;
                                }
                            }
                        }
                    }
                }

                if (!createdSpecial)
                {
                    // Random.Range(0, 10) returns 0 to 9, and > 7 passes for 8 or 9, a 20% chance.
                    // The first branch draws only while numMatches < 5 and fewer than 2 matchables
                    // came this pass, because && stops early. With it allowed, the chances are 20%
                    // matchable, 16% balanced, 25.6% random and 38.4% no-match. Without it, they
                    // are 20% balanced, 32% random and 48% no-match.
                    if (numMatches < 5 && matchablesCreated < 2 && UnityEngine.Random.Range(0, 10) > (7))
                    {
                        // Counted only when the creator reports success.
                        if (m_pieceCreator.CreateMatchablePiece(m_gameBoard[x, y], offset, true))
                        {
                            matchablesCreated++;
                        }
                    }
                    else if (UnityEngine.Random.Range(0, 10) > 7)
                    {
                        m_pieceCreator.CreateBalancedPiece(m_gameBoard[x, y], offset, true);
                    }
                    else if (UnityEngine.Random.Range(0, 10) > 5)
                    {
                        m_pieceCreator.CreateRandomPiece(m_gameBoard[x, y], offset, true);
                    }
                    else
                    {
                        m_pieceCreator.CreatePieceWithoutMakingMatch(m_gameBoard[x, y], offset, true);
                    }

                    // Rules without a piece type add their modification or behaviour to a fresh
                    // plain piece. The piece must be movable, matchable, not a chameleon and not
                    // created from a match. With no break here, several rules can apply to one
                    // piece, but the check for no existing modification stops a second
                    // modification.
                    foreach (BoardTemplate.SpawnRule spawnRule in m_board.m_spawnRules)
                    {
                        if (GetTurnsSinceProcessed(spawnRule) != 0)
                        {
                            if (spawnRule.m_spawnType == BoardTemplate.SpawnRule.SpawnType.Drop)
                            {
                                if (spawnRule.m_pieceTypeREF == null)
                                {
                                    if (ShouldSpawnRule(spawnRule))
                                    {
                                        if (m_gameBoard[x, y].GetPieceType().GetPieceCreatedFromMatch() == null &&
                                            m_gameBoard[x, y].GetPieceType().IsUserMoveable() &&
                                            m_gameBoard[x, y].GetPieceType().Matchable()
                                            && m_gameBoard[x, y].GetPieceType().GetPieceCreatedFromMatch() == null
                                            && m_gameBoard[x, y].GetActivePiece().GetModification() == null &&
                                            !m_gameBoard[x, y].GetPieceType().IsChameleon())
                                        {
                                            if (spawnRule.m_modificationREF != null)
                                            {
                                                m_gameBoard[x, y].GetActivePiece().SetModification((PieceModification)spawnRule.m_modificationREF);
                                            }

                                            if (spawnRule.m_behaviourREF != null)
                                            {
                                                m_gameBoard[x, y].GetActivePiece().SetBehaviourModification((BehaviourModification)spawnRule.m_behaviourREF, spawnRule.m_healthRange);
                                            }

                                            SetTurnsSinceProcessed(spawnRule, 0);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                somethingDropped = true;
            }
        }

        // The diagonal pass runs only when nothing dropped straight or spawned. It scans from the
        // top row down.
        if (!somethingDropped)
        {
            for (int y = m_board.m_height - 1; y >= 0; y--)
            {
                for (int x = 0; x < m_board.m_width; x++)
                {
                    if (m_gameBoard[x, y].CanBeFilledCurrently())
                    {
                        m_gameBoard[x, y].MarkForNextSeed(false);
                        GameBoardSpace fallFrom = GetFallFromSpace(x, y, true, false);

                        if (fallFrom != null && fallFrom.IsFilled() && fallFrom.DoesDrop())
                        {
                            Swap(x, y, fallFrom.GetX(), fallFrom.GetY(), true, true, true, true, false);
                            somethingDropped = true;
                            m_gameBoard[x, y].MarkForNextSeed(true);
                        }
                    }
                }
            }
        }

        return somethingDropped;
    }

    /// <summary>
    /// Adds points to the level session. The effect colour comes from the origin piece's type when
    /// there is one, and is None for a null origin.
    /// </summary>
    public void Score(GameBoardSpace origin, int amt)
    {
        BoardEffects.EffectColor effectColor = BoardEffects.EffectColor.None;

        if (origin != null)
        {
            if (origin.GetPieceType() != null)
            {
                effectColor = origin.GetPieceType().m_effectColor;
            }
        }

        SessionData.Instance.GetCurrentLevelSessionData().ScorePoints(amt, origin == null ? null : origin.transform, effectColor);
    }

    /// <summary>
    /// Counts matchable pieces by type and returns the largest group. Ties go to the type
    /// enumerated first by the dictionary. The result is null when no matchable piece is present.
    /// </summary>
    public PieceType GetMostCommonType()
    {
        Dictionary<PieceType, int> commons = new Dictionary<PieceType, int>();

        foreach (GameBoardSpace gbs in m_gameBoard)
        {
            if (gbs.IsFilled() && gbs.GetActivePiece().IsMatchable())
            {
                int prev = 0;
                commons.TryGetValue(gbs.GetActivePiece().GetPieceType(), out prev);
                prev++;
                commons[gbs.GetActivePiece().GetPieceType()] = prev;
            }
        }

        int bestCount = 0;

        PieceType best = null;

        foreach (KeyValuePair<PieceType, int> kvp in commons)
        {
            if (kvp.Value > bestCount)
            {
                best = kvp.Key;
                bestCount = kvp.Value;
            }
        }

        return best;
    }

    /// <summary>
    /// The swap sound plays on every attempt, before the attempt is checked.
    /// </summary>
    public void TrySwap(int xA, int yA, int xB, int yB)
    {
        WingroveRoot.Instance.PostEvent("SWAP_PIECES");
        StartCoroutine(DoTrySwap(xA, yA, xB, yB));
    }

    /// <summary>
    /// Pair table filled in SetUp, holding each pair under both orders.
    /// </summary>
    private Dictionary<PieceModification, Dictionary<PieceModification, SpecialCombination>> m_specialComboFastLookup = new Dictionary<PieceModification,Dictionary<PieceModification, SpecialCombination>>();
    /// <summary>
    /// Combinations that need only one modified piece, keyed by that piece's modification.
    /// </summary>
    private Dictionary<PieceModification, SpecialCombination> m_specialComboFastLookUpNulls = new Dictionary<PieceModification, SpecialCombination>();

    /// <summary>
    /// Two modifications look in the pair table, one looks in the single table, and none gives
    /// null. When both pieces are modified, the single table is not consulted.
    /// </summary>
    private SpecialCombination FindSpecialCombination(PieceModification pmA, PieceModification pmB)
    {
        SpecialCombination sc = null;

        if (pmA == null && pmB == null)
        {
            sc = null;
        }
        else if (pmA != null && pmB != null)
        {
            Dictionary<PieceModification, SpecialCombination> partners = null;
            if (m_specialComboFastLookup.TryGetValue(pmA, out partners))
            {
                partners.TryGetValue(pmB, out sc);
            }
        }
        else if (pmA != null)
        {
            m_specialComboFastLookUpNulls.TryGetValue(pmA, out sc);
        }
        else if (pmB != null)
        {
            m_specialComboFastLookUpNulls.TryGetValue(pmB, out sc);
        }

        return sc;
    }

    /// <summary>
    /// Runs the combination if it still matches, records it in the session, and reports its
    /// harvest. It then clears both spaces instantly, which bypasses invincibility and health, and
    /// waits for the board to settle. DoTrySwap passes the second swapped space first.
    /// </summary>
    private IEnumerator DoCombo(GameBoardSpace gbsA, GameBoardSpace gbsB)
    {
        PieceModification pmA = gbsA.GetPieceModification();
        PieceModification pmB = gbsB.GetPieceModification();

        SpecialCombination sc = FindSpecialCombination(pmA, pmB);

        if (sc != null)
        {
            if (sc.Matches(gbsA, gbsB))
            {
                SessionData.Instance.GetCurrentLevelSessionData().AddSpecialMatch(sc);
                yield return StartCoroutine(sc.Do(m_damagePatterns, this, m_scoringData, gbsA, gbsB));
                m_ruleSelections.GetCurrentRules().OnHarvest(sc, gbsA, null);
                ClearSpaceInstant(gbsA);
                ClearSpaceInstant(gbsB);
            }
        }

        yield return StartCoroutine(WaitForFinished());
    }

    /// <summary>
    /// Checks only that both spaces exist and hold swappable pieces. Adjacency is left to the
    /// caller.
    /// </summary>
    public bool IsValidUserSwap(int xA, int yA, int xB, int yB)
    {
        GameBoardSpace gbsA = Get(xA, yA);
        GameBoardSpace gbsB = Get(xB, yB);

        bool valid = false;

        if (gbsA != null && gbsB != null)
        {
            ActivePiece gaA = gbsA.GetActivePiece();
            ActivePiece gaB = gbsB.GetActivePiece();

            if (gaA != null && gaB != null)
            {
                if (gaA.IsSwappable() && gaB.IsSwappable())
                {
                    valid = true;
                }
            }
        }

        return valid;
    }

    /// <summary>
    /// Preview only: pieces animate toward each other while the records stay unchanged, so
    /// ReturnSwap can send them home.
    /// </summary>
    public void ShowSwap(int xA, int yA, int xB, int yB)
    {
        Swap(xA, yA, xB, yB, true, false, true, false, false);
    }

    /// <summary>
    /// Both pieces are sent back to the spaces that still own them.
    /// </summary>
    public void ReturnSwap(int xA, int yA, int xB, int yB)
    {
        ReturnToHome(xA, yA);
        ReturnToHome(xB, yB);
    }

    /// <summary>
    /// Shuffles up to 100 times. A board is accepted only when a move exists and no line is already
    /// formed. After 100 failed tries it records that the round ended for lack of moves and sets
    /// m_triggerLoseAtEnd, leaving the last shuffle on the board.
    /// </summary>
    public void DoPanicShuffle()
    {
        int maxTries = 100;
        while (true)
        {
            m_searchTools.EvaluateLinesFast(ref m_reusableIslandList);

            if (EvaluatePossibleMovesInstantExist() && m_reusableIslandList.Count == 0)
            {
                break;
            }
            else
            {
                m_shuffler.PanicShuffle(true);

                maxTries--;

                if (maxTries <= 0)
                {
                    SessionData.Instance.GetCurrentLevelSessionData().SetDidRoundEndBecauseNoValidMoves(true);
                    m_triggerLoseAtEnd = true;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Skips clearing when no islands were passed but still runs the full DoProcesses cycle.
    /// </summary>
    public IEnumerator ClearIslandsDoProcesses(List<List<GameBoardSpace>> islands, int xA, int yA, int xB, int yB, int cascades)
    {
        if (islands.Count > 0)
        {
            yield return StartCoroutine(ClearIslands(islands, xA, yA, xB, yB, cascades));
        }
        yield return StartCoroutine(DoProcesses());
    }

    /// <summary>
    /// Each round runs the destroy step, waits, refills through DoPostDrop, waits, then clears
    /// self-destroying pieces. Rounds repeat while the destroy step removed something or the refill
    /// did anything. Example: a piece dropping off the bottom triggers a refill, which lands a new
    /// piece at the bottom and leads to a further round.
    /// </summary>
    public IEnumerator DoProcesses()
    {
        bool keepRunning = true;
        while (keepRunning)
        {
            keepRunning = DoDestroyStep();

            if (keepRunning)
            {
                yield return StartCoroutine(WaitForFinished());
            }

            PostDropResult pdr = new PostDropResult();

            yield return StartCoroutine(DoPostDrop(pdr));

            // A refill alone is enough to run another round, because new pieces may now qualify
            // for the destroy step.
            keepRunning |= pdr.didSomethingEver;

            yield return StartCoroutine(WaitForFinished());
            yield return StartCoroutine(TryDoInstantDestroy());
        }
    }

    /// <summary>
    /// Collects the orthogonal neighbours of every island that are not themselves in any island.
    /// The hash set is per island, so a neighbour shared by two islands is listed twice. Example: a
    /// lone horizontal line of three in the middle gives 8 neighbours: 3 above, 3 below and 2 at
    /// the ends.
    /// </summary>
    private List<GameBoardSpace> ExtremifyIslands(List<List<GameBoardSpace>> islands)
    {
        HashSet<GameBoardSpace> everything = new HashSet<GameBoardSpace>();

        foreach (List<GameBoardSpace> island in islands)
        {
            foreach (GameBoardSpace gbs in island)
            {
                everything.Add(gbs);
            }
        }

        List<GameBoardSpace> toRet = new List<GameBoardSpace>(8 * 8);

        foreach (List<GameBoardSpace> island in islands)
        {
            HashSet<GameBoardSpace> toAddHash = new HashSet<GameBoardSpace>();

            foreach (GameBoardSpace gbs in island)
            {
                GameBoardSpace gA = Get(gbs.GetX() - 1, gbs.GetY());
                GameBoardSpace gB = Get(gbs.GetX() + 1, gbs.GetY());
                GameBoardSpace gC = Get(gbs.GetX(), gbs.GetY() + 1);
                GameBoardSpace gD = Get(gbs.GetX(), gbs.GetY() - 1);

                toAddHash.Add(gA);
                toAddHash.Add(gB);
                toAddHash.Add(gC);
                toAddHash.Add(gD);
            }

            foreach (GameBoardSpace gbs in toAddHash)
            {
                if (gbs != null && !everything.Contains(gbs))
                {
                    toRet.Add(gbs);
                }
            }
        }

        return toRet;
    }

    /// <summary>
    /// Shared buffer that EvaluateLinesFast refills on each search. ClearIslands copies it before
    /// changing anything.
    /// </summary>
    private List<List<GameBoardSpace>> m_reusableIslandList = new List<List<GameBoardSpace>>();
    /// <summary>
    /// Rebuilt from empty every frame in Update.
    /// </summary>
    private Dictionary<GameBoardSpace, ActivePiece.GameBoardSpaceClaim> m_cachedClaimDictionary = new Dictionary<GameBoardSpace, ActivePiece.GameBoardSpaceClaim>(32);

    /// <summary>
    /// Raises every spawn counter, then, for a valid swap, locks the board and swaps. It resolves a
    /// special combination if one forms, then repeats line clearing with cascade scoring. After the
    /// first valid match it runs post-move processing, rising spawns, digging, bomb checks, a
    /// reshuffle if no move remains, and the loss check. Finally it unlocks the board.
    /// </summary>
    private IEnumerator DoTrySwap(int xA, int yA, int xB, int yB)
    {
        // Counters rise even for a rejected swap, so invalid attempts bring spawn rules closer to
        // firing.
        foreach (BoardTemplate.SpawnRule spawnRule in m_board.m_spawnRules)
        {
            SetTurnsSinceProcessed(spawnRule, GetTurnsSinceProcessed(spawnRule) + 1);
        }

        if (IsValidUserSwap(xA, yA, xB, yB))
        {
            SetInteractive(false);

            StopHints();

            Swap(xA, yA, xB, yB, false, false, true, true);

            // The pieces have reached their new spaces before any search runs.
            yield return StartCoroutine(WaitForFinished());
            yield return new WaitForSeconds(m_swapDelay);

            bool valid = false;

            int cascades = 0;

            GameBoardSpace gbsA = Get(xA, yA);
            GameBoardSpace gbsB = Get(xB, yB);

            // A special combination uses a turn, counts as the first cascade and refills the
            // board. Any lines it leaves are then handled by the loop below.
            if (gbsA.GetActivePiece() != null && gbsB.GetActivePiece() != null)
            {
                if (CreateSpecialMatch(xA, yA, xB, yB))
                {
                    SessionData.Instance.GetCurrentLevelSessionData().UseTurn();
                    yield return StartCoroutine(DoCombo(gbsB, gbsA));
                    valid = true;
                    cascades++;
                    yield return StartCoroutine(DoProcesses());
                    yield return new WaitForSeconds(m_preDropDelay);
                    yield return StartCoroutine(DoPostDrop(new PostDropResult()));
                }
                yield return StartCoroutine(WaitForFinished());
            }

            // Each pass searches for lines. If the first pass finds none and no combination ran,
            // the swap is reversed and recorded as an invalid move. Otherwise the loop runs until
            // a search comes up empty.
            while (true)
            {
                m_searchTools.EvaluateLinesFast(ref m_reusableIslandList);

                if (m_reusableIslandList.Count == 0)
                {
                    if (!valid)
                    {
                        SessionData.Instance.GetCurrentLevelSessionData().AddInvalidMoveTried();
                        WingroveRoot.Instance.PostEvent("BAD_SWAP");
                        Swap(xA, yA, xB, yB, false, false, true, true);

                        yield return StartCoroutine(WaitForFinished());
                    }
                    break;
                }

                // A turn is used only on the first pass with a match, because valid is set below.
                if (!valid)
                {
                    SessionData.Instance.GetCurrentLevelSessionData().UseTurn();
                }

                List<GameBoardSpace> extremeSpaces = null;

                // An extreme move is used only on the first pass and only while the session still
                // has one.
                if (cascades == 0 && SessionData.Instance.GetCurrentLevelSessionData().GetExtremeMoveCount() > 0)
                {
                    extremeSpaces = ExtremifyIslands(m_reusableIslandList);

                    SessionData.Instance.GetCurrentLevelSessionData().UseExtremeMove();
                }

                // Exactly two islands on the first pass earn the multiple-match bonus. Later
                // passes earn the cascade bonus plus one increase per extra cascade. Example: base
                // 50, increase 25 and cascades 3 give 50 + 25 * 2 = 100.
                if (cascades == 0 && m_reusableIslandList.Count == 2)
                {
                    m_scoreCalculator.ScorePoints(null, ScoringData.ScoreType.MultipleMatchBonus, BoardEffects.EffectColor.None);
                }
                else if (cascades != 0)
                {
                    Score(null, m_scoringData.GetScoreFor(ScoringData.ScoreType.CascadeBonus) + (m_scoringData.GetScoreFor(ScoringData.ScoreType.CascadeBonusIncrease) * (cascades - 1)));
                }

                valid = true;

                // Without an extreme move the islands are cleared normally. With one, the
                // highlighted neighbours are also cleared one by one after the islands.
                if (extremeSpaces == null)
                {
                    yield return StartCoroutine(ClearIslandsDoProcesses(m_reusableIslandList, xA, yA, xB, yB, cascades));
                }
                else if (extremeSpaces != null)
                {
                    foreach (GameBoardSpace gbs in extremeSpaces)
                    {
                        BoardEffects.Instance.DoEffect(BoardEffects.EffectType.PreOrangeSpecial, gbs.transform, BoardEffects.EffectColor.Orange);
                    }

                    yield return StartCoroutine(ClearIslands(m_reusableIslandList, xA, yA, xB, yB, cascades));

                    foreach (GameBoardSpace gbs in extremeSpaces)
                    {
                        yield return StartCoroutine(ClearSpaceRegular(gbs, null, null, false));
                    }
                    
                    yield return StartCoroutine(WaitForFinished());
                    yield return StartCoroutine(DoProcesses());
                }

                cascades++;
            }

            // Post-move work runs only after a valid move. An invalid swap goes straight to
            // unlocking.
            if (valid)
            {
                bool changed = false;

                int numInList = m_accessibilityList.Count;

                // Every space's PostMove runs in reverse list order, nearest slot first. changed
                // becomes true if any space reports a change.
                for (int i = numInList - 1; i >= 0; i--)
                {
                    if (m_accessibilityList[i].m_gameBoardSpace != null)
                    {
                        changed |= m_accessibilityList[i].m_gameBoardSpace.PostMove(this);
                    }
                }

                // Rising spawn rules fire only if they have not already fired since the last swap.
                // A counter resets only when a piece was actually created.
                foreach (BoardTemplate.SpawnRule spawnRule in m_board.m_spawnRules)
                {
                    if (spawnRule.m_spawnType == BoardTemplate.SpawnRule.SpawnType.Rise)
                    {
                        if (GetTurnsSinceProcessed(spawnRule) != 0)
                        {
                            if (ShouldSpawnRule(spawnRule))
                            {
                                bool wasSuccess = m_pieceCreator.CreateRisingPiece((PieceType)spawnRule.m_pieceTypeREF, (BehaviourModification)spawnRule.m_behaviourREF, (PieceModification)spawnRule.m_modificationREF, spawnRule.m_healthRange, m_board);

                                changed |= wasSuccess;
                                if (wasSuccess)
                                {
                                    SetTurnsSinceProcessed(spawnRule, 0);
                                }
                            }
                        }
                    }
                }

                // Because changed starts true, at least one clear-and-process pass runs even when
                // no line exists. After that, the loop ends once a search finds nothing.
                if (changed)
                {
                    yield return StartCoroutine(WaitForFinished());
                    while (true)
                    {
                        m_searchTools.EvaluateLinesFast(ref m_reusableIslandList);

                        if (m_reusableIslandList.Count == 0 && !changed)
                        {
                            break;
                        }

                        yield return StartCoroutine(ClearIslandsDoProcesses(m_reusableIslandList, xA, yA, xB, yB, cascades));
                        changed = false;
                    }
                }

                foreach (GameBoardSpace gbs in m_gameBoard)
                {
                    gbs.PostMoveActivate(this);
                }

                // changed is false whenever this loop starts, so it ends as soon as digging leaves
                // no line to clear.
                if (m_board.m_enablePostMoveDig)
                {
                    while (true)
                    {
                        m_digger.OnPostMove(this);
                        yield return StartCoroutine(WaitForFinished());
                        m_searchTools.EvaluateLinesFast(ref m_reusableIslandList);

                        if (m_reusableIslandList.Count == 0 && !changed)
                        {
                            break;
                        }

                        yield return StartCoroutine(ClearIslandsDoProcesses(m_reusableIslandList, xA, yA, xB, yB, cascades));
                        changed = false;
                    }
                }

                // Read before OnPostMove, which clears the current move's session data.
                int numPiecesDestroyed = SessionData.Instance.GetCurrentLevelSessionData().GetTotalPiecesClearedDuringCurrentMove();

                // Post-move rules wait until every popup has closed.
                while (UIPopupManager.Instance.IsCurrentlyShowingPopup)
                {
                    yield return null;
                }

                OnPostMove();

                CheckBombExplosions(false);

                if (m_boardSpeechTriggers != null && !GameFlowCoordinator.Instance.IsMainPartOfRoundOver())
                {
                    yield return StartCoroutine(m_boardSpeechTriggers.NotifyPiecesDestroyedCount(numPiecesDestroyed));
                }

                // If no move is left, the board is shuffled, then any lines created by the shuffle
                // are cleared. A shuffle that gave up can leave lines behind.
                if (!EvaluatePossibleMovesInstantExist())
                {
                    DoPanicShuffle();

                    yield return StartCoroutine(WaitForFinished());

                    while (true)
                    {
                        m_searchTools.EvaluateLinesFast(ref m_reusableIslandList);
                        
                        if (m_reusableIslandList.Count == 0)
                        {
                            break;
                        }
                        else
                        {
                            yield return StartCoroutine(ClearIslandsDoProcesses(m_reusableIslandList, xA, yA, xB, yB, cascades));
                        }
                    }
                }

                yield return StartCoroutine(CheckIfRoundLost());
            }

            // Unlocks the board, schedules ClearBoostTags and restarts the hint timer. StopHints
            // stopped the timer when the swap began.
            SetInteractive(true);
            Invoke("ClearBoostTags", 1f);
            StartCoroutine("ShowHint");

            m_destroyedTags.Clear();
        }
    }

    /// <summary>
    /// Ends the round after 1.5 seconds if a loss was flagged and the round's main part is not
    /// already over.
    /// </summary>
    public IEnumerator CheckIfRoundLost()
    {
        if (m_triggerLoseAtEnd && !GameFlowCoordinator.Instance.IsMainPartOfRoundOver())
        {
            yield return new WaitForSeconds(1.5f);
            m_ruleSelections.GetCurrentRules().End(this);
        }
    }

    /// <summary>
    /// Rule callbacks run before the move data is cleared, so they still see the move's totals.
    /// </summary>
    public void OnPostMove()
    {
        m_ruleSelections.GetCurrentRules().OnPostMove(this);
        AchievementUpdater.Instance.HandlePostMove();
        SessionData.Instance.GetCurrentLevelSessionData().ClearCurrentMoveData();
    }

    /// <summary>
    /// Only flags the loss. The round ends when CheckIfRoundLost next runs.
    /// </summary>
    public void LoseDueToBombExplosion()
    {
        SessionData.Instance.GetCurrentLevelSessionData().SetDidRoundEndBecauseBombExploded(true);
        m_triggerLoseAtEnd = true;
    }

    /// <summary>
    /// Scans from the top row down, and passes the force flag to each piece with a behaviour
    /// modification.
    /// </summary>
    public void CheckBombExplosions(bool forceExplosionEvenIfRoundAlreadyEnded)
    {
        for (int y = m_board.m_height - 1; y >= 0; y--)
        {
            for (int x = 0; x < m_board.m_width; x++)
            {
                if (m_gameBoard[x, y].GetActivePiece() != null)
                {
                    if (m_gameBoard[x, y].GetActivePiece().GetBehaviourModification() != null)
                    {
                        m_gameBoard[x, y].GetActivePiece().GetBehaviourModification().CheckForBombExplosion(this, m_gameBoard[x, y], forceExplosionEvenIfRoundAlreadyEnded);
                    }
                }
            }
        }
    }

    public bool IsIn3dMode()
    {
        return m_3dMode;
    }

    /// <summary>
    /// Only tests whether the two pieces would form a special combination. Nothing is created or
    /// changed. Off-board coordinates or a missing piece give false.
    /// </summary>
    private bool CreateSpecialMatch(int x, int y, int xA, int yA)
    {
        GameBoardSpace gbs = Get(x, y);
        GameBoardSpace gbsA = Get(xA, yA);
        if (gbs != null && gbsA != null)
        {
            if (gbs.GetActivePiece() != null && gbsA.GetActivePiece() != null)
            {
                PieceModification gbsPM = gbs.GetPieceModification();
                PieceModification gbsAPM = gbsA.GetPieceModification();

                SpecialCombination sc = FindSpecialCombination(gbsPM, gbsAPM);

                if (sc != null)
                {
                    if (sc.Matches(gbs, gbsA))
                    {
                        return true;
                    }
                }

                return false;
            }
        }
        return false;
    }


    /// <summary>
    /// A hint candidate. m_pieceType is null for special combinations, which ShowHint uses to skip
    /// them when following the combo.
    /// </summary>
    public struct PossibleMove
    {
        public int m_x;
        public int m_y;
        public int m_xA;
        public int m_yA;
        public PieceType m_pieceType;
        public bool m_isSpecial;

        public PossibleMove(int x, int y, int xA, int yA, bool isSpecial, PieceType pieceType)
        {
            m_x = x;
            m_y = y;
            m_xA = xA;
            m_yA = yA;
            m_isSpecial = isSpecial;
            m_pieceType = pieceType;
        }
    }

    /// <summary>
    /// Returns at the first move found. First it checks each space against its right and upper
    /// neighbour for a special combination. Then, for each pattern and space, it checks that every
    /// offset holds a piece matching the origin. If so, it derives a swap partner from the first
    /// two offsets and checks that both pieces are swappable.
    /// </summary>
    public bool EvaluatePossibleMovesInstantExist()
    {
        for (int x = 0; x < m_board.m_width; x++)
        {
            for (int y = 0; y < m_board.m_height; y++)
            {
                if (x != m_board.m_width - 1)
                {
                    if (IsPossibleMove(x, y, x + 1, y) && CreateSpecialMatch(x, y, x + 1, y))
                    {
                        return true;
                    }
                }

                if (y != m_board.m_height - 1)
                {
                    if (IsPossibleMove(x, y, x, y + 1) && CreateSpecialMatch(x, y, x, y + 1))
                    {
                        return true;
                    }
                }
            }
        }

        foreach (MatchableIsland mi in m_matchableIsland)
        {
            for (int x = 0; x < m_board.m_width; x++)
            {
                for (int y = 0; y < m_board.m_height; y++)
                {
                    GameBoardSpace thisGBS = Get(x, y);

                    if (thisGBS != null && thisGBS.GetActivePiece() != null)
                    {
                        bool allSame = true;
                        foreach (Offset offset in mi.m_offsets)
                        {
                            GameBoardSpace offsetGBS = Get(x + offset.m_x, y + offset.m_y);

                            if (offsetGBS != null)
                            {
                                if (offsetGBS.GetActivePiece() != null)
                                {
                                    if (!offsetGBS.GetActivePiece().MatchesCurrently(thisGBS.GetActivePiece()))
                                    {
                                        allSame = false;
                                        break;
                                    }
                                }
                                else
                                {
                                    allSame = false;
                                    break;
                                }
                            }
                            else
                            {
                                allSame = false;
                                break;
                            }
                        }

                        if (allSame)
                        {
                            // The first two offsets fix the swap partner. Offsets (0, 2) and (0,
                            // 3) share x 0, so the origin swaps with (x, y + 1). Offsets (1, 1)
                            // and (2, 1) share y 1, so it swaps with (x, y + 1). Offsets (1, 1)
                            // and (1, -1) share x 1, so it swaps with (x + 1, y). Offsets sharing
                            // neither x nor y produce no move.
                            if (mi.m_offsets[0].m_x == mi.m_offsets[1].m_x)
                            {
                                if (mi.m_offsets[0].m_x == 0)
                                {
                                    if (IsPossibleMove(x, y, x, y + (int)Mathf.Sign(mi.m_offsets[0].m_y)))
                                    {
                                        return true;
                                    }
                                }
                                else
                                {
                                    if (IsPossibleMove(x, y, x + mi.m_offsets[0].m_x, y))
                                    {
                                        return true;
                                    }
                                }
                            }
                            else if (mi.m_offsets[0].m_y == mi.m_offsets[1].m_y)
                            {
                                if (mi.m_offsets[0].m_y == 0)
                                {
                                    if (IsPossibleMove(x, y, x + (int)Mathf.Sign(mi.m_offsets[0].m_x), y))
                                    {
                                        return true;
                                    }
                                }
                                else
                                {
                                    if (IsPossibleMove(x, y, x, y + mi.m_offsets[0].m_y))
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Both spaces must exist, hold pieces, and have both pieces swappable. Adjacency is not
    /// checked here.
    /// </summary>
    private bool IsPossibleMove(int x, int y, int xA, int yA)
    {
        GameBoardSpace gbs = Get(x, y);
        GameBoardSpace gbsA = Get(xA, yA);
        if (gbs == null || gbsA == null || gbs.GetActivePiece() == null || gbsA.GetActivePiece() == null ||
            !gbs.GetActivePiece().IsSwappable() || !gbsA.GetActivePiece().IsSwappable())
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Same search as EvaluatePossibleMovesInstantExist, but it collects every move and spreads the
    /// work over frames, one column per frame. If the board locks between columns, it stops and the
    /// result list gets nothing. Results are appended only at the very end.
    /// </summary>
    public IEnumerator EvaluatePossibleMovesSlow(List<PossibleMove> moveListResult)
    {
        List<PossibleMove> moveList = new List<PossibleMove>(8 * 8);
        for (int x = 0; x < m_board.m_width; x++)
        {
            if (m_interactiveLocks != 0)
            {
                yield break;
            }
            // Yielding before each column keeps the search from stalling a frame. The lock check
            // above therefore runs once per frame.
            yield return null;
            for (int y = 0; y < m_board.m_height; y++)
            {
                GameBoardSpace thisGBS = Get(x, y);

                if (thisGBS != null && thisGBS.GetActivePiece() != null)
                {
                    // Off-board partners at the right and top edges fail both checks. The last
                    // column and top row add no partner beyond the board.
                    if (CreateSpecialMatch(x, y, x + 1, y) && IsPossibleMove(x, y, x + 1, y))
                    {
                        moveList.Add(new PossibleMove(x, y, x + 1, y, true, null));
                    }
                    if (CreateSpecialMatch(x, y, x, y + 1) && IsPossibleMove(x, y, x, y + 1))
                    {
                        moveList.Add(new PossibleMove(x, y, x, y + 1, true, null));
                    }

                    foreach (MatchableIsland mi in m_matchableIsland)
                    {
                        bool allSame = true;
                        foreach (Offset offset in mi.m_offsets)
                        {
                            GameBoardSpace offsetGBS = Get(x + offset.m_x, y + offset.m_y);

                            if (offsetGBS != null)
                            {
                                if (offsetGBS.GetActivePiece() != null)
                                {
                                    if (!offsetGBS.GetActivePiece().MatchesCurrently(thisGBS.GetActivePiece()))
                                    {
                                        allSame = false;
                                        break;
                                    }
                                }
                                else
                                {
                                    allSame = false;
                                    break;
                                }
                            }
                            else
                            {
                                allSame = false;
                                break;
                            }
                        }

                        if (allSame)
                        {
                            if (mi.m_offsets[0].m_x == mi.m_offsets[1].m_x)
                            {
                                if (mi.m_offsets[0].m_x == 0)
                                {
                                    if (IsPossibleMove(x, y, x, y + (int)Mathf.Sign(mi.m_offsets[0].m_y)))
                                    {
                                        moveList.Add(new PossibleMove(x, y, x, y + (int)Mathf.Sign(mi.m_offsets[0].m_y), false, thisGBS.GetPieceType()));
                                    }
                                }
                                else
                                {
                                    if (IsPossibleMove(x, y, x + mi.m_offsets[0].m_x, y))
                                    {
                                        moveList.Add(new PossibleMove(x, y, x + mi.m_offsets[0].m_x, y, false, thisGBS.GetPieceType()));
                                    }
                                }
                            }
                            else if (mi.m_offsets[0].m_y == mi.m_offsets[1].m_y)
                            {
                                if (mi.m_offsets[0].m_y == 0)
                                {
                                    if (IsPossibleMove(x, y, x + (int)Mathf.Sign(mi.m_offsets[0].m_x), y))
                                    {
                                        moveList.Add(new PossibleMove(x, y, x + (int)Mathf.Sign(mi.m_offsets[0].m_x), y, false, thisGBS.GetPieceType()));
                                    }
                                }
                                else
                                {
                                    if (IsPossibleMove(x, y, x, y + mi.m_offsets[0].m_y))
                                    {
                                        moveList.Add(new PossibleMove(x, y, x, y + mi.m_offsets[0].m_y, false, thisGBS.GetPieceType()));
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        moveListResult.AddRange(moveList);
    }

    /// <summary>
    /// Waits 5 seconds, then, if the board is unlocked, searches for moves. It picks one at random,
    /// or the last non-special move whose piece type is the combo's next step. It then bumps that
    /// pair every 5 seconds until the board locks or the coroutine is stopped by name.
    /// </summary>
    IEnumerator ShowHint()
    {
        yield return new WaitForSeconds(5f);

        if (m_interactiveLocks == 0 && m_gameBoard != null)
        {
            List<PossibleMove> pm = new List<PossibleMove>(8 * 8);
            yield return StartCoroutine(EvaluatePossibleMovesSlow(pm));

            DebugLog.Log("HINTS: Found : " + pm.Count + " moves!");

            if (pm.Count > 0)
            {
                // The random pick is replaced when an ongoing combo has a matching move. Because
                // the scan keeps going, the last such move in the list wins.
                int index = UnityEngine.Random.Range(0, pm.Count);
                if (m_comboTracker.GetCombo() != null && m_comboTracker.GetCombo().m_comboType != null)
                {
                    int i = 0;
                    foreach (var p in pm)
                    {
                        if (!p.m_isSpecial)
                        {
                            if (p.m_pieceType == m_comboTracker.GetCombo().m_comboType.GetPieceForComboStep())
                            {
                                index = i;
                            }
                        }
                        i++;
                    }
                }

                // The loop re-reads the same two spaces each time. It ends only by the lock check
                // or by StopCoroutine.
                while(true)
                {
                    GameBoardSpace gbsA = Get(pm[index].m_x, pm[index].m_y);
                    GameBoardSpace gbsB = Get(pm[index].m_xA, pm[index].m_yA);

                    gbsA.GetActivePiece().Bump(true);
                    gbsB.GetActivePiece().Bump(true);

                    yield return new WaitForSeconds(5f);

                    if (m_interactiveLocks != 0)
                    {
                        yield break;
                    }
                }
            }
        }

        yield return null;
    }

    /// <summary>
    /// Relative grid position used by island patterns and by GetAvoidOffsets. The fields are public
    /// and serialized so they can be edited in the inspector.
    /// </summary>
    [Serializable]
    public class Offset
    {
        [SerializeField]
        public int m_x;
        [SerializeField]
        public int m_y;

        public Offset()
        {

        }

        public Offset(int x, int y)
        {
            m_x = x;
            m_y = y;
        }
    }

    /// <summary>
    /// One pattern of offsets from an origin space that must all hold matching pieces for a move to
    /// count.
    /// </summary>
    [Serializable]
    public class MatchableIsland
    {
        [SerializeField]
        public Offset[] m_offsets;

        public MatchableIsland()
        {

        }
    }

    public MatchableIsland[] GetMatchableIslands()
    {
        return m_matchableIsland;
    }

    public GameBoardSpace[,] GetSpaces()
    {
        return m_gameBoard;
    }

    public Offset[] GetAvoidOffsets()
    {
        return m_avoidOffsets;
    }

    public PieceCreationAlgorithms GetPieceCreator()
    {
        return m_pieceCreator;
    }

    /// <summary>
    /// For each island, it picks the space to upgrade and shuffles the clearing order. It damages
    /// neighbours and clears each space with a delay. It then creates an upgrade piece or applies
    /// the first matching consequence, with score. On the first cascade, the swapped pieces' types
    /// go to the combo tracker. It waits for the board before the pre-drop pause.
    /// </summary>
    private IEnumerator ClearIslands(List<List<GameBoardSpace>> islands, int xA, int yA, int xB, int yB, int cascades)
    {
        ActivePiece swapA = null;
        GameBoardSpace swapAGBS = Get(xA, yA);
        if (swapAGBS != null)
        {
            swapA = Get(xA, yA).GetActivePiece();
        }

        ActivePiece swapB = null;
        GameBoardSpace swapBGBS = Get(xB, yB);
        if (swapBGBS != null)
        {
            swapB = Get(xB, yB).GetActivePiece();
        }

        PieceType baseType = null;

        PieceType islandAComboType = null;
        PieceType islandBComboType = null;

        // Works on copies of the island lists, so the random sort and removals below do not touch
        // the caller's list.
        List<List<GameBoardSpace>> safeIslands = new List<List<GameBoardSpace>>(islands.Count);

        foreach (List<GameBoardSpace> island in islands)
        {
            List<GameBoardSpace> ns = new List<GameBoardSpace>(island.Count);
            ns.AddRange(island);
            safeIslands.Add(ns);
        }

        List<List<GameBoardSpace>> islandsToProcess = new List<List<GameBoardSpace>>(4);

        islandsToProcess.AddRange(safeIslands);

        // Offers the islands to the rule set, removing each one it accepts and starting over,
        // until a full pass accepts none.
        while (true)
        {
            List<GameBoardSpace> toRemove = null;
            foreach (List<GameBoardSpace> island in islandsToProcess)
            {
                bool wasSuccess = m_ruleSelections.GetCurrentRules().OnIsland(island[0].GetPieceType(), island.Count, island[0]);
                if (wasSuccess)
                {
                    toRemove = island;
                    break;
                }
            }

            if (toRemove == null)
            {
                break;
            }
            else
            {
                islandsToProcess.Remove(toRemove);
            }
        }

        // Each island is handled fully, including its clearing delays, before the next one starts.
        foreach (List<GameBoardSpace> island in safeIslands)
        {
            GameBoardSpace toUpgrade = null;
            int lineLength = m_searchTools.GetLongestLineLength(island);
            BoardEffects.EffectColor col = island[0].GetPieceType() == null ? BoardEffects.EffectColor.None : island[0].GetPieceType().m_effectColor;

            // A swapped space is chosen only if it is in this island and still holds the piece
            // from before clearing began. B is checked after A, so B wins when both qualify.
            if (swapAGBS != null && swapAGBS.GetActivePiece() == swapA && island.Contains(swapAGBS))
            {
                baseType = swapA.GetPieceType();
                toUpgrade = swapAGBS;
            }

            if (swapBGBS != null && swapBGBS.GetActivePiece() == swapB && island.Contains(swapBGBS))
            {
                baseType = swapB.GetPieceType();
                toUpgrade = swapBGBS;
            }

            if (swapAGBS != null && island.Contains(swapAGBS))
            {
                if (swapA != null)
                {
                    islandAComboType = swapA.GetPieceType();
                }
            }

            if (swapBGBS != null && island.Contains(swapBGBS))
            {
                if (swapB != null)
                {
                    islandBComboType = swapB.GetPieceType();
                }
            }

            // With no swapped space in the island, the most recently moved piece is upgraded, and
            // failing that a random space.
            if (toUpgrade == null)
            {
                long highest = -1;
                foreach (GameBoardSpace gbs in island)
                {
                    if (gbs.IsFilled() && gbs.GetActivePiece().GetLastMovedTime() > highest)
                    {
                        highest = gbs.GetActivePiece().GetLastMovedTime();
                        toUpgrade = gbs;
                    }
                }

                if (toUpgrade == null)
                {
                    toUpgrade = island[UnityEngine.Random.Range(0, island.Count)];
                }
            }

            if (toUpgrade != null && toUpgrade.GetActivePiece() != null)
            {
                baseType = toUpgrade.GetActivePiece().GetPieceType();
            }

            // baseType is declared outside the loop, so an island that sets it through neither a
            // swapped piece nor toUpgrade's piece keeps the previous island's type.
            bool doUpgradeEffect = baseType.GetPieceCreatedFromMatch() != null;

            WingroveRoot.Instance.PostEvent("ISLAND_DESTROY");

            // The comparer returns a random -1, 0 or 1, which gives the island's spaces a random
            // clearing order.
            island.Sort(new Comparison<GameBoardSpace>((oa, ob) =>
            {
                return UnityEngine.Random.Range(-1, 2);
            }));

            foreach (GameBoardSpace gbs in island)
            {
                if (gbs.GetActivePiece() != null)
                {
                    gbs.GetActivePiece().SetIsIsland();
                }

                // Neighbours are damaged before each space is cleared. Neighbours inside the same
                // island are damaged too.
                DamageAround(gbs, null, null, gbs.GetActivePiece());

                if (doUpgradeEffect)
                {
                    if (gbs != toUpgrade)
                    {
                        BoardEffects.Instance.DoEffect(baseType.GetPieceCreatedFX(), gbs.transform, toUpgrade.transform, BoardEffects.EffectColor.None, EffectHelper.GameLayerType.GameLayer, 0.3f);
                    }
                }

                // The island flag lets semi-invincible pieces be destroyed. Each space is cleared
                // in turn, with the island delay between spaces.
                yield return StartCoroutine(ClearSpaceRegular(gbs, null, null, true));
                yield return new WaitForSeconds(m_islandDestroyDelay);
            }

            bool shouldDoCreationMatchConsequences = true;

            // A type that turns into another piece when matched creates that piece at toUpgrade.
            // Consequence pieces are then skipped, but consequence scoring still happens.
            if (baseType.GetPieceCreatedFromMatch() != null)
            {
                PieceType toCreate = baseType.GetPieceCreatedFromMatch();

                WingroveRoot.Instance.PostEvent(baseType.GetChangePieceAudioEvent());
                m_pieceCreator.CreatePiece(toUpgrade, toCreate, Vector2.zero, false, false);
                shouldDoCreationMatchConsequences = false;
            }

            // xA == xB is true when the swap was within one column. It selects the consequence's
            // modification and effect for that direction.
            foreach (MatchConsequence mc in m_matchConsequences)
            {
                if (mc.Matches(island.Count, lineLength))
                {
                    if (toUpgrade != null)
                    {
                        if (mc.GetConsequencePiece() != null || mc.GetConsequenceModification(xA == xB) != null)
                        {
                            if (shouldDoCreationMatchConsequences)
                            {
                                PieceType toMake = mc.GetConsequencePiece() == null ? baseType : mc.GetConsequencePiece();
                                if (!string.IsNullOrEmpty(mc.GetConsequenceSFX()))
                                {
                                    WingroveRoot.Instance.PostEvent(mc.GetConsequenceSFX());
                                }
                                m_pieceCreator.CreatePiece(toUpgrade, toMake, Vector2.zero, false, false);
                                PieceModification mod = mc.GetConsequenceModification(xA == xB);
                                if (mod != null)
                                {
                                    toUpgrade.GetActivePiece().SetModification(mod);
                                }

                                BoardEffects.Instance.DoEffect(mc.GetEffectType(xA == xB), toUpgrade.transform, toUpgrade.GetPieceType().m_effectColor);
                            }
                        }

                        m_scoreCalculator.ScorePoints(toUpgrade.gameObject, mc.GetScoreType(), col);
                        break;
                    }
                    else
                    {
                        m_scoreCalculator.ScorePoints(null, mc.GetScoreType(), BoardEffects.EffectColor.None);
                    }
                    break;
                }
            }
        }

        // Combo steps come only from direct matches. Cascade clears do not feed the combo tracker.
        if (cascades == 0)
        {
            m_comboTracker.AddToCombo(islandBComboType, islandAComboType);
        }

        yield return StartCoroutine(WaitForFinished());

        yield return new WaitForSeconds(m_preDropDelay);
    }

    /// <summary>
    /// Removes pieces that are damage-destroyed, pieces that drop off the bottom at a low rise
    /// slot, and pieces that rise off the top at a top drop slot. Returns whether anything was
    /// removed, which keeps DoProcesses running.
    /// </summary>
    private bool DoDestroyStep()
    {
        bool r = false;
        foreach (GameBoardSpace gbs in m_gameBoard)
        {
            if (gbs.IsFilled() && gbs.GetActivePiece().IsDamageDestroyed())
            {
                ClearSpaceInstant(gbs);
                r = true;
            }

            // Dropping off the bottom needs the piece's type to allow it, the space to be the
            // bottom of its column, the space to drop, and the column to have a low rise slot.
            if (gbs.IsFilled() && gbs.GetActivePiece().GetPieceType().DropsOffBoard() && IsBottomSpace(gbs.GetX(), gbs.GetY()) && gbs.DoesDrop() && m_board.m_lowRiseSlots[gbs.GetX()])
            {
                ClearSpaceInstant(gbs);
                r = true;
            }
            // Rising off the top also needs no fall-from source above, so a piece in a column that
            // still feeds it stays.
            if (gbs.IsFilled() && gbs.GetActivePiece().GetPieceType().RisesOffBoard() && GetFallFromSpace(gbs.GetX(), gbs.GetY(), true, false) == null && IsTopSpace(gbs.GetX(), gbs.GetY()) && m_board.m_topDropSlots[gbs.GetX()])
            {
                ClearSpaceInstant(gbs);
                r = true;
            }
        }
        return r;
    }

    /// <summary>
    /// Clears every piece whose type destroys itself, waiting before each one. The wait happens
    /// inside the loop, so the pieces go one at a time.
    /// </summary>
    private IEnumerator TryDoInstantDestroy()
    {
        foreach (GameBoardSpace gbs in m_gameBoard)
        {
            ActivePiece ap = gbs.GetActivePiece();

            if (ap != null)
            {
                PieceType pt = ap.GetPieceType();

                if (pt != null && pt.InstantlyDestroysItself())
                {
                    yield return new WaitForSeconds(m_instantDestroyWaitTime);
                    ClearSpaceInstant(gbs);
                }
            }
        }
    }

    public class PostDropResult
    {
        public bool didSomethingEver = false;
    }

    /// <summary>
    /// Repeats DropAll until a pass does nothing. numMatches starts at 3 when a move exists and at
    /// 0 when none does, and rises each pass. Matchable spawns are allowed only below 5, so they
    /// happen in two passes in the first case and five in the second. The spawn offsets are then
    /// re-randomised.
    /// </summary>
    public IEnumerator DoPostDrop(PostDropResult pdr)
    {
        int numMatches = EvaluatePossibleMovesInstantExist() ? 3 : 0;
        while (true)
        {
            bool didSomething = false;

            didSomething |= DropAll(numMatches);

            pdr.didSomethingEver |= didSomething;

            if (!didSomething)
            {
                break;
            }
            else
            {
                numMatches++;
                yield return null;
            }
        }
        // New random fractions in [0, 1] stagger where the next refill's pieces start.
        for (int i = 0; i < m_board.m_width; i++)
        {
            m_stackedColumns[i] = UnityEngine.Random.Range(0f, 1f);
        }
        for (int i = 0; i < m_board.m_height; i++)
        {
            m_leftOffsets[i] = UnityEngine.Random.Range(0f, 1f);
            m_rightOffsets[i] = UnityEngine.Random.Range(0f, 1f);
        }
    }

    public int GetBoardInteractivityLevel()
    {
        return m_interactiveLocks;
    }

    /// <summary>
    /// Adjusts the lock count, then enables or disables every collider under the grid node to
    /// match. Example: with two locks, one unlock leaves 1, so the colliders stay disabled.
    /// </summary>
    public void SetInteractive(bool interactive)
    {
        if (interactive)
        {
            m_interactiveLocks--;
            if (m_interactiveLocks <= 0)
            {
                m_interactiveLocks = 0;
            }
        }
        else
        {
            m_interactiveLocks++;
        }

        // Colliders are switched on every call, so a call that leaves the board still locked keeps
        // them disabled.
        foreach (var col in m_gridLocationNode.GetComponentsInChildren<Collider>())
        {
            col.enabled = IsInteractive();
        }
    }

    public bool IsInteractive()
    {
        return m_interactiveLocks == 0;
    }

    /// <summary>
    /// Runs in two passes over the grid. First every piece claims its movement into the shared
    /// dictionary; then every piece moves using the complete set of claims.
    /// </summary>
    public void Update()
    {
        if (m_gameBoard != null)
        {
            m_cachedClaimDictionary.Clear();

            for (int y = 0; y < m_board.m_height; y++)
            {
                for (int x = 0; x < m_board.m_width; x++)
                {
                    if (m_gameBoard[x, y].IsFilled())
                    {
                        m_gameBoard[x, y].GetActivePiece().ClaimMovement(m_cachedClaimDictionary, m_gameBoard[x, y]);
                    }
                }
            }

            // The second pass starts only after all claims exist, so a piece scanned early can
            // still see claims from pieces scanned after it.
            for (int y = 0; y < m_board.m_height; y++)
            {
                for (int x = 0; x < m_board.m_width; x++)
                {
                    if (m_gameBoard[x, y].IsFilled())
                    {
                        m_gameBoard[x, y].GetActivePiece().MovementUpdate(m_gameBoard[x, y], m_cachedClaimDictionary);
                    }
                }
            }
        }
    }
}
