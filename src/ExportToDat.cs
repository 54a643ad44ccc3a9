/*
 * Exports selected event definitions, rather than expanded events, to an XML file through
 * XMLDataStore. Export keeps each definition from the data store that passes
 * CanIncludeEventDefinition and whose own date range intersects the requested one. It records how
 * many were kept, then saves them all in one call. A save failure is rethrown wrapped, with the
 * original as the inner exception.
 */
namespace ElvaTro.DesktopCalendar
{
    using System;


    public class ExportToDat : IExport
    {
        private int _exportCount;
        private string _filepath;

        public ExportToDat()
        {
        }

        public string FilePath
        {
            get { return _filepath; }
            set { _filepath = value; }
        }

        public int ExportCount
        {
            get { return _exportCount; }
        }

        /// <summary>
        /// Always false, unlike the CSV export.
        /// </summary>
        public bool PromptToViewFile
        {
            get { return false; }
        }

        public void Export(DateRange dateRange, bool includeStandard, bool includeDaily, bool includeWeekly, bool includeMonthly, bool includeYearly, bool includeBirthdays, bool includeAnniversaries, bool includePublicHolidays, IDataStore dataStore)
        {
            var definitions = new EventDefinitionCollection();

            foreach (var definition in dataStore.EventDefinitions)
            {
                if (CanIncludeEventDefinition(definition, dateRange, includeStandard, includeDaily, includeWeekly, includeMonthly, includeYearly, includeBirthdays, includeAnniversaries, includePublicHolidays))
                {
                    // A second date filter on the definition's own range, applied only after the
                    // category and repeat-type checks have passed.
                    if (definition.DateRange.Intersects(dateRange))
                    {
                        definitions.Add(definition);
                    }
                }
            }

            // Set before saving, so it holds the count even if the save then fails.
            _exportCount = definitions.Count;

            IDataStore fileDataStore = new XMLDataStore(FilePath, definitions);
            try
            {
                fileDataStore.SaveEventDefinitions();
            }
            catch (Exception e)
            {
                throw new Exception("An unhandled exception has occurred saving the exported file", e);
            }
        }

        private static bool CanIncludeEventDefinition(EventDefinition eventDefinition, DateRange dateRange, bool includeStandard, bool includeDaily, bool includeWeekly, bool includeMonthly, bool includeYearly, bool includeBirthday, bool includeAnniversaries, bool includePublicHolidays)
        {
            // The range check runs only when a start date is set; with no start date, every
            // definition goes straight to the category checks. A missing end date is filled with
            // DateTime.MaxValue, so the range is treated as open-ended when EventController tests
            // it.
            if (dateRange.StartDate != null)
            {
                if (dateRange.EndDate == null)
                {
                    dateRange.EndDate = DateTime.MaxValue;
                }
                if (!EventController.EventsInDateRange(dateRange, eventDefinition))
                {
                    return false;
                }
            }

            // From here the category and then the repeat type decide, in the same order as the CSV
            // export's event filter. Repeat types other than the five listed are included.
            if (string.Compare(eventDefinition.EventCategoryId, Constants.BirthdayCategory, true) == 0)
            {
                return includeBirthday;
            }

            if (string.Compare(eventDefinition.EventCategoryId, Constants.AnniversaryCategory, true) == 0)
            {
                return includeAnniversaries;
            }

            if (string.Compare(eventDefinition.EventCategoryId, Constants.PublicHolidayCategory, true) == 0)
            {
                return includePublicHolidays;
            }

            switch (eventDefinition.RepeatType)
            {
                case RepeatType.None:
                    return includeStandard;
                case RepeatType.Daily:
                    return includeDaily;
                case RepeatType.Weekly:
                    return includeWeekly;
                case RepeatType.Monthly:
                    return includeMonthly;
                case RepeatType.Yearly:
                    return includeYearly;
            }

            return true;
        }
    }
}
