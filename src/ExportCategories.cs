namespace ElvaTro.DesktopCalendar
{
    using System;

    /// <summary>
    /// Writes the supplied event category list to a standalone data file at FilePath.
    /// </summary>
    public class ExportCategories : IExportCategories
    {
        private int _exportCount;
        private string _filepath;


        public ExportCategories()
        {
        }

        ///<summary>
        /// Path and name of where the file will be exported to
        ///</summary>
        public string FilePath
        {
            get { return _filepath; }
            set { _filepath = value; }
        }

        ///<summary>
        /// Number of categories that where exported
        ///</summary>
        public int ExportCount
        {
            get { return _exportCount; }
        }

        /// <summary>
        /// Export the current list of event categories to the specified path
        /// </summary>
        /// <param name="categories">A collection of event categories to export</param>
        /// <param name="dataStore">The data store being used by this instance of Desktop Calendar</param>
        public void Export(EventCategoryCollection categories, IDataStore dataStore)
        {
            // Set before saving, so ExportCount reports the collection size even if the save then
            // throws.
            _exportCount = categories.Count;

            // The dataStore argument is not used; a separate store bound to FilePath holds only
            // the categories being exported.
            IDataStore currentCategoriesDataStore = new XMLDataStore(FilePath, categories);
            try
            {
                currentCategoriesDataStore.SaveEventCategories();
            }
            catch (Exception e)
            {
                // The inner exception is kept so the cause of a failed save stays visible.
                throw new Exception("An error occured while exporting the event categories", e);
            }
        }
    }
}
