using System;
using UnityEngine;
using ZalviZo;

    //
    // @description    This popup class is responsible for notifying the user that they have
    //                 received a potion from a watch. Also awards consumables.
    //
public class ReceivedWatchBrewPopup : MonoBehaviour
{
    [SerializeField] private UIPopUp m_popup;
    [SerializeField] private tk2dUIItem m_uiItem;
    [SerializeField] private tk2dTextMesh m_textMesh;
    [SerializeField][NamedText] private string m_namedTextKey;

    private int m_numberOfPotionsReceived = 0;

    /// <summary>
    /// Each call adds another click handler. Calling Setup twice would award the gems twice on one
    /// click.
    /// </summary>
    public void Setup(int numberOfPotions)
    {
        m_numberOfPotionsReceived = numberOfPotions;
        m_uiItem.OnClick += AcceptBrew;

        string potionTextStub = Singleton<LanguageProvider>.Instance.GetNamedTextImmediate(m_namedTextKey);
        m_textMesh.text = String.Format(potionTextStub, GetNumberOfGems());
    }

    private int GetNumberOfGems()
    {
        // The gems shown and the gems awarded come from this one formula. For example, with 5 gems
        // per brew and 3 potions the player gets 15 gems.
        return Configuration.Current.MiscData.NumGemsFromWatchBrew * m_numberOfPotionsReceived;
    }

    private void AcceptBrew()
    {
        // Gems are awarded on accept, not on Setup, so closing the popup by other means grants
        // nothing.
        Singleton<CurrencyManager>.Instance.AwardCurrency(PurchaseCurrency.HardCurrency, GetNumberOfGems());

        //log amplitude event with number of potions received
        Singleton<AmplitudeAnalytics>.Instance.OnReceivePotionFromWatch(m_numberOfPotionsReceived);
   
        m_popup.DismissPopup();
    }
}
