namespace ElvaTro.DesktopCalendar
{
    /// <summary>
    /// Interface for importing events
    /// </summary>
    public interface IImport
    {
        /// <summary>
        /// Number of records that were imported
        /// </summary>
        int ImportCount
        {
            // Only a getter: the importer updates the count itself as the import runs.
            get;
        }

        /// <summary>
        /// Full path of the file to be imported
        /// </summary>
        string FilePath
        {
            get;
            // Set before Import is called; the legacy importer treats a path to a missing file as
            // "nothing to import".
            set;
        }

        /// <summary>
        /// Run the import logic
        /// </summary>
        void Import(DateRange dateRange, bool includeStandard, bool includeDaily, bool includeWeekly, bool includeMonthly, bool includeYearly, bool includeBirthdays, bool includeAnniversaries, bool includePublicHolidays, bool ignoreDuplicates, IDataStore dataStore);
    }
}
