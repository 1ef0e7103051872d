// Stand-in for the Google Mobile Ads SDK: the arguments of the failed-to-load and rewarded events.
using System;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
    }

    public class Reward : EventArgs
    {
    }
}
