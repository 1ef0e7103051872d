// Stand-in for the Google Mobile Ads SDK: banner size and position.
namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        /// <summary>
        /// Only Banner exists.
        /// </summary>
        public static readonly AdSize Banner = new AdSize();

        private AdSize()
        {
        }
    }

    public enum AdPosition
    {
        TopRight
    }
}
