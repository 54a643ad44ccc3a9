using System;
using System.Globalization;

namespace ElvaTro.DesktopCalendar
{
    /// <summary>
    /// In most cases this class provides more efficient alternatives for 
    /// existing .Net features (particularly around exception handling) - 
    /// note these functions are not threadsafe, methods do not
    /// stop a user from providing an invalid DateTime value, and
    /// CultureInfo is ignored unless stated otherwise.
    /// </summary>
    public static class DateHelperFunctions
    {
        /// <summary>
        /// The format in which the data file stores dates, times included.
        /// </summary>
        public const string XmlDateFormat = "yyyy-MM-dd HH:mm:ss";

        /// <summary>
        /// This method checks if date is 7 days from the end of the month
        /// </summary>
        /// <param name="date">Date to check</param>
        /// <returns>True if date plus 7 days is in a different month, otherwise False.</returns>
        public static bool IsLastWeekInMonth(DateTime date)
        {
            // This is true for any day within the last seven days of the month. For example, 25
            // Sep plus 7 is 2 Oct, so it is true, while 23 Sep plus 7 is 30 Sep, so it is false.
            return date.AddDays(7).Month != date.Month;
        }

        /// <summary>
        /// This method checks if date is the first day of the month.
        /// </summary>
        /// <param name="date">Date to check</param>
        /// <returns>True if date is the first of the month, otherwise False.</returns>
        public static bool IsFirstDayOfMonth(DateTime date)
        {
            return date.Day == 1;
        }

        /// <summary>
        /// This method checks if date is the last day of the month.
        /// </summary>
        /// <param name="date">Date to check</param>
        /// <returns>True if is last day, otherwise False.</returns>
        public static bool IsLastDayOfMonth(DateTime date)
        {
            return DateTime.DaysInMonth(date.Year, date.Month) == date.Day;
        }

        /// <summary>
        /// This method converts date to the first day of its month.
        /// </summary>
        /// <param name="date">Date to check</param>
        /// <returns>First day of month.</returns>
        public static DateTime GetFirstDayOfMonth(DateTime date)
        {
            // The hour, minute and second are kept, but milliseconds are dropped.
            return new DateTime(date.Year, date.Month, 1, date.Hour, date.Minute, date.Second);
        }

