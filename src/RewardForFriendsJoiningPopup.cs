using System;
using System.Collections.Generic;
using System.Linq;
using ZalviZo;
using UnityEngine;

    //
    // @description    This popup class is responsible for notifying the player when others they
    //                 know join the game and to reward the player with coins/soft currency.
    //
public class RewardForFriendsJoiningPopup : MonoBehaviour
{
    [SerializeField] private tk2dTextMesh m_counterField;

    [SerializeField] private GameObject m_beansHierarchy;
    [SerializeField] private GameObject m_gemsHierarchy;
    [SerializeField] private tk2dUIItem m_acceptButton;
    [SerializeField] private FacebookPortraitController m_fbPortraitControl;
    [SerializeField] private tk2dTextMesh m_headingTextMesh;
    [SerializeField] private tk2dTextMesh m_beansInfoTextMesh;
    [SerializeField] private tk2dTextMesh m_gemsInfoTextMesh;

    [NamedText][SerializeField] private string m_rewardMessage_1;
    [NamedText][SerializeField] private string m_rewardMessage_2;
    [NamedText][SerializeField] private string m_rewardMessage_3;
    [NamedText][SerializeField] private string m_beansMessage;
    [NamedText][SerializeField] private string m_gemsMessage;

    private List<PlayerStatusModel> m_toRewardFor;
    private int m_gems;
    private int m_beans;

    private void OnEnable()
    {
        m_acceptButton.OnClick += AcceptButtonClicked;
    }

    private void OnDisable()
    {
        m_acceptButton.OnClick -= AcceptButtonClicked;
    }

    /// <summary>
    /// The reward values are per friend; the totals shown and awarded are multiplied by
    /// toRewardFor.Count. For example, 50 beans with 3 friends gives 150.
    /// </summary>
    public void SetUpWith(int beans, int gems, List<PlayerStatusModel> toRewardFor)
    {
        m_toRewardFor = toRewardFor;
        m_beans = beans;
        m_gems = gems;

        // Update the beansInfoTextMesh
        if (m_beansInfoTextMesh != null)
        {
            string beansMessage = Singleton<LanguageProvider>.Instance.GetNamedTextImmediate(m_beansMessage);
            m_beansInfoTextMesh.text = String.Format(beansMessage, beans);
        }

        // Update the gemsInfoTextMesh
        if (m_gemsInfoTextMesh != null)
        {
            string gemsMessage = Singleton<LanguageProvider>.Instance.GetNamedTextImmediate(m_gemsMessage);
            m_gemsInfoTextMesh.text = String.Format(gemsMessage, gems);
        }

        // Update our counter with teh number of value we are giving calculated from number of friends.
        if (gems != 0)
        {
            Singleton<StatusBarDisplayer>.Instance.Show(StatusBarDisplayer.ShowType.Gems);
            m_gemsHierarchy.SetActive(true);
            m_beansHierarchy.SetActive(false);
            // The n0 format adds group separators for thousands with no decimals, so 1500 becomes
            // "1,500" in an en-US culture.
            m_counterField.text = String.Format("{0:n0}", (gems * toRewardFor.Count));
            m_counterField.Commit();
        }
        else
        {
            Singleton<StatusBarDisplayer>.Instance.Show(StatusBarDisplayer.ShowType.Beans);
            m_gemsHierarchy.SetActive(false);
            m_beansHierarchy.SetActive(true);
            m_counterField.text = String.Format("{0:n0}", (beans * toRewardFor.Count));
            m_counterField.Commit();
        }

        // Name the header text, the way we do this is from safe to safer in terms of what we
        // personalize with. First we try to set the text in the following cases where the number of
        // friends is one to three. Next we generalize for the case where there are more than three
        // friends who have joined - this allows us to future proof in the case when there are a huge
        // number of friends join!
        int numFriendsJoined = toRewardFor.Count;
        // An empty list hits the default case and passes the >= 3 check, so the heading keeps its
        // previous text.
        switch (numFriendsJoined)
        {
            case 1:
            {
                string h1String = Singleton<LanguageProvider>.Instance.GetNamedTextImmediate(m_rewardMessage_1);
                string player1 = String.Empty;
                if (!string.IsNullOrEmpty(toRewardFor[0].PlayerName))
                {
                    player1 =
                    toRewardFor[0].PlayerName.Split(' ')[0];
                }

                m_headingTextMesh.text = String.Format(h1String, player1);
                break;
            }

            case 2:
            {
                string h2String = Singleton<LanguageProvider>.Instance.GetNamedTextImmediate(m_rewardMessage_2);
                string player1 = String.Empty;
                if (!string.IsNullOrEmpty(toRewardFor[0].PlayerName))
                {
                    player1 =
                        toRewardFor[0].PlayerName.Split(' ')[0];
                }

                string player2 = String.Empty;
                if (!string.IsNullOrEmpty(toRewardFor[1].PlayerName))
                {
                    player2 =
                        toRewardFor[1].PlayerName.Split(' ')[0];
                }
                
                m_headingTextMesh.text = String.Format(h2String, player1, player2);
                break;
            }

            default:
            {
                if (numFriendsJoined >= 3)
                {
                    string h3String = Singleton<LanguageProvider>.Instance.GetNamedTextImmediate(m_rewardMessage_3);
                    string player1 = String.Empty;
                    if (!string.IsNullOrEmpty(toRewardFor[0].PlayerName))
                    {
                        player1 =
                            toRewardFor[0].PlayerName.Split(' ')[0];
                    }

                    // The first friend is named and the rest are counted. For 5 friends the
                    // message receives the first name and 4.
                    m_headingTextMesh.text = String.Format(h3String, player1, toRewardFor.Count - 1);
                }
            }
            break;
        }

        // Set the pictures of the friends

        // Prepare facebook ids
        string[] facebookIds =
            toRewardFor.Select(p => p.FacebookId)
                .ToArray();

        m_fbPortraitControl.SetFriends(facebookIds);
    }

