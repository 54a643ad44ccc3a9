namespace ElvaTro.DesktopCalendar
{
	/// <summary>
	/// Type of recurrence used to obtain date of event.
	/// </summary>
	public enum PositionInMonth
	{
		/// <summary>
		/// First occurence of day of week.
		/// </summary>
		FirstOccurrence,
		/// <summary>
		/// Second occurence of day of week.
		/// </summary>
		SecondOccurrence,
		/// <summary>
		/// Third occurence of day of week.
		/// </summary>
		ThirdOccurrence,
		/// <summary>
		/// Fourth occurence of day of week.
		/// </summary>
		FourthOccurrence,
		/// <summary>
		/// Fifth occurence of day of week.
		/// </summary>
		FifthOccurrence,
		/// <summary>
		/// Last occurence of day of week.
		/// </summary>
		LastOccurrence,
		/// <summary>
		/// First day of the month.
		/// </summary>
		FirstDay,
		/// <summary>
		/// Last day of the month.
		/// </summary>
		LastDay
	}
}
