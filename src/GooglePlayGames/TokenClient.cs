/*
 * Internal account token contract: email either synchronously or through a callback, access token,
 * ID token for a server client, and rationale text.
 */
namespace GooglePlayGames
{
	using System;
	using GooglePlayGames.BasicApi;

	internal interface TokenClient
	{
		string GetEmail();

		void GetEmail(Action<CommonStatusCodes, string> callback);

		string GetAccessToken();

		void GetIdToken(string serverClientId, Action<string> idTokenCallback);

		void SetRationale(string rationale);
	} // end internal interface TokenClient
} // end namespace GooglePlayGames
