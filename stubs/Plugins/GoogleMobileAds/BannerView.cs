// Stand-in for the Google Mobile Ads SDK: a banner ad; it loads, shows and hides, drawing nothing, and logs when it comes
// into sight or goes out of it.
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        private bool shown;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        /// <summary>
        /// Loads nothing; the real view requests an ad.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
        }

        public void Show()
        {
            if (!shown)
            {
                shown = true;
                Debug.Log("Google Mobile Ads: banner shown");
            }
        }

        public void Hide()
        {
            if (shown)
            {
                shown = false;
                Debug.Log("Google Mobile Ads: banner hidden");
            }
        }

        public void Destroy()
        {
        }
    }
}
