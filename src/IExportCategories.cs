namespace ElvaTro.DesktopCalendar
{
    /// <summary>
    /// Interface for exporting categories
    /// </summary>
    public interface IExportCategories
    {
        /// <summary>
        /// Full path for file that will be export to
        /// </summary>
        string FilePath
        {
            // Set before Export; the interface itself does no check on the path.
            get;
            set;
        }

        /// <summary>
        /// Number of records that were exported
        /// </summary>
        int ExportCount
        {
            // Count of categories written, read after Export returns.
            get;
        }

        /// <summary>
        /// Run the export logic
        /// </summary>
        void Export(EventCategoryCollection categories, IDataStore dataStore);
    }
}
