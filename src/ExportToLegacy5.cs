using System;
using System.Text;
using System.IO;

namespace ElvaTro.DesktopCalendar
{
  /// <summary>
  /// Represents the Version 5 Desktop Calendar export functionality
  /// </summary>
  public class ExportToLegacy5: IExport
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the ExportToLegacy5 class
    /// </summary>
    public ExportToLegacy5() { }

    #endregion

    #region Fields

    private int _exportCount;
    private string _filePath;

    #endregion

    #region Properties

    /// <summary>
    /// The path to the file to which the data is exported
    /// </summary>
    public String FilePath
    {
      get { return _filePath; }
      set { _filePath = value; }
    }

    /// <summary>
    /// The count of the number of exported data
    /// </summary>
    public Int32 ExportCount
    {
      get { return _exportCount; }
    }

    /// <summary>
    /// If the export is a type that could be viewed by another application, this method prompts the user to do so
    /// </summary>
    public bool PromptToViewFile
    {
      get { return true; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Export the data from the data store.
    /// </summary>
    /// <param name="dateRange">The date range of events to export.</param>
    /// <param name="includeStandard">if set to <c>true</c> then standard events are included in the export.</param>
    /// <param name="includeDaily">if set to <c>true</c> then daily events are included in the export.</param>
    /// <param name="includeWeekly">if set to <c>true</c> then weekly events are included in the export.</param>
    /// <param name="includeMonthly">if set to <c>true</c> then monthly events are included in the export.</param>
    /// <param name="includeYearly">if set to <c>true</c> then yearly events are included in the export.</param>
    /// <param name="includeBirthdays">if set to <c>true</c> then birthday events are included in the export.</param>
    /// <param name="includeAnniversaries">if set to <c>true</c> then anniversary events are included in the export.</param>
    /// <param name="includePublicHolidays">if set to <c>true</c> then public holiday events are included in the export.</param>
    /// <param name="dataStore">The data store which contains the events.</param>
    /// <remarks>An exception is thrown if anything goes wrong with the export.</remarks>
    public void Export
      (
        DateRange dateRange,
        bool includeStandard,
        bool includeDaily,
        bool includeWeekly,
        bool includeMonthly,
        bool includeYearly,
        bool includeBirthdays,
        bool includeAnniversaries,
        bool includePublicHolidays,
        IDataStore dataStore
      )
    {
      // The count is reset on every call, so ExportCount reports only the most recent export.
      this._exportCount = 0;
      TextWriter exportFile = null;
      EventDefinitionCollection eventDefinitionsToCalculate = new EventDefinitionCollection();

      try
      {
        // Creating the writer overwrites any existing file at FilePath.
        exportFile = new StreamWriter(this.FilePath);

        foreach (EventDefinition ed in dataStore.EventDefinitions)
        {
          if (EventTypeIsIncludedInDateRange(ed, dateRange, includeStandard, includeDaily, includeWeekly, includeMonthly, includeYearly, includeBirthdays, includeAnniversaries, includePublicHolidays))
          {
            // only export standard, repeat yearly or repeat yearly using category of anniversary or birthday events that are non repeating.
            if (ed.RepeatType == RepeatType.None)
            {
              // A non-repeating definition is written with its full date and an empty type suffix,
              // for example "[5/3/2020]".
              WriteEventToFile(ed.Date.Date.Day.ToString(), ed.Date.Date.Month.ToString(), ed.Date.Date.Year.ToString(), String.Empty, ed.Title, ed.Notes, exportFile);
              this._exportCount++;
            }
            // deal with repeat yearly using category of anniversary or birthday, monthly every, weekly every, daily every 1 and weekly every weekday events
            else
            {
              // Only yearly repeats with frequency 1 map to a single line. Other yearly
              // frequencies fall through to expansion.
              if (ed.RepeatType == RepeatType.Yearly && ed.Frequency == 1)
              {
                // A yearly birthday carries the year its date range starts, with suffix "Y". For
                // example, a start year of 1980 gives "[5/3/1980Y]".
                if (ed.RepeatType == RepeatType.Yearly && String.Compare(ed.EventCategoryId, Constants.BirthdayCategory, true) == 0)
                {
                  // Without a start date there is no year to write, so the birthday falls through
                  // to the year-0 form below.
                  if (ed.DateRange.StartDate != null)
                  {
                    WriteEventToFile(ed.Date.Date.Day.ToString(), ed.Date.Date.Month.ToString(), ed.DateRange.StartDate.Value.Year.ToString(), "Y", ed.Title, ed.Notes, exportFile);
                    this._exportCount++;
                    continue;
                  }
                }

                // Anniversaries follow the birthday rule with suffix "A".
                if (String.Compare(ed.EventCategoryId, Constants.AnniversaryCategory, true) == 0)
                {
                  if (ed.DateRange.StartDate != null)
                  {
                    WriteEventToFile(ed.Date.Date.Day.ToString(), ed.Date.Date.Month.ToString(), ed.DateRange.StartDate.Value.Year.ToString(), "A", ed.Title, ed.Notes, exportFile);
                    this._exportCount++;
                    continue;
                  }
                }

                // Year "0" marks a date that recurs every year, for example "[5/3/0]".
                WriteEventToFile(ed.Date.Date.Day.ToString(), ed.Date.Date.Month.ToString(), "0", String.Empty, ed.Title, ed.Notes, exportFile);
                this._exportCount++;
                continue;
              }

              // Only a monthly repeat with frequency 1 has a single-line form, suffix "M". Other
              // monthly frequencies are expanded.
              if (ed.RepeatType == RepeatType.Monthly && ed.Frequency == 1)
              {
                WriteEventToFile(ed.Date.Date.Day.ToString(), ed.Date.Date.Month.ToString(), ed.Date.Date.Year.ToString(), "M", ed.Title, ed.Notes, exportFile);
                this._exportCount++;
                continue;
              }

              // Weekly repeats with frequency 1 or 2 map to the single-line suffixes "W" and "E".
              // Any other weekly frequency is expanded.
              if (ed.RepeatType == RepeatType.Weekly && (ed.Frequency > 0 && ed.Frequency < 3))
              {
                if (ed.Frequency == 1)
                {
                  WriteEventToFile(ed.Date.Date.Day.ToString(), ed.Date.Date.Month.ToString(), ed.Date.Date.Year.ToString(), "W", ed.Title, ed.Notes, exportFile);
                }
                else if (ed.Frequency == 2)
                {
                  WriteEventToFile(ed.Date.Date.Day.ToString(), ed.Date.Date.Month.ToString(), ed.Date.Date.Year.ToString(), "E", ed.Title, ed.Notes, exportFile);
                }
                // Both branches above write exactly one line, because the enclosing test allows
                // only frequency 1 or 2.
                this._exportCount++;
                continue;
              }
              
              // Patterns with no single-line form are expanded into individual dated occurrences.
              eventDefinitionsToCalculate.Add(ed);
            }
          }
        }

        // calculate all the events and write them out.
        EventCollection events = EventFactory.CreateEvents(dateRange, eventDefinitionsToCalculate, true);

        foreach (Event ev in events)
        {
          // Expanded occurrences are filtered again by date and type, and each is written as a
          // plain dated line.
          if (EventIsIncludedInDateRange(ev, dateRange, includeStandard, includeDaily, includeWeekly, includeMonthly, includeYearly, includeBirthdays, includeAnniversaries, includePublicHolidays))
          {
            WriteEventToFile(ev.Date.Day.ToString(), ev.Date.Month.ToString(), ev.Date.Year.ToString(), String.Empty, ev.Title, ev.Notes, exportFile);
            this._exportCount++;
          }
        }
      }
      catch (Exception ex)
      {
        // Any failure is wrapped so callers see one exception type with the cause kept as the
        // inner exception.
        throw new System.Exception("Error exporting data", ex);
      }
      finally
      {
        if (exportFile != null)
        {
          exportFile.Close();
          exportFile.Dispose();
        }
      }
    }

    #region Legacy Helper Functions

    /// <summary>
    /// Writes the event to file.
    /// </summary>
    /// <param name="day">The day.</param>
    /// <param name="month">The month.</param>
    /// <param name="year">The year.</param>
    /// <param name="eventType">Type of the event.</param>
    /// <param name="title">The title.</param>
    /// <param name="notes">The notes.</param>
    /// <param name="exportFile">The export file.</param>
    /// <remarks>Event format:
    /// DAY/MONTH/YEAR TITLE NOTE<newline>
    /// DAY is day of the month, MONTH is the month of the year, and YEAR is the year of the date this event is intended for. If unknown, use 0, and the software will assume it occurs every year. The TITLE of the event is obviously the title, as you'd see it in the tooltip or note title, so try to keep it fairly small.
    /// NOTE is the body of your note, waaay at the far end of the line. This should not contain any new lines. If you try it, it won't break Desktop Calendar, but it won't import correctly. You should escape newlines using something like Illegal newlines (\n) or double slashes (\\)
    /// The more direct program-specific detail (like exact import format, file paths, etc) is contained in the help file for specific software.</remarks>
    private void WriteEventToFile(String day, String month, String year, String eventType, String title, String notes, TextWriter exportFile)
    {
      // Line layout: "[" day/month/year, then the type suffix, then "]" and the title. The notes
      // follow after a comma only when non-empty.
      StringBuilder eLine = new StringBuilder();
      eLine.Append("[");
      eLine.Append(day + "/" + month + "/" + year);
      eLine.Append(eventType);
      eLine.Append("]");
      eLine.Append(title);

      // Null and empty notes are treated alike, so no trailing comma is written.
      if (notes != null && notes != String.Empty)
      {
        eLine.Append("," + notes);
      }

      exportFile.WriteLine(eLine.ToString());
    }

    private bool EventIsIncludedInDateRange
      (
        Event e,
        DateRange dateRange,
        bool includeStandard,
        bool includeDaily,
        bool includeWeekly,
        bool includeMonthly,
        bool includeYearly,
        bool includeBirthdays,
        bool includeAnniversaries,
        bool includePublicHolidays
      )
    {
      // if date not in the selected range
      if (!dateRange.Contains(e.Date))
      {
        return false;
      }

      // if birthday and excluding birthdays return false
      if (String.Compare(e.EventCategoryId, Constants.BirthdayCategory, true) == 0)
      {
        return includeBirthdays;
      }

      // if anniversary and excluding anniversaries return false
      if (String.Compare(e.EventCategoryId, Constants.AnniversaryCategory, true) == 0)
      {
        return includeAnniversaries;
      }

      // if public holidays and excluding public holidays return false
      if (String.Compare(e.EventCategoryId, Constants.PublicHolidayCategory, true) == 0)
      {
        return includePublicHolidays;
      }

      switch (e.RepeatType)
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

    /// <summary>
    /// This filters definitions, not occurrences. An open-ended range is extended to
    /// DateTime.MaxValue before EventController tests it.
    /// </summary>
    private bool EventTypeIsIncludedInDateRange
      (
        EventDefinition ed,
        DateRange dateRange,
        bool includeStandard,
        bool includeDaily,
        bool includeWeekly,
        bool includeMonthly,
        bool includeYearly,
        bool includeBirthdays,
        bool includeAnniversaries,
        bool includePublicHolidays
      )
    {
      // check that the date range passed into has at least a start date. If is does then test the event to
      // see if it is in the range. If not return false;
      if (dateRange.StartDate != null)
      {
        if (dateRange.EndDate == null)
        {
          dateRange.EndDate = DateTime.MaxValue;
        }

        if (!EventController.EventsInDateRange(dateRange, ed))
        {
          return false;
        }
      }

      // if birthday and excluding birthdays return false
      if (String.Compare(ed.EventCategoryId, Constants.BirthdayCategory, true) == 0)
      {
        return includeBirthdays;
      }

      // if anniversary and excluding anniversaries return false
      if (String.Compare(ed.EventCategoryId, Constants.AnniversaryCategory, true) == 0)
      {
        return includeAnniversaries;
      }

      // if public holidays and excluding public holidays return false
      if (String.Compare(ed.EventCategoryId, Constants.PublicHolidayCategory, true) == 0)
      {
        return includePublicHolidays;
      }

      switch (ed.RepeatType)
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

    #endregion
  }
}
