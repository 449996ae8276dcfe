// Stand-in for the Google Play services Java bindings that src/Com names (Com.Google.Android.Gms.*):
// empty declarations, since no job calls them.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status { }

    public class PendingResult<R> { }

    public class GoogleApiClient { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public class PlayerStats { }

    public class Stats_LoadPlayerStatsResultObject { }
}
