using System;
using ZalviZo;

// The choice of an in-game boost's target cells: a boost button begins it, each pressed cell moves
// it on, and once the boost has its cells it ends and is reported through OnSpacesSelected.
public class InGameBoostController : Singleton<InGameBoostController>
{
    public enum SpaceSelectionStates
    {
        Unknown,
        SelectingFirstSpace,
        SelectingSecondSpace
    }

    private SpaceSelectionStates m_spaceSelectionState = SpaceSelectionStates.Unknown;
    private bool m_needsSecondSpace;
    private GameBoardSpace m_firstSpace;

    // The first cell and the second (null for one-cell boosts).
    public event Action<GameBoardSpace, GameBoardSpace> OnSpacesSelected;

    public SpaceSelectionStates GetSpaceSelectionState()
    {
        return m_spaceSelectionState;
    }

    // A boost button was pressed; needsSecondSpace for the swap.
    public void BeginSpaceSelection(bool needsSecondSpace)
    {
        m_needsSecondSpace = needsSecondSpace;
        m_firstSpace = null;
        m_spaceSelectionState = SpaceSelectionStates.SelectingFirstSpace;
    }

    // False, changing nothing, when no selection is under way.
    public bool OnSpacePressed(GameBoardSpace space)
    {
        switch (m_spaceSelectionState)
        {
            case SpaceSelectionStates.SelectingFirstSpace:
                if (m_needsSecondSpace)
                {
                    m_firstSpace = space;
                    m_spaceSelectionState = SpaceSelectionStates.SelectingSecondSpace;
                }
                else
                {
                    CompleteSelection(space, null);
                }
                return true;

            case SpaceSelectionStates.SelectingSecondSpace:
                CompleteSelection(m_firstSpace, space);
                return true;

            default:
                return false;
        }
    }

    private void CompleteSelection(GameBoardSpace first, GameBoardSpace second)
    {
        m_spaceSelectionState = SpaceSelectionStates.Unknown;
        m_firstSpace = null;

        if (OnSpacesSelected != null)
            OnSpacesSelected(first, second);
    }
}
