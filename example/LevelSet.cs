/*
 * Creates every ScriptableObject a level needs in code: piece and space types, special
 * modifications, match consequences, combinations, scoring and three boards. Build makes the new
 * instance Current, Fill creates the assets in dependency order through Make, which names each one
 * and records it, and the recorded list then becomes one AssetGroup installed as AssetArbitrator's
 * built-in group. BoardScene reads Current for its piece types and rules, and Board turns rows of
 * text into a BoardTemplate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Effect = BoardEffects.EffectType;
using Kind = BoardTutorial.SequenceAction;
using Score = ScoringData.ScoreType;
using Style = DamagePatterns.DestroyStyle;

// The level set's assets, registered by name with the boot's AssetArbitrator, and its boards.
public class LevelSet
{
    /// <summary>
    /// Set by Build before any asset exists; BoardScene.Build falls back to it.
    /// </summary>
    public static LevelSet Current;

    public PieceType[] Colours;
    // A blocker, gone after a match beside it.
    public PieceType Crate;
    /// <summary>
    /// The four specials, created by Modification; each name also picks its destroy style and
    /// effect.
    /// </summary>
    public PieceModification LineHorizontal, LineVertical, Area, AllOfType;
    /// <summary>
    /// A behaviour with a countdown of 5, placed only by level 3's spawn rule.
    /// </summary>
    public BehaviourModification Bomb;
    public MatchConsequence[] Consequences;
    public SpecialCombination[] Combinations;
    public ScoringData Scoring;
    public BoardTemplate[] Boards;

    /// <summary>
    /// Space types used by Board; m_uncleared changes into m_plain.
    /// </summary>
    private SpaceType m_plain, m_uncleared;
    /// <summary>
    /// Every asset Make creates, in creation order; Build hands the list to the asset group.
    /// </summary>
    private List<ScriptableObject> m_assets = new List<ScriptableObject>();

    public static LevelSet Build()
    {
        LevelSet set = Current = new LevelSet();
        set.Fill();
        AssetGroup group = ScriptableObject.CreateInstance<AssetGroup>();
        EngineHost.SetField(group, "m_assetList", set.m_assets.ToArray());
        // Replaces the arbitrator's built-in groups with this single group;
        // AssetArbitrator.Instance must already be available.
        EngineHost.SetField(AssetArbitrator.Instance, "m_assetGroupBuiltIn", new[] { group });
        return set;
    }

    private void Fill()
    {
        // Enum.Parse matches each name to BoardEffects.EffectColor, so a name without such a
        // member throws ArgumentException. This order is the order of the letters R Y G B P that
        // Board reads.
        Colours = new[] { "Red", "Yellow", "Green", "Blue", "Purple" }.Select(n => Make<PieceType>(n, "m_effectColor", Enum.Parse(typeof(BoardEffects.EffectColor), n))).ToArray();
        // Neither swappable by the player nor matchable.
        Crate = Make<PieceType>("Crate", "m_userMoveable", false, "m_matchable", false);
        m_plain = Make<SpaceType>("Plain");
        // Created after m_plain because it refers to it: a cleared space becomes plain, with the
        // SpaceChanged effect.
        m_uncleared = Make<SpaceType>("Uncleared", "m_countsAsUncleared", true, "m_changeToTypeREF", new SpaceTypeReference(m_plain), "m_effectType", Effect.SpaceChanged);
        LineHorizontal = Modification("LineHorizontal", Score.LineSpecialBase);
        LineVertical = Modification("LineVertical", Score.LineSpecialBase);
        Area = Modification("Area", Score.AreaSpecialBase);
        AllOfType = Modification("AllOfType", Score.ColourSpecialBase);
        Bomb = Make<BehaviourModification>("Bomb", "m_isBomb", true, "m_countdown", 5);
        // Each takes a minimum island, a minimum and maximum line, a special for its horizontal
        // and vertical fields, and a score type; MatchFour takes LineHorizontal and LineVertical,
        // MatchThree null for both.
        Consequences = new[]
        {
            Consequence("MatchFive", 5, 5, 0, AllOfType, AllOfType, Score.MatchFive),
            Consequence("MatchShape", 5, 3, 4, Area, Area, Score.MatchShape),
            Consequence("MatchFour", 4, 4, 4, LineHorizontal, LineVertical, Score.MatchFour),
            Consequence("MatchThree", 3, 3, 0, null, null, Score.MatchThree),
        };
        // LineLine's six entries make three pairs: H+H, H+V and V+V; LineArea makes H+Area and
        // V+Area; AllOfTypePiece pairs AllOfType with a plain piece.
        Combinations = new[]
        {
            Combination("LineLine", Style.Cross, 1, LineHorizontal, LineHorizontal, LineHorizontal, LineVertical, LineVertical, LineVertical),
            Combination("LineArea", Style.Cross, 3, LineHorizontal, Area, LineVertical, Area),
            Combination("AreaArea", Style.Area, 2, Area, Area),
            Combination("AllOfTypePiece", Style.AllOfType, 1, AllOfType, null),
        };
        // Entry i gets the score type whose value is i, so the array lists one score per type in
        // enum order: points[0] goes to (Score)0.
        int[] points = { 0, 50, 40, 20, 60, 120, 200, 150, 60, 20, 80, 20, 100, 20, 30 };
        Scoring = Make<ScoringData>("Scoring", "m_scores", points.Select((p, i) => new ScoringData.ScoreEntry { m_scoreType = (Score)i, m_score = p }).ToArray());

        // Eight-wide rows shared by levels 2 and 3; u marks the four middle spaces of a row to be
        // cleared.
        string row = "........", u = "..uuuu..";
        Boards = new[]
        {
            Board("Level1", 20, new[] { 1500, 3000, 5000 }, "YPYRPYPY", "GYRYRGGB", "RRPGGRYB", "GBRPBYGG", "GYBRGYBY", "BYPRRPYR", "PBBGYBGP", "BGGBGPBG"),
            Board("Level2", 25, new[] { 2000, 4000, 6000 }, row, row, u, u, u, u, row, row),
            Board("Level3", 25, new[] { 2000, 4000, 6000 }, "#......#", row, "..X..X..", row, row, "..X..X..", row, "#......#"),
        };
        // Only level 1 has a tutorial.
        Boards[0].m_boardTutorial = Tutorial();
        // Level 3 spawns Bomb under an EveryNTurnsDontExceed rule with values 6 and 1.
        Boards[2].m_spawnRules = new[] { new BoardTemplate.SpawnRule { m_ruleType = BoardTemplate.SpawnRule.RuleType.EveryNTurnsDontExceed, m_value = 6, m_valueTwo = 1, m_behaviourREF = Bomb } };
    }

    // Level 1's: a line to read, the move that the finger shows (making two lines), a reward and its line.
    private static BoardTutorial Tutorial()
    {
        // TutorialScene.Step turns each action kind into a step; the indexes below follow this
        // order.
        BoardTutorial.BoardSequenceAction[] steps = Array.ConvertAll(new[] { Kind.ShowTutorialText, Kind.PromptForMove, Kind.GiveReward, Kind.ShowTutorialText }, TutorialScene.Step);
        steps[0].m_textKeys = new[] { "Swap two neighbours to line up three of a colour." };
        // Both x values of the swap hint are 3 and the first y is 1; the second y stays as Step
        // made it.
        steps[1].m_swapHintXA = steps[1].m_swapHintXB = 3;
        steps[1].m_swapHintYA = 1;
        steps[2].m_rewardToGive = new PlayerReward { m_rewardType = PlayerRewardType.SoftCurrency, m_rewardValue = 50 };
        steps[3].m_textKeys = new[] { "Well done! Here are 50 beans." };
        // Only the two text steps wait for the continue button.
        steps[0].m_useContinueButton = steps[3].m_useContinueButton = true;
        return TutorialScene.Tutorial("Level1Tutorial", steps);
    }

    // A board from its rows, top row first: '.' plain, 'u' to be cleared, '#' hole, R Y G B P a fixed
    // piece of that colour (r y g b p: on a space to be cleared), X a crate; pieces drop in at the top.
    public BoardTemplate Board(string name, int moves, int[] starScores, params string[] rows)
    {
        // Width comes from the first row and height from the row count; a row shorter than the
        // first throws IndexOutOfRangeException below.
        BoardTemplate board = Make<BoardTemplate>(name, "m_width", rows[0].Length, "m_height", rows.Length, "m_numberOfMoves", moves, "m_starScores", starScores);
        board.m_spaceLayout = new BoardTemplate.SetUpSpace[board.m_width * board.m_height];
        for (int i = 0; i < board.m_spaceLayout.Length; i++)
        {
            // Layout index i runs from the bottom row up: with width 8 and height 8, i = 0 reads
            // rows[7][0] and i = 9 reads rows[6][1].
            char c = rows[board.m_height - 1 - i / board.m_width][i % board.m_width];
            BoardTemplate.SetUpSpace space = board.m_spaceLayout[i] = new BoardTemplate.SetUpSpace();
            // '#' leaves no space type; any lowercase letter, 'u' or 'r' to 'p', makes the space
            // uncleared; everything else, '.' and 'X' included, is plain.
            space.m_typeREF = c == '#' ? null : char.IsLower(c) ? m_uncleared : m_plain;
            // IndexOf of the uppercased char: 'r' and 'R' both give 0, Red; 'U', '.' and 'X' give
            // -1.
            int colour = "RYGBP".IndexOf(char.ToUpper(c));
            space.m_filledWithPieceREF = colour >= 0 ? Colours[colour] : c == 'X' ? Crate : null;
        }
        // Every column accepts drops at the top.
        board.m_topDropSlots = Enumerable.Repeat(true, board.m_width).ToArray();
        board.EnsureMatchesDimensions();
        return board;
    }

    private T Make<T>(string name, params object[] fields) where T : ScriptableObject
    {
        T asset = ScriptableObject.CreateInstance<T>();
        // The asset's name is what it is registered by in the group.
        asset.name = name;
        Popups.Set(asset, fields);
        m_assets.Add(asset);
        return asset;
    }

    // Its style and effect are named after it; the score for each space hit follows the base's.
    private PieceModification Modification(string name, Score baseScore)
    {
        // LineHorizontal and LineVertical lose the Line prefix to parse as Horizontal and
        // Vertical; Area and AllOfType parse unchanged, and the effect type parses the full name.
        Style style = (Style)Enum.Parse(typeof(Style), name.Replace("Line", ""));
        // baseScore + 1 is the next member of the score enum, e.g. the one after LineSpecialBase.
        return Make<PieceModification>(name, "m_destroySettings", new PieceModification.DestroySettings { m_destroyStyle = style, m_scoreTypeBase = baseScore, m_scoreType = baseScore + 1, m_effectType = (Effect)Enum.Parse(typeof(Effect), name), m_delay = 0.05f });
    }

    private MatchConsequence Consequence(string name, int minIsland, int minLine, int maxLine, PieceModification horizontal, PieceModification vertical, Score score)
    {
        return Make<MatchConsequence>(name, "m_minIslandSize", minIsland, "m_minLineLength", minLine, "m_maxLineLength", maxLine, "m_horizontalModificationREF", new PieceModificationReference(horizontal), "m_verticalModificationREF", new PieceModificationReference(vertical), "m_scoreType", score);
    }

    // pairs: the two modifications of each combination in turn (null: a plain piece).
    private SpecialCombination Combination(string name, Style style, int width, params PieceModification[] pairs)
    {
        // pairs.Length / 2 rounds down, so an odd trailing entry is dropped.
        SpecialCombination.Combination[] combinations = Enumerable.Range(0, pairs.Length / 2).Select(i => new SpecialCombination.Combination { m_modificationAREF = pairs[2 * i], m_modificationBREF = pairs[2 * i + 1] }).ToArray();
        // Every combination scores as SpecialCombination with that effect and a 0.05 s delay;
        // width is passed as given.
        return Make<SpecialCombination>(name, "m_combinations", combinations, "m_destroyStyle", style, "m_width", width, "m_scoreType", Score.SpecialCombination, "m_effectType", Effect.SpecialCombination, "m_delay", 0.05f);
    }
}
