// Stand-in for the Google Mobile Ads SDK: an ad request, built by AdRequest.Builder.
namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        private AdRequest()
        {
        }

        public class Builder
        {
            public AdRequest Build()
            {
                // Carries no targeting.
                return new AdRequest();
            }
        }
    }
}
