/*
 * Declares storage holding event definitions, categories and a version, with separate load and
 * save calls for each collection.
 */
namespace ElvaTro.DesktopCalendar
{
	/// <summary>
	/// Interface for storage.
	/// </summary>
	public interface IDataStore
	{
		EventDefinitionCollection EventDefinitions { get; }
		EventCategoryCollection EventCategories { get; }
		string Version { get; }
		void LoadEventDefinitions();
		void SaveEventDefinitions();
		void LoadEventCategories();
		void SaveEventCategories();
	}
}
