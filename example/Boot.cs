/*
 * Builds the two objects that outlive every scene load: Boot, holding the app's managers, and
 * Services, holding the third-party service managers. Both stay inactive while their components
 * are added and their serialized fields are filled through Popups.Set, and Popups.Build hands the
 * flow's popup prefabs to Boot's components. Only then are both activated, so every component
 * wakes with its fields in place. Other builders, such as LevelSet.Build and MapScene.Install,
 * reach these managers afterwards and expect them to exist.
 */
using System;
using System.Collections.Generic;
using ChartboostSDK;
using UnityEngine;
using ZalviZo;
using static Popups;
using Object = UnityEngine.Object;

/// <summary>
/// Unity's part: the boot scene's managers, which live for the whole run. Their serialized fields are
/// filled here, as the scene file would fill them.
/// </summary>
public static class Boot
{
    /// <summary>
    /// Returns the Boot object; Services has no parent and is not returned.
    /// </summary>
    public static GameObject Build()
    {
        GameObject boot = new GameObject("Boot");
        boot.SetActive(false);
        // DontDestroyOnLoad applies to a root object, which Boot is, and keeps it and its children
        // across scene loads.
        Object.DontDestroyOnLoad(boot);

        boot.AddComponent<AppConfiguration>();
        boot.AddComponent<BuildConfig>();
        boot.AddComponent<VersionNumber>();
        // Set right after the component is added, before activation, so VersionNumber wakes with
        // 1.
        Set(boot.GetComponent<VersionNumber>(), "m_versionNumber", 1);
        boot.AddComponent<SaveData>();
        boot.AddComponent<SessionData>();
        boot.AddComponent<SelectedLevel>();
        boot.AddComponent<AreaDataManager>();
        boot.AddComponent<GameFlowCoordinator>();
        boot.AddComponent<UIPopupManager>();
        boot.AddComponent<SceneTransitionManager>();
        boot.AddComponent<InputLayerInterface>();
        boot.AddComponent<LanguageProvider>();
        boot.AddComponent<AssetVersionCatalogue>();
        boot.AddComponent<AssetArbitrator>();
        boot.AddComponent<KillSwitchManager>();
        boot.AddComponent<PoolManager>();
        boot.AddComponent<EffectHelper>();
        boot.AddComponent<CurrencyManager>();
        boot.AddComponent<PurchaseSequenceController>();
        boot.AddComponent<PostGameHintProvider>();
        boot.AddComponent<PopupRuleDisplayController>();
        boot.AddComponent<DateTimeActionPerformedEvaluator>();
        boot.AddComponent<LocalNotificationScheduler>();
        boot.AddComponent<RunTimeOrientationChangeDetector>();
        boot.AddComponent<AmplitudeAnalytics>();
        boot.AddComponent<FacebookManager>();
        boot.AddComponent<FriendData>();
        boot.AddComponent<EventTracker>();
        // MusicOffer names Music in ReplacesShopItemID and costs 75 against Music's 100; its end
        // time is read from the clock when Build runs, so each run's offer lasts three days from
        // boot.
        boot.AddComponent<ShopDataProvider>();
        // A regular item and the offer that stands in for it for three days.
        Set(boot.GetComponent<ShopDataProvider>(), "m_shopItems", new List<ShopItemPack>
        {
            new ShopItemPack { ID = "Music", NameText = "Music", Cost = 100, CurrencyType = PurchaseCurrency.HardCurrency },
            new ShopItemPack { ID = "MusicOffer", NameText = "Music", DescriptionText = "Play the music box", Cost = 75, CurrencyType = PurchaseCurrency.HardCurrency,
                IsOffer = true, OfferEndTimeUtc = DateTime.UtcNow.AddDays(3), ReplacesShopItemID = "Music", ShowOfferDiscountBanner = true, DiscountOfferBannerText = "{0}% off",
                NonConsumableItems = new List<NonConsumableItem> { new NonConsumableItem { UpgradeID = "music" } } },
        });
        boot.AddComponent<IAPOffers>();
        boot.AddComponent<IAPCurrencyConverter>();
        boot.AddComponent<TotaliserManager>();
        boot.AddComponent<FacebookFriendInviter>();
        boot.AddComponent<DebugLogDelegator>();
        boot.AddComponent<UIScreenManager>();
        boot.AddComponent<UserManager>();
        boot.AddComponent<ParseMessageManager>();
        boot.AddComponent<MessageManager>();

        // The services, on their own object; their keys are placeholders (the SDK stand-ins record them).
        GameObject services = new GameObject("Services");
        // Inactive for the same reason as Boot: fields first, then Awake.
        services.SetActive(false);
        Object.DontDestroyOnLoad(services);
        // Templates for the service managers, under an inactive holder inside Services.
        GameObject prefabs = Prefabs(services);
        // These fields hold configuration key names, not values; MapScene.Configure supplies
        // values for the two Android names.
        Set(services.AddComponent<AdColonyManager>(), "m_adColonyConfigKey_appKey_iOS", "ADCOLONY_APP_KEY_IOS", "m_adColonyConfigKey_appKey_android", "ADCOLONY_APP_KEY_ANDROID",
            "m_adColonyConfigKey_adZones_iOS", "ADCOLONY_ZONES_IOS", "m_adColonyConfigKey_adZones_android", "ADCOLONY_ZONES_ANDROID");
        // Chartboost's manager sits on its own child, with a template from the holder and a fresh
        // CBSettings asset.
        Set(Child(services, "Chartboost").AddComponent<ChartboostManager>(), "m_chartboostPrefab", Child(prefabs, "Chartboost"), "m_chartboostSettingsScriptableObject", ScriptableObject.CreateInstance<CBSettings>());
        Set(services.AddComponent<HelpshiftManager>(), "m_apiKey", "helpshift-api-key", "m_domain", "helpshift-domain", "m_appId", "helpshift-app-id");
        services.AddComponent<HelpshiftBreadcrumbProvider>();
        GameObject badge = Child(services, "SupportBadge");
        // The badge is the object the toaster turns on, and its Unread text shows the count.
        Set(services.AddComponent<HelpshiftToasterController>(), "m_toasterToActivate", badge, "m_numberToShow", Text(badge, "Unread"));
        services.AddComponent<AttributionManager>();
        services.AddComponent<SocialSharer>();
        GameObject logo = Child(services, "Logo");
        logo.SetActive(false);
        // A 64x64 RGB24 texture without mipmaps as the picture, and the hidden Logo object.
        Set(services.AddComponent<FunnyPictureLogoCompositer>(), "m_funnyPicture", new Texture2D(64, 64, TextureFormat.RGB24, false), "m_logo", logo);
        // The credit popup template goes into the same inactive holder.
        Set(services.AddComponent<ServerCreditor>(), "m_messagePrefab", CreditMessage(prefabs));

        // Called while Boot is inactive, so GameFlowCoordinator and PurchaseSequenceController
        // wake with their popup prefabs set.
        Popups.Build(boot);

        // Boot wakes first, then Services.
        boot.SetActive(true);
        services.SetActive(true);
        return boot;
    }
}
