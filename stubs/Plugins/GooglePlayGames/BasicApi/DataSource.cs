// Stand-in for Google Play Games (GooglePlayGames.BasicApi): where saved game data is read from.
namespace GooglePlayGames.BasicApi
{
    public enum DataSource
    {
        /// <summary>
        /// ReadNetworkOnly is absent.
        /// </summary>
        ReadCacheOrNetwork
    }
}
