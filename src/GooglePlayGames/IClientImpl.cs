/*
 * Internal per-platform hooks that build the platform configuration and a player's token client,
 * and fetch player statistics asynchronously through a callback.
 */
namespace GooglePlayGames
{
	using System;
	using GooglePlayGames.BasicApi;
	using GooglePlayGames.Native.PInvoke;

	internal interface IClientImpl
	{
		PlatformConfiguration CreatePlatformConfiguration();

		TokenClient CreateTokenClient(string playerId, bool reset);

		void GetPlayerStats(IntPtr apiClientPtr, Action<CommonStatusCodes, PlayerStats> callback);
	} // end internal interface IClientImpl
} // end namespace GooglePlayGames
