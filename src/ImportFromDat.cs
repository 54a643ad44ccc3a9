using System;
using System.Reflection;
using System.IO;
using System.Collections.Generic;

namespace ElvaTro.DesktopCalendar
{
  /// <summary>
  /// The legacy import from dat functionality
  /// </summary>
  public class ImportFromDat: IImport
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the ImportFromDat class
    /// </summary>
    public ImportFromDat() { }

    #endregion

    #region Fields

    private int _importCount;

    private string _filePath;

    #endregion

    #region Properties

    /// <summary>
    /// The path to the file from which the data is imported
    /// </summary>
    public string FilePath
    {
      get { return _filePath; }
      set { _filePath = value; }
    }

    /// <summary>
    /// The count of imported events
    /// </summary>
    public int ImportCount
    {
      get { return _importCount; }
    }

    #endregion

    #region Methods
    /// <summary>
    /// Imports this instance.
    /// </summary>
    /// <remarks>This imports the xml file specific for this dc version</remarks>
    public void Import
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
      bool ignoreDuplicates,
      IDataStore dataStore
    )
    {
      // The count is reset on every call, so ImportCount reports only the most recent import.
      _importCount = 0;

      FileInfo fi = new FileInfo(FilePath);

      // if a previous version is being imported then we need to cope with that.
      if (String.Compare(fi.Extension, ".dat", true) == 0)
      {
        ImportFromLegacyDat importer = new ImportFromLegacyDat();
        importer.FilePath = FilePath;
        importer.Import(dateRange, includeStandard, includeDaily, includeWeekly, includeMonthly, includeYearly, includeBirthdays, includeAnniversaries, includePublicHolidays, ignoreDuplicates, dataStore);
        // The count is copied from the delegate because this instance counts nothing on that path.
        _importCount = importer.ImportCount;
        return;
      }

      IDataStore importDataStore;
      importDataStore = new XMLDataStore(FilePath, new EventDefinitionCollection());

      try
      {
        importDataStore.LoadEventDefinitions();
      }
      catch (Exception ex)
      {
        throw new Exception("Error opening import file", ex);
      }

      // check that the version of the import file is not newer than the software version we have here. 
      if (new Version(importDataStore.Version) > Assembly.GetExecutingAssembly().GetName().Version)
      {
        throw new Exception("The import file is newer than this version of the software. Please upgrade before importing from this version");
      }

      foreach (EventDefinition ced in importDataStore.EventDefinitions)
      {
        if (EventTypeIsIncludedInDateRange(ced, dateRange, includeStandard, includeDaily, includeWeekly, includeMonthly, includeYearly, includeBirthdays, includeAnniversaries, includePublicHolidays))
        {
          // Duplicates are matched by definition id. When they are not ignored, the existing
          // definition is replaced.
          if (dataStore.EventDefinitions.Contains(ced.EventDefinitionId))
          {
            if (ignoreDuplicates)
            {
              continue;
            }
            else
            {
              dataStore.EventDefinitions.Remove(ced.EventDefinitionId);
            }
          }
          dataStore.EventDefinitions.Add(ced);
          this._importCount++;
        }
      }
      // The target is saved once, after the loop.
      dataStore.SaveEventDefinitions();
    }

    #region Legacy Helper Functions

    /// <summary>
    /// An open-ended range is extended to DateTime.MaxValue. Category settings take precedence over
    /// repeat type, and unlisted repeat types are included.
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
