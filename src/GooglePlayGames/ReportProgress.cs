namespace GooglePlayGames
{
	/// <summary>
	/// Reports progress for an achievement id; the callback receives a success flag.
	/// </summary>
	internal delegate void ReportProgress(string id, double progress, System.Action<bool> callback);
} // end namespace GooglePlayGames
