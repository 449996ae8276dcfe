namespace Com.Google.Android.Gms.Games.Stats
{
	using Com.Google.Android.Gms.Common.Api;

	/// <summary>
	/// Adds the loaded PlayerStats to the status that every Result carries.
	/// </summary>
	public interface Stats_LoadPlayerStatsResult : Result
	{
		/// <returns> The PlayerStats object. </returns>
		PlayerStats getPlayerStats();
	}
} // end namespace Com.Google.Android.Gms.Games.Stats