        /// <summary>
        /// This method converts date to the last day of its month.
        /// </summary>
        /// <param name="date">Date to check</param>
        /// <returns>Last day of month.</returns>
        public static DateTime GetLastDayOfMonth(DateTime date)
        {
            return new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month), date.Hour, date.Minute, date.Second);
        }

        /// <summary>
        /// This method returns the first instance of dayOfWeek in date.
        /// </summary>
        /// <param name="date">Date to check</param>
        /// <param name="dayOfWeek">Day of the week to check for</param>
        /// <returns>First instance of given day of the week in the month</returns>
        public static DateTime GetFirstInstanceOfWeekDayInMonth(DateTime date, DayOfWeek dayOfWeek)
        {
            date = GetFirstDayOfMonth(date);
            // This loop runs at most six times, because every weekday appears within the first
            // seven days of a month.
            while (date.DayOfWeek != dayOfWeek)
                date = date.AddDays(1);
            return date;
        }

        /// <summary>
        /// This method returns the last instance of dayOfWeek in date
        /// </summary>
        /// <param name="date">Date to check</param>
        /// <param name="dayOfWeek">Day of the week to check for</param>
        /// <returns>Last instance of given day of the week in the month</returns>
        public static DateTime GetLastInstanceOfWeekDayInMonth(DateTime date, DayOfWeek dayOfWeek)
        {
            date = GetLastDayOfMonth(date);
            while (date.DayOfWeek != dayOfWeek)
                date = date.AddDays(-1);
            return date;
        }

        /// <summary>
        /// This method returns position in month for date, with any value dates in the remainder bracket truncated to the 
        /// 'fifth  occurrence' .e.g. 30th Sep becomes 'Fifth Occurrence'.
        /// </summary>
        /// <param name="date">Date from which to get position in month</param>
        /// <returns>Position within month</returns>
        public static PositionInMonth ConvertDateToMonthPosition(DateTime date)
        {
            // The day is divided into seven-day blocks, so days 1-7 give 0, days 8-14 give 1, and
            // days 29-31 give 4. The cast relies on the enum's occurrence members using these
            // numbers in this order.
            return (PositionInMonth)((date.Day - 1) / 7);
        }

        /// <summary>
        /// This method adds months to date without rounding back. E.g. date = 1st March, adding 1 month
        /// results in 1st April instead of adding 31 days. Likewise 31st March adding 1 month = 30th April, etc. (option to add months via AddMonths)
        /// </summary>
        /// <param name="date">Date from which to get position in month</param>
        /// <param name="months">Amount of months to add</param>
        /// <returns>Modified date</returns>
        public static DateTime AddMonthsWithoutRounding(DateTime date, int months)
        {
            DateTime dateTmp = date.AddMonths(months);
            // If the target month is too short for the original day, the same step in months is
            // added again until a month is long enough. For example, 31 Jan plus 1 skips Feb and
            // gives 31 Mar.
            while (DateTime.DaysInMonth(dateTmp.Year, dateTmp.Month) < date.Day)
            {
                dateTmp = dateTmp.AddMonths(months);
            }

            // Any time of day on the input is dropped from the result.
            return new DateTime(dateTmp.Year, dateTmp.Month, date.Day);
        }

        /// <summary>
        /// This method returns the date corresponding to dayOfWeek in positionInMonth
        /// e.g. First occurrence of a 'Saturday' in date date's month
        /// </summary>
        /// <param name="dateTime">Date's month to search</param>
        /// <param name="positionInMonth">Position within month to search</param>
        /// <param name="dayOfWeek">Day of week to look for</param>
        /// <returns>Correct month/position/day date</returns>
        public static DateTime GetPositionInMonth(DateTime dateTime, PositionInMonth positionInMonth, DayOfWeek dayOfWeek)
        {
            switch (positionInMonth)
            {
                case PositionInMonth.FirstOccurrence:
                case PositionInMonth.SecondOccurrence:
                case PositionInMonth.ThirdOccurrence:
                case PositionInMonth.FourthOccurrence:
                case PositionInMonth.FifthOccurrence:
                    DateTime firstDayInMonth = GetFirstInstanceOfWeekDayInMonth(dateTime, dayOfWeek);
                    // The Nth occurrence is the first occurrence plus N weeks, so the Fifth gives
                    // first + 28 days.
                    DateTime DesiredPositionInMonth = firstDayInMonth.AddDays((int)positionInMonth * 7);

                    // When the month has no such occurrence, for example no fifth Monday, the
                    // search moves on to later months until one does. The result can therefore
                    // fall in a later month than the input.
                    while (DesiredPositionInMonth.Month != dateTime.Month)
                    {
                        dateTime = dateTime.AddMonths(1);
                        DesiredPositionInMonth = GetFirstInstanceOfWeekDayInMonth(dateTime, dayOfWeek).AddDays((int)positionInMonth * 7);
                    }

                    dateTime = DesiredPositionInMonth;
                    break;
                case PositionInMonth.LastOccurrence:
                    dateTime = GetLastInstanceOfWeekDayInMonth(dateTime, dayOfWeek);
                    break;
                case PositionInMonth.FirstDay:
                    dateTime = GetFirstDayOfMonth(dateTime);
                    break;
                case PositionInMonth.LastDay:
                    dateTime = GetLastDayOfMonth(dateTime);
                    break;
                // For any other value, the input is returned unchanged.
                default:
                    break;
            }

            return dateTime;
        }

        /// <summary>
        /// This method implements DateTime.TryParseExact
        /// </summary>
        /// <param name="text">Value to convert to DateTime</param>
        /// <param name="format">Date time format</param>
        /// <returns>A DateTime value if conversion is successful, otherwise null</returns>
        public static DateTime? TryParseExact(string text, string format)
        {
            DateTime tmpResult;

            // Note: if TryParseExact == false then tmpResult = DateTime.MinValue;
            if (DateTime.TryParseExact(text, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out tmpResult) == true)
                return tmpResult;
            else
                return null;
        }

        /// <summary>
        /// This method pre-pends or post-pends a suffix to day. Note that only day is affected.
        /// 10 => 10th 
        /// 13 => 13th
        /// </summary>
        /// <param name="day">The day that requires a suffix</param>
        /// <returns>day + suffix string</returns>
        public static string AddDateSuffix(int day)
        {
            return day.ToString() + GetDateSuffix(day);
        }

        /// <summary>
        /// This method returns the appropriate suffix for day
        /// </summary>
        /// <param name="day">The day that requires a suffix</param>
        /// <returns>A suffix string</returns>
        public static string GetDateSuffix(int day)
        {
            // Days 11 to 20 always take "th", so that 11, 12 and 13 do not become "st", "nd" or
            // "rd". For example, 21 gives "st", 12 gives "th" and 23 gives "rd".
            if ((day < 11 || day > 20))
            {
                switch (day % 10)
                {
                    case 1:
                        return "st";
                    case 2:
                        return "nd";
                    case 3:
                        return "rd";
                }
            }
            return "th";
        }

        /// <summary>
        /// This method implements date.ToString(format) and replaces the day suffix marker
        /// in the result with the suffix for the day part of date.
        /// </summary>
        /// <param name="date">Date to convert</param>
        /// <param name="format">Date to string conversion format</param>
        /// <returns>Custom formatted date as a string</returns>
        public static string CustomToString(DateTime date, string format)
        {
            string result = date.ToString(format);
            // The format should produce "|dth" as literal text for this marker to be found and
            // replaced. For example, a result of "3|dth" becomes "3rd".
            if (result.Contains("|dth"))
            {
                result = result.Replace("|dth", DateHelperFunctions.GetDateSuffix(date.Date.Day));
            }
            return result;
        }
    }
}
