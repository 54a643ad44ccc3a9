namespace ElvaTro.DesktopCalendar
{
	/// <summary>
	/// Type of calendar to render in HTML export.
	/// </summary>
	public enum HtmlAppearance
	{
		/// <summary>
		/// List of events, similar to a plain text export.
		/// </summary>
		List,
		/// <summary>
		/// Monthly calendar contained in one page.
		/// </summary>
		MonthSinglePage,
		/// <summary>
		/// Monthly calendars spanning multiple pages.
		/// </summary>
		MonthMultiplePages,
		/// <summary>
		/// Yearly calendar contained in one page.
		/// </summary>
		Year
	}
}
