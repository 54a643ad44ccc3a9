using System;
using System.Collections.Generic;

namespace ElvaTro.DesktopCalendar
{
	/// <summary>
	/// Determines which events occur during
	/// a particular time period, and when they occur.
	/// </summary>
	public static class EventFactory
	{
		/// <summary>
		/// Create a list of events from an EventDefinitionCollection that occur within a given date range.
		/// </summary>
		/// <param name="date">The date for which to derive events.</param>
		/// <param name="eventDefinitions">The EventdefinitionCollection from which to derive events.</param>
		/// <param name="sort">Whether or not to sort the resulting event list (sorts by start date/time).</param>
		/// <returns>List of events created from an EventDefinitionCollection that occur may occur on the
		/// specified date.</returns>
		/// <remarks>This returns events about to occur within the specified date range.</remarks>
		public static EventCollection CreateEvents(DateTime date, EventDefinitionCollection eventDefinitions, bool sort)
		{
			return CreateEvents(new DateRange(date, date), eventDefinitions, sort);
		}

		/// <summary>
		/// Create a list of events from an EventDefinitionCollection that occur within a given date range.
		/// </summary>
		/// <param name="dateRange">The date range for which to derive events.</param>
		/// <param name="eventDefinitions">The EventdefinitionCollection from which to derive events.</param>
		/// <param name="sort">Whether or not to sort the resulting event list (sorts by start date/time).</param>
		/// <returns>List of events created from an EventDefinitionCollection that occur may occur on the
		/// specified date.</returns>
		/// <remarks>This returns events about to occur within the specified date range.</remarks>
		public static EventCollection CreateEvents(DateRange dateRange, EventDefinitionCollection eventDefinitions, bool sort)
		{
			EventCollection events = GetEvents(dateRange, eventDefinitions, false);

			if (sort)
			{
				events.Sort(new EventDateComparer());
			}

			return events;
		}

		/// <summary>
		/// Returns whether or not any event exists in the date range.
		/// </summary>
		/// <param name="dateRange">Date range.</param>
		/// <param name="eventDefinitions">Event Definitions.</param>
		/// <param name="sort">Sort by date.</param>
		/// <returns>True if an event is found within date range, False if not.</returns>
		public static bool EventsInDateRange(DateRange dateRange, EventDefinitionCollection eventDefinitions, bool sort)
		{

			// A cap of 1 lets each definition's repeat loop stop after its first valid occurrence,
			// though a one-off event or other definitions may still add more. The sort argument
			// plays no part.
			return GetEvents(dateRange, eventDefinitions, false, 1).Count > 0;
		}


		/// <summary>
		/// Creates a list of events from an EventDefinitionCollection sorted by start date/time, starting
		/// at the given date and ending when the Event count is equalTo or greater than maxResults or after
		/// 3 years (156 * 7 days), whichever comes first.
		/// </summary>
		/// <param name="fromDate">Commencement date.</param>
		/// <param name="maxResults">Result cap.</param>
		/// <param name="eventDefinitions">Event definition collection to obtain event data from.</param>
		/// <returns>Collection of events ordered by date.</returns>
		public static EventCollection CreateEvents(DateTime fromDate, int maxResults, EventDefinitionCollection eventDefinitions)
		{
			int dateIncrement = 7;
			int maxFutureIterations = 156;
			DateTime toDate = fromDate;

			EventCollection returnEvents = GetEvents(
				new DateRange(fromDate, toDate),
				eventDefinitions,
				false);

			// Not enough events, travel 7 days into the future using an ever increasing date range.
			for (int i = 0; returnEvents.Count < maxResults && i < maxFutureIterations; i++)
			{
				toDate = toDate.AddDays(dateIncrement);

				returnEvents = GetEvents(
					new DateRange(fromDate, toDate),
					eventDefinitions,
					false);
			}


			// The sort has to run before the trim, so that the events dropped past maxResults are
			// the latest ones.
			returnEvents.Sort(new EventDateComparer());

			// Remove excess events
			if (returnEvents.Count > maxResults)
			{
				returnEvents.RemoveRange(maxResults, returnEvents.Count - maxResults);
			}

			return returnEvents;
		}

