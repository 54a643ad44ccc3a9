namespace ElvaTro.DesktopCalendar
{
	/// <summary>
	/// Method by which to export/import calendar data.
	/// </summary>
	public enum FileType
	{
		/// <summary>
		/// Native proprietary data file.
		/// </summary>
		Data,
		/// <summary>
		/// Plain text table.
		/// </summary>
		Text,
		/// <summary>
		/// Hyper text markup language.
		/// </summary>
		HTML,
		/// <summary>
		/// Comma-delimited file suitable for import via Microsoft Outlook.
		/// </summary>
		CSV,
		/// <summary>
		/// Proprietary data file containing list of categories and their colours.
		/// </summary>
		Categories
	}
}
