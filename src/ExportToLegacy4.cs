using System;
using System.IO;

namespace ElvaTro.DesktopCalendar
{
  /// <summary>
  /// Represents the Version 4 Desktop Calendar export functionality
  /// </summary>
  public partial class ExportToLegacy4: IExport
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the ExportToLegacy4 class
    /// </summary>
    public ExportToLegacy4() { }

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
          // Definitions are filtered by date range and type before their repeat pattern is
          // examined, so excluded types never reach either output path.
          if (EventTypeIsIncludedInDateRange(ed, dateRange, includeStandard, includeDaily, includeWeekly, includeMonthly, includeYearly, includeBirthdays, includeAnniversaries, includePublicHolidays))
          {
            // only export standard, repeat yearly or repeat yearly using category of anniversary or birthday events that are non repeating.
            if (ed.RepeatType == RepeatType.None)
            {
              // A non-repeating definition is written once, from its own date, without being
              // expanded into occurrences.
              WriteEventToFile(ed.Date, ed.Title, ed.Notes, false, exportFile);
              this._exportCount++;
            }
            // deal with events that repeat every year
            else if (ed.RepeatType == RepeatType.Yearly && ed.Frequency == 1)
            {
              // A yearly repeat with frequency 1 is written once with the repeat flag set, rather
              // than as one line per year in the range.
              WriteEventToFile(ed.Date, ed.Title, ed.Notes, true, exportFile);
              this._exportCount++;
            }
            else
            {
              // Any other repeat pattern cannot be written as a single entry, so it is collected
              // and expanded into individual occurrences below.
              eventDefinitionsToCalculate.Add(ed);
            }
          }
        }

        // calculate all the events and write them out.
        EventCollection events = EventFactory.CreateEvents(dateRange, eventDefinitionsToCalculate, true);

        foreach (Event ev in events)
        {
          // Each expanded occurrence is filtered again because the expansion may produce dates
          // outside the range.
          if (EventIsIncludedInDateRange(ev, dateRange, includeStandard, includeDaily, includeWeekly, includeMonthly, includeYearly, includeBirthdays, includeAnniversaries, includePublicHolidays))
          {
            WriteEventToFile(ev.Date, ev.Title, ev.Notes, false, exportFile);
            this._exportCount++;
          }
        }
      }
      catch (Exception ex)
      {
        // Any failure, including one from opening the file, is wrapped so callers see one
        // exception type with the cause kept as the inner exception.
        throw new System.Exception("Error exporting data", ex);
      }
      finally
      {
        // The writer is null only if opening the file failed. The check lets a partially written
        // file still be closed.
        if (exportFile != null)
        {
          exportFile.Close();
          exportFile.Dispose();
        }
      }
    }

    #region Legacy Helper Functions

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
      if (String.Compare(e.EventCategoryId, "Birthdays", true) == 0)
      {
        return includeBirthdays;
      }

      // if anniversary and excluding anniversaries return false
      if (String.Compare(e.EventCategoryId, "Anniversaries", true) == 0)
      {
        return includeAnniversaries;
      }

      // if public holidays and excluding public holidays return false
      if (String.Compare(e.EventCategoryId, "Public Holidays", true) == 0)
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
    /// This filters definitions, not occurrences. A definition passes the date test if
    /// EventController reports that it has events in the range, even when its own start date lies
    /// outside it.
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
        // An open-ended range is treated as running to DateTime.MaxValue, so a range with only a
        // start date still filters.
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
      if (String.Compare(ed.EventCategoryId, "Birthdays", true) == 0)
      {
        return includeBirthdays;
      }

      // if anniversary and excluding anniversaries return false
      if (String.Compare(ed.EventCategoryId, "Anniversaries", true) == 0)
      {
        return includeAnniversaries;
      }

      // if public holidays and excluding public holidays return false
      if (String.Compare(ed.EventCategoryId, "Public Holidays", true) == 0)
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
        // Repeat types not listed here are always included.
        default:
          return true;
      }
    }

    #endregion

    #endregion
  }
}
