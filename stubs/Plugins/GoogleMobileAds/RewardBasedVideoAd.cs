// Stand-in for the Google Mobile Ads SDK: the rewarded video singleton; a video loads at once and, when shown, plays to its end, rewards and closes.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class RewardBasedVideoAd
    {
        private static readonly RewardBasedVideoAd instance = new RewardBasedVideoAd();

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        // Videos always load and nobody leaves the app here, so these events are never raised.
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad
        {
            add { }
            remove { }
        }

        public event EventHandler<EventArgs> OnAdLeavingApplication
        {
            add { }
            remove { }
        }

        private string adUnitId;
        private bool loaded;

        private RewardBasedVideoAd()
        {
        }

        public static RewardBasedVideoAd Instance
        {
            get { return instance; }
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            this.adUnitId = adUnitId;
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

            // Cleared first: the rewarded handler loads the next video.
            loaded = false;
            Debug.Log("Rewarded video " + adUnitId + " played to its end");
            if (OnAdRewarded != null)
            {
                OnAdRewarded(this, new Reward());
            }
            if (OnAdClosed != null)
            {
                OnAdClosed(this, EventArgs.Empty);
            }
        }
    }
}
