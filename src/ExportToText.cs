using System;
using System.IO;

namespace ElvaTro.DesktopCalendar
{
  /// <summary>
  /// The Text export functionality. List of events in a text file. 
  /// </summary>
  /// <example>Event Date, Event Title, Event Notes (if there is any)</example>
  public class ExportToText: IExport
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the ExportToText class
    /// </summary>
    public ExportToText() { }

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
      _exportCount = 0;
      TextWriter exportFile = null;
      String eventTitle = String.Empty;
      EventCollection events;
      // Occurrences are expanded before the file is opened. An expansion error escapes unwrapped.
      events = EventFactory.CreateEvents(dateRange, dataStore.EventDefinitions, true);

      try
      {
        // Creating the writer overwrites any existing file at FilePath.
        exportFile = new StreamWriter(this.FilePath);

        foreach (Event e in events)
        {
          if (EventIsIncludedInDateRange(e, dateRange, includeStandard, includeDaily, includeWeekly, includeMonthly, includeYearly, includeBirthdays, includeAnniversaries, includePublicHolidays))
          {
            // Each line is date, title, and then notes if present. The date uses the current
            // culture's short format, so the output differs between machines.
            exportFile.WriteLine(e.Date.ToShortDateString() + "," + e.Title + ((String.IsNullOrEmpty(e.Notes)) ? (String.Empty) : ("," + e.Notes)));
            _exportCount++;
          }
        }
      }
      catch (Exception ex)
      {
        // Any failure is wrapped so callers see one exception type with the cause kept as the
        // inner exception.
        throw new Exception("Error during export", ex);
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
    /// Every event must be inside the range. After that, category settings take precedence over
    /// repeat type, and unlisted repeat types are included.
    /// </summary>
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

    #endregion

    #endregion
  }
}
