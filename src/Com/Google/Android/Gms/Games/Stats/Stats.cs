/*
 * Declares one call that starts loading player statistics for a client and returns a pending
 * result.
 */
namespace Com.Google.Android.Gms.Games.Stats
{
	using Com.Google.Android.Gms.Common.Api;

	public interface Stats
	{
		PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(GoogleApiClient client, bool forceReload);
	} // end public interface Stats
}