    // Hide the popup and award the coins/soft currency to the player
    private void AcceptButtonClicked()
    {
        if (m_gems != 0)
        {
            Singleton<StatusBarDisplayer>.Instance.Hide(StatusBarDisplayer.ShowType.Gems);
            // Computed with the same formula as the counter, so the amount shown and the amount
            // awarded match.
            Singleton<CurrencyManager>.Instance.AwardCurrency(PurchaseCurrency.HardCurrency, m_gems*m_toRewardFor.Count);
        }
        else
        {
            Singleton<StatusBarDisplayer>.Instance.Hide(StatusBarDisplayer.ShowType.Beans);
            Singleton<CurrencyManager>.Instance.AwardCurrency(PurchaseCurrency.SoftCurrency, m_beans * m_toRewardFor.Count);
        }

        // Save so that we can not award these friends later on
        List<string> friendsIdRewardedFor = new List<string>();
        foreach (PlayerStatusModel playerStatusModel in m_toRewardFor)
        {
            friendsIdRewardedFor.Add(playerStatusModel.FacebookId);

            // Friends are marked by ObjectId while analytics reports FacebookId; the save at the
            // end writes these marks locally.
            Singleton<SaveData>.Instance.ProgressModel.MarkFriendAsRewardedFor(playerStatusModel.ObjectId);
        }

        // Deal with Analytics
        Singleton<AmplitudeAnalytics>.Instance.AcceptedGemsForNewFacebookFriendsJoined(
            friendsIdRewardedFor, 
            m_gems * m_toRewardFor.Count, 
            m_beans*m_toRewardFor.Count);

        // Empty the list
        m_toRewardFor.Clear();

        Singleton<UIPopupManager>.Instance.DismissCurrentPopup();

        // Saved only locally and after the dismiss; nothing here syncs to a server.
        Singleton<SaveData>.Instance.SaveModels(SaveData.SaveType.LocalOnly, false);
    }
}
