using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using System.IO;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

namespace ElvaTro.DesktopCalendar
{
    [ComVisible(true)]
    public class DesktopCalendar: IDesktopCalendar, IDisposable
    {
        private IDataStore _dataStore;

        public DesktopCalendar()
        {
        }

        /// <summary>
        /// Sets the path to the users data folder
        /// </summary>
        public string UserDataPath
        {
            get
            {
                // The folder name is built from the company name and a fixed product folder,
                // ending in a backslash so that file names can be appended directly.
                return Environment.GetFolderPath(
                Environment.SpecialFolder.ApplicationData) + "\\" + Application.CompanyName + "\\Desktop Calendar Lite\\";
            }
        }

        /// <summary>
        /// Sets the path to the machine (all users) data folder
        /// </summary>
        public string MachineDataPath
        {
            get
            {
                return Environment.GetFolderPath(
                Environment.SpecialFolder.CommonApplicationData) + "\\" + Application.CompanyName + "\\Desktop Calendar Lite\\";
            }
        }

        /// <summary>
        /// This property returns the version of Desktop Calendar
        /// </summary>
        public string Version
        {
            get
            {
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }

        /// <summary>
        /// This method sets the data store type to XML
        /// </summary>
        /// <param name="dataFileName">The name of the data file to use</param>
        /// <param name="categoriesFileName">The name of the categories data file to use</param>
        public void LoadXMLDataStore(bool isCommon, string dataFileName, string categoriesFileName)
        {
            // This must be called before any other data method, because those methods use
            // _dataStore without checking it.
            _dataStore = new XMLDataStore(GetDataFolder(isCommon), dataFileName, categoriesFileName);
        }

        public string GetDataFolder(bool isCommon)
        {
            if (isCommon == true)
                return MachineDataPath;
            else
                return UserDataPath;
        }

        /// <summary>
        /// This method adds a new repeating event to the Desktop Calendar's data source
        /// </summary>
        /// <param name="date">Event date</param>
        /// <param name="title">Event title</param>
        /// <param name="notes">Event notes</param>
        /// <param name="repeatType">Event repeat type</param>
        /// <param name="frequency">Event frequency</param>
        /// <param name="isMondaySelected">Monday repeat type selected</param>
        /// <param name="isTuesdaySelected">Tuesday repeat type selected</param>
        /// <param name="isWednesdaySelected">Wednesday repeat type selected</param>
        /// <param name="isThursdaySelected">Thursday repeat type selected</param>
        /// <param name="isFridaySelected">Friday repeat type selected</param>
        /// <param name="isSaturdaySelected">Sarauday repeat type selected</param>
        /// <param name="isSundaySelected">Sunday repeat type selected</param>
        /// <param name="positionInMonth">Monthly repeat type position within month</param>
        /// <param name="startDate">First occurrence of repeating event</param>
        /// <param name="endDate">Last occurrence of repeating event</param>
        public void AddEvent(string date,
            string title, string notes,
            string repeatType, string eventCategoryId, string frequency,
            string positionInMonth,
            bool isMondaySelected,
            bool isTuesdaySelected,
            bool isWednesdaySelected,
            bool isThursdaySelected,
            bool isFridaySelected,
            bool isSaturdaySelected,
            bool isSundaySelected,
            string startDate, string endDate)
        {
            // In the free edition, once the limit is reached the event is not added. The user is
            // asked whether to open the upgrade page, and any answer other than Yes does nothing.
            if (HasReachedEventLimit())
            {
                if (MessageBox.Show(Properties.Resources.Info_UpgradeToAddMoreEvents, Properties.Resources.UI_UpgradeToAddMoreEvents, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning) == DialogResult.Yes)
                    // UPGRADE to get u/l limit
                    System.Diagnostics.Process.Start("https://www.elvatro.com.au/shop/product/multiple-calendars/");
            }
            else
            {
                EventDefinition eventDefinition = CreateEvent(null, date, title, notes, repeatType, eventCategoryId, frequency, positionInMonth, isMondaySelected, isTuesdaySelected, isWednesdaySelected, isThursdaySelected, isFridaySelected, isSaturdaySelected, isSundaySelected, startDate, endDate);

                EventController.AddEventDefinition(eventDefinition, _dataStore);
            }
        }

        /// <summary>
        /// This method edits an existing repeating event in the Desktop Calendar's data source
        /// </summary>
        /// <param name="eventDefinitionID">Event's unique key identifier</param>
        /// <param name="date">Event date</param>
        /// <param name="title">Event title</param>
        /// <param name="notes">Event notes</param>
        /// <param name="repeatType">Event repeat type</param>
        /// <param name="frequency">Event frequency</param>
        /// <param name="isMondaySelected">Monday repeat type selected</param>
        /// <param name="isTuesdaySelected">Tuesday repeat type selected</param>
        /// <param name="isWednesdaySelected">Wednesday repeat type selected</param>
        /// <param name="isThursdaySelected">Thursday repeat type selected</param>
        /// <param name="isFridaySelected">Friday repeat type selected</param>
        /// <param name="isSaturdaySelected">Sarauday repeat type selected</param>
        /// <param name="isSundaySelected">Sunday repeat type selected</param>
        /// <param name="positionInMonth">Monthly repeat type position within month</param>
        /// <param name="startDate">First occurrence of repeating event</param>
        /// <param name="endDate">Last occurrence of repeating event</param>
        public void EditEvent(string eventDefinitionID, string date,
            string title, string notes,
            string repeatType, string eventCategoryId, string frequency,
            string positionInMonth,
            bool isMondaySelected,
            bool isTuesdaySelected,
            bool isWednesdaySelected,
            bool isThursdaySelected,
            bool isFridaySelected,
            bool isSaturdaySelected,
            bool isSundaySelected,
            string startDate, string endDate)
        {
            // A malformed id string throws here, before any change is made.
            Guid id = new Guid(eventDefinitionID);
            EventDefinition eventDefinition = CreateEvent(id, date, title, notes, repeatType, eventCategoryId, frequency, positionInMonth, isMondaySelected, isTuesdaySelected, isWednesdaySelected, isThursdaySelected, isFridaySelected, isSaturdaySelected, isSundaySelected, startDate, endDate);

            EventController.EditEventDefinition(eventDefinition, _dataStore);
        }

        /// <summary>
        /// This method performs validation on passed in data and then returns a fully populated EventDefinition with the specified data.
        /// This afforded more control than creating a simple constructor
        /// </summary>
        /// <param name="eventDefinitionID">Event's unique key identifier</param>
        /// <param name="strDate">Event date string, which is converted to a date of the current culture</param>
        /// <param name="strTitle">Event title</param>
        /// <param name="strNotes">Event notes</param>
        /// <param name="strRepeatType">Event repeat type</param>
        /// <param name="strEventCategoryId">Event category id</param>
        /// <param name="strFrequency">Event frequency string, which is converted to an integer</param>
        /// <param name="isMondaySelected">Monday repeat type selected</param>
        /// <param name="isTuesdaySelected">Tuesday repeat type selected</param>
        /// <param name="isWednesdaySelected">Wednesday repeat type selected</param>
        /// <param name="isThursdaySelected">Thursday repeat type selected</param>
        /// <param name="isFridaySelected">Friday repeat type selected</param>
        /// <param name="isSaturdaySelected">Sarauday repeat type selected</param>
        /// <param name="isSundaySelected">Sunday repeat type selected</param>
        /// <param name="strPositionInMonth">Monthly repeat type position within month string, which is converted to a PositionInMonth type</param>
        /// <param name="strStartDate">First occurrence of repeating event - string converted to the current culture date's.</param>
        /// <param name="strEndDate">Last occurrence of repeating event - string converted to the current culture date's.</param>
        /// <returns>Returns a fully populated EventDefinition</returns>
        public EventDefinition CreateEvent(
            Guid? eventDefinitionID,
            string strDate,
            string strTitle, string strNotes,
            string strRepeatType, string strEventCategoryId,
            string strFrequency,
            string strPositionInMonth,
            bool isMondaySelected,
            bool isTuesdaySelected,
            bool isWednesdaySelected,
            bool isThursdaySelected,
            bool isFridaySelected,
            bool isSaturdaySelected,
            bool isSundaySelected,
            string strStartDate,
            string strEndDate)
        {
            DateTime date;
            // The string is parsed with invariant culture rather than the current culture, so
            // callers must pass it in an invariant format.
            if (!DateTime.TryParse(strDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                throw new Exception(Properties.Resources.Error_InvalidDate);

            RepeatType repeatType = RepeatType.None;
            if (!Enum.IsDefined(typeof(RepeatType), strRepeatType))
                throw new Exception(Properties.Resources.Error_NotValidRepeatType);
            // IsDefined matches names exactly, so parsing is case-sensitive. A null strRepeatType
            // throws here.
            repeatType = (RepeatType)Enum.Parse(typeof(RepeatType), strRepeatType, false);

            bool foundName = false;
            foreach (EventCategory e in _dataStore.EventCategories)
            {
                // The category is looked up by exact, case-sensitive name. The category editors
                // below match names ignoring case.
                if (e.Name == strEventCategoryId)
                    foundName = true;
            }

            if (!foundName)
                throw new Exception(Properties.Resources.Error_NotValidCategory);

            int? frequency = null;
            // A null or empty frequency means none is set.
            if (!string.IsNullOrEmpty(strFrequency))
            {
                int frequencyInt;
                if (!Int32.TryParse(strFrequency, out frequencyInt))
                    throw new Exception(Properties.Resources.Error_NotValidFrequency);

                frequency = frequencyInt;
            }

            PositionInMonth? positionInMonth = null;
            if (!string.IsNullOrEmpty(strPositionInMonth))
            {
                if (!Enum.IsDefined(typeof(PositionInMonth), strPositionInMonth))
                    throw new Exception(Properties.Resources.Error_NotValidPositionInMonth);

                positionInMonth = (PositionInMonth)Enum.Parse(typeof(PositionInMonth), strPositionInMonth, false);
            }

            DateTime? startDate = null;
            // Only null means no start date. An empty string fails to parse and throws.
            if (strStartDate != null)
            {
                DateTime startDateTime;
                if (!DateTime.TryParse(strStartDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out startDateTime))
                    throw new Exception(Properties.Resources.Error_InvalidDate);

                startDate = startDateTime;
            }

            DateTime? endDate = null;
            if (strEndDate != null)
            {
                DateTime endDateTime;
                if (!DateTime.TryParse(strEndDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out endDateTime))
                    throw new Exception(Properties.Resources.Error_InvalidDate);

                endDate = endDateTime;
            }

            return BuildEventDefinition(eventDefinitionID, date, strTitle, strNotes, repeatType, strEventCategoryId, frequency, positionInMonth,
                isMondaySelected,
                isTuesdaySelected,
                isWednesdaySelected,
                isThursdaySelected,
                isFridaySelected,
                isSaturdaySelected,
                isSundaySelected,
                startDate, endDate);
        }

        /// <summary>
        /// This method populates a new EventDefinition from already validated data
        /// </summary>
        /// <returns>A populated EventDefinition</returns>
        private EventDefinition BuildEventDefinition(
            Guid? eventDefinitionID,
            DateTime date,
            string title, string notes,
            RepeatType repeatType, string eventCategoryId,
            int? frequency,
            PositionInMonth? positionInMonth,
            bool isMondaySelected,
            bool isTuesdaySelected,
            bool isWednesdaySelected,
            bool isThursdaySelected,
            bool isFridaySelected,
            bool isSaturdaySelected,
            bool isSundaySelected,
            DateTime? startDate,
            DateTime? endDate)
        {
            EventDefinition eventDefinition = eventDefinitionID.HasValue
                ? new EventDefinition(eventDefinitionID.Value)
                : new EventDefinition();

            eventDefinition.IsActive = true;
            eventDefinition.Date = date;
            eventDefinition.Title = title;
            eventDefinition.Notes = notes;
            eventDefinition.RepeatType = repeatType;
            eventDefinition.EventCategoryId = eventCategoryId;

            // Events in these two categories keep the start and end exactly as given, both
            // possibly null.
            if (eventDefinition.EventCategoryId == "OpenStartCategory1" || eventDefinition.EventCategoryId == "OpenStartCategory2")
            {
                eventDefinition.DateRange = new DateRange(startDate, endDate);
            }
            else
            {
                // Without a start date, the event's own date is used as the first occurrence.
                DateTime firstDate = startDate ?? eventDefinition.Date;

                // A non-repeating event covers the span from its first date to its event date. A
                // repeating one runs to endDate, or with no end limit when endDate is null.
                if (eventDefinition.RepeatType == RepeatType.None)
                    eventDefinition.DateRange = new DateRange(firstDate.Date, eventDefinition.Date);
                else
                    eventDefinition.DateRange = new DateRange(firstDate.Date, endDate);
            }

            eventDefinition.Frequency = frequency;
            eventDefinition.DaysOfWeek = new DayOfWeekCollection(isMondaySelected, isTuesdaySelected, isWednesdaySelected, isThursdaySelected, isFridaySelected, isSaturdaySelected, isSundaySelected);
            eventDefinition.PositionInMonth = positionInMonth;

            return eventDefinition;
        }

        /// <summary>
        /// This method removes a repeating event from the Desktop Calendar's data source
        /// </summary>
        /// <param name="eventDefinitionID">Event's unique key identifier</param>
        public void RemoveEvent(string eventDefinitionID)
        {
            Guid id = new Guid(eventDefinitionID);

            EventController.DeleteEventDefinition(id, _dataStore);
        }

        /// <summary>
        /// This method gets the details of a repeat anomaly, if date is within an anomaly date range
        /// </summary>
        /// <param name="eventDefinitionID">Event's unique key identifier</param>
        /// <param name="date">Anomoly date check</param>
        /// <returns>An eventAnomaly XML structure to date on success otherwise null</returns>
        public string GetEventAnomalyAsXML(string eventDefinitionID, string date)
        {
            Guid id = new Guid(eventDefinitionID);
            DateTime eventDate;

            // When parsing fails, a message is shown and there is no anomaly to give.
            if (!DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.None, out eventDate))
            {
                MessageBox.Show(Properties.Resources.Error_InvalidDate);
                return null;
            }

            // If the id is not in the store, the collection indexer's behaviour for a missing key
            // applies.
            if (_dataStore.EventDefinitions[id].EventAnomalies.Contains(eventDate))
            {
                XmlSerializer s = new XmlSerializer(typeof(EventAnomaly));
                TextWriter w = new StringWriter();
                s.Serialize(w, _dataStore.EventDefinitions[id].EventAnomalies[eventDate]);
                return w.ToString();
            }

            return null;
        }

        /// <summary>
        /// This method adds an event anomaly on a given date
        /// </summary>
        /// <param name="eventDefinitionID">Event's unique key identifier</param>
        /// <param name="date">Anomaly date, which is converted to a date of the current culture</param>
        public void AddReplaceAnomaly(string eventDefinitionID, string date, string title, string notes)
        {
            Guid id = new Guid(eventDefinitionID);
            DateTime eventDate;
            // When parsing fails, the message is shown and no anomaly is added.
            if (!DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.None, out eventDate))
            {
                MessageBox.Show(Properties.Resources.Error_InvalidDate);
                return;
            }

            EventController.AddReplaceAnomaly(id, eventDate, title, notes, _dataStore);
        }

        /// <summary>
        /// This method adds an event remove anomaly range, on a given date
        /// </summary>
        /// <param name="eventDefinitionID">Event's unique key identifier</param>
        /// <param name="date">Remove anomaly occurrence date, which is converted to the current culture date</param>
        public void AddRemoveAnomaly(string eventDefinitionID, string date)
        {
            Guid id = new Guid(eventDefinitionID);
            DateTime eventDate;
            if (!DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.None, out eventDate))
            {
                MessageBox.Show(Properties.Resources.Error_InvalidDate);
                return;
            }

            EventController.AddRemoveAnomaly(id, eventDate, _dataStore);
        }

