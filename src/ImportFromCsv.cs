using System;
using System.Globalization;
using System.Collections.Generic;
using Microsoft.VisualBasic.FileIO;

namespace ElvaTro.DesktopCalendar
{
  /// <summary>
  /// The comma seperated import functionality
  /// </summary>
  public class ImportFromCsv: IImport
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the ImportFromCsv class
    /// </summary>
    public ImportFromCsv(int dateColumn, int titleColumn, int notesColumn, int categoryColumn, int dateFormat)
    {
      this._dateColumn = dateColumn;
      this._titleColumn = titleColumn;
      this._notesColumn = notesColumn;
      this._categoryColumn = categoryColumn;
      this._dateFormat = dateFormat;
    }

    #endregion

    #region Fields

    private int _importCount;
    private int _dateColumn;
    private int _titleColumn;
    private int _notesColumn;
    private int _categoryColumn;
    private int _dateFormat;

    private string _filePath;


    #endregion

    #region Properties

    /// <summary>
    /// The path to the file from which the data is imported.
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
    /// Import events from the Csv file
    /// </summary>
    /// <param name="dateRange">The date range of events to import.</param>
    /// <param name="includeStandard">The standard events flag; not used by this import.</param>
    /// <param name="includeDaily">The daily events flag; not used by this import.</param>
    /// <param name="includeWeekly">The weekly events flag; not used by this import.</param>
    /// <param name="includeMonthly">The monthly events flag; not used by this import.</param>
    /// <param name="includeYearly">The yearly events flag; not used by this import.</param>
    /// <param name="includeBirthdays">The birthday events flag; not used by this import.</param>
    /// <param name="includeAnniversaries">The anniversary events flag; not used by this import.</param>
    /// <param name="includePublicHolidays">The public holiday events flag; not used by this import.</param>
    /// <param name="ignoreDuplicates">The duplicates flag; not used by this import.</param>
    /// <param name="dataStore">The data store. Previously legacy formats are not supported.</param>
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

      List<string[]> csvParsedValues = null;

      // this utility class deals with data being quoted etc, so we don't need to worry
      // about doing it ourselves.
      try
      {
        // The whole file is read into memory before any row is processed.
        csvParsedValues = LoadCSV(FilePath, false);
      }
      catch (Exception exLoadingCSV)
      {
        throw new Exception("Error opening import file", exLoadingCSV);
      }

      // if we have less than 2 lines in the csv file then it doesn't have header row and a line
      // of data, then throw. A file of header and no data would have 1 line.
      if (csvParsedValues == null || csvParsedValues.Count < 2)
      {
        throw new Exception("There are no records to import.");
      }

      // start at line 1 to ignore any header information
      for (int i = 1; i < csvParsedValues.Count; i++)
      {
        string title = null;
        string notes = null;
        string category = String.Empty;

        // A column index of -1 means the field is not mapped. Other indices must exist in every
        // row or indexing throws.
        if (_titleColumn != -1)
        {
          // Empty title and notes cells become null, but an empty category becomes String.Empty.
          title = (String.IsNullOrEmpty(csvParsedValues[i][_titleColumn])) ? null : csvParsedValues[i][_titleColumn];
        }

        if (_notesColumn != -1)
        {
          notes = (String.IsNullOrEmpty(csvParsedValues[i][_notesColumn])) ? null : csvParsedValues[i][_notesColumn];
        }

        if (_categoryColumn != -1)
        {
          category = (String.IsNullOrEmpty(csvParsedValues[i][_categoryColumn])) ? String.Empty : csvParsedValues[i][_categoryColumn];
        }

        DateTime eventDate;
        // The format codes are 0 for the current culture, 1 for en-GB, 2 for en-CA and 3 for
        // en-US. Any other value falls back to the current culture. For example, "03/05/2020" is 3
        // May under en-GB and 5 March under en-US.
        switch (this._dateFormat)
        {
          case 0:
            // A single unparsable date aborts the whole import. Rows added before it stay in
            // memory but are not saved.
            if (!DateTime.TryParse(csvParsedValues[i][_dateColumn], CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out eventDate))
            { throw new Exception("Unable to parse the date."); }
            break;
          case 1:
            if (!DateTime.TryParse(csvParsedValues[i][_dateColumn], CultureInfo.GetCultureInfo("en-gb"), System.Globalization.DateTimeStyles.None, out eventDate))
            { throw new Exception("Unable to parse the date."); }
            break;
          case 2:
            if (!DateTime.TryParse(csvParsedValues[i][_dateColumn], CultureInfo.GetCultureInfo("en-ca"), System.Globalization.DateTimeStyles.None, out eventDate))
            { throw new Exception("Unable to parse the date."); }
            break;
          case 3:
            if (!DateTime.TryParse(csvParsedValues[i][_dateColumn], CultureInfo.GetCultureInfo("en-us"), System.Globalization.DateTimeStyles.None, out eventDate))
            { throw new Exception("Unable to parse the date."); }
            break;
          default:
            if (!DateTime.TryParse(csvParsedValues[i][_dateColumn], CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out eventDate))
            { throw new Exception("Unable to parse the date."); }
            break;
        }  
        
        // Rows outside the range are skipped silently and not counted.
        if (dateRange.Contains(eventDate))
        {
          dataStore.EventDefinitions.Add(new EventDefinition(eventDate, title, notes, category));
          _importCount++;
        }
      }
      // Changes are saved once, only after every row has parsed.
      dataStore.SaveEventDefinitions();
    }

    /// <summary>
    /// Loads the CSV and optionally returns just the header title information.
    /// </summary>
    /// <param name="path">The full path and file name to the csv file</param>
    /// <param name="justGetHeaders">If true the first row lines are returned</param>
    public static List<string[]> LoadCSV(string path, bool justGetHeaders)
    {
      List<string[]> result = new List<string[]>();
      try
      {
        using (TextFieldParser textFieldParser = new TextFieldParser(path))
        {
          textFieldParser.TextFieldType = FieldType.Delimited;
          textFieldParser.SetDelimiters(",");

          //round up all the field lines
          string[] nextLine = new string[0];
          do
          {
            try
            {
              // TextFieldParser handles quoted fields and commas within quotes.
              nextLine = textFieldParser.ReadFields();
            }
            catch (MalformedLineException malformedLineException)
            {
              throw new Exception("A problem was detected during the parsing of the csv file: " + malformedLineException.Message + ". Check to see that the csv doesn't contain any un-escaped quote strings");
            }
            // Empty lines may be skipped by the parser, so the count of rows can be lower than the
            // count of lines in the file.
            result.Add(nextLine);
          } while (!textFieldParser.EndOfData && !justGetHeaders);
        }
      }
      catch (Exception ex)
      {
        throw ex;
      }
      return result;
    }

    #endregion
  }
}
