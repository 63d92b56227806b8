/*
 * Every public method passes its own name and arguments to Record, which writes them as one log
 * line; nothing is sent anywhere else. Methods are grouped by game area, and each one takes only
 * the values its event reports.
 */
using System.Collections.Generic;
using System.Linq;

// The game's analytics events, sent by name with their arguments (to the log).
public class AmplitudeAnalytics : Singleton<AmplitudeAnalytics>
{
    private void Record(string name, params object[] arguments)
    {
        // Arguments are joined with commas, null is shown as null and everything else goes through
        // ToString. StartPurchaseExtraMoves(30, 0) logs [AmplitudeAnalytics]
        // StartPurchaseExtraMoves(30, 0), and enums show their member name.
        DebugLog.Log("[AmplitudeAnalytics] " + name + "(" + string.Join(", ", arguments.Select(a => a == null ? "null" : a.ToString()).ToArray()) + ")");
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
        // accepted is logged as True or False.
        Record("RespondToAskForNotificationPermissions", accepted);
    }

    // Rewards

    public void OnReceivePotionFromWatch(int numberOfPotions)
    {
        Record("OnReceivePotionFromWatch", numberOfPotions);
    }

    public void AcceptedGemsForNewFacebookFriendsJoined(List<string> facebookIds, int gems, int beans)
    {
        // A null list stays null and is logged as null; otherwise a copy of it is passed.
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
