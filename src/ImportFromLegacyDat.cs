/*
 * Reads a legacy text file record by record and adds each accepted record to the data store as an
 * event definition. A record starts at a line matching IsControlLine, and any following lines that
 * do not match are joined onto it with "~". Each joined record goes through ConvertLine, which
 * maps its type marker to a repeat type, category and frequency. IsOKToImport then applies the
 * date and type filters before the record is added. All accepted records are saved in one
 * SaveEventDefinitions call after the whole file is read, and any failure is rethrown with the
 * line position and text of the record.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace ElvaTro.DesktopCalendar
{
    /// <summary>
    /// Class to import data in the legacy .dat file, geneate in versions prior to this version
    /// </summary>
    public partial class ImportFromLegacyDat : IImport
    {
        #region Properties

        /// <summary>
        /// Reset at the start of each Import and raised once per record that passes the filters, so
        /// it reports only the latest run.
        /// </summary>
        private int importCount = 0;
        /// <summary>
        /// Number of records that were imported
        /// </summary>
        public int ImportCount
        {
            get { return importCount; }
        }

        private string filePath;
        /// <summary>
        /// Path of the .dat file were date is existed
        /// </summary>
        public string FilePath
        {
            get
            {
                return filePath;
            }
            set
            {
                filePath = value;
            }
        }
        #endregion


        #region Import Method
        /// <summary>
        /// Import events and dates from a legacy .dat file
        /// </summary>
        public void Import(DateRange dateRange, bool includeStandard, bool includeDaily, bool includeWeekly, bool includeMonthly, bool includeYearly, bool includeBirthdays, bool includeAnniversaries, bool includePublicHolidays, bool ignoreDuplicates, IDataStore dataStore)
        {
            // If the file does not exist, nothing is read or saved and the count stays 0.
            importCount = 0;

            // Counts lines consumed so the error message can point near the failure. Example: a
            // one-line first record followed by a record with two continuation lines gives 1 + 2 =
            // 3 while the second record is converted, the zero-based index of its last line.
            int lineNumber = 0;
            string line = String.Empty;
            if (File.Exists(FilePath))
            {
                TextReader tr = new StreamReader(FilePath, Encoding.UTF7);
                try
                {
                    // Priming read: an empty file returns null, so the loop is skipped but
                    // SaveEventDefinitions still runs.
                    line = tr.ReadLine();

                    while (line != null)
                    {
                        // Append lines that continue the current record

                        string lineCheck = tr.ReadLine();
                        // Reads ahead until the next control line or the end of the file. The
                        // control line left in lineCheck becomes the next record, so no line is
                        // lost. The first line of the file is treated as a record start even if it
                        // is not a control line.
                        while ((lineCheck != null) && (!IsControlLine(lineCheck)))
                        {
                            line += "~" + lineCheck;
                            lineCheck = tr.ReadLine();
                            lineNumber++;
                        }

                        // Check for validity and add to data store
                        EventDefinition eventDefinition = ConvertLine(line.Replace(System.Environment.NewLine, " "));

                        // Records that fail the filters are dropped silently and not counted.
                        if (IsOKToImport(eventDefinition, dateRange, includeStandard, includeDaily, includeWeekly, includeMonthly, includeYearly, includeBirthdays, includeAnniversaries, includePublicHolidays))
                        {
                            dataStore.EventDefinitions.Add(eventDefinition);
                            importCount++;
                        }

                        // Move to next record
                        line = lineCheck;
                        lineNumber++;
                    }

                    // Save as data store
                    dataStore.SaveEventDefinitions();
                }
                catch (Exception ex)
                {
                    // Also wraps failures from SaveEventDefinitions. By then line is null, so the
                    // message shows no record text.
                    throw new Exception("The file contains invalid data. Check around line \"" + lineNumber + "\" where the below line exists\r\n\r\n" + line + "\r\n\r\n", ex);
                }
                finally
                {
                    // In finally so the file is released whether or not parsing or saving throws.
                    tr.Close();
                    tr.Dispose();
                }
            }
        }



        /// <summary>
        /// Check if current line is a control one.  If it is not then it needs to be amended to
        /// the current line being processed
        /// </summary>
        private bool IsControlLine(string x)
        {
            // ReadLine has already stripped the line break, so a control line is recognised from
            // the text as it is read.
            return Regex.IsMatch(x, @"//( *)(\d{2})/(\d{2})/(\d{4}),(\d){");
        }



        /// <summary>
        /// Convet the line to an instance of the EventDefinition class
        /// </summary>
        private EventDefinition ConvertLine(string line)
        {
            EventDefinition eventDefinition = new EventDefinition();

            int day, month, year;
            string typeText, text;
            // Splits the record into its date parts, the type marker and the event text; the
            // marker decides the branch below.
            GetLineDetails(line, out day, out month, out year, out typeText, out text);

            // Populate EventDefinition object
            eventDefinition.EventCategoryId = Constant.CATEGORY_STANDARD_ID;
            // No marker means a standard event. The year 9999 stands for a date with no year and
            // becomes a yearly repeat with an open range. For example, 15/03/9999 gives 15 March
            // of the current year, repeating every year.
            if (String.IsNullOrEmpty(typeText))
            {
                if (year == 9999)
                {
                    eventDefinition.RepeatType = RepeatType.Yearly;
                    // The day is set in the leap year 2000 and moved to the current year, so 29
                    // February becomes the 28th when the current year has no 29th.
                    eventDefinition.Date = new DateTime(2000, month, day).AddYears(DateTime.Now.Year - 2000);
                    eventDefinition.DateRange = new DateRange(null, null);
                    eventDefinition.Title = text;
                    eventDefinition.Frequency = 1;
                }
                else
                {
                    eventDefinition.RepeatType = RepeatType.None;
                    // A one-off event gets a range that starts and ends on its own day.
                    eventDefinition.Date = new DateTime(year, month, day);
                    eventDefinition.DateRange = new DateRange(new DateTime(year, month, day), new DateTime(year, month, day));
                    eventDefinition.Title = text;
                }
            }
            else if (String.Compare(typeText, "&", true) == 0)
            {
                // "&" gives a weekly repeat every week from the given date, with no end date.
                eventDefinition.RepeatType = RepeatType.Weekly;
                eventDefinition.Date = new DateTime(year, month, day);
                eventDefinition.DateRange = new DateRange(new DateTime(year, month, day), null);
                eventDefinition.Title = text;
                eventDefinition.Frequency = 1;
            }
            else if (String.Compare(typeText, "&&", true) == 0)
            {
                // "&&" is also weekly, but Frequency 2 sets a two-week interval.
                eventDefinition.RepeatType = RepeatType.Weekly;
                eventDefinition.Date = new DateTime(year, month, day);
                eventDefinition.DateRange = new DateRange(new DateTime(year, month, day), null);
                eventDefinition.Title = text;
                eventDefinition.Frequency = 2;
            }
            else if (String.Compare(typeText, "&&&", true) == 0)
            {
                // "&&&" gives a monthly repeat with an open end.
                eventDefinition.RepeatType = RepeatType.Monthly;
                eventDefinition.Date = new DateTime(year, month, day);
                eventDefinition.DateRange = new DateRange(new DateTime(year, month, day), null);
                eventDefinition.Title = text;
                eventDefinition.Frequency = 1;
            }
            else if (String.Compare(typeText, "^", true) == 0)
            {
                // "^" files the event under birthdays as a yearly repeat. A 9999 year gets the
                // same current-year date and open range as above; a real year starts the range on
                // that date.
                eventDefinition.EventCategoryId = Constant.CATEGORY_BIRTHDAYS_ID;
                eventDefinition.RepeatType = RepeatType.Yearly;
                eventDefinition.Title = text;
                eventDefinition.Frequency = 1;
                if (year == 9999)
                {
                    eventDefinition.Date = new DateTime(2000, month, day).AddYears(DateTime.Now.Year - 2000);
                    eventDefinition.DateRange = new DateRange(null, null);
                }
                else
                {
                    eventDefinition.Date = new DateTime(year, month, day);
                    eventDefinition.DateRange = new DateRange(new DateTime(year, month, day), null);
                }
            }
            else if (String.Compare(typeText, "^^", true) == 0)
            {
                // "^^" works like "^" but uses the anniversaries category.
                eventDefinition.EventCategoryId = Constant.CATEGORY_ANNIVERSARIES_ID;
                eventDefinition.RepeatType = RepeatType.Yearly;
                eventDefinition.Title = text;
                eventDefinition.Frequency = 1;
                if (year == 9999)
                {
                    eventDefinition.Date = new DateTime(2000, month, day).AddYears(DateTime.Now.Year - 2000);
                    eventDefinition.DateRange = new DateRange(null, null);
                }
                else
                {
                    eventDefinition.Date = new DateTime(year, month, day);
                    eventDefinition.DateRange = new DateRange(new DateTime(year, month, day), null);
                }
            }

            // Any other marker keeps the standard category, with repeat type, date and title left
            // as the constructor set them.
            return eventDefinition;
        }



        /// <summary>
        /// Check whether the event passes the import filters
        /// </summary>
        private bool IsOKToImport(EventDefinition eventDefinition, DateRange dateRange, bool includeStandard, bool includeDaily, bool includeWeekly, bool includeMonthly, bool includeYearly, bool includeBirthdays, bool includeAnniversaries, bool includePublicHolidays)
        {
            // Check filer - start date
            if (dateRange.StartDate != null)
            {
                // An open end is filled with DateTime.MaxValue before the range test. Date
                // filtering runs only when a start date is given, so an end date without a start
                // date filters nothing.
                if (dateRange.EndDate == null)
                {
                    dateRange.EndDate = DateTime.MaxValue;
                }

                if (!EventController.EventsInDateRange(dateRange, eventDefinition))
                {
                    return false;
                }
            }

            // Check filter - category
            if (String.Compare(eventDefinition.EventCategoryId, Constant.CATEGORY_BIRTHDAYS_ID, true) == 0) return includeBirthdays;
            // Category is tested before repeat type, so a yearly birthday follows includeBirthdays
            // and ignores includeYearly.
            if (String.Compare(eventDefinition.EventCategoryId, Constant.CATEGORY_ANNIVERSARIES_ID, true) == 0) return includeAnniversaries;
            if (String.Compare(eventDefinition.EventCategoryId, Constant.CATEGORY_PUBLIC_HOLIDAY_ID, true) == 0) return includePublicHolidays;

            // Check filter - event type
            switch (eventDefinition.RepeatType)
            {
                // Reached only for events outside the special categories, so each repeat type maps
                // to its own include flag.
                case RepeatType.None: return includeStandard;
                case RepeatType.Daily: return includeDaily;
                case RepeatType.Weekly: return includeWeekly;
                case RepeatType.Monthly: return includeMonthly;
                case RepeatType.Yearly: return includeYearly;
                // Repeat types without a flag are always imported.
                default: return true;
            }
        }
        #endregion
    }
}
