using UnityEngine;
using ZalviZo;

    //
    // @description    This helps provide popups with the game instance reference objects. This was
    //                 created to take a pointer rather than hacky find(name).
    //
public class PopupUIReferenceHelper : Singleton<PopupUIReferenceHelper>
{
    /// <summary>
    /// Assigned in the editor and returned as is; null when unassigned.
    /// </summary>
    [SerializeField] private GameObject m_movesCounter;

    public GameObject GetMovesCounter()
    {
        return m_movesCounter;
    }
}
