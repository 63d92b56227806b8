using System;
using UnityEngine;

public class BoardTemplate : ScriptableObject
{
    // A template that never set a style holds 0, which the board treats as UseDiagonals.
    public enum DefaultDropStyle
    {
        UseDiagonals = 1,
        JumpOverGaps = 2,
    }

    [Serializable]
    public class SetUpSpace
    {
        [SerializeField]
        public SpaceTypeReference m_typeREF = new SpaceTypeReference(null);
        // A fixed starting piece; empty for a random one.
        [SerializeField]
        public PieceTypeReference m_filledWithPieceREF = new PieceTypeReference(null);
        [SerializeField]
        public PieceModificationReference m_pieceModificationREF = new PieceModificationReference(null);
        [SerializeField]
        public BehaviourModificationReference m_behaviourModifierREF = new BehaviourModificationReference(null);
        [SerializeField]
        public HealthRange m_healthRange = new HealthRange();
        // The space is fed from (m_dropFromX, m_dropFromY), then from the additional pairs.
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
        [SerializeField]
        public bool m_isFirstPieceLocked;
    }

    // Drop rules make a spawned piece (with no piece type: add the modification or behaviour to a
    // plain new piece); rise rules push a piece up from a low slot after a valid move.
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
        // The turns between spawns; Count: how many such pieces the board is kept at.
        [SerializeField]
        public int m_value;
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

    // The space at x, y is at index x + y * m_width.
    [SerializeField]
    public SetUpSpace[] m_spaceLayout = new SetUpSpace[0];

    // By x: new pieces enter the column from the top.
    [SerializeField]
    public bool[] m_topDropSlots = new bool[0];
    // By x: the column's bottom is open (pieces drop off, rising pieces come in).
    [SerializeField]
    public bool[] m_lowRiseSlots = new bool[0];
    // By y: new pieces enter the row from the left (or right). Older templates have none (null).
    [SerializeField]
    public bool[] m_leftDropSlots;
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

    // The moves allowed, and the scores for 1, 2 and 3 stars.
    [SerializeField]
    public int m_numberOfMoves = 20;
    [SerializeField]
    public int[] m_starScores = new int[0];

    // Entries keep their index; new and empty entries get a default space (a hole).
    public void EnsureMatchesDimensions()
    {
        Array.Resize(ref m_spaceLayout, m_width * m_height);
        for (int i = 0; i < m_spaceLayout.Length; i++)
        {
            if (m_spaceLayout[i] == null)
            {
                m_spaceLayout[i] = new SetUpSpace();
            }
        }

        Array.Resize(ref m_topDropSlots, m_width);
        Array.Resize(ref m_lowRiseSlots, m_width);
        if (m_leftDropSlots != null)
        {
            Array.Resize(ref m_leftDropSlots, m_height);
        }
        if (m_rightDropSlots != null)
        {
            Array.Resize(ref m_rightDropSlots, m_height);
        }
    }
}
