/*
 * Exposes the calendar to a COM host through one interface. After LoadXMLDataStore, callers add,
 * edit and remove event definitions, mark single dates of a repeating definition with replace or
 * remove anomalies, and read the resulting occurrences for a date or range as collections, counts
 * or XML strings. Category members manage the named categories that definitions refer to, and
 * GetDataStore hands out the loaded store that the import and export classes work on.
 */
using System;
using System.Runtime.InteropServices;

namespace ElvaTro.DesktopCalendar
{
	/// <summary>
	/// COM interface through which the desktop host calls DesktopCalendar.
	/// </summary>
	[ComVisible(true)]
	public interface IDesktopCalendar
	{
		string UserDataPath { get; }
		string MachineDataPath { get; }
		string Version { get; }
		bool IsFullVersion { get; }
		/// <summary>
		/// Must be called before any other data member.
		/// </summary>
		void LoadXMLDataStore(bool isCommon, string dataFileName, string categoriesFileName);
		string GetDataFolder(bool isCommon);
		/// <summary>
		/// Dates are strings such as 2026-03-05; a repeat type that is not known, such as
		/// Fortnightly, throws an Exception carrying the Error_NotValidRepeatType message.
		/// </summary>
		void AddEvent(string date, string title, string notes, string repeatType, string eventCategoryId, string frequency, string positionInMonth, bool isMondaySelected, bool isTuesdaySelected, bool isWednesdaySelected, bool isThursdaySelected, bool isFridaySelected, bool isSaturdaySelected, bool isSundaySelected, string startDate, string endDate);
		/// <summary>
		/// The id is the Guid string of an existing definition, and the edited definition keeps
		/// that id.
		/// </summary>
		void EditEvent(string eventDefinitionID, string date, string title, string notes, string repeatType, string eventCategoryId, string frequency, string positionInMonth, bool isMondaySelected, bool isTuesdaySelected, bool isWednesdaySelected, bool isThursdaySelected, bool isFridaySelected, bool isSaturdaySelected, bool isSundaySelected, string startDate, string endDate);
		EventDefinition CreateEvent(Guid? eventDefinitionID, string strDate, string strTitle, string strNotes, string strRepeatType, string strEventCategoryId, string strFrequency, string strPositionInMonth, bool isMondaySelected, bool isTuesdaySelected, bool isWednesdaySelected, bool isThursdaySelected, bool isFridaySelected, bool isSaturdaySelected, bool isSundaySelected, string strStartDate, string strEndDate);
		void RemoveEvent(string eventDefinitionID);
		string GetEventAnomalyAsXML(string eventDefinitionID, string date);
		void AddReplaceAnomaly(string eventDefinitionID, string date, string title, string notes);
		/// <summary>
		/// A remove anomaly on a date that already has a replace anomaly hides the replacement
		/// without dropping it, so DeleteRemoveAnomaly brings the replacement back.
		/// </summary>
		void AddRemoveAnomaly(string eventDefinitionID, string date);
		void DeleteRemoveAnomaly(string eventDefinitionID, string date);
		void DeleteReplaceAnomaly(string eventDefinitionID, string date);
		/// <summary>
		/// Gives one &lt;int&gt; element per day from startDate to endDate, both included, so 2 to
		/// 4 March yields three counts.
		/// </summary>
		string GetEventCountList(DateTime startDate, DateTime endDate);
		int GetEventCount(DateTime date);
		int GetEventAnomalyCount(DateTime date);
		string GetEventsAsXML(DateTime startDate, DateTime endDate);
		string SearchResultsAsXML(string query, bool isCaseSensitive);
		string GetEventRemoveAnomaliesAsXML(DateTime date, bool useHtmlEncoding);
		EventCollection GetEvents(DateTime date);
		EventCollection GetEvents(DateTime date, bool sort);
		EventCollection GetEvents(DateTime startDate, DateTime endDate);
		EventCollection GetEvents(DateTime startDate, DateTime endDate, bool sort);
		string GetEventDefinitionAsXML(string eventDefinitionID);
		RepeatType GetRepeatType(string eventDefinitionID);
		/// <summary>
		/// Lists None first and the other categories after it by name.
		/// </summary>
		string GetEventCategoriesAsXML();
		void AddEventCategory(string name, string colour, string icon);
		void EditEventCategory(string name, string colour, string icon);
		void RenameEventCategory(string oldName, string newName);
		void RemoveEventCategory(string name);
		IDataStore GetDataStore();
		void SaveDataStore();
	}
}
