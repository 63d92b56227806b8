using System.Collections.Generic;
using System.Linq;

// The game's analytics events, kept by name with their arguments in send order.
public class AmplitudeAnalytics : Singleton<AmplitudeAnalytics>
{
    public class RecordedEvent
    {
        public string Name { get; private set; }
        private readonly object[] m_arguments;

        public RecordedEvent(string name, object[] arguments)
        {
            Name = name;
            m_arguments = arguments;
        }

        public override string ToString()
        {
            return Name + "(" + string.Join(", ", m_arguments.Select(a => a == null ? "null" : a.ToString()).ToArray()) + ")";
        }
    }

    private readonly List<RecordedEvent> m_events = new List<RecordedEvent>();

    public IList<RecordedEvent> Events
    {
        get { return m_events.AsReadOnly(); }
    }

    private void Record(string name, params object[] arguments)
    {
        RecordedEvent recordedEvent = new RecordedEvent(name, arguments);
        m_events.Add(recordedEvent);
        DebugLog.Log("[AmplitudeAnalytics] " + recordedEvent);
    }

    // Out of moves

    public void StartPurchaseExtraMoves(int beans, int gems)
    {
        Record("StartPurchaseExtraMoves", beans, gems);
    }

    public void CompletePurchaseExtraMoves(int beans, int gems)
    {
        Record("CompletePurchaseExtraMoves", beans, gems);
    }

    public void InvitedFriendsForFreeContinue()
    {
        Record("InvitedFriendsForFreeContinue");
    }

    // Boosts

    public void CompletePurchaseBoost(BoostData boost, int beans, int gems)
    {
        Record("CompletePurchaseBoost", boost, beans, gems);
    }

    // Notifications

    public void ShowAskForNotificationPermissionPrompt()
    {
        Record("ShowAskForNotificationPermissionPrompt");
    }

    public void RespondToAskForNotificationPermissions(bool accepted)
    {
        Record("RespondToAskForNotificationPermissions", accepted);
    }

    // Rewards

    public void OnReceivePotionFromWatch(int numberOfPotions)
    {
        Record("OnReceivePotionFromWatch", numberOfPotions);
    }

    public void AcceptedGemsForNewFacebookFriendsJoined(List<string> facebookIds, int gems, int beans)
    {
        Record("AcceptedGemsForNewFacebookFriendsJoined", facebookIds != null ? new List<string>(facebookIds) : null, gems, beans);
    }

    public void AcceptedServerCreditorMessage(PurchaseCurrency currency, int amount)
    {
        Record("AcceptedServerCreditorMessage", currency, amount);
    }

    public void ClaimTotaliserReward(string levelSet, string totaliserName, int rewardIndex, PlayerReward reward)
    {
        Record("ClaimTotaliserReward", levelSet, totaliserName, rewardIndex, reward);
    }

    // Shop

    public void OnClickOfferButton()
    {
        Record("OnClickOfferButton");
    }

    public void CloseShopItemWithoutPurchase(ShopItemPack shopItem, string analyticsSource)
    {
        Record("CloseShopItemWithoutPurchase", shopItem, analyticsSource);
    }

    // Support

    public void OpenHelpshiftFAQ()
    {
        Record("OpenHelpshiftFAQ");
    }
}
