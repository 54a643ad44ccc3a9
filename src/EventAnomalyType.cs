namespace ElvaTro.DesktopCalendar
{
	/// <summary>
	/// Identifies the type of event anomaly and its status.
	/// </summary>
	public enum EventAnomalyType
	{
		/// <summary>
		/// No anomaly exists, method indeterminate.
		/// </summary>
		None,
		/// <summary>
		/// Event has been removed.
		/// </summary>
		Remove,
		/// <summary>
		/// Event has been replaced
		/// </summary>
		Replace
	}
}
