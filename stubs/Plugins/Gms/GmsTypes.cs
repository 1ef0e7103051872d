// Stand-in for the Google Play services Java bindings (Com.Google.Android.Gms): the types that src/Com/Google/Android/Gms/ApiAndStatsInterfaces.cs names.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status
    {
    }

    public class PendingResult<R>
    {
    }

    public class GoogleApiClient
    {
    }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public class Stats_LoadPlayerStatsResultObject
    {
    }
}
