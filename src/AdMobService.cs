/*
 * Keeps one static interstitial ad and two shared flags for its state. RequestInterstitial does
 * nothing while a load is pending or an ad is ready. Otherwise it destroys the previous ad,
 * creates and loads a new one, and attaches load and failure handlers that reset the flags.
 * ShowAdMob shows the ad only when the loaded flag is set, then clears that flag so the next
 * request loads a fresh ad.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;
using Velterel.Constants; 

public class AdMobService
{
    static private InterstitialAd interstitial = null;

    private static bool interstitialLoaded;
    private static bool interstitialLoadInProgress;
    public static void RequestInterstitial ()
    {
        ProfilerUtils.Log("RequestInterstitial");
        if (interstitialLoadInProgress) 
        {
            ProfilerUtils.Log("Interstitial is loading. RETURN");
            return;
        }

        if (interstitialLoaded) 
        {
            ProfilerUtils.Log("Interstitial already loaded. RETURN");
            return;
        }
        interstitialLoadInProgress = true;
        interstitialLoaded = false;

        // The old ad object is destroyed before the field is replaced, so only one interstitial is
        // held at a time.
        if (interstitial != null)
        {
            interstitial.Destroy();
        }
        interstitial = new InterstitialAd (Config.AD_MOB_ID);
        AdRequest request = new AdRequest.Builder ().Build ();
        interstitial.LoadAd (request);

        interstitial.OnAdLoaded += (object sender, EventArgs args) => {
            interstitialLoaded = true;
            interstitialLoadInProgress = false;
            ProfilerUtils.Log("OnInterstetialLoaded");
        };

        interstitial.OnAdFailedToLoad += (object sender, AdFailedToLoadEventArgs args) => {
            interstitialLoaded = false;
            interstitialLoadInProgress = false;
            ProfilerUtils.Log("OnInterstetialLoadedFail");
        };
   
        ProfilerUtils.Log("Request sent");
    }
    
    public static void ShowAdMob ()
    {
		ProfilerUtils.Log("ShowAdMob");
        if (interstitialLoaded)
        {
			ProfilerUtils.Log("interstitial.Show");
            interstitial.Show();
            // Clearing the flag means a second ShowAdMob does nothing until another load succeeds,
            // and it lets RequestInterstitial start a new load.
            interstitialLoaded = false;
        }
    }
}
