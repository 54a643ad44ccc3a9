using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ElvaTro.DesktopCalendar
{
    /// <summary>
    /// Provides business logic for adding, editing and deleting event definitions and anomalies, rather than exposing
    /// this to the UI or database directly.
    /// </summary>
    public static class EventController
    {
        /// <summary>
        /// Returns a single event definition from the specified data store.
        /// </summary>
        /// <param name="ID">The unique identifier of the event definition</param>
        /// <param name="dataStore">The data store to read from</param>
        public static EventDefinition GetEventDefinition(Guid ID, IDataStore dataStore)
        {
            // The indexer throws KeyNotFoundException when the ID is absent, rather than returning
            // null.
            return dataStore.EventDefinitions[ID];
        }

        /// <summary>
        /// Returns all event definitions from the specified data store.
        /// </summary>
        /// <param name="dataStore">The data store to read from</param>
        public static EventDefinitionCollection GetEventDefinitions(IDataStore dataStore)
        {
            return dataStore.EventDefinitions;
        }

        /// <summary>
        /// Takes an event definition and saves it in the specified data store using all available information.
        /// </summary>
        public static void AddEventDefinition(string title, 
            string notes, 
            DateRange dateRange, 
            int? maxOccurrences, 
            DayOfWeekCollection daysOfWeek,
            RepeatType repeatType,
            string eventCategoryId,
            int? frequency,
            PositionInMonth? positionInMonth,
            bool isActive,
            IDataStore dataStore)
        {
            // The parameterless constructor already creates an ID and dates; both are overwritten
            // here, and DateModified keeps the constructor's time.
            EventDefinition eventDefinition = new EventDefinition();
            eventDefinition.EventDefinitionId = Guid.NewGuid();
            eventDefinition.Title = title;
            eventDefinition.Notes = notes;
            eventDefinition.DateRange = dateRange;
            eventDefinition.MaxOccurrences = maxOccurrences;
            eventDefinition.DaysOfWeek = daysOfWeek;
            eventDefinition.RepeatType = repeatType;
            eventDefinition.EventCategoryId = eventCategoryId;
            eventDefinition.Frequency = frequency;
            eventDefinition.PositionInMonth = positionInMonth;
            eventDefinition.IsActive = isActive;
            eventDefinition.DateCreated = DateTime.Now;

            // Every change is written to disk immediately, so a failed save leaves memory and file
            // out of step.
            dataStore.EventDefinitions.Add(eventDefinition);
            dataStore.SaveEventDefinitions();
        }

        /// <summary>
        /// Saves an already constructed event definition in the specified data store.
        /// </summary>
        /// <param name="eventDefinition">The event definition to add</param>
        /// <param name="dataStore">The data store where the event definition should be saved</param>
        public static void AddEventDefinition(EventDefinition eventDefinition, IDataStore dataStore)
        {
            // Add throws if a definition with the same ID is already stored; use
            // EditEventDefinition for changes.
            dataStore.EventDefinitions.Add(eventDefinition);
            dataStore.SaveEventDefinitions();
        }

        /// <summary>
        /// Replaces a stored event definition with the one supplied, keeping its anomalies and creation date.
        /// </summary>
        /// <param name="eventDefinition">The modified event definition</param>
        /// <param name="dataStore">The data store where the event definition should be replaced</param>
        public static void EditEventDefinition(EventDefinition eventDefinition, IDataStore dataStore)
        {
            // Unknown IDs are ignored silently, with nothing saved.
            if (dataStore.EventDefinitions.Contains(eventDefinition.EventDefinitionId))
            {
                // Anomalies and creation date come from the stored copy, so any values on the
                // supplied definition are discarded.
                eventDefinition.EventAnomalies = dataStore.EventDefinitions[eventDefinition.EventDefinitionId].EventAnomalies;
                eventDefinition.DateCreated = dataStore.EventDefinitions[eventDefinition.EventDefinitionId].DateCreated;
                eventDefinition.DateModified = DateTime.Now;

                // Remove then Add puts the edited definition at the end of the collection,
                // changing enumeration order.
                dataStore.EventDefinitions.Remove(eventDefinition.EventDefinitionId);
                dataStore.EventDefinitions.Add(eventDefinition);

                dataStore.SaveEventDefinitions();
            }
        }

        /// <summary>
        /// Removes an event definition from the specified data store.
        /// </summary>
        /// <param name="eventDefinitionID">The unique identifier of the event definition</param>
        /// <param name="dataStore">The data store where the event definition should be removed from</param>
        public static void DeleteEventDefinition(Guid eventDefinitionID, IDataStore dataStore)
        {
            if (dataStore.EventDefinitions.Contains(eventDefinitionID))
            {
                dataStore.EventDefinitions.Remove(eventDefinitionID);

                dataStore.SaveEventDefinitions();
            }
        }

        /// <summary>
        /// Removes a single occurrence of an event definition without modifying the actual EventDefinition, assuming you're able
        /// to provide the unique identifier and the required date.  An existing anomaly for that date is turned into a removal.
        /// </summary>
        /// <param name="eventDefinitionID">The unique identifier of the event definition</param>
        /// <param name="dateTime">The date of the event to remove</param>
        /// <param name="dataStore">The data store where the event should be removed from</param>
        public static void AddRemoveAnomaly(Guid eventDefinitionID, DateTime dateTime, IDataStore dataStore)
        {
            if (dataStore.EventDefinitions.Contains(eventDefinitionID))
            {
                if (!dataStore.EventDefinitions[eventDefinitionID].EventAnomalies.Contains(dateTime))
                {
                    // A new removal anomaly has no replacement text, so a later DeleteEventAnomaly
                    // deletes it outright.
                    dataStore.EventDefinitions[eventDefinitionID].EventAnomalies.Add(new EventAnomaly(dateTime));
                }
                else
                {
                    // An existing replacement keeps its title and notes; only its type changes, so
                    // DeleteEventAnomaly can restore it as a replacement.
                    dataStore.EventDefinitions[eventDefinitionID].EventAnomalies[dateTime].AnomalyType = EventAnomalyType.Remove;
                }

                dataStore.SaveEventDefinitions();
            }
        }

        /// <summary>
        /// Replaces a single occurrence of an event definition without modifying the actual EventDefinition, assuming you're able
        /// to provide the unique identifier and the required date.  An existing anomaly for that date is discarded.
        /// </summary>
        /// <param name="eventDefinitionID">The unique identifier of the event definition</param>
        /// <param name="dateTime">The date of the event to be replaced</param>
        /// <param name="title">The title of the event to show in place of the original value</param>
        /// <param name="notes">The notes to show in place of the original value</param>
        /// <param name="dataStore">The data store where the event should be replaced</param>
        public static void AddReplaceAnomaly(Guid eventDefinitionID, DateTime dateTime, string title, string notes, IDataStore dataStore)
        {
            if (dataStore.EventDefinitions.Contains(eventDefinitionID))
            {
                if (dataStore.EventDefinitions[eventDefinitionID].EventAnomalies.Contains(dateTime))
                {
                    // Removing first is required because Add throws on a duplicate date key.
                    dataStore.EventDefinitions[eventDefinitionID].EventAnomalies.Remove(dateTime);
                }

                dataStore.EventDefinitions[eventDefinitionID].EventAnomalies.Add(new EventAnomaly(dateTime, title, notes));

                dataStore.SaveEventDefinitions();
            }
        }

        /// <summary>
        /// Removes an anomaly from the list stored in an EventDefinition.  When a removal still holds replacement
        /// text, it is turned back into a replacement instead.
        /// </summary>
        /// <param name="eventDefinitionID">The unique identifier of the event definition</param>
        /// <param name="dateTime">The date of the event to remove</param>
        /// <param name="dataStore">The data store where the event should be removed from</param>
        public static void DeleteEventAnomaly(Guid eventDefinitionID, DateTime dateTime, IDataStore dataStore)
        {
            if (dataStore.EventDefinitions.Contains(eventDefinitionID))
            {
                if (dataStore.EventDefinitions[eventDefinitionID].EventAnomalies.Contains(dateTime))
                {
                    // A removal that still carries replacement text is one that was once a
                    // replacement; deleting it reverts to the replacement instead of dropping it.
                    // A replacement itself is dropped.
                    if (dataStore.EventDefinitions[eventDefinitionID].EventAnomalies[dateTime].AnomalyType == EventAnomalyType.Remove
                        && (!string.IsNullOrEmpty(dataStore.EventDefinitions[eventDefinitionID].EventAnomalies[dateTime].ReplacementTitle)
                        || !string.IsNullOrEmpty(dataStore.EventDefinitions[eventDefinitionID].EventAnomalies[dateTime].ReplacementNotes)))
                    {
                        dataStore.EventDefinitions[eventDefinitionID].EventAnomalies[dateTime].AnomalyType = EventAnomalyType.Replace;
                    }
                    else
                    {
                        dataStore.EventDefinitions[eventDefinitionID].EventAnomalies.Remove(dateTime);
                    }

                    // Saves only when an anomaly existed for that date.
                    dataStore.SaveEventDefinitions();
                }
            }
        }

        /// <summary>
        /// Removes a replacement anomaly, so the occurrence shows its definition's own title and notes again.
        /// An anomaly of another type is left as it is.
        /// </summary>
        /// <param name="eventDefinitionID">The unique identifier of the event definition</param>
        /// <param name="dateTime">The date of the replaced event</param>
        /// <param name="dataStore">The data store where the replacement should be removed from</param>
        public static void DeleteReplaceAnomaly(Guid eventDefinitionID, DateTime dateTime, IDataStore dataStore)
        {
            if (dataStore.EventDefinitions.Contains(eventDefinitionID))
            {
                EventAnomalyCollection anomalies = dataStore.EventDefinitions[eventDefinitionID].EventAnomalies;

                if (anomalies.Contains(dateTime) && anomalies[dateTime].AnomalyType == EventAnomalyType.Replace)
                {
                    anomalies.Remove(dateTime);

                    dataStore.SaveEventDefinitions();
                }
            }
        }

        /// <summary>
        /// This is a static helper method which can be used to get a list of events in a certain period of time from
        /// a single definition.  It can be used to test if a single event definition will generate events.
        /// </summary>
        /// <param name="dateRange">A start and end date to encompass</param>
        /// <param name="eventDefinition">The event definition to test</param>
        /// <returns>Returns true whenever the dateRange contains at least one event.</returns>
        public static bool EventsInDateRange(DateRange dateRange, EventDefinition eventDefinition)
        {
            // Wraps the single definition in a temporary collection because the factory works on
            // collections; the data store is not touched.
            EventDefinitionCollection eventDefinitions = new EventDefinitionCollection();
            eventDefinitions.Add(eventDefinition);
            return EventFactory.EventsInDateRange(dateRange, eventDefinitions, false);
        }

        /// <summary>
        /// Performs a simple startswith search to return event definitions, without the need to create all the
        /// individual events.
        /// </summary>
        /// <param name="query">String to search inside</param>
        /// <param name="isCaseSensitive">Whether the comparison respects case</param>
        /// <param name="dataStore">The data store to search</param>
        /// <returns>A collection of event definitions matching the criteria</returns>
        public static EventDefinitionCollection Search(string query, bool isCaseSensitive, IDataStore dataStore)
        {
            EventDefinitionCollection matchingEvents = new EventDefinitionCollection();
            StringComparison comparisonType;

            if (isCaseSensitive)
            {
                comparisonType = StringComparison.InvariantCulture;
            }
            else
            {
                comparisonType = StringComparison.InvariantCultureIgnoreCase;
            }

            // A definition with a null Title throws NullReferenceException here, and a null query
            // throws ArgumentNullException; an empty query matches every title.
            foreach (EventDefinition eventDefinition in dataStore.EventDefinitions)
            {
                if (eventDefinition.Title.StartsWith(query, comparisonType))
                {
                    matchingEvents.Add(eventDefinition);
                }
            }

            return matchingEvents;
        }
    }
}
