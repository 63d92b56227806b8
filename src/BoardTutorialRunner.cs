/*
 * Plays a board's tutorial steps in a coroutine, driving the tutorial character, two finger
 * pointers, the camera and board input. It raises events so other components can draw highlights.
 * StartBoard launches DoTutorial, which disables board input and runs each action in order. It
 * waits on drags, Continue clicks, boost selection states or popups, then restores input.
 * OnDragComplete and OnContinueClicked are the callbacks that end those waits. A round beginning
 * or exiting calls StopTutorial, which aborts the coroutine and repeats its cleanup.
 */
using System;
using ZalviZo;
using System.Collections;
using UnityEngine;
using tk2dRuntime.TileMap;

public class BoardTutorialRunner : Singleton<BoardTutorialRunner>
{
    [SerializeField] private CharacterDisplayController m_tutorialCharacter;
    [SerializeField] private CameraSwitcher m_cameraSwitcher;
    [SerializeField] private FingerPointer m_boardFingerPointer;
    [SerializeField] private FingerPointer m_uiFingerPointer;
    [SerializeField] private tk2dUIItem m_continueButton;
    /// <summary>
    /// Activated when DoTutorial begins; only StopTutorial deactivates it.
    /// </summary>
    [SerializeField] private GameObject m_tutorialsEnabledHierarchy;

    /// <summary>
    /// Set by StartBoard before DoTutorial starts. Every prompt and zoom step reads spaces from it.
    /// </summary>
    private GameBoard m_gameBoard;
    /// <summary>
    /// Cleared before a move prompt and set by OnDragComplete through the finger pointer's
    /// callback.
    /// </summary>
    private bool m_hasDragCompleted;
    /// <summary>
    /// Cleared before each wait, so a click made earlier cannot skip a line of text.
    /// </summary>
    private bool m_continueClicked;
    /// <summary>
    /// Set in DoTutorial before its first yield, so a stop during the opening delay still runs the
    /// cleanup in StopTutorial.
    /// </summary>
    private bool m_tutorialIsRunning;

    public event Action OnTutorialStart;
    public event Action<string> OnHighlightElementStart;
    public event Action OnHighlightElementComplete;
    public event Action<GameObject, GameObject> OnHighlightBoardStart;
    public event Action OnHighlightBoardComplete;
    public event Action OnTutorialComplete;

    /// <summary>
    /// Stores the board and starts the tutorial if one is attached. StartBoard must run before
    /// DoTutorial, which dereferences m_gameBoard unconditionally.
    /// </summary>
    public void StartBoard(BoardTemplate board, GameBoard boardManager)
    {
        m_gameBoard = boardManager;

        // Skips boards with no tutorial asset, with a null id, or whose id SaveData already marks
        // complete.
        if (board.m_boardTutorial != null && board.m_boardTutorial.GetId() != null &&
            !Singleton<SaveData>.Instance.TutorialProgressModel.GetIsTutorialComplete(board.m_boardTutorial.GetId()))
        {
            StartCoroutine(DoTutorial(board));
        }
    }

    void Start()
    {
        // OnDestroy removes both of these subscriptions.
        Singleton<ZalviZo.GameFlowCoordinator>.Instance.OnRoundBegin += HandleRoundBegin;
        Singleton<ZalviZo.GameFlowCoordinator>.Instance.OnRoundExit += HandleRoundExit;
    }

    void HandleRoundExit()
    {
        StopTutorial();
    }

    void HandleRoundBegin()
    {
        StopTutorial();
    }

