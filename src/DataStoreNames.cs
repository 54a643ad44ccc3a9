namespace ElvaTro.DesktopCalendar
{
    /// <summary>
    /// Names used in the data store's XML, grouped by the type that writes them.
    /// </summary>
    public static class DataStoreNames
    {
        /// <summary>
        /// Names written by Event.
        /// </summary>
        public static class Event
        {
            /// <summary>
            /// The same element name that EventAnomaly writes.
            /// </summary>
            public const string EventAnomalyType = "AnomalyType";
        }
    }
}
