/*
 * Wraps the HelpshiftSdk for the rest of the game. Start waits for AppConfiguration to finish,
 * then asks KillSwitchManager whether HELPSHIFT_ENABLED is on, and the SDK is installed once, on
 * the first enabled answer. After install, every error, assert and exception log is forwarded to
 * the SDK as breadcrumbs. The public Show methods first tag the user with the Parse object ID and
 * push fresh metadata and hs-tags built from save data, currency and config thresholds, then open
 * the requested screen with a yes/no option dictionary. SDK calls other than tracking and metadata
 * are gated on IsInitialisedAndEnabledInConfig, so a later false answer silences them without
 * uninstalling.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using ZalviZo;
using Helpshift;

/// <summary>
/// This wraps the external calls in the HelpshiftSdk.
/// </summary>
public class HelpshiftManager : Singleton<HelpshiftManager>
{
    // --- Member Vars ---
    
    private HelpshiftSdk m_helpshiftSupport;
    
    /// <summary>
    /// Passed to install as disableInAppNotif, so true sends "yes" and false sends "no".
    /// </summary>
    [SerializeField]
    private bool m_enablePush;
    
    /// <summary>
    /// Passed with m_domain and m_appId straight to install; nothing here checks them before use.
    /// </summary>
    [SerializeField]
    private string m_apiKey;
    
    [SerializeField]
    private string m_domain;
    
    [SerializeField]
    private string m_appId;

    /// <summary>
    /// Set from every kill-switch answer, so it can flip either way after install;
    /// IsInitialisedAndEnabledInConfig reads it together with m_initialised.
    /// </summary>
    private bool m_disabledViaConfig = false;
    /// <summary>
    /// Set only at the end of Initialise and never cleared, which keeps install to a single call.
    /// </summary>
    private bool m_initialised = false;
 
    // --- Member Funcs ---
    
    public enum ContactUs
	{
		/// <summary>
		/// Each value maps to an enableContactUs string in CreateFaqConfig.
		/// </summary>
		Always,
		Never,
		AfterViewingFaq  
	};
    
    /// <summary>
    /// Runs as a coroutine: it keeps the object across scene loads and polls once per frame until
    /// AppConfiguration reports Initialised. Only then does it query the kill switch.
    /// </summary>
    private IEnumerator Start()
    {
        DontDestroyOnLoad(gameObject);

        while (!AppConfiguration.Instance.Initialised)
        {
            yield return null;
        }

        // The callback can run at once if the kill-switch model is already loaded, and again on
        // every later model load, so HandleIsEnabledInConfig has to tolerate repeated calls.
        KillSwitchManager.Instance.GetIsEnabled("HELPSHIFT_ENABLED",HandleIsEnabledInConfig);
    }

    private void HandleIsEnabledInConfig(bool enabledInConfig)
    {
        // Installs only on the first enabled answer; a later true after a false just clears
        // m_disabledViaConfig without reinstalling.
        if(enabledInConfig && !m_initialised)
        {
            Initialise();
        }

        // Updated after the install check on every answer, so a false after install leaves the SDK
        // installed but turns every gated call into a no-op.
        m_disabledViaConfig = !enabledInConfig;
    }

    private void Initialise()
    {
        Dictionary<string, object> configs = new Dictionary<string, object>();
        // This object's name and the push flag go in as string values alongside the serialized
        // key, domain and app id.
        configs.Add("unityGameObject", gameObject.name);
        configs.Add("disableInAppNotif", m_enablePush ? "yes" : "no");
        
        m_helpshiftSupport = HelpshiftSdk.getInstance();
        m_helpshiftSupport.install(m_apiKey, m_domain, m_appId, configs);

        // Subscribed once because Initialise runs once; the handler stays attached for this
        // object's lifetime.
        DebugLogDelegator.Instance.OnLog += Log;

        m_initialised = true;
    }

    private void Log(string log, string stack, LogType type)
    {
        if (IsInitialisedAndEnabledInConfig())
        {
            // Only error, assert and exception logs become breadcrumbs, and each produces two: the
            // message and its stack.
            if (type == LogType.Error || type == LogType.Assert || type == LogType.Exception)
            {
                // NOTE: There is a limit of 100 breadcrumbs
                // and a limit to individual length.
                m_helpshiftSupport.leaveBreadCrumb("Error: " + log);
                m_helpshiftSupport.leaveBreadCrumb("Callstack: " + stack);
            }
        }
    }

    private void SetTracking()
    {
        // Only the SDK instance is checked here, not the kill switch, so tracking still updates
        // while the SDK is disabled via config.
        if (m_helpshiftSupport == null)
        {
            return;
        }

        // Tag the user with a parse ID.
        if (Parse.ParseUser.CurrentUser != null && !string.IsNullOrEmpty(Parse.ParseUser.CurrentUser.ObjectId))
        {
            // Set only when a Parse user exists with a non-empty ObjectId; otherwise no identifier
            // call is made.
            m_helpshiftSupport.setUserIdentifier(Parse.ParseUser.CurrentUser.ObjectId);
        }
    }

    private void SetMetaData()
    {
        if (m_helpshiftSupport == null)
        {
            return;
        }

        // Starts from the dictionary that already holds hs-tags, so the tags and the numeric
        // fields reach the SDK in one updateMetaData call.
        Dictionary<string, object> metaData = CreateMetaDataAndAddTags();
        
        // Reported as CurrentLevel + 1, so a CurrentLevel of 4 is sent as 5.
        metaData.Add("furthest_level_reached", SaveData.Instance.StatusModel.CurrentLevel + 1);
        metaData.Add("soft_currency_count", CurrencyManager.Instance.GetCurrencyOwned(PurchaseCurrency.SoftCurrency));
        metaData.Add("hard_currency_count", CurrencyManager.Instance.GetCurrencyOwned(PurchaseCurrency.HardCurrency));
        metaData.Add("notifications_enabled", PushNotificationPopup.GetHasEnabledNotifications().ToString());
        metaData.Add("first_session_date", SaveData.Instance.ProgressModel.FirstSessionBeganDateTime.ToShortDateString());
        // "n2" formats with two decimals and group separators in the current culture, so 1234.5
        // becomes 1,234.50 under an English culture.
        metaData.Add("tracked_spend_in_dollars", SaveData.Instance.ProgressModel.TrackedPlayerSpendInDollars.ToString("n2"));
        metaData.Add("number_of_sessions", SaveData.Instance.ProgressModel.NumberOfSessions.ToString());
        
        m_helpshiftSupport.updateMetaData(metaData);
    }

    /// <summary>
    /// Tags can combine. old-data and new are independent of each other, exactly one of free or
    /// paid is always added, and paid is always followed by exactly one tier tag.
    /// </summary>
    private Dictionary<string, object> CreateMetaDataAndAddTags()
    {
        Dictionary<string, object> metaData = new Dictionary<string, object>();
        List<string> tags = new List<string>();

        // "old-data"
        if (GetShouldTagAsPreTrackingPlayer())
        {
            tags.Add("old-data");
        }

        // "new"
        if(GetShouldTagAsNewPlayer())
        {
            tags.Add("new");
        }

        // "free" or "paid" and "tier0", "tier1", "tier2" or "tier3"
        if (!GetShouldTagAsPayingPlayer())
        {
            tags.Add("free");
        }
        else
        {
            tags.Add("paid");

            // payer tags
            double spend = SaveData.Instance.ProgressModel.TrackedPlayerSpendInDollars;
            
            // Thresholds are checked in ascending order with a strict less-than. With, say, tier
            // thresholds of 5, 20 and 50, a spend of 12 fails the first check, passes the second
            // and becomes tier1, while 50 or more falls through to tier3. Reading .Value requires
            // each key to be present in config.
            if (spend < AppConfiguration.Instance.GetConfigurationInteger("HELPSHIFT_DOLLARS_SPENT_THRESHOLD_TIER_0").Value)
            {
                tags.Add("tier0");
            }
            else if (spend < AppConfiguration.Instance.GetConfigurationInteger("HELPSHIFT_DOLLARS_SPENT_THRESHOLD_TIER_1").Value)
            {
                tags.Add("tier1");
            }
            else if (spend < AppConfiguration.Instance.GetConfigurationInteger("HELPSHIFT_DOLLARS_SPENT_THRESHOLD_TIER_2").Value)
            {
                tags.Add("tier2");
            }
            else
            {
                tags.Add("tier3");
            }
        }
        
        // Stored as a string array under hs-tags.
        metaData.Add("hs-tags", tags.ToArray());
        
        return metaData;
    }

    private bool GetShouldTagAsNewPlayer()
    {
        // The comparison is inclusive: with a threshold of 3, a player on their third session is
        // still tagged new, while a fourth-session player is not.
        if(SaveData.Instance.ProgressModel.NumberOfSessions <= AppConfiguration.Instance.GetConfigurationInteger("HELPSHIFT_NEW_USER_SESSIONS_THRESHOLD").Value)
        {
            return true;
        }
        return false;
    }

    private bool GetShouldTagAsPayingPlayer()
    {
        // If anything has been spent, then they're a spender
        double spend = SaveData.Instance.ProgressModel.TrackedPlayerSpendInDollars;
        // Any positive tracked spend counts, including the fallback amount IAPCurrencyConverter
        // records when conversion fails.
        if ( spend > 0)
        {
            return true;
        }
        
        return false;
    }

    private bool GetShouldTagAsPreTrackingPlayer()
    {
        return SaveData.Instance.ProgressModel.BeganPlayingBeforeHelpShiftTracking;
    }

    /// <summary>
    /// Refreshes tracking and metadata before the gate check. It then logs the FAQ open to
    /// analytics and shows the FAQ list, using the contact-us rules from CreateFaqConfig.
    /// </summary>
    public void ShowFAQs()
    {
        // Tag the user with a parse ID.
        SetTracking();
        
        // Update the meta data.
        SetMetaData();
        
        // Show FAQ
        if ( IsInitialisedAndEnabledInConfig() )
        {
            AmplitudeAnalytics.Instance.OpenHelpshiftFAQ();
            // arguments: goToConversionAfterContactUsCheck, requireEmailCheck, hideNameAndEmail, enableFullPrivacy.
            Dictionary<string, object> config = CreateFaqConfig(true, true, false, false);
            m_helpshiftSupport.showFAQs(config);
        }
    }

    /// <summary>
    /// Same refresh sequence as ShowFAQs, then opens a conversation with no prefill text and with
    /// search shown; no analytics event is sent here.
    /// </summary>
    public void ShowConversation()
    {
        // Tag the user with a parse ID.
        SetTracking();

        // Update the meta data.
        SetMetaData();

        // Show Conversation Page    
        if ( IsInitialisedAndEnabledInConfig() )
        {
            // arguments: goToConversionAfterContactUsCheck, requireEmailCheck, hideNameAndEmail, prefillConversation, enableFullPrivacy, showSearchOnNewConversation.
            Dictionary<string, object> config = CreateConversationConfig(true, true, false, string.Empty, false, true);
            m_helpshiftSupport.showConversation(config);
        }
    }
    
    /// <summary>
    /// Unlike ShowFAQs, this skips the tracking and metadata refresh, so the SDK keeps whatever was
    /// last sent.
    /// </summary>
    public void ShowFAQSection(string sectionId)
    {
        // Show FAQ
        if ( IsInitialisedAndEnabledInConfig() )
        {
            // arguments: goToConversionAfterContactUsCheck, requireEmailCheck, hideNameAndEmail, enableFullPrivacy.
            Dictionary<string, object> config = CreateFaqConfig(true, true, false, false);
            m_helpshiftSupport.showFAQSection(sectionId, config);
        }
    }

    public void ClearBreadcrumbs()
    {
        if ( IsInitialisedAndEnabledInConfig() )
        {
            m_helpshiftSupport.clearBreadCrumbs();
        }
    }

    /// <summary>
    /// The crumb is silently dropped when the SDK is not installed or is switched off.
    /// </summary>
    public void LayBreadcrumb(string breadCrumb)
    {
        if ( IsInitialisedAndEnabledInConfig() )
        {
            m_helpshiftSupport.leaveBreadCrumb(breadCrumb);
        }
    }

    /// <summary>
    /// Like ShowFAQSection, opens a single FAQ by id without refreshing tracking or metadata first.
    /// </summary>
    public void ShowFAQ(string faqId)
    {
        // Show FAQ
        if ( IsInitialisedAndEnabledInConfig() )
        {
            // arguments: goToConversionAfterContactUsCheck, requireEmailCheck, hideNameAndEmail, enableFullPrivacy.
            Dictionary<string, object> config = CreateFaqConfig(true, true, false, false);
            m_helpshiftSupport.showSingleFAQWithMeta(faqId, config);
        }
    }
    
    /// <summary>
    /// Returns 0 whenever the SDK is not installed or is switched off, and
    /// HelpshiftToasterController reads that as no notifications.
    /// </summary>
    public int GetNotifications()
    {
        if ( IsInitialisedAndEnabledInConfig() )
        {
            return m_helpshiftSupport.getNotificationCount(false);
        }

        return 0;
    }
    
    /// <summary>
    /// Builds the FAQ option dictionary. The contact-us mode is decided here rather than by the
    /// caller: new or paying players get "always", everyone else "after_viewing_faqs". Each bool
    /// argument becomes "yes" or "no".
    /// </summary>
    public Dictionary<string, object> CreateFaqConfig(
        bool goToConversionAfterContact,
        bool requireEmail,
        bool hideNameAndEmail,
        bool enableFullPrivacy)
    {
        Dictionary<string, object> config = new Dictionary<string, object>();
        
        //decision logic for Show Contact Us button
        ContactUs showContactUs = ContactUs.AfterViewingFaq;
        if (GetShouldTagAsNewPlayer() || GetShouldTagAsPayingPlayer())
        {
            showContactUs = ContactUs.Always;
        }
        
        // Starts as null, but every enum value sets it, so the entry added below always holds a
        // string.
        string enableContactUs = null;
        switch (showContactUs)
        {
            case ContactUs.AfterViewingFaq:
                enableContactUs = "after_viewing_faqs";
                break;
            case ContactUs.Always:
                enableContactUs = "always";
                break;
            case ContactUs.Never:
                enableContactUs = "never";
                break;
        }
        config.Add("enableContactUs", enableContactUs);
        
        config.Add("gotoConversationAfterContactUs", (goToConversionAfterContact ? "yes" : "no"));
        config.Add("requireEmail", (requireEmail ? "yes" : "no"));
        config.Add("hideNameAndEmail", (hideNameAndEmail ? "yes" : "no"));
        config.Add("enableFullPrivacy", (enableFullPrivacy ? "yes" : "no"));
        
        return config;
    }
    
    /// <summary>
    /// Uses the same yes/no mapping as CreateFaqConfig but adds no enableContactUs entry.
    /// conversationPrefillText is added only for a non-empty prefill, so the string.Empty passed by
    /// ShowConversation leaves it out.
    /// </summary>
    public Dictionary<string, object> CreateConversationConfig(
        bool goToConversionAfterContact,
        bool requireEmail,
        bool hideNameAndEmail,
        string prefillConversation,
        bool enableFullPrivacy,
        bool showSearchOnNewConversation)
    {
        Dictionary<string, object> config = new Dictionary<string, object>();
        
        if(!string.IsNullOrEmpty(prefillConversation))
        {
            config.Add("conversationPrefillText", prefillConversation);
        }
        
        config.Add("gotoConversationAfterContactUs", (goToConversionAfterContact ? "yes" : "no"));
        config.Add("requireEmail", (requireEmail ? "yes" : "no"));
        config.Add("hideNameAndEmail", (hideNameAndEmail ? "yes" : "no"));
        config.Add("enableFullPrivacy", (enableFullPrivacy ? "yes" : "no"));
        config.Add("showSearchOnNewConversation", (showSearchOnNewConversation ? "yes" : "no"));

        return config;
    }

    /// <summary>
    /// True only after install and while the latest kill-switch answer was enabled.
    /// </summary>
    public bool IsInitialisedAndEnabledInConfig()
    {
        return m_initialised && !m_disabledViaConfig;
    }
}
