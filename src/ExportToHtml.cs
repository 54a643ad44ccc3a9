/*
 * Writes calendar events to HTML files in one of four layouts: a dated list, every month on one
 * page, one page per month, or a year grid with one row per month. Export expands the data store's
 * event definitions over the date range, filters them through IncludeEvent, and then follows the
 * chosen layout. Each layout places its body between WriteHeader and WriteFooter, and the grid
 * layouts build their tables with WriteMonthHeader, WriteMonthSinglePage, WriteYear and
 * WriteMonthFooter. Styling comes from one of three CSS writers, either embedded in each page head
 * or written to a sibling .css file that the head links to. FilePath must be set before Export is
 * called, and ExportCount reports the last export that completed.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.IO;

namespace ElvaTro.DesktopCalendar
{
    /// <summary>
    /// Layout, first weekday and styling choice are fixed at construction. Only FilePath and the
    /// export count change between calls.
    /// </summary>
    public class ExportToHtml : IExport
    {
        #region Private fields

        /// <summary>
        /// Number of events that passed the filter in the most recent Export that finished. It
        /// stays 0 until then and is left unchanged when an export throws.
        /// </summary>
        private int exportCount;

        /// <summary>
        /// Weekday number in DayOfWeek order, where 0 is Sunday and 6 is Saturday. It sets the
        /// first column of each week in the month and year grids.
        /// </summary>
        private readonly int startDayOfTheWeek;
        private readonly HtmlAppearance appearance;
        /// <summary>
        /// When true, the CSS goes inside a style element in every page. When false, Export writes
        /// a separate .css file next to FilePath and WriteHeader links to it.
        /// </summary>
        private readonly bool embedStyling;

        /// <summary>
        /// Path of the main HTML file. The extra month pages and the external stylesheet take their
        /// folder and base name from it.
        /// </summary>
        private string filePath;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="startDayOfTheWeek">Start day of the week.</param>
        /// <param name="appearance">Appearance of the HTML exports.</param>
        /// <param name="embedStyling">Embed styling into the exported HTML; otherwise write an external CSS file.</param>
        public ExportToHtml(int startDayOfTheWeek, HtmlAppearance appearance, bool embedStyling)
        {
            this.startDayOfTheWeek = startDayOfTheWeek;
            this.appearance = appearance;
            this.embedStyling = embedStyling;
        }

        #endregion

        #region Properties

        public string FilePath
        {
            set
            {
                filePath = value;
            }
            get
            {
                return filePath;
            }
        }

        public int ExportCount
        {
            get
            {
                return exportCount;
            }
        }

        /// <summary>
        /// Returns true for every export made by this class.
        /// </summary>
        public bool PromptToViewFile
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Handles exporting the event.
        /// </summary>
        public void Export(DateRange dateRange, bool includeStandard, bool includeDaily, bool includeWeekly, bool includeMonthly, bool includeYearly, bool includeBirthdays, bool includeAnniversaries, bool includePublicHolidays, IDataStore dataStore)
        {
            // Holds whichever stream is open at the moment, so the finally block can release it if
            // a write fails part-way.
            TextWriter writer = null;
            EventCollection events = new EventCollection();

            // In the list layout this tracks the current date group. In the grid layouts it holds
            // the first day of the month being drawn.
            DateTime previousDate = DateTime.MinValue;
            // Built outside the try block, so an unset or invalid FilePath throws from FileInfo
            // directly instead of being wrapped in the export exception.
            FileInfo fileInfo = new FileInfo(FilePath);

            // Expands each event definition over the range and keeps only the occurrences
            // IncludeEvent accepts. This runs before any file is opened, so a failure here leaves
            // no partial output.
            foreach (Event dailyEvent in EventFactory.CreateEvents(dateRange, dataStore.EventDefinitions, true))
            {
                if (IncludeEvent(dailyEvent, dateRange, includeStandard, includeDaily, includeWeekly, includeMonthly, includeYearly, includeBirthdays, includeAnniversaries, includePublicHolidays))
                {
                    events.Add(dailyEvent);
                }
            }

            try
            {
                // An appearance value not listed in this switch writes no HTML page.
                switch (appearance)
                {
                    case HtmlAppearance.List:
                        // The list layout writes a single file. Events are grouped by date in the
                        // order the collection holds them, so a date that reappears after another
                        // date starts a new group.
                        writer = new StreamWriter(fileInfo.FullName);
                        WriteHeader(appearance, fileInfo, dataStore.EventCategories, writer);
                        // WriteDateRange leaves its heading table open. The first date group's
                        // closing tag below ends that table, or the closing tag after the loop
                        // ends it when there are no events.
                        WriteDateRange(dateRange, writer);
                        foreach (Event item in events)
                        {
                            // A change of date closes the current table and opens a new one with
                            // the long date as its header row, so each day's events sit in their
                            // own table.
                            if (previousDate != item.Date)
                            {
                                previousDate = item.Date;
                                writer.WriteLine("        </table>");
                                writer.WriteLine("        <table align=\"center\" cellpadding=\"2\" width=\"100%\" class=\"events\">");
                                writer.WriteLine("            <tr><th class=\"day\">" + previousDate.Date.ToLongDateString() + "</th></tr>");
                            }

                            // The category id becomes the cell's class, which the per-category CSS
                            // rules use for colour. Title and notes are HTML-encoded so that
                            // characters such as < and & show as text rather than markup.
                            writer.WriteLine("            <tr><td class=\"" + item.EventCategoryId + "\">");
                            writer.WriteLine("                <div class=\"title\">" + HttpUtility.HtmlEncode(item.Title) + "</div>");
                            // Notes are optional, and an empty or null value writes no notes div.
                            if (!string.IsNullOrEmpty(item.Notes))
                            {
                                writer.WriteLine("                <div class=\"notes\">" + HttpUtility.HtmlEncode(item.Notes) + "</div>");
                            }
                            writer.WriteLine("            </td></tr>");
                        }
                        writer.WriteLine("        </table>");
                        // The disclaimer appears only in the list layout.
                        WriteCalendarDisclaimer(writer);
                        WriteFooter(writer);
                        writer.Close();
                        break;

                    case HtmlAppearance.MonthSinglePage:
                        // i holds the number of the month being drawn. WriteMonthSinglePage uses
                        // it to stop numbering cells once its day counter passes into the next
                        // month.
                        int i = dateRange.StartDate.Value.Month;
                        // Starting at the first of the start month means a range that begins
                        // mid-month still shows that whole month.
                        previousDate = new DateTime(dateRange.StartDate.Value.Year, dateRange.StartDate.Value.Month, 1);

                        writer = new StreamWriter(fileInfo.FullName);
                        WriteHeader(appearance, fileInfo, dataStore.EventCategories, writer);
                        // Loops while the first-of-month is earlier than the last day of the end
                        // month, so the end month is included. For a range from the 15th of March
                        // to the 10th of May, the loop draws March, April and May, then stops at
                        // the first of June because it falls after the 31st of May.
                        while (previousDate < new DateTime(dateRange.EndDate.Value.Year, dateRange.EndDate.Value.Month, DateTime.DaysInMonth(dateRange.EndDate.Value.Year, dateRange.EndDate.Value.Month)))
                        {
                            // WriteMonthSinglePage receives previousDate by value and advances its
                            // own copy. This loop therefore steps months with AddMonths on its own
                            // value.
                            WriteMonthSinglePage(events, i, previousDate, writer);
                            previousDate = previousDate.AddMonths(1);
                            i = previousDate.Month;
                        }
                        WriteFooter(writer);
                        writer.Close();
                        break;

                    case HtmlAppearance.MonthMultiplePages:
                        // Count 1 writes to FilePath itself, and later months get numbered file
                        // names.
                        int count = 1;
                        i = dateRange.StartDate.Value.Month;
                        previousDate = new DateTime(dateRange.StartDate.Value.Year, dateRange.StartDate.Value.Month, 1);
                        // Same month bounds as the single-page layout: one page per month from the
                        // start month through the end month.
                        while (previousDate < new DateTime(dateRange.EndDate.Value.Year, dateRange.EndDate.Value.Month, DateTime.DaysInMonth(dateRange.EndDate.Value.Year, dateRange.EndDate.Value.Month)))
                        {
                            if (count == 1)
                            {
                                writer = new StreamWriter(fileInfo.FullName);
                            }
                            else
                            {
                                // The name is the folder, then the base name without extension, an
                                // underscore, the count, ".html" and the original extension. For
                                // C:\out\cal.html and count 2 this gives C:\out\cal_2.html.html.
                                writer = new StreamWriter(fileInfo.DirectoryName + "\\" + fileInfo.Name.Substring(0, fileInfo.Name.Length - fileInfo.Extension.Length) + "_" + count.ToString() + ".html" + fileInfo.Extension);
                            }

                            // Every page gets its own header and footer, so each month file is a
                            // complete document. All pages link to the same stylesheet name.
                            WriteHeader(appearance, fileInfo, dataStore.EventCategories, writer);
                            WriteMonthSinglePage(events, i, previousDate, writer);
                            previousDate = previousDate.AddMonths(1);
                            i = previousDate.Month;
                            WriteFooter(writer);
                            // Closed inside the loop because the next pass reassigns writer to a
                            // new file.
                            writer.Close();

                            count += 1;
                        }
                        break;

                    case HtmlAppearance.Year:
                        i = dateRange.StartDate.Value.Month;
                        previousDate = new DateTime(dateRange.StartDate.Value.Year, dateRange.StartDate.Value.Month, 1);
                        writer = new StreamWriter(fileInfo.FullName);
                        WriteHeader(appearance, fileInfo, dataStore.EventCategories, writer);
                        // The year grid is a single table. WriteMonthHeader writes the weekday
                        // columns once, using the first month for the summary, then WriteYear adds
                        // one row per month and WriteMonthFooter closes the table.
                        WriteMonthHeader(appearance, previousDate, writer);
                        while (previousDate < new DateTime(dateRange.EndDate.Value.Year, dateRange.EndDate.Value.Month, DateTime.DaysInMonth(dateRange.EndDate.Value.Year, dateRange.EndDate.Value.Month)))
                        {
                            // WriteYear advances a copy of previousDate, so the month step here is
                            // not affected by the days it walks.
                            WriteYear(events, i, previousDate, writer);
                            previousDate = previousDate.AddMonths(1);
                            i = previousDate.Month;
                        }
                        WriteMonthFooter(writer);
                        WriteFooter(writer);
                        writer.Close();
                        break;
                }

                // Write the CSS file
                if (!embedStyling)
                {
                    // The stylesheet sits beside the main file with the same base name and ".css",
                    // which matches the relative href that WriteHeader writes. For C:\out\cal.html
                    // the stylesheet is C:\out\cal.css, so the two name computations must stay the
                    // same.
                    writer = new StreamWriter(fileInfo.DirectoryName + "\\" + fileInfo.Name.Substring(0, fileInfo.Name.Length - fileInfo.Extension.Length) + ".css");
                    // Uses the same layout-to-styling mapping as WriteHeader's embedded branch, so
                    // the two switches must be kept in step.
                    switch (appearance)
                    {
                        case HtmlAppearance.List:
                            WriteStyling(dataStore.EventCategories, writer);
                            break;

                        case HtmlAppearance.MonthMultiplePages:
                        case HtmlAppearance.MonthSinglePage:
                            WriteMonthStyling(dataStore.EventCategories, writer);
                            break;

                        case HtmlAppearance.Year:
                            WriteYearStyling(dataStore.EventCategories, writer);
                            break;
                    }
                    writer.Close();
                }

            }
            catch (Exception ex)
            {
                // Any failure while writing is rethrown wrapped, with the original as the inner
                // exception; this includes a missing StartDate or EndDate value. exportCount is
                // then not updated.
                throw new Exception("Failed to export events to Html.", ex);
            }
            finally
            {
                // writer refers to the last stream opened, so closing it here releases a file left
                // open when an exception stopped a layout mid-way. A stream already closed earlier
                // is closed again, which a StreamWriter permits.
                if (writer != null)
                {
                    writer.Close();
                    writer.Dispose();
                }
            }

            // Records the number of filtered events, not the number of files or cells written, so
            // every layout reports the same count for the same input.
            exportCount = events.Count;
        }

        private void WriteHeader(HtmlAppearance appearance, FileInfo fileInfo, EventCategoryCollection eventCategories, TextWriter writer)
        {
            // Pages are declared XHTML 1.0 Strict with a UTF-8 charset, which matches the default
            // UTF-8 encoding of a StreamWriter opened on a path.
            writer.WriteLine("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Strict//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-strict.dtd\">");
            writer.WriteLine("<html xmlns=\"http://www.w3.org/1999/xhtml\" lang=\"en-AU\" xml:lang=\"en-AU\" dir=\"ltr\">");
            writer.WriteLine("    <head>");
            writer.WriteLine("        <meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" />");
            writer.WriteLine("        <title>Desktop Calendar</title>");
            // Embedded CSS is wrapped in CDATA markers inside CSS comments. XML parsers then read
            // the styles as character data, while HTML parsers treat the markers as comments.
            if (embedStyling)
            {
                writer.WriteLine("        <style type=\"text/css\">");
                writer.WriteLine("        /* <![CDATA[ */");

                switch (appearance)
                {
                    case HtmlAppearance.List:
                        WriteStyling(eventCategories, writer);
                        break;

                    case HtmlAppearance.MonthMultiplePages:
                    case HtmlAppearance.MonthSinglePage:
                        WriteMonthStyling(eventCategories, writer);
                        break;

                    case HtmlAppearance.Year:
                        WriteYearStyling(eventCategories, writer);
                        break;
                }

                writer.WriteLine("        /* ]]> */");
                writer.WriteLine("        </style>");
            }
            else
            {
                // The href is relative, made of the base name plus ".css", so the page finds its
                // stylesheet only while both files stay in the same folder. For cal.html the href
                // is cal.css.
                writer.WriteLine("        <link rel=\"stylesheet\" type=\"text/css\" href=\"" + fileInfo.Name.Substring(0, fileInfo.Name.Length - fileInfo.Extension.Length) + ".css\" />");
            }
            writer.WriteLine("    </head>");
            writer.WriteLine("    <body>");
        }
        /// <summary>
        /// Closes body and html. Every layout calls it once per file, after its content.
        /// </summary>
        private void WriteFooter(TextWriter writer)
        {
            writer.WriteLine("    </body> ");
            writer.WriteLine("</html>");
        }
        /// <summary>
        /// Writes a heading row naming the start and end months with their years, using month names
        /// from the current culture. The table is left open, and Export closes it after the first
        /// date group or after the loop.
        /// </summary>
        private void WriteDateRange(DateRange dateRange, TextWriter writer)
        {
            writer.WriteLine("        <table align=\"center\" cellpadding=\"2\" width=\"100%\" class=\"heading\">");
            writer.WriteLine("            <tr>");
            writer.WriteLine("                <th colspan=\"2\">");
            writer.WriteLine("                    " + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(dateRange.StartDate.Value.Month) + " " + dateRange.StartDate.Value.Year + " - " + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(dateRange.EndDate.Value.Month) + " " + dateRange.EndDate.Value.Year + "</th></tr>");
        }
        /// <summary>
        /// Writes a fixed attribution line followed by a line break. Only the list layout uses it.
        /// </summary>
        private void WriteCalendarDisclaimer(TextWriter writer)
        {
            writer.WriteLine("        <table align=\"center\" cellpadding=\"2\" width=\"100%\" class=\"disclaimer\">");
            writer.WriteLine("            <tr><th>Exported from Desktop Calendar</th></tr>");
            writer.WriteLine("        </table>");
            writer.WriteLine("        <br />");
        }

        #region Month functions

        /// <summary>
        /// Opens a month or year table, which the caller must close with WriteMonthFooter. The
        /// month layouts get a month-name title row and seven weekday headers. The year layout gets
        /// a blank label header followed by 37 day columns.
        /// </summary>
        private void WriteMonthHeader(HtmlAppearance appearance, DateTime date, TextWriter writer)
        {
            writer.WriteLine("        <table align=\"center\" cellpadding=\"2\" width=\"100%\" class=\"events\" summary=\"" + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(date.Month) + "\">");

            if (appearance == HtmlAppearance.MonthSinglePage || appearance == HtmlAppearance.MonthMultiplePages)
            {
                writer.WriteLine("            <tr>");
                writer.WriteLine("                    <th class=\"heading\" colspan=\"7\">" + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(date.Month) + "</th>");
                writer.WriteLine("            </tr>");
            }

            if (appearance == HtmlAppearance.MonthSinglePage || appearance == HtmlAppearance.MonthMultiplePages)
            {
                writer.WriteLine("            <tr>");

                for (int i = 0; i < 7; i++)
                {
                    // The weekday number wraps with modulo 7 and is parsed into DayOfWeek, where 0
                    // is Sunday. With startDayOfTheWeek 1, columns 0 to 5 run Monday to Saturday
                    // and column 6 is Sunday.
                    DayOfWeek day = (DayOfWeek)Enum.Parse(typeof(DayOfWeek), ((startDayOfTheWeek + i) % 7).ToString());
                    writer.WriteLine("                    <th class=\"header\" abbr=\"" + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(day) + "\" title=\"" + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(day) + "\">" + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(day) + "</th>");
                }
                writer.WriteLine("            </tr>");
            }
            else if (appearance == HtmlAppearance.Year)
            {
                writer.WriteLine("            <tr>");
                // This blank header sits over the column that WriteYear fills with the month name
                // and year.
                writer.WriteLine("                    <th class=\"header\" abbr=\"Week\">&nbsp;</th>");

                // 37 columns fit the widest month: up to 6 leading blank days plus 31 days.
                // Weekday names repeat every seven columns, so each column keeps one weekday
                // across all the month rows.
                for (int i = 0; i < 37; i++)
                {
                    DayOfWeek day = (DayOfWeek)Enum.Parse(typeof(DayOfWeek), ((startDayOfTheWeek + i) % 7).ToString());
                    writer.WriteLine("                    <th class=\"dayname\" abbr=\"" + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(day) + "\" title=\"" + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(day) + "\">" + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetShortestDayName(day) + "</th>");
                }
                writer.WriteLine("            </tr>");
            }
        }

        /// <summary>
        /// Draws one month as a table of six rows and seven columns. previousDate arrives as the
        /// first of the month and is advanced locally as a day counter. i is the month number, and
        /// once the counter leaves that month the remaining cells are blank.
        /// </summary>
        private void WriteMonthSinglePage(EventCollection events, int i, DateTime previousDate, TextWriter writer)
        {
            WriteMonthHeader(HtmlAppearance.MonthSinglePage, previousDate, writer);
            // Offset from the week's first column to the month's first day, brought into the range
            // -6 to 0. If the month starts on Wednesday (3) and weeks start on Monday (1), 1 - 3 =
            // -2, so two cells are blank and day 1 lands in the third column. If weeks start on
            // Saturday (6) and the month starts on Monday (1), 6 - 1 = 5 becomes -2.
            int startDayOffset = -(int)previousDate.DayOfWeek + startDayOfTheWeek;
            if (startDayOffset > 0) startDayOffset -= 7;

            // Six weeks of seven cells give 42 slots, enough for the worst month's 6 leading
            // blanks plus 31 days. Slots after the month ends are blank.
            for (int Week = 0; Week < 6; Week++)
            {
                writer.WriteLine("            <tr>");

                for (int Day = 0; Day < 7; Day++)
                {
                    writer.WriteLine("                <td class=\"day\">");
                    // Leading blanks occur only in week 0, and the day counter is not advanced for
                    // them.
                    if (Week == 0 && (startDayOffset + Day) < 0)
                    {
                        writer.WriteLine("                    &nbsp;");
                    }
                    else if (previousDate.Month == i)
                    {
                        writer.WriteLine("                    <div class=\"daylabel\">" + previousDate.Date.Day.ToString() + "</div>");

                        // Events are matched by exact equality with the counter's DateTime, which
                        // is midnight of that day. FindAll scans the whole collection for every
                        // filled cell.
                        foreach (Event item in events.FindAll(eventToMatch => eventToMatch.Date == previousDate))
                        {
                            writer.WriteLine("                    <div class=\"" + item.EventCategoryId + "\">" + HttpUtility.HtmlEncode(item.Title) + "</div>");
                        }

                        // Advancing only on filled cells keeps the counter aligned with the grid
                        // positions.
                        previousDate = previousDate.AddDays(1);
                    }
                    else
                    {
                        writer.WriteLine("                    &nbsp;");
                    }
                    writer.WriteLine("                </td>");
                }
                writer.WriteLine("            </tr>");
            }

            // Each month closes its own table, so the single-page layout holds one table per
            // month.
            WriteMonthFooter(writer);
        }

        /// <summary>
        /// Writes one row of the year table: a label cell with the month name and year, then 37 day
        /// cells under the header's weekday columns. The offset is computed as in
        /// WriteMonthSinglePage and lies between -6 and 0.
        /// </summary>
        private void WriteYear(EventCollection events, int i, DateTime previousDate, TextWriter writer)
        {
            int startDayOffset = -(int)previousDate.DayOfWeek + startDayOfTheWeek;
            if (startDayOffset > 0) startDayOffset -= 7;

            writer.WriteLine("            <tr>");

            for (int Day = 0; Day < 38; Day++)
            {
                if (Day == 0)
                {
                    // The label cell takes the single column of the header cell above it.
                    writer.WriteLine("                <td class=\"heading\" align=\"center\">");
                    writer.WriteLine("                    " + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(previousDate.Month) + "");
                    writer.WriteLine("                    <br />" + previousDate.Year.ToString() + "");
                    writer.WriteLine("                </td>");
                }
                else if ((startDayOffset + Day) < 1)
                {
                    // Here Day is one higher than the day column, because column 0 is the label,
                    // so the test is against 1 rather than 0. With an offset of -2, Days 1 and 2
                    // are blank and the month's first day falls at Day 3.
                    writer.WriteLine("                <td class=\"day\">");
                    writer.WriteLine("                    &nbsp;");
                    writer.WriteLine("                </td>");
                }
                else if (previousDate.Month == i)
                {
                    writer.WriteLine("                <td class=\"day\">");
                    // Uses the same event lookup and counter advance as the month grid. After the
                    // month's last day the counter moves into the next month, and the remaining
                    // columns take the blank branch.
                    writer.WriteLine("                    <div class=\"daylabel\">" + previousDate.Date.Day.ToString() + "</div>");

                    foreach (Event item in events.FindAll(eventToMatch => eventToMatch.Date == previousDate))
                    {
                        writer.WriteLine("                    <div class=\"" + item.EventCategoryId + "\">" + HttpUtility.HtmlEncode(item.Title) + "</div>");
                    }

                    previousDate = previousDate.AddDays(1);
                    writer.WriteLine("                </td>");
                }
                else
                {
                    writer.WriteLine("                <td class=\"day\">");
                    writer.WriteLine("                    &nbsp;");
                    writer.WriteLine("                </td>");
                }
            }

            writer.WriteLine("            </tr>");
        }

        /// <summary>
        /// Closes a table opened by WriteMonthHeader. The list layout writes its closing tags
        /// directly instead.
        /// </summary>
        private void WriteMonthFooter(TextWriter writer)
        {
            writer.WriteLine("        </table>");
        }

        #endregion

        /// <summary>
        /// CSS for the list layout. The heading, disclaimer, events, day, title and notes classes
        /// match the markup Export writes for that layout, followed by one colour rule per
        /// category.
        /// </summary>
        private void WriteStyling(EventCategoryCollection eventCategories, TextWriter writer)
        {
            writer.WriteLine("body");
            writer.WriteLine("{");
            writer.WriteLine("    font-family: Tahoma, Verdana, Arial, Sans-Serif;");
            writer.WriteLine("    font-size: .85em;");
            writer.WriteLine("    line-height: 1.6em;");
            writer.WriteLine("    margin: 0;");
            writer.WriteLine("}");
            writer.WriteLine(".heading");
            writer.WriteLine("{");
            writer.WriteLine("    background-color: #FFF;");
            writer.WriteLine("    padding-top: 10px;");
            writer.WriteLine("    margin: 0;");
            writer.WriteLine("    padding-bottom: 10px;");
            writer.WriteLine("    margin-bottom: 10px;");
            writer.WriteLine("    border-bottom: 1px solid #b9b8b8;");
            writer.WriteLine("    font-size: 1.2em;");
            writer.WriteLine("}");
            writer.WriteLine(".disclaimer");
            writer.WriteLine("{");
            writer.WriteLine("    background-color: #FFF;");
            writer.WriteLine("    margin: 0;");
            writer.WriteLine("    font-size: .73em;");
            writer.WriteLine("    font-style: italic;");
            writer.WriteLine("    color: #5e5e5e;");
            writer.WriteLine("}");
            writer.WriteLine(".events");
            writer.WriteLine("{");
            writer.WriteLine("    width: 100%;");
            writer.WriteLine("    margin: 0;");
            writer.WriteLine("    color: #5e5e5e;");
            writer.WriteLine("    padding: 0;");
            writer.WriteLine("}");
            writer.WriteLine(".events th");
            writer.WriteLine("{");
            writer.WriteLine("    font-size: .9em;");
            writer.WriteLine("    font-weight: bold;");
            writer.WriteLine("    padding-top: 12px;");
            // Later declarations in a rule override earlier ones, so padding: 0 here cancels the
            // padding-top above it.
            writer.WriteLine("    padding: 0;");
            writer.WriteLine("    text-align: left;");
            writer.WriteLine("    background-color: #FFF;");
            writer.WriteLine("    vertical-align: top;");
            writer.WriteLine("    border-top: 1px solid #b9b8b8;");
            writer.WriteLine("}");
            writer.WriteLine(".events td");
            writer.WriteLine("{");
            writer.WriteLine("    font-size: .75em;");
            writer.WriteLine("    margin: 0;");
            writer.WriteLine("}");
            writer.WriteLine(".day");
            writer.WriteLine("{");
            writer.WriteLine("    padding-left: 10px;");
            writer.WriteLine("    padding-right: 10px;");
            writer.WriteLine("    margin: 0;");
            writer.WriteLine("}");
            writer.WriteLine(".title");
            writer.WriteLine("{");
            writer.WriteLine("    font-weight: 600;");
            writer.WriteLine("    display: block;");
            writer.WriteLine("    overflow: hidden;");
            writer.WriteLine("}");
            writer.WriteLine(".notes");
            writer.WriteLine("{");
            writer.WriteLine("    font-style: italic;");
            writer.WriteLine("    font-size: .95em;");
            writer.WriteLine("    color: #777;");
            writer.WriteLine("    display: block;");
            writer.WriteLine("    overflow: hidden;");
            writer.WriteLine("}");
            writer.WriteLine(".daylabel");
            writer.WriteLine("{");
            writer.WriteLine("    display: block;");
            writer.WriteLine("    font-size: 1.5em;");
            writer.WriteLine("}");
            writer.WriteLine("a");
            writer.WriteLine("{");
            writer.WriteLine("    color: #333;");
            writer.WriteLine("}");
            writer.WriteLine("a:hover");
            writer.WriteLine("{");
            writer.WriteLine("    color: #000;");
            writer.WriteLine("    text-decoration: underline;");
            writer.WriteLine("    font-weight: 600;");
            writer.WriteLine("    background-color: #F5F5F5;");
            writer.WriteLine("    font-size: .75em;");
            writer.WriteLine("}");
            writer.WriteLine("caption");
            writer.WriteLine("{");
            writer.WriteLine("    text-align: left;");
            writer.WriteLine("    font-size: 1.1em;");
            writer.WriteLine("    font-variant: small-caps;");
            writer.WriteLine("    padding: 5px;");
            writer.WriteLine("}");

            // Adds one background-colour rule per category, using its name as the class. Colour is
            // written as the category stores it, a hex value with its "#".
            foreach (EventCategory item in eventCategories)
            {
                writer.WriteLine("." + item.Name);
                writer.WriteLine("{");
                writer.WriteLine("    background-color: " + item.Colour + ";");
                writer.WriteLine("}");
            }
        }

        /// <summary>
        /// CSS shared by both month layouts. The day class gives grid cells 14% width, roughly a
        /// seventh of the table, and a fixed height so that empty days keep their size.
        /// </summary>
        private void WriteMonthStyling(EventCategoryCollection eventCategories, TextWriter writer)
        {
            writer.WriteLine("body");
            writer.WriteLine("{");
            writer.WriteLine("    font-family: Tahoma, Verdana, Arial, Sans-Serif;");
            writer.WriteLine("    padding: 0;");
            writer.WriteLine("    color: #333;");
            writer.WriteLine("    font-size: .85em;");
            writer.WriteLine("    line-height: 1.6em;");
            writer.WriteLine("    margin: 0;");
            writer.WriteLine("}");
            writer.WriteLine(".heading");
            writer.WriteLine("{");
            writer.WriteLine("    text-align: center;");
            writer.WriteLine("    vertical-align: middle;");
            writer.WriteLine("    border-top: 1px solid #b9b8b8;");
            writer.WriteLine("    border-left: 1px solid #b9b8b8;");
            writer.WriteLine("    border-right: 1px solid #b9b8b8;");
            writer.WriteLine("    font-size: .85em;");
            writer.WriteLine("    color: #333;");
            writer.WriteLine("    font-weight: 700;");
            writer.WriteLine("    margin: 0;");
            writer.WriteLine("    letter-spacing: 1px;");
            writer.WriteLine("    font-family: Tahoma, Verdana, Arial, Sans-Serif;");
            writer.WriteLine("    padding: 0;");
            writer.WriteLine("    height: 2em;");
            writer.WriteLine("    background-color: #D9D9D9;");
            writer.WriteLine("}");
            writer.WriteLine(".heading th");
            writer.WriteLine("{");
            writer.WriteLine("    padding-top: 6px;");
            writer.WriteLine("    padding-left: 5px;");
            writer.WriteLine("    padding: 0;");
            writer.WriteLine("    text-align: left;");
            writer.WriteLine("    border-bottom: 1px solid #999;");
            writer.WriteLine("    background-color: #E7E9EC;");
            writer.WriteLine("    margin-bottom: 6px;");
            writer.WriteLine("}");
            writer.WriteLine(".calendar");
            writer.WriteLine("{");
            writer.WriteLine("    width: 98%;");
            writer.WriteLine("    overflow: hidden;");
            writer.WriteLine("    table-layout: fixed;");
            writer.WriteLine("}");
            writer.WriteLine(".disclaimer");
            writer.WriteLine("{");
            writer.WriteLine("    padding-top: 4px;");
            writer.WriteLine("    white-space: nowrap;");
            writer.WriteLine("    border-top: 1px solid #b9b8b8;");
            writer.WriteLine("    border-bottom: 1px solid #999;");
            writer.WriteLine("    background-color: #E7E9EC;");
            writer.WriteLine("    padding-bottom: 10px;");
            writer.WriteLine("}");
            writer.WriteLine(".disclaimer th");
            writer.WriteLine("{");
            writer.WriteLine("    font-size: .7em;");
            writer.WriteLine("    color: #666;");
            writer.WriteLine("}");
            writer.WriteLine(".day");
            writer.WriteLine("{");
            writer.WriteLine("    padding-left: 5px;");
            writer.WriteLine("    height: 5em;");
            writer.WriteLine("    width: 14%;");
            writer.WriteLine("    border: 1px solid #b9b8b8;");
            writer.WriteLine("    text-align: left;");
            writer.WriteLine("    background-color: #FFF;");
            writer.WriteLine("    vertical-align: top;");
            writer.WriteLine("    font-size: .8em;");
            writer.WriteLine("}");

            // Uses the same per-category colour rules as the list styling, so events keep their
            // colours in every layout.
            foreach (EventCategory item in eventCategories)
            {
                writer.WriteLine("." + item.Name);
                writer.WriteLine("{");
                writer.WriteLine("    background-color: " + item.Colour + ";");
                writer.WriteLine("}");
            }
        }

        /// <summary>
        /// CSS for the year layout. The header class styles the blank label header that
        /// WriteMonthHeader writes in its year branch, and category colour rules follow.
        /// </summary>
        private void WriteYearStyling(EventCategoryCollection eventCategories, TextWriter writer)
        {
            writer.WriteLine("body");
            writer.WriteLine("{");
            writer.WriteLine("    font-family: Tahoma, Verdana, Arial, Sans-Serif;");
            writer.WriteLine("    padding: 0;");
            writer.WriteLine("    color: #333;");
            writer.WriteLine("    font-size: .85em;");
            writer.WriteLine("    line-height: 1.6em;");
            writer.WriteLine("    margin: 0;");
            writer.WriteLine("}");
            writer.WriteLine(".heading");
            writer.WriteLine("{");
            writer.WriteLine("    text-align: center;");
            writer.WriteLine("    vertical-align: middle;");
            writer.WriteLine("    border-top: 1px solid #b9b8b8;");
            writer.WriteLine("    border-left: 1px solid #b9b8b8;");
            writer.WriteLine("    border-right: 1px solid #b9b8b8;");
            writer.WriteLine("    font-size: .85em;");
            writer.WriteLine("    font-weight: 700;");
            writer.WriteLine("    margin: 0;");
            writer.WriteLine("    letter-spacing: 1px;");
            writer.WriteLine("    font-family: Tahoma, Verdana, Arial, Sans-Serif;");
            writer.WriteLine("    padding: 0;");
            writer.WriteLine("    height: 2em;");
            writer.WriteLine("    background-color: #D9D9D9;");
            writer.WriteLine("}");
            writer.WriteLine(".heading th");
            writer.WriteLine("{");
            writer.WriteLine("    padding-top: 6px;");
            writer.WriteLine("    padding-left: 5px;");
            writer.WriteLine("    padding: 0;");
            writer.WriteLine("    border-bottom: 1px solid #999;");
            writer.WriteLine("    background-color: #E7E9EC;");
            writer.WriteLine("    margin-bottom: 6px;");
            writer.WriteLine("}");
            writer.WriteLine(".title");
            writer.WriteLine("{");
            writer.WriteLine("    text-align: left;");
            writer.WriteLine("}");
            writer.WriteLine(".disclaimer");
            writer.WriteLine("{");
            writer.WriteLine("    padding-top: 4px;");
            writer.WriteLine("    clear: both;");
            writer.WriteLine("    border-top: 1px solid #ccc;");
            writer.WriteLine("    border-bottom: 1px solid #999;");
            writer.WriteLine("    background-color: #E7E9EC;");
            writer.WriteLine("    padding-bottom: 10px;");
            writer.WriteLine("}");
            writer.WriteLine(".disclaimer th");
            writer.WriteLine("{");
            writer.WriteLine("    font-size: .7em;");
            writer.WriteLine("    color: #666;");
            writer.WriteLine("}");
            writer.WriteLine(".header");
            writer.WriteLine("{");
            writer.WriteLine("    background-color: #FFF;");
            writer.WriteLine("}");
            writer.WriteLine(".day");
            writer.WriteLine("{");
            // When a property is declared twice, the later value applies, so day cells are 5em
            // high.
            writer.WriteLine("    height: 3em;");
            writer.WriteLine("    height: 5em;");
            writer.WriteLine("    width: 14%;");
            writer.WriteLine("    border: 1px solid #b9b8b8;");
            writer.WriteLine("    text-align: left;");
            writer.WriteLine("    background-color: #FFF;");
            writer.WriteLine("    vertical-align: top;");
            writer.WriteLine("    font-size: .8em;");
            writer.WriteLine("}");

            foreach (EventCategory item in eventCategories)
            {
                writer.WriteLine("." + item.Name);
                writer.WriteLine("{");
                writer.WriteLine("    background-color: " + item.Colour + ";");
                writer.WriteLine("}");
            }
        }

        /// <summary>
        /// Decides whether one event occurrence goes into the export. Occurrences outside the range
        /// are dropped first. The category ids Birthday, Anniversary and Holiday, compared
        /// case-insensitively, then decide by their own flag ahead of the repeat type, so a yearly
        /// repeating birthday follows includeBirthdays, not includeYearly.
        /// </summary>
        private bool IncludeEvent(Event item, DateRange dateRange, bool includeStandard, bool includeDaily, bool includeWeekly, bool includeMonthly, bool includeYearly, bool includeBirthdays, bool includeAnniversaries, bool includePublicHolidays)
        {
            if (!dateRange.Contains(item.Date))
            {
                return false;
            }

            if (string.Compare(item.EventCategoryId, "Birthday", true) == 0)
            {
                return includeBirthdays;
            }

            if (string.Compare(item.EventCategoryId, "Anniversary", true) == 0)
            {
                return includeAnniversaries;
            }

            if (string.Compare(item.EventCategoryId, "Holiday", true) == 0)
            {
                return includePublicHolidays;
            }

            // All other events follow the flag for their repeat type. A repeat type not listed
            // here is always included.
            switch (item.RepeatType)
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

                default:
                    return true;
            }
        }

        #endregion
    }
}
