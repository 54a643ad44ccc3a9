namespace ElvaTro.DesktopCalendar
{
    /// <summary>
    /// Categories that events from a legacy .dat file are imported into.
    /// </summary>
    public static class Constant
    {
        public const string CATEGORY_STANDARD_ID = "None";
        public const string CATEGORY_BIRTHDAYS_ID = Constants.BirthdayCategory;
        public const string CATEGORY_ANNIVERSARIES_ID = Constants.AnniversaryCategory;
        public const string CATEGORY_PUBLIC_HOLIDAY_ID = Constants.PublicHolidayCategory;
    }
}
