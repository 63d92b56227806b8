/*
 * Sets up attribution tracking through Facebook and Adjust. Start picks the Adjust sandbox or
 * production environment from the build profile and an Amazon or non-Amazon app token, then waits
 * for Facebook to initialize. It then records the first-run event and subscribes to purchase and
 * Facebook login events. DoAttribution sends each event at most once, guarded by a flag stored in
 * player prefs. TrackRevenue sends revenue with its receipt on every call.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;

using com.adjust.sdk;

public class AttributionManager : ZalviZo.Singleton<AttributionManager>
{


	/// <summary>
	/// Member names are used as Facebook event names and in the stored flag key, so renaming a
	/// member makes an already-sent event fire again.
	/// </summary>
	public enum AttributionEvent {	
		//Use these for campaigns
		AppFirstRun,
		AppFirstLevelComplete,
		AppTenthLevelComplete,
		AppFirstPurchaseMade,	
		
		//Add your custom events below
		ConnectedToFacebook
	}
	
	
	/// <summary>
	/// Returning IEnumerator makes Unity run Start as a coroutine, so it can yield frame by frame
	/// until Facebook is ready.
	/// </summary>
	IEnumerator Start ()
	{
	 		
		AdjustEnvironment environment = (ZalviZo.Singleton<BuildConfig>.Instance.GetCurrentBuildProfile().m_useAdjustSandbox ? AdjustEnvironment.Sandbox : AdjustEnvironment.Production);
        if (ZalviZo.Singleton<BuildConfig>.Instance.GetAndroidAppStore() == BuildConfig.AndroidAppStore.Amazon) {
            AdjustConfig c = new AdjustConfig("ADJUST_APP_TOKEN_AMAZON", environment);
            Adjust.start(c);
        } else {
            AdjustConfig c = new AdjustConfig("ADJUST_APP_TOKEN", environment);
            Adjust.start(c);
        }
				
		//wait for fb init
		while(!FB.IsInitialized)
		{
			// DoAttribution calls the Facebook SDK, so the first-run event is held back until the
			// SDK reports it is initialized.
			yield return null;	
		}
		
		DoAttribution(AttributionEvent.AppFirstRun);		
		// These handlers are attached only after the wait, so purchases or logins before then do
		// not reach them.
		ZalviZo.Singleton<ZalviZo.IAPOffers>.Instance.OnSuccessfulPurchaseMade += OnIAP;
		
		ZalviZo.Singleton<ZalviZo.FacebookManager>.Instance.OnLogInStateChanged += HandleFacebookLogInStateChanged;
	}

	/// <summary>
	/// This runs for every successful purchase, but DoAttribution's flag means only the first
	/// purchase produces an event.
	/// </summary>
	void OnIAP(ZalviZo.IAPOfferType type, IAPReceiptData receiptData )
	{
		DoAttribution(AttributionEvent.AppFirstPurchaseMade);
	}

	void HandleFacebookLogInStateChanged (bool isLoggedIn)
	{
		// Logging out sends nothing.
		if(isLoggedIn)
			DoAttribution(AttributionEvent.ConnectedToFacebook);
	}

	
	public void DoAttribution(AttributionEvent atEv)
	{
		// For example, ConnectedToFacebook gives the key "Attribution_ConnectedToFacebook".
		string attribEvName = Enum.GetName(typeof(AttributionEvent),atEv);	
		
		// A stored 0 means the event has not been sent yet. Once sent, the flag becomes 1, so
		// later calls for the same event do nothing.
		if(PlayerPrefsWrapper.GetInt("Attribution_" + attribEvName) == 0)
		{
			//send attribution event to analytics
			switch(atEv)
			{
				case(AttributionEvent.AppFirstRun):
						// First run activates the app instead of logging a named event.
						FB.ActivateApp();	
					break;
				default:	
						FB.LogAppEvent(attribEvName,null,null);			
					break;
			}

            // Each store branch has a case for all five enum members, so a new member needs a
            // token in both branches.
            if (ZalviZo.Singleton<BuildConfig>.Instance.GetAndroidAppStore() == BuildConfig.AndroidAppStore.Amazon) {
                switch (atEv) {
                    case (AttributionEvent.AppFirstRun):
                        Adjust.trackEvent(new AdjustEvent("AMAZON_FIRST_RUN_EVENT_TOKEN"));
                        break;
                    case (AttributionEvent.AppFirstLevelComplete):
                        Adjust.trackEvent(new AdjustEvent("AMAZON_FIRST_LEVEL_EVENT_TOKEN"));
                        break;
                    case (AttributionEvent.AppTenthLevelComplete):
                        Adjust.trackEvent(new AdjustEvent("AMAZON_TENTH_LEVEL_EVENT_TOKEN"));
                        break;		
                    case (AttributionEvent.AppFirstPurchaseMade):
                        Adjust.trackEvent(new AdjustEvent("AMAZON_FIRST_PURCHASE_EVENT_TOKEN"));
                        break;
                    case (AttributionEvent.ConnectedToFacebook):
                        Adjust.trackEvent(new AdjustEvent("AMAZON_FACEBOOK_EVENT_TOKEN"));
                        break;
                } 
            } else {
                switch (atEv) {
                    case (AttributionEvent.AppFirstRun):
                        Adjust.trackEvent(new AdjustEvent("FIRST_RUN_EVENT_TOKEN"));
                        break;
                    case (AttributionEvent.AppFirstLevelComplete):
                        Adjust.trackEvent(new AdjustEvent("FIRST_LEVEL_EVENT_TOKEN"));
                        break;
                    case (AttributionEvent.AppTenthLevelComplete):
                        Adjust.trackEvent(new AdjustEvent("TENTH_LEVEL_EVENT_TOKEN"));
                        break;		
                    case (AttributionEvent.AppFirstPurchaseMade):
                        Adjust.trackEvent(new AdjustEvent("FIRST_PURCHASE_EVENT_TOKEN"));
                        break;
                    case (AttributionEvent.ConnectedToFacebook):
                        Adjust.trackEvent(new AdjustEvent("FACEBOOK_EVENT_TOKEN"));
                        break;
                } 
            }
			
			// The flag is written only after both sends and saved at once, so it persists across
			// restarts.
			PlayerPrefsWrapper.SetInt("Attribution_" + attribEvName,1);
			PlayerPrefsWrapper.Save();
		}
	}
	
	
	
	/// <summary>
	/// This has no once-only guard, so each call sends revenue. receiptData is dereferenced, so it
	/// must not be null.
	/// </summary>
	public void TrackRevenue( double priceInDollars, IAPReceiptData receiptData)
	{		
		AdjustEvent adjustEvent;
		if (ZalviZo.Singleton<BuildConfig>.Instance.GetAndroidAppStore() == BuildConfig.AndroidAppStore.Amazon) {
			adjustEvent = new AdjustEvent ("AMAZON_REVENUE_EVENT_TOKEN");
		} else {
			adjustEvent = new AdjustEvent ("REVENUE_EVENT_TOKEN");
		}
		
        adjustEvent.setRevenue(priceInDollars, "USD");
        adjustEvent.setReceipt(receiptData.ReceiptInfo, receiptData.TransactionIdentifier);
        Adjust.trackEvent(adjustEvent);	
	}	
}
