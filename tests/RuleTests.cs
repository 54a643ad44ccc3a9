/*
 * Checks DateRange and the date helper functions directly, without opening a data folder. The
 * first test covers how ranges with open ends intersect and contain dates, and that an open range
 * survives an XML round trip. The second test covers month stepping, the nth weekday of a month,
 * day suffixes and custom formatting.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Xunit;

namespace ElvaTro.DesktopCalendar.Tests
{
    public class RuleTests
    {
        [Fact]
        public void DateRangesIntersectAndContainWithOpenEnds()
        {
            DateRange march = new DateRange(new DateTime(2026, 3, 1), new DateTime(2026, 3, 31));
            DateRange fromMarch = new DateRange(new DateTime(2026, 3, 1), null);

            // A DateRange built with no dates is open at both ends, so it intersects any range.
            Assert.True(new DateRange().Intersects(march));
            Assert.True(fromMarch.Intersects(new DateRange(new DateTime(2030, 1, 1), new DateTime(2030, 1, 2))));
            Assert.False(fromMarch.Intersects(new DateRange(new DateTime(2026, 2, 1), new DateTime(2026, 2, 28))));
            // The end date covers its whole day, so 23:00 on 31 March still falls inside a range
            // ending 31 March.
            Assert.True(march.Contains(new DateTime(2026, 3, 31, 23, 0, 0)));
            Assert.False(march.Contains(new DateTime(2026, 4, 1)));
            // A start of 09:00 still contains midnight of the same day, so the start is compared
            // by date rather than by time.
            Assert.True(new DateRange(new DateTime(2026, 3, 1, 9, 0, 0), null).Contains(new DateTime(2026, 3, 1)));
            Assert.Throws<ArgumentException>(() => new DateRange(new DateTime(2026, 3, 2), new DateTime(2026, 3, 1)));

            // An open range is written as an empty element and must read back as one.
            XmlSerializer serializer = new XmlSerializer(typeof(DateRange));
            StringWriter written = new StringWriter();
            serializer.Serialize(written, new DateRange());
            Assert.True(((DateRange)serializer.Deserialize(new StringReader(written.ToString()))).IsOpenRange());
        }

        [Fact]
        public void DateHelpersStepMonthsPositionsAndSuffixes()
        {
            // Adding one month to 31 January gives 31 March rather than 28 February, and the time
            // of day is dropped.
            Assert.Equal(new DateTime(2026, 3, 31), DateHelperFunctions.AddMonthsWithoutRounding(new DateTime(2026, 1, 31, 10, 30, 0), 1));
            // February 2026 has four Mondays, so the fifth is looked for in March.
            Assert.Equal(new DateTime(2026, 3, 30), DateHelperFunctions.GetPositionInMonth(new DateTime(2026, 2, 10), PositionInMonth.FifthOccurrence, DayOfWeek.Monday));
            // 11, 12 and 13 take "th" even though they end in 1, 2 and 3, while 21 goes back to
            // "st".
            Assert.Equal("st nd rd th th th st", string.Join(" ", new[] { 1, 2, 3, 11, 12, 13, 21 }.Select(DateHelperFunctions.GetDateSuffix)));
            // The quoted part yields the day with its suffix, "3rd", and MM stays a zero-padded
            // month.
            Assert.Equal("3rd/03", DateHelperFunctions.CustomToString(new DateTime(2026, 3, 3), "d'|dth'/MM"));
        }
    }
}
