using System;

namespace ElvaTro.DesktopCalendar
{
  /// <summary>
  /// Handles the import of categories from other Desktop Calendar data stores
  /// </summary>
  public class ImportCategories: IImportCategories
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the ImportCategories class
    /// </summary>
    public ImportCategories() { }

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
    /// The count of the number of imported data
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
    /// <param name="selectedCategories">The set of categories to import</param>
    /// <param name="ignoreDuplicates">true if duplicate events are ignored; false will mean the existing event definition is overwritten</param>
    /// <param name="dataStore">The data store. Must be an Xml data store.</param>
    public void Import(EventCategoryCollection selectedCategories, bool ignoreDuplicates, IDataStore dataStore)
    {
      _importCount = 0;
      IDataStore importDataStore;
      // The source file is opened as an XML store with its own empty category collection, separate
      // from the target store.
      importDataStore = new XMLDataStore(FilePath, new EventCategoryCollection());
      try
      {
        importDataStore.LoadEventCategories();
        foreach (EventCategory ec in importDataStore.EventCategories)
        {
          // A null selection imports every category in the source.
          if (selectedCategories == null || selectedCategories.Contains(ec.Name))
          {
            // Duplicates are matched by name. When they are not ignored, the existing category is
            // replaced by the imported one.
            if (dataStore.EventCategories.Contains(ec.Name))
            {
              if (ignoreDuplicates)
              {
                continue;
              }
              else
              {
                dataStore.EventCategories.Remove(ec.Name);
              }
            }
            dataStore.EventCategories.Add(ec);
            // Skipped duplicates are not counted.
            _importCount++;
          }
        }
        // The target is saved once, after all additions, so a failure mid-loop leaves the changes
        // unsaved.
        dataStore.SaveEventCategories();
      }
      catch (Exception ex)
      {
        throw new System.Exception("Error importing categories", ex);
      }
    }

    /// <summary>
    /// Loads the categories from the specified path.
    /// </summary>
    /// <param name="filePath">The file path.</param>
    /// <returns></returns>
    public static EventCategoryCollection LoadCategories(string filePath)
    {
      IDataStore importDataStore;
      importDataStore = new XMLDataStore(filePath, new EventCategoryCollection());
      try
      {
        importDataStore.LoadEventCategories();
      }
      catch (Exception ex)
      {
        throw new System.Exception("Error loading categories", ex);
      }
      // The categories are returned only if loading succeeded.
      return importDataStore.EventCategories;
    }

    #endregion
  }
}
