namespace ElvaTro.DesktopCalendar
{
	/// <summary>
	/// Type of event determined by occurrence properties.
	/// </summary>
	public enum RepeatType
	{
		/// <summary>
		/// A one-off event.
		/// </summary>
		None,
		/// <summary>
		/// An event that occurs every X days.
		/// </summary>
		Daily,
		/// <summary>
		/// An event that occurs every X weeks.
		/// </summary>
		Weekly,
		/// <summary>
		/// An event that occurs monthly.
		/// </summary>
		Monthly,
		/// <summary>
		/// An event that occurs every Y years.
		/// </summary>
		Yearly
	}
}
