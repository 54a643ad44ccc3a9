/*
 * Writes calendar events within a date range to a comma-separated text file. Export expands the
 * data store's event definitions into dated events through EventFactory, writes one header row,
 * then writes one row for each event that passes CanIncludeEvent, counting those rows in
 * ExportCount. A column appears only when its header has non-empty text. The same checks decide
 * both the header row and each data row, so the columns stay aligned.
 */
namespace ElvaTro.DesktopCalendar
{
    using System;
    using System.Text;
    using System.IO;

    public class ExportToCsv : IExport
    {
        private int _exportCount;
        private readonly string _dateHeader;
        private readonly string _titleHeader;
        private readonly string _notesHeader;
        private readonly string _categoryHeader;
        private string _filepath;

        /// <summary>
        /// Each header also switches its column on or off: null or empty text leaves that column
        /// out of the header row and out of every data row.
        /// </summary>
        public ExportToCsv(string dateHeader, string titleHeader, string notesHeader, string categoryHeader)
        {
            _dateHeader = dateHeader;
            _titleHeader = titleHeader;
            _notesHeader = notesHeader;
            _categoryHeader = categoryHeader;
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
        /// Always true for CSV output, unlike the data-file export.
        /// </summary>
        public bool PromptToViewFile
        {
            get { return true; }
        }

        public void Export(DateRange dateRange, bool includeStandard, bool includeDaily, bool includeWeekly, bool includeMonthly, bool includeYearly, bool includeBirthdays, bool includeAnniversaries, bool includePublicHolidays, IDataStore dataStore)
        {
            // Reset at the start so a reused instance reports only this run's rows.
            _exportCount = 0;
            TextWriter tw = null;

            // This call sits outside the try block, so its exceptions reach the caller without the
            // wrapping applied below.
            var events = EventFactory.CreateEvents(dateRange, dataStore.EventDefinitions, true);

            try
            {
                tw = new StreamWriter(FilePath);
                var line = new StringBuilder();

                // Every field is wrapped in quotes and followed by a comma, and any quotes inside
                // it are doubled by EscapeQuotes.
                if (!string.IsNullOrEmpty(_dateHeader))
                {
                    line.Append("\"" + EscapeQuotes(_dateHeader) + "\",");
                }
                if (!string.IsNullOrEmpty(_titleHeader))
                {
                    line.Append("\"" + EscapeQuotes(_titleHeader) + "\",");
                }
                if (!string.IsNullOrEmpty(_notesHeader))
                {
                    line.Append("\"" + EscapeQuotes(_notesHeader) + "\",");
                }
                if (!string.IsNullOrEmpty(_categoryHeader))
                {
                    line.Append("\"" + EscapeQuotes(_categoryHeader) + "\",");
                }

                // Drops the trailing comma. Example: with only the headers Date and Title set, the
                // builder holds "Date","Title", and the line written is "Date","Title". With no
                // headers set, an empty line is written.
                tw.WriteLine(line.Length > 0 ? line.ToString().Remove(line.Length - 1) : line.ToString());

                foreach (var dcEvent in events)
                {
                    if (CanIncludeEvent(dcEvent, dateRange, includeStandard, includeDaily, includeWeekly, includeMonthly, includeYearly, includeBirthdays, includeAnniversaries, includePublicHolidays))
                    {
                        line = new StringBuilder();

                        if (!string.IsNullOrEmpty(_dateHeader))
                        {
                            // Dates are formatted with ToShortDateString, so their format follows
                            // the current culture. They are not passed through EscapeQuotes.
                            line.Append("\"" + dcEvent.Date.ToShortDateString() + "\",");
                        }
                        if (!string.IsNullOrEmpty(_titleHeader))
                        {
                            line.Append("\"" + EscapeQuotes(dcEvent.Title) + "\",");
                        }
                        if (!string.IsNullOrEmpty(_notesHeader))
                        {
                            line.Append("\"" + EscapeQuotes(dcEvent.Notes) + "\",");
                        }
                        if (!string.IsNullOrEmpty(_categoryHeader))
                        {
                            // The column holds the event's category id as stored, not a display
                            // name.
                            line.Append("\"" + EscapeQuotes(dcEvent.EventCategoryId) + "\",");
                        }

                        tw.WriteLine(line.Length > 0 ? line.ToString().Remove(line.Length - 1) : line.ToString());
                        // Counts only the rows actually written, not every generated event.
                        _exportCount++;
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("An unhandled exception has occurred while exporting to csv file", e);
            }
            finally
            {
                // tw is still null if the StreamWriter constructor threw, so the guard skips
                // closing in that case.
                if (tw != null)
                {
                    tw.Close();
                    tw.Dispose();
                }
            }
        }

        /// <summary>
        /// Doubles each quote as CSV requires: Say "hi" becomes Say ""hi"". A null value returns
        /// null, and the concatenation then produces an empty quoted field.
        /// </summary>
        private static string EscapeQuotes(string value)
        {
            return value == null ? null : value.Replace("\"", "\"\"");
        }

        /// <summary>
        /// Decides in a fixed order. An event outside the range is rejected first. Next, a
        /// birthday, anniversary or public holiday category id, matched ignoring case, decides on
        /// its own, whatever the repeat type. Otherwise the repeat type picks its flag. A repeat
        /// type other than the five listed is always included.
        /// </summary>
        private static bool CanIncludeEvent(Event dcEvent, DateRange dateRange, bool includeStandard, bool includeDaily, bool includeWeekly, bool includeMonthly, bool includeYearly, bool includeBirthday, bool includeAnniversaies, bool includePublicHolidays)
        {
            if (!dateRange.Contains(dcEvent.Date))
            {
                return false;
            }
            if (string.Compare(dcEvent.EventCategoryId, Constants.BirthdayCategory, true) == 0)
            {
                return includeBirthday;
            }

            if (string.Compare(dcEvent.EventCategoryId, Constants.AnniversaryCategory, true) == 0)
            {
                return includeAnniversaies;
            }

            if (string.Compare(dcEvent.EventCategoryId, Constants.PublicHolidayCategory, true) == 0)
            {
                return includePublicHolidays;
            }

            switch (dcEvent.RepeatType)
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
