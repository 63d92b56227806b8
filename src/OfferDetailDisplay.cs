using UnityEngine;

// One time-limited offer's panel in the offer popup: the shop item's panel with the time left.
public class OfferDetailDisplay : ShopItemDetailDisplay
{
    [SerializeField] private tk2dTextMesh m_countdownText;

    private void Update()
    {
        if (m_shopItem != null && m_countdownText != null)
        {
            int? cutoff = Singleton<AppConfiguration>.Instance.GetConfigurationInteger("HOURS_DISPLAY_CUTOFF");
            m_countdownText.text = TimeUtils.GetFormattedTimeStringForOffers(m_shopItem.GetOfferTimeRemaining(), cutoff ?? 24, true);
        }
    }
}