		/// <summary>
		/// Create a event list from the given event definition list that reflects the state of various
		/// anomalies.
		/// </summary>
		/// <param name="date">The date for which to derive events.</param>
		/// <param name="eventDefinitions">All event definitions.</param>
		/// <param name="sort">Whether or not to sort the resulting event list (sorts by start date/time).</param>
		/// <returns>Event list from the given event definition list that reflects the state of various
		/// anomalies.</returns>
		/// <remarks>This returns events about to occur within the specified date range.
		/// This list differs from the CreateEvents function in that defines positive exceptions for
		/// events that have been replaced.
		/// This is used primarily in List or HTML exports.</remarks>
		public static EventCollection CreateRemoveAnomalies(DateTime date, EventDefinitionCollection eventDefinitions, bool sort)
		{
			DateRange dateRange = new DateRange(date, date);
			EventCollection events = GetEvents(dateRange, eventDefinitions, true);

			// The loop walks backwards so that removals do not shift the indices still to be
			// visited. Only events whose anomaly is Remove are kept.
			for (int i = events.Count; i > 0; i--)
			{
				if (events[i - 1].AnomalyType != EventAnomalyType.Remove)
				{
					events.Remove(events[i - 1]);
				}
			}

			if (sort)
			{
				events.Sort(new EventDateComparer());
			}

			return events;
		}

		private static EventCollection GetEvents(DateRange dateRange, EventDefinitionCollection eventDefinitions, bool includeAnomalies)
		{
			return GetEvents(dateRange, eventDefinitions, includeAnomalies, int.MaxValue);
		}

