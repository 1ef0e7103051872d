/*
 * Holds leaderboard id constants as compile-time strings; the two using directives import the Play
 * Games interface namespaces.
 */
using Com.Google.Android.Gms.Common.Api;
using Com.Google.Android.Gms.Games.Stats;

public static class GPGSIds
{
    public const string leaderboard_city_miner_level_ranker = "LEADERBOARD_ID_LEVEL_RANKER";
    public const string leaderboard_city_miner_donation_center = "LEADERBOARD_ID_DONATION_CENTER";
}
