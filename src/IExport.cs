namespace ElvaTro.DesktopCalendar
{
    /// <summary>
    /// Interface for exporting events
    /// </summary>
    public interface IExport
    {
        /// <summary>
        /// Full path for file that will be export to
        /// </summary>
        string FilePath
        {
            // The path is settable so the caller can choose the target file before Export runs.
            get;
            set;
        }

        /// <summary>
        /// Number of records that were exported
        /// </summary>
        int ExportCount
        {
            // ExportCount has no setter on the interface; the implementation keeps the count as
            // the export runs.
            get;
        }

        /// <summary>
        /// State if it is OK to prompt the user to view the export file generated
        /// </summary>
        bool PromptToViewFile
        {
            // Read-only, so each exporter decides whether viewing its output makes sense.
            get;
        }

        /// <summary>
        /// Run the export logic
        /// </summary>
        void Export(DateRange dateRange, bool includeStandard, bool includeDaily, bool includeWeekly, bool includeMonthly, bool includeYearly, bool includeBirthdays, bool includeAnniversaries, bool includePublicHolidays, IDataStore dataStore);
    }
}
