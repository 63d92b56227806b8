/*
 * Runs the out-of-moves popup, which offers three ways to keep playing: paid extra moves, a stored
 * free continue, or, once per local calendar day, a free continue for inviting friends; the fourth
 * button gives up the level. Start reads the next continue's price and move count from
 * configuration and picks which of two serialized button sets to use. Every accepted path adds the
 * moves, tells the game flow a continue was used, marks the current hint as seen and dismisses the
 * popup. The paid path only awards the moves once the purchase sequence calls back with success.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZalviZo;
using Holoville.HOTween;
using UnityEngine;

    //
    // @description    This popup class is responsible for handling the out of moves popup
    //

public class OutOfMovesPopup : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start from a scene lookup by name.
    /// </summary>
    private Transform m_movesTarget;
    // Editor setup
    [SerializeField] private GameObject m_fxPrefab;

    /// <summary>
    /// Used in both layouts, so Start and OnDestroy wire it without depending on which branch was
    /// taken.
    /// </summary>
    [SerializeField] private tk2dUIItem m_giveUpButton;

    /// <summary>
    /// Layout shown when the last friend invite for a free continue happened before today.
    /// </summary>
    [SerializeField] private GameObject m_inviteFriendsHierarchy;
    [SerializeField] private tk2dUIItem m_inviteFriendsButton;
    [SerializeField] private tk2dUIItem m_inviteFriendsMoreMovesButton;
    [SerializeField] private tk2dUIItem m_inviteFriendsUseFreeContinueButton;
    [SerializeField] private CostLabelDisplayController m_inviteFriendscostLabelDisplay;

    /// <summary>
    /// Layout shown when friends were already invited for a free continue today.
    /// </summary>
    [SerializeField] private GameObject m_noFriendsHierarchy;
    [SerializeField] private tk2dUIItem m_noFriendsMoreMovesButton;
    [SerializeField] private tk2dUIItem m_noFriendsUseFreeContinueButton;
    [SerializeField] private CostLabelDisplayController m_noFriendsCostLabelDisplay;

    /// <summary>
    /// These three fields alias the controls from whichever layout Start activates, so the handlers
    /// and OnDestroy work the same for both.
    /// </summary>
    private tk2dUIItem m_moreMovesButton;
    private tk2dUIItem m_useFreeContinueButton;
    private CostLabelDisplayController m_costLabelDisplay;

    /// <summary>
    /// Price and reward of the current continue, copied from configuration in Start and read by the
    /// click handlers.
    /// </summary>
    private PurchaseCurrency m_currency;
    private int m_cost;
    private int m_numberOfMovesToAward;

    // Use this for initialization
    private void Start()
    {
        m_movesTarget = GameObject.Find("MovesCounter").transform;
        // The number of continues already used this level is the index into the configured
        // Continues list, so each continue can have its own price and move count.
        int continuesUsed = Singleton<SessionData>.Instance.GetCurrentLevelSessionData().GetNumberOfContinuesUsed();
        Continue cont = Configuration.Current.MiscData.Continues[continuesUsed];
        m_numberOfMovesToAward = cont.m_numberOfMoves;
        m_currency = cont.m_purchaseCurrency;
        m_cost = cont.m_cost;

        // The stored date is converted to local time before its date part is compared with today.
        // Example: an invite stored yesterday gives true, which shows the invite-friends layout;
        // an invite stored today gives false.
        bool noFriends = Singleton<SaveData>.Instance.ProgressModel.LastInvitedFriendsForFreeContinueDate.ToLocalTime().Date < System.DateTime.Now.Date;
        if (noFriends)
        {
            m_inviteFriendsHierarchy.SetActive(true);
            m_noFriendsHierarchy.SetActive(false);
            m_moreMovesButton = m_inviteFriendsMoreMovesButton;
            m_useFreeContinueButton = m_inviteFriendsUseFreeContinueButton;
            m_costLabelDisplay = m_inviteFriendscostLabelDisplay;
            // Only this layout has an invite button, so only this branch subscribes its handler.
            m_inviteFriendsButton.OnClick += HandleInviteFriendsButtonClicked;
        }
        else
        {
            m_noFriendsHierarchy.SetActive(true);
            m_inviteFriendsHierarchy.SetActive(false);
            m_moreMovesButton = m_noFriendsMoreMovesButton;
            m_useFreeContinueButton = m_noFriendsUseFreeContinueButton;
            m_costLabelDisplay = m_noFriendsCostLabelDisplay;
        }

        m_moreMovesButton.OnClick += HandleMoreMovesButtonClicked;
        m_giveUpButton.OnClick += HandleGiveUpButtonClicked;
        m_useFreeContinueButton.OnClick += HandleUseFreeContinueButtonClicked;

        // The cost label is filled even when the free-continue button replaces the purchase button
        // below.
        m_costLabelDisplay.ShowCost(m_cost, m_currency);

        // A stored free continue takes precedence over paying: only one of the two buttons is
        // visible.
        if (Singleton<SaveData>.Instance.BoostModel.FreeContinues > 0)
        {
            m_useFreeContinueButton.gameObject.SetActive(true);
            m_moreMovesButton.gameObject.SetActive(false);
        }
        else
        {
            m_useFreeContinueButton.gameObject.SetActive(false);
            m_moreMovesButton.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Checked every frame so that a free continue gained while the popup is open swaps the
    /// buttons. This code never swaps them back.
    /// </summary>
    private void Update()
    {
        if (Singleton<SaveData>.Instance.BoostModel.FreeContinues > 0)
        {
            m_useFreeContinueButton.gameObject.SetActive(true);
            m_moreMovesButton.gameObject.SetActive(false);
        }
    }

    private void HandleMoreMovesButtonClicked()
    {
        // Runs only after the purchase sequence reports success. It logs the amounts actually
        // charged, plays the effect on the moves counter, grants the moves and records the
        // continue. AddContinueUsed advances the index that the next Start uses to pick its
        // Continue entry.
        System.Action<CompletedPurchaseData> successCallback = completedPurchaseData =>
        {
            Singleton<AmplitudeAnalytics>.Instance.CompletePurchaseExtraMoves(completedPurchaseData.BeansCharged, completedPurchaseData.GemsCharged);

            Singleton<EffectHelper>.Instance.SpawnFX(
                m_fxPrefab,
                Singleton<PopupUIReferenceHelper>.Instance.GetMovesCounter().transform,
                null,
                BoardEffects.EffectColor.Yellow,
                0.5f,
                EffectHelper.GameLayerType.UILayerNormal,
                m_numberOfMovesToAward);

            // Calling this to make sure we give the mov
            Singleton<SessionData>.Instance.GetCurrentLevelSessionData().GiveExtraMoves(m_numberOfMovesToAward);
            // Notifies the game flow before the continue is recorded in the level session data.
            Singleton<GameFlowCoordinator>.Instance.HandleContinueUsed();
            Singleton<SessionData>.Instance.GetCurrentLevelSessionData().AddContinueUsed();
            // Dismiss and return back
            Singleton<PostGameHintProvider>.Instance.MarkCurrentHintAsSeen();
            // The out-of-moves popup was already dismissed below, so this dismisses whatever popup
            // is current when the purchase finishes.
            Singleton<UIPopupManager>.Instance.DismissCurrentPopup();
        };

        // On failure the popup is shown again so the player can pick another option.
        System.Action failureCallback = () =>
        {
            // Something went wrong, so pop back to out-of-moves
            Singleton<GameFlowCoordinator>.Instance.ShowOutOfMovesPopup();
        };

        // The cost is reported in the column matching the currency and as zero in the other.
        // Example: SoftCurrency with cost 900 gives beans 900 and gems 0.
        int amountBeans = m_currency == PurchaseCurrency.SoftCurrency ? m_cost : 0;
        int amountGems = m_currency == PurchaseCurrency.HardCurrency ? m_cost : 0;
        Singleton<AmplitudeAnalytics>.Instance.StartPurchaseExtraMoves(amountBeans, amountGems);

        // The popup closes as soon as the purchase sequence starts; the moves only arrive through
        // successCallback.
        Singleton<PurchaseSequenceController>.Instance.BeginPurchaseSequence(null, m_currency, m_cost, successCallback, failureCallback);
        Singleton<UIPopupManager>.Instance.DismissCurrentPopup();
    }

    private void HandleGiveUpButtonClicked()
    {
        // Get rid of the out-of-moves popup and show the level lost popup.
        Singleton<GameFlowCoordinator>.Instance.ShowLevelLostPopup();

        MarkHintAsSeenAndDismiss();
    }

    private void HandleUseFreeContinueButtonClicked()
    {
        // Calling this to make sure we give the mov
        Singleton<SessionData>.Instance.GetCurrentLevelSessionData().GiveExtraMoves(m_numberOfMovesToAward);
        Singleton<GameFlowCoordinator>.Instance.HandleContinueUsed();
        Singleton<SessionData>.Instance.GetCurrentLevelSessionData().AddContinueUsed();
        // Spends one of the stored free continues after the moves are granted.
        Singleton<SaveData>.Instance.BoostModel.FreeContinues--;
        MarkHintAsSeenAndDismiss();
    }

    private void HandleInviteFriendsButtonClicked()
    {
        StartCoroutine(InviteFriendsAndGrantContinue());
    }

    private IEnumerator InviteFriendsAndGrantContinue()
    {
        // All input layers stay disabled until the invite coroutine finishes, so nothing else can
        // be tapped while it runs.
        Singleton<InputLayerInterface>.Instance.DisableAllLayers();
        yield return StartCoroutine(Singleton<FacebookFriendInviter>.Instance.InviteFriendsCoroutine());
        Singleton<InputLayerInterface>.Instance.EnableAllLayers();

        // Saved in UTC; Start compares its local date with today, so the invite layout is not
        // offered again on the same local day.
        Singleton<SaveData>.Instance.ProgressModel.LastInvitedFriendsForFreeContinueDate = System.DateTime.UtcNow;

        Singleton<SaveData>.Instance.SaveModels(SaveData.SaveType.LocalOnly, false);
        
        Singleton<EffectHelper>.Instance.SpawnFX(
            m_fxPrefab,
            Singleton<PopupUIReferenceHelper>.Instance.GetMovesCounter().transform,
            null,
            BoardEffects.EffectColor.Yellow,
            0.5f,
            EffectHelper.GameLayerType.UILayerNormal,
            m_numberOfMovesToAward
            );
        
        Singleton<SessionData>.Instance.GetCurrentLevelSessionData().GiveExtraMoves(m_numberOfMovesToAward);
        Singleton<GameFlowCoordinator>.Instance.HandleContinueUsed();
        // This path records the continue through InvitedFriendsForFreeContinue instead of
        // AddContinueUsed.
        Singleton<SessionData>.Instance.GetCurrentLevelSessionData().InvitedFriendsForFreeContinue();
        Singleton<AmplitudeAnalytics>.Instance.InvitedFriendsForFreeContinue();
        MarkHintAsSeenAndDismiss();
    }

    /// <summary>
    /// Shared ending for the handlers that finish without a purchase.
    /// </summary>
    private void MarkHintAsSeenAndDismiss()
    {
        Singleton<PostGameHintProvider>.Instance.MarkCurrentHintAsSeen();
        Singleton<UIPopupManager>.Instance.DismissCurrentPopup();
    }

    /// <summary>
    /// Removes every subscription made in Start. Removing a handler that was never added, as with
    /// the invite button in the other layout, is a no-op for C# events.
    /// </summary>
    private void OnDestroy()
    {
        m_moreMovesButton.OnClick -= HandleMoreMovesButtonClicked;
        m_giveUpButton.OnClick -= HandleGiveUpButtonClicked;
        m_useFreeContinueButton.OnClick -= HandleUseFreeContinueButtonClicked;
        m_inviteFriendsButton.OnClick -= HandleInviteFriendsButtonClicked;
    }
}