		private static EventCollection GetEvents(DateRange dateRange, EventDefinitionCollection eventDefinitions, bool includeAnomalies, int maxResults)
		{
			// StartDate and EndDate are read as nullable below (?? and .Value), so a missing end
			// of the range is rejected here before any looping.
			if (dateRange.StartDate == null || dateRange.EndDate == null)
			{
				throw new Exception("Invalid date range.");
			}

			EventCollection events = new EventCollection();

			foreach (EventDefinition eventDefinition in eventDefinitions)
			{
				if (eventDefinition.Frequency != null && eventDefinition.Frequency.Value == 0)
				{
					throw new Exception("Event frequency cannot be zero.");
				}

				if (dateRange.Intersects(eventDefinition.DateRange))
				{
					int count = 0;
					// Repeats are counted from the definition's own start date, not from the
					// requested range. This keeps count (and so MaxOccurrences) consistent
					// whatever window is asked for.
					DateTime date = eventDefinition.DateRange.StartDate ?? eventDefinition.Date;

					switch (eventDefinition.RepeatType)
					{
						case RepeatType.None:	// Event occurs once
							if (CheckEventValidity(dateRange, date, eventDefinition, count, includeAnomalies))
							{
								events.Add(CreateEventFromDate(eventDefinition, date));
								count++;
							}
							break;
						case RepeatType.Daily:	// Event occurs daily
							// With no Frequency, every day is stepped through and kept only on the
							// chosen DaysOfWeek. Otherwise the loop jumps Frequency days at a
							// time.
							while (date <= dateRange.EndDate && count < maxResults)
							{
								if (eventDefinition.Frequency == null)
								{
									if (CheckEventValidity(dateRange, date, eventDefinition, count, includeAnomalies)
										&& eventDefinition.DaysOfWeek.Contains(date.DayOfWeek))
									{
										events.Add(CreateEventFromDate(eventDefinition, date));
										count++;
									}

									date = date.AddDays(1.0);
								}
								else
								{
									if (CheckEventValidity(dateRange, date, eventDefinition, count, includeAnomalies))
									{
										events.Add(CreateEventFromDate(eventDefinition, date));
										count++;
									}

									// If the next step would pass DateTime.MaxValue, date is
									// clamped to it instead, and AddDays would otherwise throw.
									// Clamping makes date <= EndDate false unless the range ends
									// at MaxValue.
									if ((int)eventDefinition.Frequency > DateTime.MaxValue.Subtract(date).Days)
									{
										date = DateTime.MaxValue;
									}
									else
									{
										date = date.AddDays((int)eventDefinition.Frequency);
									}
								}
							}
							break;
						case RepeatType.Weekly:	// Event occurs weekly
							while (date <= dateRange.EndDate && count < maxResults)
							{
								if (CheckEventValidity(dateRange, date, eventDefinition, count, includeAnomalies))
								{
									events.Add(CreateEventFromDate(eventDefinition, date));
									count++;
								}

								// The same overflow guard applies here, with the step counted as
								// Frequency * 7 days.
								if ((int)eventDefinition.Frequency * 7 > DateTime.MaxValue.Subtract(date).Days)
								{
									date = DateTime.MaxValue;
								}
								else
								{
									date = date.AddDays((int)eventDefinition.Frequency * 7);
								}
							}
							break;
						case RepeatType.Monthly:	// Event occurs monthly
							while (date <= dateRange.EndDate && count < maxResults)
							{
								if (eventDefinition.PositionInMonth != null)
								{
									if (CheckEventValidity(dateRange, date, eventDefinition, count, includeAnomalies))
									{
										events.Add(CreateEventFromDate(eventDefinition, date));
										count++;
									}

									// Each following date is the same PositionInMonth weekday of
									// the next month, taking the weekday from the definition's
									// Date. Frequency is not applied on this branch.
									date = DateHelperFunctions.GetPositionInMonth(date.AddMonths(1), (PositionInMonth)eventDefinition.PositionInMonth, eventDefinition.Date.DayOfWeek);
								}
								else
								{
									if (CheckEventValidity(dateRange, date, eventDefinition, count, includeAnomalies))
									{
										events.Add(CreateEventFromDate(eventDefinition, date));
										count++;
									}

									// 31 days per month is used as an upper bound when checking
									// for overflow before the month is added.
									if ((int)eventDefinition.Frequency * 31 > DateTime.MaxValue.Subtract(date).Days)
									{
										date = DateTime.MaxValue;
									}
									else
									{
										date = DateHelperFunctions.AddMonthsWithoutRounding(date, (int)eventDefinition.Frequency);
									}
								}
							}
							break;
						case RepeatType.Yearly:
							// For these category ids with no start date, the first candidate is
							// the definition's month and day in the year where the requested range
							// starts, with 29 February moved to the 28th in other years.
							if (eventDefinition.EventCategoryId == Constants.BirthdayCategory || eventDefinition.EventCategoryId == Constants.AnniversaryCategory)  // Birthday or anniversary
							{
								date = eventDefinition.DateRange.StartDate ?? eventDefinition.Date.AddYears(dateRange.StartDate.Value.Year - eventDefinition.Date.Year);
							}

							// The age suffix is added for one occurrence at a time, and the
							// definition's own title is put back after each.
							string title = eventDefinition.Title;

							while (date <= dateRange.EndDate && count < maxResults)
							{
								if (CheckEventValidity(dateRange, date, eventDefinition, count, includeAnomalies))
								{
									if (eventDefinition.EventCategoryId == Constants.BirthdayCategory)  // Birthday
									{
										if (eventDefinition.DateRange.StartDate != null)
										{
											if (date.Year - eventDefinition.DateRange.StartDate.Value.Year > 0)
											{
												// The age is the occurrence year minus the start
												// year. For example, a start in 1990 and an
												// occurrence in 2020 append "'s (30)" to the title
												// of that occurrence only.
												eventDefinition.Title = title + "'s (" + (date.Year - eventDefinition.DateRange.StartDate.Value.Year).ToString() + ")";
											}
										}
									}
									if (eventDefinition.EventCategoryId == Constants.AnniversaryCategory)  // Anniversary
									{
										if (eventDefinition.DateRange.StartDate != null)
										{
											if (date.Year - eventDefinition.DateRange.StartDate.Value.Year > 0)
											{
												eventDefinition.Title = title + "'s (" + (date.Year - eventDefinition.DateRange.StartDate.Value.Year).ToString() + ")";
											}
										}
									}

									events.Add(CreateEventFromDate(eventDefinition, date));
									eventDefinition.Title = title;
									count++;
								}

								// The step is estimated as Frequency * 365 days for the overflow
								// check before AddYears.
								if ((int)(eventDefinition.Frequency * 365) > DateTime.MaxValue.Subtract(date).Days)
								{
									date = DateTime.MaxValue;
								}
								else
								{
									date = date.AddYears((int)eventDefinition.Frequency);
								}
							}
							break;
					}
				}
			}

			return events;
		}

