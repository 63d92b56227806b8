/*
 * Builds the game scene's object tree in code and fills each component's serialized fields by name
 * through Set, then lets the engine run it. Build keeps the root inactive until everything is
 * wired, so components wake only after their fields and references exist, and it keeps templates
 * under an inactive Prefabs child. Settle then drives frames through EngineHost until the board is
 * interactive again. The private helpers supply the match islands, particle bursts and speech
 * character that Build plugs into the board.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using static Popups;
using Effect = BoardEffects.EffectType;

// The game scene as its scene file holds it: the board's managers, HUD, GameBoard and prefabs.
public static class BoardScene
{
    /// <summary>
    /// levels defaults to LevelSet.Current, so LevelSet.Build must have run first; with neither,
    /// the first read of levels throws NullReferenceException.
    /// </summary>
    public static GameBoard Build(LevelSet levels = null)
    {
        levels = levels ?? LevelSet.Current;
        GameObject root = new GameObject("GameScene");
        // Inactive while components are added, so Unity defers their Awake and OnEnable until the
        // root is activated at the end, when every field below is already set.
        root.SetActive(false);
        root.AddComponent<BoardStats>();
        root.AddComponent<BoardEffects>();
        Add<AchievementUpdater>(root, "m_movesMadeAchievementId", "moves_made", "m_bigMoveAchievementId", "big_move");
        root.AddComponent<BoardTutorialRunner>();
        root.AddComponent<InGameBoostController>();
        GameObject prefabs = Child(root, "Prefabs");
        // Inactive, so the templates under it never run or render while they serve as prefabs.
        prefabs.SetActive(false);
        // One effect for each type the levels use: a burst of particles.
        Set(root.GetComponent<BoardEffects>(), "m_effects", new[] { Effect.LineHorizontal, Effect.LineVertical, Effect.Area, Effect.AllOfType, Effect.SpaceChanged, Effect.SpecialCombination }
            .Select(t => new BoardEffects.EffectSetup { m_effectType = t, m_prefab = Burst(Child(prefabs, t + "FX")) }).ToArray());
        // The piece template, with its BoostIndicator child; PieceCreationAlgorithms receives it
        // as m_piecePrefab.
        GameObject piece = Child(prefabs, "Piece");
        Add<ActivePiece>(piece, "m_boostIndicator", Child(piece, "BoostIndicator"));

        GameObject go = Child(root, "GameBoard");
        GameBoard board = go.AddComponent<GameBoard>();
        GameObject rules = Child(go, "Rules");
        // Every field of the board in one name/value list. Several components are created inline
        // and also take board, which is why the GameBoard is added before this call. Scoring,
        // colours, combinations and consequences come from the level set, and each colour is
        // wrapped in its own PieceTypeReference.
        Set(board, "m_spacePrefab", Add<GameBoardSpace>(Child(prefabs, "Space")).gameObject, "m_borderPrefab", Add<BorderRenderer>(Child(prefabs, "Border")).gameObject,
            "m_tileWidth", 1, "m_tileHeight", 1, "m_scoringData", levels.Scoring, "m_gridLocationNode", Child(go, "Grid").transform,
            "m_shuffler", Add<PanicShuffler>(go, "m_gameBoard", board), "m_swapDelay", 0.1f, "m_matchableIsland", MatchableIslands(),
            "m_ruleSelections", Add<GameRuleSelection>(go, "m_defaultRules", rules.AddComponent<GameRule>(), "m_clearRules", rules.AddComponent<GameRuleClear>()),
            "m_pieceCreator", Add<PieceCreationAlgorithms>(go, "m_gameBoard", board, "m_pieceNode", Child(go, "Pieces").transform, "m_piecePrefab", piece,
                "m_pieceTypes", levels.Colours.Select(c => new PieceTypeReference(c)).ToArray()),
            "m_damagePatterns", go.AddComponent<DamagePatterns>(), "m_comboTracker", Add<ComboTracker>(go, "m_scoringData", levels.Scoring),
            "m_combinationData", levels.Combinations, "m_matchConsequences", levels.Consequences, "m_searchTools", Add<SearchTools>(go, "m_gameBoard", board),
            "m_scoreCalculator", Add<ScoreCalculator>(go, "m_scoringData", levels.Scoring), "m_digger", go.AddComponent<Digger>(),
            "m_gameScreen", Add<GameScreen>(go, "m_movesText", Child(root, "MovesCounter").AddComponent<tk2dTextMesh>(), "m_scoreText", Child(root, "ScoreCounter").AddComponent<tk2dTextMesh>()),
            "m_boardSpeechTriggers", Add<BoardSpeechTriggers>(go, "m_character", Speech(root), "m_commentTextKey", "BIG_MOVE"), "m_boosts", new InGameBoost[0]);
        // Wires the tutorial runner while the root is still inactive, so it also wakes with its
        // fields set.
        TutorialScene.Build(root.GetComponent<BoardTutorialRunner>(), null, new InGameBoost[0]);
        // Activation runs the deferred Awake and OnEnable of every component under root in one go.
        root.SetActive(true);
        return board;
    }

    // Steps frames until the board's move is over and WaitForFinished has ended (false: timed out).
    public static bool Settle(GameBoard board, float maxSeconds = 60f)
    {
        // Written by the coroutine below and read by the stepping loop; the local function
        // captures it.
        bool idle = false;
        IEnumerator WaitForIdle()
        {
            // do-while: at least one frame passes and WaitForFinished runs once before
            // IsInteractive is checked, so even a board that is interactive at the call goes
            // through one frame and one wait.
            do
            {
                yield return null;
                yield return board.StartCoroutine(board.WaitForFinished());
            }
            while (!board.IsInteractive());
            idle = true;
        }
        board.StartCoroutine(WaitForIdle());
        // Fixed steps of 1/30 s, so the default 60 seconds allow about 1800 steps; the loop leaves
        // as soon as idle turns true, and idle still false at the end means the time ran out.
        for (float t = 0f; !idle && t < maxSeconds; t += 1f / 30f)
        {
            EngineHost.Step(1f / 30f);
        }
        return idle;
    }

    // Each way one piece swapped in makes a line of three (the offsets of the two it joins), also transposed.
    private static GameBoard.MatchableIsland[] MatchableIslands()
    {
        // Eight groups of four values: xA, yA, xB, yB. Group 0 gives the offsets (0,2) and (0,3).
        int[] o = { 0, 2, 0, 3, 0, -2, 0, -3, 1, 1, 1, 2, 1, -1, 1, -2, 1, -1, 1, 1, -1, 1, -1, 2, -1, -1, -1, -2, -1, -1, -1, 1 };
        // Each group yields its island and the one with x and y swapped, 16 in all: group 0 also
        // gives (2,0) and (3,0).
        return Enumerable.Range(0, 8).SelectMany(i => new[] { Island(o[4 * i], o[4 * i + 1], o[4 * i + 2], o[4 * i + 3]), Island(o[4 * i + 1], o[4 * i], o[4 * i + 3], o[4 * i + 2]) }).ToArray();
    }

    private static GameBoard.MatchableIsland Island(int xA, int yA, int xB, int yB)
    {
        // An island is just the pair of offsets, in the order given.
        return new GameBoard.MatchableIsland { m_offsets = new[] { new GameBoard.Offset(xA, yA), new GameBoard.Offset(xB, yB) } };
    }

    private static GameObject Burst(GameObject fx)
    {
        // One ParticleSystemHelper over one ParticleSystem, both on the effect's own object.
        ParticleSystemHelper[] particles = { Add<ParticleSystemHelper>(fx, "m_particleSystems", new[] { fx.AddComponent<ParticleSystem>() }) };
        // Only the burst list has particles; the charge lists, property setters and animations are
        // empty arrays.
        Add<FXBurst>(fx, "m_particlesChargeBurst", new ParticleSystemHelper[0], "m_particlesChargeLoop", new ParticleSystemHelper[0], "m_particlesBurst", particles,
            "m_fxPropertySetters", new SetFXProperty[0], "m_animationsToPlay", new Animation[0]);
        return fx;
    }

    /// <summary>
    /// Adds T to go, fills its fields from name/value pairs through Set, and returns the component
    /// so calls can nest inside other field lists.
    /// </summary>
    private static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        T component = go.AddComponent<T>();
        Set(component, fields);
        return component;
    }

    // The character that comments on a big move: hidden, with its line of text.
    private static CharacterDisplayController Speech(GameObject root)
    {
        // Hidden from the start; the CharacterDisplayController on the separate SpeechDisplay
        // object holds it, its Comment text and its continue button.
        GameObject character = Child(root, "SpeechCharacter");
        character.SetActive(false);
        // One zero position for each orientation.
        return Add<CharacterDisplayController>(Child(root, "SpeechDisplay"), "m_character", character, "m_text", Child(character, "Comment").AddComponent<tk2dTextMesh>(),
            "m_continueButton", Child(character, "SpeechContinue"), "m_landscapePositions", new[] { Vector3.zero }, "m_portraitPositions", new[] { Vector3.zero });
    }
}
