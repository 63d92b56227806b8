using System;
using ZalviZo;

/// <summary>
/// Tracks the choice of target cells for an in-game boost. Pressing a boost button begins the
/// selection; each pressed cell moves it on, and once the boost has all its cells the selection is
/// reported through OnSpacesSelected and ends.
/// </summary>
public class InGameBoostController : Singleton<InGameBoostController>
{
    /// <summary>
    /// Unknown: no boost is choosing cells. SelectingFirstSpace: a boost button was pressed and the
    /// first cell is awaited. SelectingSecondSpace: a two-cell boost (the swap) awaits its second
    /// cell.
    /// </summary>
    public enum SpaceSelectionStates
    {
        Unknown,
        SelectingFirstSpace,
        SelectingSecondSpace
    }

    private SpaceSelectionStates m_spaceSelectionState = SpaceSelectionStates.Unknown;
    private bool m_needsSecondSpace;
    private GameBoardSpace m_firstSpace;

    /// <summary>
    /// Raised when a selection is complete, with the first cell and the second (null for one-cell
    /// boosts).
    /// </summary>
    public event Action<GameBoardSpace, GameBoardSpace> OnSpacesSelected;

    public SpaceSelectionStates GetSpaceSelectionState()
    {
        return m_spaceSelectionState;
    }

    /// <summary>
    /// A boost button was pressed: the first cell is awaited, and then a second one when the boost
    /// needs two (the swap). Starts over if a selection was already under way.
    /// </summary>
    public void BeginSpaceSelection(bool needsSecondSpace)
    {
        m_needsSecondSpace = needsSecondSpace;
        m_firstSpace = null;
        m_spaceSelectionState = SpaceSelectionStates.SelectingFirstSpace;
    }

    /// <summary>
    /// A cell was pressed. Returns false, changing nothing, when no selection is under way.
    /// </summary>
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

    /// <summary>
    /// Drops a selection under way without using the boost.
    /// </summary>
    public void CancelSpaceSelection()
    {
        m_spaceSelectionState = SpaceSelectionStates.Unknown;
        m_needsSecondSpace = false;
        m_firstSpace = null;
    }

    private void CompleteSelection(GameBoardSpace first, GameBoardSpace second)
    {
        CancelSpaceSelection();

        if (OnSpacesSelected != null)
            OnSpacesSelected(first, second);
    }
}
