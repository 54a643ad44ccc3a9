namespace ElvaTro.DesktopCalendar
{
    /// <summary>
    /// Element and attribute names, and formats, of the data file's XML, as EventDefinition and
    /// EventAnomaly write them.
    /// </summary>
    public static class XmlNames
    {
        public const string EventDefinitionId = "ID";
        public const string EventIsActiveAttribute = "IsActive";
        public const string EventDate = "Date";
        public const string EventTitle = "Title";
        public const string EventNotes = "Notes";
        public const string EventRepeatType = "RepeatType";
        public const string EventEventCategoryId = "EventCategoryReference";
        public const string StartDate = "StartDate";
        public const string EndDate = "EndDate";
        /// <summary>
        /// The hyphenated form that the Guid constructor parses back.
        /// </summary>
        public const string DefaultGuidFormat = "D";
        public const string DateXMLFormat = DateHelperFunctions.XmlDateFormat;
    }
}
