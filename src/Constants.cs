namespace ElvaTro.DesktopCalendar
{
    /// <summary>
    /// Names of the categories that the exports treat apart from the repeat types.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// The protected birthday category, as EventCategoryCollection.PopulateWithProtected names it.
        /// </summary>
        public const string BirthdayCategory = "Birthday";
        /// <summary>
        /// The protected anniversary category, as EventCategoryCollection.PopulateWithProtected names it.
        /// </summary>
        public const string AnniversaryCategory = "Anniversary";
        public const string PublicHolidayCategory = "Holiday";
    }
}