    void StopTutorial()
    {
        if (m_tutorialIsRunning)
        {
            // This also stops DoTutorial before its own cleanup can run, so the cleanup is
            // repeated here: pointers, character, camera, completion event, input, Continue handler, flag.
            StopAllCoroutines();
            m_tutorialIsRunning = false;
            // Unsubscribed first so a click during the teardown cannot set m_continueClicked.
            m_continueButton.OnClick -= OnContinueClicked;

            if (OnHighlightElementComplete != null)
                OnHighlightElementComplete();

            m_uiFingerPointer.gameObject.SetActive(false);
            m_boardFingerPointer.gameObject.SetActive(false);
            m_tutorialCharacter.ClearText();
            m_tutorialCharacter.HideAllCharacters();
            m_cameraSwitcher.Return();

            if (OnTutorialComplete != null)
                OnTutorialComplete();

            if (m_gameBoard != null)
                m_gameBoard.SetInteractive(true);

            // DoTutorial's normal ending leaves this hierarchy active, so this is the only place
            // it is turned off.
            m_tutorialsEnabledHierarchy.SetActive(false);
        }
    }

    /// <summary>
    /// Runs the whole tutorial. The board stays non-interactive throughout, and the runner performs
    /// scripted moves itself. Nested waits use StartCoroutine on this component, so
    /// StopAllCoroutines in StopTutorial ends them too.
    /// </summary>
    private IEnumerator DoTutorial(BoardTemplate bt)
    {
        m_tutorialsEnabledHierarchy.SetActive(true);
        m_continueButton.OnClick += OnContinueClicked;

        m_boardFingerPointer.gameObject.SetActive(false);
        m_uiFingerPointer.gameObject.SetActive(false);

        if (OnTutorialStart != null)
            OnTutorialStart();

        m_gameBoard.SetInteractive(false);
        // Captured after input is disabled. PromptForMove later waits until the board is back at
        // this level before pointing.
        int boardInteractivityLevel = m_gameBoard.GetBoardInteractivityLevel();

        m_tutorialIsRunning = true;
        // Waits 0.1 seconds and then one more frame before the first action runs.
        yield return new WaitForSeconds(0.1f);
        yield return null;

        // Checked at the top of each iteration. The bailing action finishes, no later action runs,
        // and the normal cleanup below still executes.
        bool shouldExitEarly = false;

        foreach (BoardTutorial.BoardSequenceAction action in bt.m_boardTutorial.GetSequenceActions())
        {
            if (shouldExitEarly)
                break;
            
            switch (action.m_sequenceAction)
            {
                case BoardTutorial.SequenceAction.PromptForMove:
                    // Lets any running board activity settle, and then the interactivity level
                    // return, before the prompt appears.
                    yield return StartCoroutine(m_gameBoard.WaitForFinished());

                    while (boardInteractivityLevel != m_gameBoard.GetBoardInteractivityLevel())
                    {
                        yield return null;
                    }

                    m_boardFingerPointer.gameObject.SetActive(true);
                    m_hasDragCompleted = false;
                    // Points from space A to space B. The pointer calls OnDragComplete once the
                    // player completes the drag.
                    m_boardFingerPointer.PromptMove(
                        m_gameBoard.Get(action.m_swapHintXA,
                        action.m_swapHintYA).gameObject,
                        m_gameBoard.Get(action.m_swapHintXB,
                        action.m_swapHintYB).gameObject,
                        OnDragComplete);

                    if (OnHighlightBoardStart != null)
                        OnHighlightBoardStart((GameObject)action.m_movePromptHighlightMaskREF, m_gameBoard.Get(action.m_swapHintXA, action.m_swapHintYA).gameObject);

                    while (!m_hasDragCompleted)
                    {
                        yield return null;
                    }

                    if (OnHighlightBoardComplete != null)
                        OnHighlightBoardComplete();

                    m_boardFingerPointer.gameObject.SetActive(false);
                    // Board input is off, so the runner applies the swap itself after the drag,
                    // then waits for the board to finish resolving it.
                    m_gameBoard.TrySwap(action.m_swapHintXA, action.m_swapHintYA, action.m_swapHintXB, action.m_swapHintYB);
                    yield return StartCoroutine(m_gameBoard.WaitForFinished());
                break;

                case BoardTutorial.SequenceAction.PromptUseRemovePieceBoost:
                    yield return StartCoroutine(m_gameBoard.WaitForFinished());

                    // Without HighlightableUI no pointer or event appears, but the loop below
                    // still waits for the boost button.
                    if (HighlightableUI.Instance != null)
                    {
                        m_uiFingerPointer.gameObject.SetActive(true);
                        m_uiFingerPointer.HighlightButtonToPress(action.m_uiElementHookName);

                        if (OnHighlightElementStart != null)
                            OnHighlightElementStart(action.m_uiElementHookName);
                    }

                    // The controller leaving Unknown means the boost was activated and space
                    // selection began.
                    while (Singleton<InGameBoostController>.Instance.GetSpaceSelectionState() == InGameBoostController.SpaceSelectionStates.Unknown)
                    {
                        yield return null;
                    }

                    m_uiFingerPointer.gameObject.SetActive(false);

                    if (OnHighlightElementComplete != null)
                        OnHighlightElementComplete();

                    GameBoardSpace gbsA = m_gameBoard.Get(action.m_swapHintXA, action.m_swapHintYA);
                    m_boardFingerPointer.gameObject.SetActive(true);
                    // Pressing the pointed space forwards to that space's OnPress, as a normal tap
                    // would.
                    m_boardFingerPointer.PointAtSpaceOnBoard(gbsA.gameObject, delegate()
                    {
                        gbsA.OnPress();
                    });

                    if (OnHighlightBoardStart != null)
                        OnHighlightBoardStart((GameObject)action.m_movePromptHighlightMaskREF, gbsA.gameObject);

                    // Leaving SelectingFirstSpace ends the prompt, whether or not the chosen space
                    // was space A.
                    while (Singleton<InGameBoostController>.Instance.GetSpaceSelectionState() ==
                        InGameBoostController.SpaceSelectionStates.SelectingFirstSpace)
                    {
                        yield return null;
                    }

                    if (OnHighlightBoardComplete != null)
                        OnHighlightBoardComplete();

                    m_boardFingerPointer.gameObject.SetActive(false);
                    break;

                // Same flow as the remove-piece prompt, then a second stage. It points at space B
                // with the second highlight mask and waits until SelectingSecondSpace ends.
                case BoardTutorial.SequenceAction.PromptUseSwapsieBoost:
                    yield return StartCoroutine(m_gameBoard.WaitForFinished());

                    if (HighlightableUI.Instance != null)
                    {
                        m_uiFingerPointer.gameObject.SetActive(true);
                        m_uiFingerPointer.HighlightButtonToPress(action.m_uiElementHookName);

                        if (OnHighlightElementStart != null)
                            OnHighlightElementStart(action.m_uiElementHookName);
                    }

                    while (Singleton<InGameBoostController>.Instance.GetSpaceSelectionState() == InGameBoostController.SpaceSelectionStates.Unknown)
                    {
                        yield return null;
                    }

                    m_uiFingerPointer.gameObject.SetActive(false);

                    if (OnHighlightElementComplete != null)
                        OnHighlightElementComplete();

                    GameBoardSpace swapsieGbsA = m_gameBoard.Get(action.m_swapHintXA, action.m_swapHintYA);
                    m_boardFingerPointer.gameObject.SetActive(true);
                    m_boardFingerPointer.PointAtSpaceOnBoard(swapsieGbsA.gameObject, delegate()
                    {
                        swapsieGbsA.OnPress();
                    });

                    if (OnHighlightBoardStart != null)
                        OnHighlightBoardStart((GameObject)action.m_movePromptHighlightMaskREF, swapsieGbsA.gameObject);

                    while (Singleton<InGameBoostController>.Instance.GetSpaceSelectionState() ==
                        InGameBoostController.SpaceSelectionStates.SelectingFirstSpace)
                    {
                        yield return null;
                    }

                    if (OnHighlightBoardComplete != null)
                        OnHighlightBoardComplete();

                    GameBoardSpace swapsieGbsB = m_gameBoard.Get(action.m_swapHintXB, action.m_swapHintYB);
                    m_boardFingerPointer.PointAtSpaceOnBoard(swapsieGbsB.gameObject, delegate()
                    {
                        swapsieGbsB.OnPress();
                    });

                    if (OnHighlightBoardStart != null)
                        OnHighlightBoardStart((GameObject)action.m_secondMovePromptHighlightMaskREF, swapsieGbsB.gameObject);

                    while (Singleton<InGameBoostController>.Instance.GetSpaceSelectionState() ==
                        InGameBoostController.SpaceSelectionStates.SelectingSecondSpace)
                    {
                        yield return null;
                    }

                    if (OnHighlightBoardComplete != null)
                        OnHighlightBoardComplete();

                    m_boardFingerPointer.gameObject.SetActive(false);
                    break;

                case BoardTutorial.SequenceAction.PromptUseSpellbook:
                    yield return StartCoroutine(m_gameBoard.WaitForFinished());

                    if (HighlightableUI.Instance != null)
                    {
                        m_uiFingerPointer.gameObject.SetActive(true);
                        // Uses the fixed hook "SPELLBOOK_HUD"; m_uiElementHookName is ignored for
                        // this action.
                        m_uiFingerPointer.HighlightButtonToPress("SPELLBOOK_HUD");

                        if (OnHighlightElementStart != null)
                            OnHighlightElementStart("SPELLBOOK_HUD");
                    }

                    // Waits for a popup to open, treating that as the spellbook being shown, then
                    // waits again until it closes.
                    while (!Singleton<UIPopupManager>.Instance.IsCurrentlyShowingPopup)
                    {
                        yield return null;
                    }

                    m_uiFingerPointer.gameObject.SetActive(false);

                    if (OnHighlightElementComplete != null)
                        OnHighlightElementComplete();

                    while (Singleton<UIPopupManager>.Instance.IsCurrentlyShowingPopup)
                    {
                        yield return null;
                    }

                    break;

                case BoardTutorial.SequenceAction.PointAtSpaceOnBoard:
                    // Raises only the highlight event and shows no finger pointer. A later
                    // StopPointing raises the matching completion.
                    if (OnHighlightBoardStart != null)
                        OnHighlightBoardStart((GameObject)action.m_movePromptHighlightMaskREF, m_gameBoard.Get(action.m_swapHintXA, action.m_swapHintYA).gameObject);
                    break;

                case BoardTutorial.SequenceAction.ReturnToNormalView:
                    m_cameraSwitcher.Return();
                    break;
                
                case BoardTutorial.SequenceAction.ShowTutorialText:
                    int index = 0;
                    foreach (string line in action.m_textKeys)
                    {
                        // The first argument is the same condition that decides whether this line
                        // waits for Continue.
                        m_tutorialCharacter.ShowCharacter(
                            action.m_useContinueButton || index < action.m_textKeys.Length - 1,
                            action.m_characterLandscapePosition,
                            action.m_characterPortraitPosition);
                            
                        m_tutorialCharacter.SetText(
                            Singleton<LanguageProvider>.Instance.GetNamedTextImmediate(line),
                            action.m_characterLandscapePosition,
                            action.m_characterPortraitPosition);

                        if (action.m_useContinueButton || index < action.m_textKeys.Length - 1)
                        {
                            m_continueClicked = false;
                            while (!m_continueClicked)
                            {
                                yield return null;
                            }
                        }

                        index++;
                    }

                    // With the flag off, the character stays visible into the following actions.
                    if (action.m_useContinueButton)
                    {
                        m_tutorialCharacter.HideAllCharacters();
                    }

                    break;

                case BoardTutorial.SequenceAction.ZoomIn:
                    m_gameBoard.SwitchTo3d(true);

                    // The default is written back into the shared action object, so later runs see
                    // 2 rather than 0.
                    if (action.m_zoomAmount == 0f)
                        action.m_zoomAmount = 2f;

                    // Focuses on the space at grid (m_gridZoomX, m_gridZoomY).
                    m_cameraSwitcher.FocusOn(m_gameBoard.Get(action.m_gridZoomX, action.m_gridZoomY).gameObject, action.m_zoomAmount);
                    break;

                case BoardTutorial.SequenceAction.HideCharacter:
                    m_tutorialCharacter.HideAllCharacters();
                    break;

                case BoardTutorial.SequenceAction.Wait:
                    yield return new WaitForSeconds(action.m_waitTime);
                    break;

                case BoardTutorial.SequenceAction.PointAtHudElement:
                    // Raises the event only; the UI finger pointer is not activated here.
                    if (HighlightableUI.Instance != null)
                        if (OnHighlightElementStart != null)
                            OnHighlightElementStart(action.m_uiElementHookName);
                    break;

                case BoardTutorial.SequenceAction.StopPointing:
                    if (OnHighlightElementComplete != null)
                        OnHighlightElementComplete();

                    m_uiFingerPointer.gameObject.SetActive(false);

                    if (OnHighlightBoardComplete != null)
                        OnHighlightBoardComplete();

                    m_boardFingerPointer.gameObject.SetActive(false);
                    break;

                case BoardTutorial.SequenceAction.GiveReward:
                    // Not awaited; the tutorial moves on while the reward coroutine runs.
                    StartCoroutine(action.m_rewardToGive.AwardReward());
                    break;

                case BoardTutorial.SequenceAction.ShowStatusBar:
                    Singleton<StatusBarDisplayer>.Instance.Show(action.m_showStatusBarElements);
                    break;

                case BoardTutorial.SequenceAction.HideStatusBar:
                    Singleton<StatusBarDisplayer>.Instance.Hide(action.m_showStatusBarElements);
                    break;

                case BoardTutorial.SequenceAction.BailIfNamedPermanentPurchased:
                    if (Singleton<SaveData>.Instance.BoostModel.GetHasPurchasedPermanentUpgrade(action.m_permanentToCheckFor))
                        shouldExitEarly = true;
                    break;

                case BoardTutorial.SequenceAction.ForceNextSpecialSpinnerResult:
                    // Sets static fields read by WinterSpecialComboReaction, with the index taken
                    // from m_gridZoomX.
                    WinterSpecialComboReaction.s_forceNextSpin = true;
                    WinterSpecialComboReaction.s_forceNextSpinIndex = action.m_gridZoomX;
                    break;
            }
        }

        // Cleanup after the last action or a bail. It mirrors StopTutorial except for the pointers
        // and the enabled hierarchy.
        m_continueButton.OnClick -= OnContinueClicked;
        m_tutorialCharacter.HideAllCharacters();
        m_cameraSwitcher.Return();

        if (OnTutorialComplete != null)
            OnTutorialComplete();

        m_gameBoard.SetInteractive(true);
        m_tutorialIsRunning = false;
    }

    /// <summary>
    /// Passed to the board finger pointer in PromptForMove; releases the drag wait.
    /// </summary>
    public void OnDragComplete()
    {
        m_hasDragCompleted = true;
    }

    /// <summary>
    /// Subscribed to the Continue button only while a tutorial runs; releases the text wait.
    /// </summary>
    public void OnContinueClicked()
    {
        m_continueClicked = true;
    }

    public bool GetIsTutorialRunning()
    {
        return m_tutorialIsRunning;
    }

    void OnDestroy()
    {
        // The coordinator may already be gone during teardown, so unsubscribing is skipped then.
        if (Singleton<GameFlowCoordinator>.Instance != null)
        {
            Singleton<GameFlowCoordinator>.Instance.OnRoundBegin -= HandleRoundBegin;
            Singleton<GameFlowCoordinator>.Instance.OnRoundExit -= HandleRoundExit;
        }
    }
}
