/*
 * Subscribes in Start to purchase, screen and round events, laying a HelpshiftManager breadcrumb
 * for each. Purchase lines carry the offer text, screens their object name, and round starts the
 * selected level id.
 */
using UnityEngine;
using ZalviZo;

public class HelpshiftBreadcrumbProvider : Singleton<HelpshiftBreadcrumbProvider>
{
    void Start()
    {
        ZalviZo.Singleton<ZalviZo.IAPOffers>.Instance.OnSuccessfulPurchaseMade += (arg1, arg2) =>
        {
            ZalviZo.Singleton<HelpshiftManager>.Instance.LayBreadcrumb("[IAP] OnSuccessfulPurchaseMade: " + arg1.OfferText);
        };

        ZalviZo.Singleton<ZalviZo.IAPOffers>.Instance.OnPurchaseFailure += (arg1, data) =>
        {
            object reason;
            // Failures and cancellations are logged only when the data contains a "reason" entry;
            // otherwise nothing is recorded.
            if (data.TryGetValue("reason", out reason))
            {
                ZalviZo.Singleton<HelpshiftManager>.Instance.LayBreadcrumb("[IAP] OnPurchaseFailure: " + arg1.OfferText + " - Reason: " + reason);
            }
        };

        ZalviZo.Singleton<ZalviZo.IAPOffers>.Instance.OnPurchaseCancelled += (arg1, data) =>
        {
            object reason;
            if (data.TryGetValue("reason", out reason))
            {
                ZalviZo.Singleton<HelpshiftManager>.Instance.LayBreadcrumb("[IAP] OnPurchaseCancelled: " + arg1.OfferText + " - Reason: " + reason);
            }
        };

        ZalviZo.Singleton<ZalviZo.UIScreenManager>.Instance.OnScreenShown += delegate(ZalviZo.UIScreen screen)
        {
            // Null screens are skipped because their name would be dereferenced.
            if (screen != null)
            {
                ZalviZo.Singleton<HelpshiftManager>.Instance.LayBreadcrumb("[ScreenShown] " + screen.name);
            }
        };

        ZalviZo.Singleton<GameFlowCoordinator>.Instance.OnRoundBegin += () =>
        {
            // The level id comes from SelectedLevel at the moment the round begins.
            ZalviZo.Singleton<HelpshiftManager>.Instance.LayBreadcrumb("[OnRoundBegin] Level:" + ZalviZo.Singleton<SelectedLevel>.Instance.Get().GetId());
        };
    }
}
