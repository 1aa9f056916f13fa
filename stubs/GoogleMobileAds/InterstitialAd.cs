// Stand-in for Google Mobile Ads (GoogleMobileAds.Api): a plain interstitial that loads on a later frame and prints when shown.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
    }

    public class InterstitialAd
    {
        public InterstitialAd(string adUnitId)
        {
        }

        public event EventHandler<EventArgs> OnAdLoaded;

        // The stand-in's ads always load.
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad { add { } remove { } }

        public void LoadAd(AdRequest request)
        {
            GameObject loader = new GameObject("[ads]");
            UnityEngine.Object.DontDestroyOnLoad(loader);
            loader.AddComponent<AdLoader>().ad = this;
        }

        public void Show()
        {
            // This only writes to the console, unlike the Google Mobile Ads SDK, which displays
            // the ad.
            Console.WriteLine("[ads] show interstitial");
        }

        // A destroyed ad raises no more events.
        public void Destroy()
        {
            OnAdLoaded = null;
        }

        internal void FinishLoading()
        {
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }
    }

    // Finishes the load on its first Update, a later frame than LoadAd, then removes itself.
    internal class AdLoader : MonoBehaviour
    {
        internal InterstitialAd ad;

        private void Update()
        {
            ad.FinishLoading();
            Destroy(gameObject);
        }
    }
}