		private static Event CreateEventFromDate(EventDefinition eventDefinition, DateTime date)
		{
			// An anomaly on this exact date overrides the event. Replace swaps in the replacement
			// title and notes; any other type keeps the definition's text but records the anomaly
			// type.
			if (eventDefinition.EventAnomalies.Contains(date))
			{
				EventAnomaly eventAnomaly = eventDefinition.EventAnomalies[date];

				if (eventAnomaly.AnomalyType == EventAnomalyType.Replace)
				{
					return new Event(eventDefinition.EventDefinitionId, date, eventAnomaly.ReplacementTitle, eventAnomaly.ReplacementNotes,
					eventDefinition.RepeatType, eventDefinition.EventCategoryId, eventDefinition.EventAnomalies[date].AnomalyType, eventDefinition.IsActive);
				}
				else
				{
					return new Event(eventDefinition.EventDefinitionId, date, eventDefinition.Title, eventDefinition.Notes,
						eventDefinition.RepeatType, eventDefinition.EventCategoryId, eventDefinition.EventAnomalies[date].AnomalyType, eventDefinition.IsActive);
				}
			}
			else
			{
				return new Event(eventDefinition, date);
			}
		}

		/// <summary>
		/// Checks to see if an event should exist on a particular date.
		/// </summary>
		/// <param name="date">Date of the event.</param>
		/// <param name="eventDefinition">Event definition.</param>
		/// <param name="count">Count of occurrences thus far.</param>
		/// <param name="includeAnomalies">Whether or not to include anomaly events.</param>
		/// <returns>True if event definition should create an event instance, False if not.</returns>
		private static bool CheckEventValidity(DateRange range, DateTime date, EventDefinition eventDefinition, int count, bool includeAnomalies)
		{
			// Check for day occurances:  Only add events when they happen within the date range.
			// The active flag takes precedence over all other logic.
			bool eventValid = eventDefinition.IsActive;

			// The comparison is by calendar day only, so an occurrence's time of day does not push
			// it out of a range given with times.
			eventValid = eventValid && range.WithoutTimeValues().Contains(date.Date);

			// Check to see if event is within EventDefinition DateRange if one is provided.
			if (eventDefinition.DateRange.EndDate != null)
			{
				eventValid = eventValid && (date <= (DateTime)eventDefinition.DateRange.EndDate);
			}

			// Check for max occurance count.
			if (eventDefinition.MaxOccurrences != null)
			{
				// The count includes only valid occurrences already added, so MaxOccurrences caps
				// the number kept, not the number of dates tried.
				eventValid = eventValid && count < (int)eventDefinition.MaxOccurrences && eventDefinition.MaxOccurrences != null;
			}

			// Check for explicit removal from eventDefinition collection.
			if (!includeAnomalies && eventDefinition.EventAnomalies.Contains(date))
			{
				// Remove anomalies hide the date unless includeAnomalies is set, which
				// CreateRemoveAnomalies relies on.
				eventValid = eventValid && !(eventDefinition.EventAnomalies[date].AnomalyType == EventAnomalyType.Remove);
			}

			return eventValid;
		}
	}
}