        /// <summary>
        /// This method deletes remove anomalies on a given date
        /// </summary>
        /// <param name="eventDefinitionID">Event's unique key identifier</param>
        /// <param name="date">Remove anomaly occurrence date, which is converted to the current culture date</param>
        public void DeleteRemoveAnomaly(string eventDefinitionID, string date)
        {
            Guid id = new Guid(eventDefinitionID);
            DateTime eventDate;
            if (!DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.None, out eventDate))
            {
                MessageBox.Show(Properties.Resources.Error_InvalidDate);
                return;
            }

            EventController.DeleteEventAnomaly(id, eventDate, _dataStore);
        }

        /// <summary>
        /// This method deletes the replace anomaly on a given date
        /// </summary>
        /// <param name="eventDefinitionID">Event's unique key identifier</param>
        /// <param name="date">Replace anomaly occurrence date, which is converted to the current culture date</param>
        public void DeleteReplaceAnomaly(string eventDefinitionID, string date)
        {
            Guid id = new Guid(eventDefinitionID);
            DateTime eventDate;
            if (!DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.None, out eventDate))
            {
                MessageBox.Show(Properties.Resources.Error_InvalidDate);
                return;
            }

            EventController.DeleteReplaceAnomaly(id, eventDate, _dataStore);
        }

        /// <summary>
        /// This method returns an XML structure, containing an integer array count, where each array element is the amount of events for 'date' + array index, events are from startDate to endDate
        /// </summary>
        /// <param name="startDate">Event start date</param>
        /// <param name="endDate">Event end date</param>
        /// <returns>An XML string containing an integer array count</returns>
        public string GetEventCountList(DateTime startDate, DateTime endDate)
        {
            // The number of days is counted by calendar day, so 1 Jan 12:00 to 3 Jan 06:00 gives
            // 2 days plus 1, which is 3 slots. If endDate is before startDate, the count is zero or
            // negative, and a negative count throws.
            TimeSpan span = endDate.Date.Subtract(startDate.Date);
            int count = span.Days + 1;
            int[] eventCountByDate = new int[count];

            for (int i = 0; i < count; i++)
            {
                // Each slot i holds the number of events on startDate + i days.
                eventCountByDate[i] = EventFactory.CreateEvents(startDate.AddDays(i), _dataStore.EventDefinitions, true).Count;
            }

            XmlSerializer s = new XmlSerializer(typeof(int[]));
            TextWriter w = new StringWriter();
            s.Serialize(w, eventCountByDate);
            return w.ToString();
        }

        /// <summary>
        /// This method returns the amount of repeat events on a given date
        /// </summary>
        /// <param name="date">Event date</param>
        /// <returns>The amount of repeat events on date</returns>
        public int GetEventCount(DateTime date)
        {
            return EventFactory.CreateEvents(date, _dataStore.EventDefinitions, true).Count;
        }

        /// <summary>
        /// This method returns the number of event remove anomalies on a given date
        /// </summary>
        /// <param name="date">Event remove anomaly date</param>
        /// <returns>The amount of remove anomalies on date</returns>
        public int GetEventAnomalyCount(DateTime date)
        {
            return EventFactory.CreateRemoveAnomalies(date, _dataStore.EventDefinitions, true).Count;
        }

        /// <summary>
        /// This method returns an EventCollection as an XML string
        /// </summary>
        /// <param name="date">Events are from startDate to endDate</param>
        /// <returns>EventCollection as a string containing an XML file structure</returns>
        public string GetEventsAsXML(DateTime startDate, DateTime endDate)
        {
            EventCollection eventCollection = EventFactory.CreateEvents(new DateRange(startDate, endDate), _dataStore.EventDefinitions, true);
            XmlSerializer s = new XmlSerializer(typeof(EventCollection));
            TextWriter w = new StringWriter();
            s.Serialize(w, eventCollection);
            return w.ToString();
        }

        /// <summary>
        /// This method returns a string representing XML search results
        /// </summary>
        /// <param name="query">Event search string</param>
        /// <param name="isCaseSensitive">Event search case sensitivity</param>
        /// <returns>An XML string representing search results</returns>
        public string SearchResultsAsXML(string query, bool isCaseSensitive)
        {
            EventDefinitionCollection eventDefinitionCollection = EventController.Search(query, isCaseSensitive, _dataStore);

            XmlSerializer s = new XmlSerializer(typeof(EventDefinitionCollection));
            TextWriter w = new StringWriter();
            s.Serialize(w, eventDefinitionCollection);
            return w.ToString();
        }

        /// <summary>
        /// This method returns a string representing XML repeat event remove anomaly results
        /// </summary>
        /// <param name="date">Event date to check</param>
        /// <returns>An XML string representing remove anomalies on event date</returns>
        public string GetEventRemoveAnomaliesAsXML(DateTime date, bool useHtmlEncoding)
        {
            EventCollection eventCollection = EventFactory.CreateRemoveAnomalies(date, _dataStore.EventDefinitions, true);

            XmlSerializer s = new XmlSerializer(typeof(EventCollection));
            TextWriter w = new StringWriter();

             s.Serialize(w, eventCollection);

            return w.ToString();
        }

        /// <summary>
        /// This method gets an EventCollection of entries on a chosen day
        /// </summary>
        /// <param name="date">Date to get event for - sorted by time for default calendar ordering</param>
        /// <returns>Returns an EventCollection</returns>
        public EventCollection GetEvents(DateTime date)
        {
            return GetEvents(date, date, true);
        }

        /// <summary>
        /// This method gets an EventCollection of entries on a chosen day
        /// </summary>
        /// <param name="date">Date to get event for</param>
        /// <param name="sort">Sort result by event definition priority and title</param>
        /// <returns>Returns an EventCollection</returns>
        public EventCollection GetEvents(DateTime date, bool sort)
        {
            return GetEvents(date, date, sort);
        }

        /// <summary>
        /// This method Retrieves Repeating Events from the Desktop Calendar's data source
        /// </summary>
        /// <param name="startDate">Inclusive date range start</param>
        /// <param name="endDate">Inclusive date range end</param>
        /// <returns>EventCollection of repeating events on and between the specified startDate and endDate and parameters</returns>
        public EventCollection GetEvents(DateTime startDate, DateTime endDate)
        {
            return GetEvents(startDate, endDate, true);
        }

        /// <summary>
        /// This method Retrieves Repeating Events from the Desktop Calendar's data source
        /// </summary>
        /// <param name="startDate">Inclusive date range start</param>
        /// <param name="endDate">Inclusive date range end</param>
        /// <param name="sort">Sort result by event definition</param>
        /// <returns>EventCollection of repeating events on and between the specified startDate and endDate and parameters</returns>
        public EventCollection GetEvents(DateTime startDate, DateTime endDate, bool sort)
        {
            return EventFactory.CreateEvents(new DateRange(startDate, endDate), _dataStore.EventDefinitions, sort);
        }

        /// <summary>
        /// This method gets a repeating event and converts it to an XML string
        /// </summary>
        /// <param name="eventDefinitionID">Event's unique key identifier</param>
        /// <returns>An XML string of the serialized event</returns>
        public string GetEventDefinitionAsXML(string eventDefinitionID)
        {
            Guid id = new Guid(eventDefinitionID);
            XmlSerializer s = new XmlSerializer(typeof(EventDefinition));
            TextWriter w = new StringWriter();
            s.Serialize(w, _dataStore.EventDefinitions[id]);
            return w.ToString();
        }

        /// <summary>
        /// This method gets an event's RepeatType
        /// </summary>
        /// <param name="eventDefinitionID">Event's unique key identifier</param>
        /// <returns>Event's RepeatType</returns>
        public RepeatType GetRepeatType(string eventDefinitionID)
        {
            Guid id = new Guid(eventDefinitionID);
            return _dataStore.EventDefinitions[id].RepeatType;
        }

        /// <summary>
        /// This method returns an XML structure representing categories
        /// </summary>
        /// <returns>A string containing the XML serialized category data source</returns>
        public string GetEventCategoriesAsXML()
        {
            XmlSerializer s = new XmlSerializer(typeof(EventCategoryCollection));
            TextWriter w = new StringWriter();
            // The categories are sorted in place inside the store, which also changes their order
            // for later callers.
            _dataStore.EventCategories.Sort();
            s.Serialize(w, _dataStore.EventCategories);
            return w.ToString();
        }

        /// <summary>
        /// This method adds an event category to the data source
        /// </summary>
        /// <param name="name">Category name (a caption of sorts)</param>
        /// <param name="colour">The category's colour</param>
        /// <param name="icon">The category's icon</param>
        public void AddEventCategory(string name, string colour, string icon)
        {
            EventCategory ec = new EventCategory(name, colour, icon, false);
            _dataStore.EventCategories.Add(ec);
            _dataStore.SaveEventCategories();
        }

        /// <summary>
        /// This method edits an event category in the data source
        /// </summary>
        /// <param name="name">Category name (a caption of sorts) of the category to edit</param>
        /// <param name="colour">The category's updated colour</param>
        /// <param name="icon">The category's updated icon</param>
        public void EditEventCategory(string name, string colour, string icon)
        {
            foreach (EventCategory ec in _dataStore.EventCategories)
            {
                // Matching ignores case, and only the first match is changed.
                if (string.Compare(name, ec.Name, true) == 0)
                {
                    ec.Colour = colour;
                    ec.Icon = icon;
                    _dataStore.SaveEventCategories();
                    break;
                }
            }
        }

        /// <summary>
        /// This method renames an event category in the data source
        /// </summary>
        /// <param name="oldName">Category name (a caption of sorts) of the category to rename</param>
        /// <param name="newName">The caregory's new name (a caption of sorts)</param>
        public void RenameEventCategory(string oldName, string newName)
        {
            foreach (EventCategory ec in _dataStore.EventCategories)
            {
                if (string.Compare(oldName, ec.Name, true) == 0)
                {
                    _dataStore.EventCategories.Rename(ec, newName);
                    _dataStore.SaveEventCategories();
                    break;
                }
            }
        }

        /// <summary>
        /// This method deletes an event category from the data source
        /// </summary>
        /// <param name="name">Category name (a caption of sorts) to delete</param>
        public void RemoveEventCategory(string name)
        {
            foreach (EventCategory ec in _dataStore.EventCategories)
            {
                // The method breaks straight after Remove because the collection must not be
                // changed while the foreach is still looping over it.
                if (string.Compare(name, ec.Name, true) == 0)
                {
                    _dataStore.EventCategories.Remove(ec);
                    _dataStore.SaveEventCategories();
                    break;
                }
            }
        }

        /// <summary>
        /// This method returns the data source
        /// </summary>
        /// <returns>IDataStore data source</returns>
        public IDataStore GetDataStore()
        {
            return _dataStore;
        }

        public void SaveDataStore()
        {
            _dataStore.SaveEventDefinitions();
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Indicates the version of DesktopCalendar or DesktopCalendar Lite 
        /// (This is for the start page that promotes differences)
        /// </summary>
        public bool IsFullVersion
        {
            get { return false; }
        }
            
        /// <summary>
        /// This method determines if the user has reached their Desktop Calendar full version event limit under the trial
        /// </summary>
        /// <returns>True or False</returns>
        private bool HasReachedEventLimit()
        {
            // The free edition allows 10 event definitions, and the check happens before an add,
            // so the 11th is refused. Every stored definition counts, whatever its IsActive value.
            return _dataStore.EventDefinitions.Count >= 10;
        }
    }
}
