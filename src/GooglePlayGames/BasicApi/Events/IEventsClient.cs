namespace GooglePlayGames.BasicApi.Events
{
	using System;
	using System.Collections.Generic;
	using GooglePlayGames.BasicApi;

	/// <summary>
	/// A client object to manage a user's events in the games service.
	/// </summary>
	public interface IEventsClient
	{
		/// <summary>
		/// Adds stepsToIncrement to the event with this id. The parameter is uint, so negative
		/// steps cannot be passed; a zero step is still allowed by the signature.
		/// </summary>
		void IncrementEvent(string eventId, uint stepsToIncrement);

		/// <summary>
		/// Fetch all the events for the currently logged in player. If source is always fetching
		/// from cache, the onEventsLoaded callback will be called with an empty Dictionary.
		/// </summary>
		/// <param name="source">Source to load from (defaults to Default)</param>
		/// <param name="callback">The callback to invoke upon completion.</param>
		void FetchAllEvents(DataSource source, Action<ResponseStatus, List<IEvent>> callback);

		/// <summary>
		/// Fetch a event by the eventId. This method is likely to fail if the eventId is
		/// not a valid id.
		/// </summary>
		/// <param name="source">Source to load from </param>
		/// <param name="eventId">Event identifier</param>
		/// <param name="callback">The callback to invoke upon completion.</param>
		void FetchEvent(DataSource source, string eventId, Action<ResponseStatus, IEvent> callback);
	} // end public interface IEventsClient
} // end namespace GooglePlayGames.BasicApi.Events
