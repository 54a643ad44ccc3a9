using System;
using System.IO;
using System.Security;

namespace ElvaTro.DesktopCalendar
{
  /// <summary>
  /// The RSS export functionality. 
  /// </summary>
  public class ExportToRss: IExport
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the ExportToRss class
    /// </summary>
    public ExportToRss() { }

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
      get { return false; }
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
      int lineCount = 0;
      TextWriter exportFile = null;
      String eventTitle = String.Empty;
      EventCollection events;
      // Occurrences are expanded before the try block. A failure here is not wrapped with the line
      // and title context used below.
      events = EventFactory.CreateEvents(dateRange, dataStore.EventDefinitions, true);

      try
      {
        // Creating the writer overwrites any existing file at FilePath.
        exportFile = new StreamWriter(this.FilePath);
        
        exportFile.WriteLine("<?xml version=\"1.0\" encoding=\"UTF-8\" ?>");
        exportFile.WriteLine("<rss version=\"0.91\">");
        exportFile.WriteLine("<channel>");
        exportFile.WriteLine("<title>Desktop Calendar</title>");
        exportFile.WriteLine("<link>http://www.calendar-vendor.example/software/desktopcalendar</link>");
        exportFile.WriteLine("<description>Days of note ... On your Desktop!</description>");
        // The channel date is today's date with the time fixed to midnight GMT, in the RFC 822 form
        // that RSS asks for.
        exportFile.WriteLine("<pubDate>" + DateTime.Now.Date.ToString("r") + "</pubDate>");

        // lineCount tracks the lines written so far, so the exception message can point near the
        // failure. The six header lines follow the XML declaration.
        lineCount = 6;

        foreach (Event e in events)
        {
          if (EventIsIncludedInDateRange(e, dateRange, includeStandard, includeDaily, includeWeekly, includeMonthly, includeYearly, includeBirthdays, includeAnniversaries, includePublicHolidays))
          {
            // The title is captured before the item is written, so an error message names the
            // event being written.
            eventTitle = e.Title;
            exportFile.WriteLine("<item>");
            exportFile.WriteLine("<title>" + SecurityElement.Escape(eventTitle) + "</title>");
            exportFile.WriteLine("<description>" + SecurityElement.Escape(e.Notes) + "</description>");
            // The guid joins the definition id and the occurrence date, so each repeat of one
            // definition gets a distinct identifier.
            exportFile.WriteLine("<guid>DC:" + e.EventDefinitionId + ":" + e.Date.ToString("yyyy-MM-dd") + ":DC" + "</guid>");
            exportFile.WriteLine("<pubDate>" + e.Date.Date.ToString("r") + "</pubDate>");
            exportFile.WriteLine("</item>");
            // Each item adds six lines, matching the six WriteLine calls above.
            lineCount = lineCount + 6;
            _exportCount++;
          }
        }       

        exportFile.WriteLine("</channel>");
        exportFile.WriteLine("</rss>");
        lineCount = lineCount + 2;
      }
      catch (Exception ex)
      {
        // The message carries the approximate line and the last event title. Before any item is
        // written, the title is empty.
        throw new System.Exception("Error exporting data (line " + lineCount.ToString() + ") for event [" + eventTitle + "]", ex);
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

    #region Helper Functions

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
