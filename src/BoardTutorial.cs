/*
 * A ScriptableObject asset that stores a tutorial's id and an ordered array of steps. Each step is
 * a BoardSequenceAction whose SequenceAction value decides which of its other fields matter.
 * BoardTutorialRunner uses the id to check saved completion, then plays the steps in array order.
 */
using System;
using UnityEngine;
using ZalviZo;

public class BoardTutorial : ScriptableObject
{
    public enum SequenceAction
    {
        ShowTutorialText,
        ZoomIn,
        PromptForMove,
        ReturnToNormalView,
        Wait,
        HideCharacter,
        PointAtHudElement,
        StopPointing,
        PointAtSpaceOnBoard,
        GiveReward,
        WaitForButtonPress,
        PromptUseRemovePieceBoost,
        PromptUseSwapsieBoost,
        PromptUseSpellbook,
        ShowStatusBar,
        HideStatusBar,
        BailIfNamedPermanentPurchased,
        ForceNextSpecialSpinnerResult
    }

	/// <summary>
	/// Array order is play order. DoTutorial walks it with foreach and stops early only on a
	/// BailIfNamedPermanentPurchased step.
	/// </summary>
	[SerializeField] private BoardSequenceAction[] m_actionsInTutorial;
    public BoardSequenceAction[] GetSequenceActions()
    {
        return m_actionsInTutorial;
    }
    public void SetSequenceActions(BoardSequenceAction[] bsa)
    {
        m_actionsInTutorial = bsa;
    }

    /// <summary>
    /// Looked up in SaveData's tutorial progress. A null id means StartBoard never runs this
    /// tutorial.
    /// </summary>
    [SerializeField] private string m_id;
    public string GetId()
    {
        return m_id;
    }
    public void SetId(string id)
    {
        m_id = id;
    }

    [Serializable]
    public class BoardSequenceAction
    {
        [SerializeField] public SequenceAction m_sequenceAction;
        [SerializeField] public CharacterPortraitPositions m_characterPortraitPosition;
        [SerializeField] public CharacterLandscapePositions m_characterLandscapePosition;
        [SerializeField] public string[] m_textKeys;
        [SerializeField] public int m_gridZoomX;
        [SerializeField] public int m_gridZoomY;
        [SerializeField] public float m_zoomAmount;
        [SerializeField] public int m_swapHintXA;
        [SerializeField] public int m_swapHintYA;
        [SerializeField] public int m_swapHintXB;
        [SerializeField] public int m_swapHintYB;
        [SerializeField] public PrefabReference m_movePromptHighlightMaskREF;
        [SerializeField] public PrefabReference m_secondMovePromptHighlightMaskREF;
        [SerializeField] public float m_waitTime;
        [SerializeField] public bool m_useContinueButton;
        [SerializeField] public string m_uiElementHookName;
        [SerializeField] public PlayerReward m_rewardToGive;
        [SerializeField, EnumFlagAttribute] public StatusBarDisplayer.ShowType m_showStatusBarElements;
        [SerializeField] public string m_permanentToCheckFor;
    }
}
