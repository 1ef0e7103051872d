// Stand-in for the Google Mobile Ads SDK: a full-screen ad that loads at once and, when shown, plays to its end and closes.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdClosed;

        // Ads always load here, so this event is never raised.
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad
        {
            add { }
            remove { }
        }

        private readonly string adUnitId;
        private bool loaded;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            if (OnAdLoaded != null)
            {
                OnAdLoaded(this, EventArgs.Empty);
            }
        }

        public void Show()
        {
            if (!loaded)
            {
                return;
            }

            // Cleared first: the closed handler may load the next ad.
            loaded = false;
            Debug.Log("Interstitial ad " + adUnitId + " played to its end");
            if (OnAdClosed != null)
            {
                OnAdClosed(this, EventArgs.Empty);
            }
        }

        public void Destroy()
        {
            loaded = false;
        }
    }
}
