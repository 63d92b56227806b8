using System;
using UnityEngine;

/// <summary>
/// One level's board: its size and the layout of its spaces (type, fixed piece, modification,
/// behaviour, drop-from overrides), where pieces spawn and leave, how they drop, the spawn rules,
/// digging, the pre-game banner and the tutorial.
/// </summary>
public class BoardTemplate : ScriptableObject
{
    /// <summary>
    /// How pieces find their way into a space when the one above can't feed it. A template that
    /// never set a style holds 0, which the board treats as UseDiagonals.
    /// </summary>
    public enum DefaultDropStyle
    {
        UseDiagonals = 1,
        JumpOverGaps = 2,
    }

    /// <summary>
    /// The template's setting for one space.
    /// </summary>
    [Serializable]
    public class SetUpSpace
    {
        [SerializeField]
        public SpaceTypeReference m_typeREF = new SpaceTypeReference(null);
        /// <summary>
        /// A fixed starting piece; empty for a random one. A "don't place" piece type reserves the
        /// space.
        /// </summary>
        [SerializeField]
        public PieceTypeReference m_filledWithPieceREF = new PieceTypeReference(null);
        [SerializeField]
        public PieceModificationReference m_pieceModificationREF = new PieceModificationReference(null);
        [SerializeField]
        public BehaviourModificationReference m_behaviourModifierREF = new BehaviourModificationReference(null);
        [SerializeField]
        public HealthRange m_healthRange = new HealthRange();
        /// <summary>
        /// When set, the space is fed from (m_dropFromX, m_dropFromY) and then from each pair of
        /// the additional arrays (which must be the same length) instead of from above.
        /// </summary>
        [SerializeField]
        public bool m_alterDropFromBehaviour;
        [SerializeField]
        public int m_dropFromX;
        [SerializeField]
        public int m_dropFromY;
        [SerializeField]
        public int[] m_additionalDropFromX = new int[0];
        [SerializeField]
        public int[] m_additionalDropFromY = new int[0];
        /// <summary>
        /// The starting piece stays where it is when the board is shuffled.
        /// </summary>
        [SerializeField]
        public bool m_isFirstPieceLocked;
    }

    /// <summary>
    /// A rule that spawns special pieces during play. Drop rules make the next spawned piece (or,
    /// with no piece type, add the modification or behaviour to a plain new piece); rise rules
    /// push a piece up from a low slot after a valid move.
    /// </summary>
    [Serializable]
    public class SpawnRule
    {
        public enum RuleType
        {
            EveryNTurns,
            Count,
            EveryNTurnsDontExceed,
        }

        public enum SpawnType
        {
            Drop,
            Rise,
        }

        [SerializeField]
        public RuleType m_ruleType;
        [SerializeField]
        public SpawnType m_spawnType;
        /// <summary>
        /// EveryNTurns and EveryNTurnsDontExceed: the turns between spawns. Count: how many such
        /// pieces the board is kept at.
        /// </summary>
        [SerializeField]
        public int m_value;
        /// <summary>
        /// EveryNTurnsDontExceed: the most such pieces allowed on the board.
        /// </summary>
        [SerializeField]
        public int m_valueTwo;
        [SerializeField]
        public PieceTypeReference m_pieceTypeREF = new PieceTypeReference(null);
        [SerializeField]
        public BehaviourModificationReference m_behaviourREF = new BehaviourModificationReference(null);
        [SerializeField]
        public PieceModificationReference m_modificationREF = new PieceModificationReference(null);
        [SerializeField]
        public HealthRange m_healthRange = new HealthRange();
    }

    /// <summary>
    /// A piece type that digging uncovers, with its weight against the others.
    /// </summary>
    [Serializable]
    public class DropBiasSetup
    {
        [SerializeField]
        public PieceTypeReference m_pieceTypeREF = new PieceTypeReference(null);
        [SerializeField]
        public int m_weight = 1;
    }

    [SerializeField]
    public int m_width = 8;
    [SerializeField]
    public int m_height = 8;

    /// <summary>
    /// Row by row from the bottom: the space at x, y is at index x + y * m_width.
    /// </summary>
    [SerializeField]
    public SetUpSpace[] m_spaceLayout = new SetUpSpace[0];

    /// <summary>
    /// By x: new pieces enter the column from the top.
    /// </summary>
    [SerializeField]
    public bool[] m_topDropSlots = new bool[0];
    /// <summary>
    /// By x: the column's bottom is open, so pieces that drop off the board leave there.
    /// </summary>
    [SerializeField]
    public bool[] m_lowRiseSlots = new bool[0];
    /// <summary>
    /// By y: new pieces enter the row from the left. Older templates have none (null).
    /// </summary>
    [SerializeField]
    public bool[] m_leftDropSlots;
    /// <summary>
    /// By y: new pieces enter the row from the right. Older templates have none (null).
    /// </summary>
    [SerializeField]
    public bool[] m_rightDropSlots;

    [SerializeField]
    public DefaultDropStyle m_defaultDropStyle;
    [SerializeField]
    public bool m_alwaysUseDirectMovement;

    [SerializeField]
    public SpawnRule[] m_spawnRules = new SpawnRule[0];

    [SerializeField]
    public bool m_enablePostMoveDig;
    [SerializeField]
    public DropBiasSetup[] m_digPieceBiases = new DropBiasSetup[0];

    [SerializeField]
    [NamedText]
    public string m_namedTextPreGameBanner;

    [SerializeField]
    public BoardTutorial m_boardTutorial;

    /// <summary>
    /// Resizes the layout to m_width * m_height and the top and low slots to m_width (and the side
    /// slots, where the template has them, to m_height). Entries keep their index; new and empty
    /// entries get a default space. Also makes sure the rule and bias lists exist.
    /// </summary>
    public void EnsureMatchesDimensions()
    {
        int size = m_width * m_height;

        if (m_spaceLayout == null)
        {
            m_spaceLayout = new SetUpSpace[size];
        }
        else if (m_spaceLayout.Length != size)
        {
            Array.Resize(ref m_spaceLayout, size);
        }

        for (int i = 0; i < m_spaceLayout.Length; i++)
        {
            if (m_spaceLayout[i] == null)
            {
                m_spaceLayout[i] = new SetUpSpace();
            }
        }

        m_topDropSlots = Resized(m_topDropSlots, m_width);
        m_lowRiseSlots = Resized(m_lowRiseSlots, m_width);

        if (m_leftDropSlots != null)
        {
            m_leftDropSlots = Resized(m_leftDropSlots, m_height);
        }

        if (m_rightDropSlots != null)
        {
            m_rightDropSlots = Resized(m_rightDropSlots, m_height);
        }

        if (m_spawnRules == null)
        {
            m_spawnRules = new SpawnRule[0];
        }

        if (m_digPieceBiases == null)
        {
            m_digPieceBiases = new DropBiasSetup[0];
        }
    }

    private static bool[] Resized(bool[] slots, int length)
    {
        if (slots == null)
        {
            return new bool[length];
        }
        if (slots.Length != length)
        {
            Array.Resize(ref slots, length);
        }
        return slots;
    }
}
