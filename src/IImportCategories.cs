namespace ElvaTro.DesktopCalendar
{
    /// <summary>
    /// Interface for importing categories
    /// </summary>
    public interface IImportCategories
    {
        /// <summary>
        /// Number of records that were imported
        /// </summary>
        int ImportCount
        {
            // Only a getter; read it after Import has run.
            get;
        }

        /// <summary>
        /// Full path of the file to be imported
        /// </summary>
        string FilePath
        {
            get;
            // Set before Import so it knows which file to read categories from.
            set;
        }

        /// <summary>
        /// Run the import logic
        /// </summary>
        void Import(EventCategoryCollection selectedCategories, bool ignoreDuplicates, IDataStore dataStore);
    }
}
