namespace GooglePlayGames.BasicApi.Events
{
	/// <summary>
	/// Describes the visibility of an event. When constructing an event, setting visibility
	/// to Revealed means that the event should ALWAYS be shown. Otherwise will be shown to
	/// a user if the event happened at any point of time during their previous sessions.
	/// </summary>
	public enum EventVisibility
	{
		/// <summary>
		/// The value which indicates the event is hidden and should not be shown to
		/// the player. Even if the event had an external impact to the player (i.e. no
		/// matter whether this enum value is set on the server or not), the event will not be
		/// displayed if it wasn't enabled by the player on the UI.
		/// </summary>
		Hidden = 1,

		/// <summary>
		/// The value which indicates the event is ALWAYS shown and cannot be hidden through
		/// the UI by the player.
		/// </summary>
		Revealed = 2
	}
}
