/*
 * Checks which dates each repeat type produces, using Store.Dates to list one definition's
 * occurrences between two dates, and checks the counts, XML and EventFactory calls that build on
 * those occurrences.
 */
using System;
using System.Linq;
using Xunit;

namespace ElvaTro.DesktopCalendar.Tests
{
    public class OccurrenceTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test starts from a fresh calendar.
        /// </summary>
        private readonly DesktopCalendar calendar = new Store().Open();

        private string Dates(string id, int fromYear, int fromMonth, int fromDay, int toYear, int toMonth, int toDay)
        {
            return Store.Dates(calendar, id, new DateTime(fromYear, fromMonth, fromDay), new DateTime(toYear, toMonth, toDay));
        }

        [Fact]
        public void DailyRepeatsOnTheChosenWeekdaysOrEveryNDays()
        {
            // Day flags make a daily definition repeat on those weekdays instead of every N days.
            string weekdays = Store.Add(calendar, "2026-03-02", "Gym", "Daily", days: new[] { DayOfWeek.Monday, DayOfWeek.Wednesday });
            string everyThird = Store.Add(calendar, "2026-03-02", "Pills", "Daily", frequency: "3");

            Assert.Equal("2026-03-02 2026-03-04 2026-03-09 2026-03-11", Dates(weekdays, 2026, 3, 1, 2026, 3, 11));
            // Every third day from 2 March: 2, 5, 8, 11.
            Assert.Equal("2026-03-02 2026-03-05 2026-03-08 2026-03-11", Dates(everyThird, 2026, 3, 1, 2026, 3, 11));
        }

        [Fact]
        public void WeeklyRepeatsEveryNWeeksUntilItsEndDate()
        {
            string id = Store.Add(calendar, "2026-03-02", "Bins", "Weekly", frequency: "2", end: "2026-04-10");
            // Every second Monday from 2 March gives the 2nd, 16th and 30th; the next, 13 April,
            // is past the end date.
            Assert.Equal("2026-03-02 2026-03-16 2026-03-30", Dates(id, 2026, 3, 1, 2026, 5, 31));
        }

        [Fact]
        public void MonthlyRepeatsEveryNMonthsOrByPosition()
        {
            string everySecond = Store.Add(calendar, "2026-03-31", "Report", "Monthly", frequency: "2");
            string lastFriday = Store.Add(calendar, "2026-01-30", "Drinks", "Monthly", position: "LastOccurrence");

            // September and November have no 31st.
            Assert.Equal("2026-03-31 2026-05-31 2026-07-31", Dates(everySecond, 2026, 1, 1, 2026, 12, 31));
            // LastOccurrence keeps the start's weekday, Friday, and takes its last occurrence in
            // each month.
            Assert.Equal("2026-01-30 2026-02-27 2026-03-27 2026-04-24", Dates(lastFriday, 2026, 1, 1, 2026, 4, 30));
        }

        [Fact]
        public void YearlyRepeatsEachYear()
        {
            string id = Store.Add(calendar, "2024-02-29", "Leap", "Yearly", frequency: "1");
            // A 29 February start falls on the 28th in years with no 29th.
            Assert.Equal("2024-02-29 2025-02-28 2026-02-28", Dates(id, 2023, 1, 1, 2026, 12, 31));

            // A birthday carries its age, worked out afresh for each year that is asked for.
            string bob = Store.Add(calendar, "1990-05-03", "Bob", "Yearly", "Birthday", "1");
            calendar.GetEvents(new DateTime(2026, 1, 1), new DateTime(2027, 12, 31));
            // The age is the asked year less the birth year: 2026 minus 1990 gives 36, and 2027
            // gives 37.
            Assert.Equal(new[] { "Bob's (36)", "Bob's (37)" }, calendar.GetEvents(new DateTime(2026, 1, 1), new DateTime(2027, 12, 31))
                .Where(e => e.EventDefinitionId.ToString() == bob).Select(e => e.Title).ToArray());
            // The stored definition's title stays plain; the age is only on the generated events.
            Assert.Equal("Bob", calendar.GetDataStore().EventDefinitions[new Guid(bob)].Title);

            // With no start year, a birthday on 29 February falls on the 28th in other years.
            string leap = Store.Add(calendar, "2024-02-29", "Leap", "Yearly", "Birthday", "1");
            calendar.GetDataStore().EventDefinitions[new Guid(leap)].DateRange = new DateRange();
            Assert.Equal("2026-02-28", Dates(leap, 2026, 1, 1, 2026, 12, 31));
        }

        [Fact]
        public void CountsAndXmlFollowTheOccurrences()
        {
            Store.Add(calendar, "2026-03-02", "Gym", "Daily", frequency: "2");

            Assert.Equal(1, calendar.GetEventCount(new DateTime(2026, 3, 4)));
            // Every second day from 2 March falls on the 2nd and 4th, not the 5th.
            Assert.Equal(0, calendar.GetEventCount(new DateTime(2026, 3, 5)));
            Assert.Contains("<int>1</int>\n  <int>0</int>\n  <int>1</int>", calendar.GetEventCountList(new DateTime(2026, 3, 2), new DateTime(2026, 3, 4)).Replace("\r", ""));
            string xml = calendar.GetEventsAsXML(new DateTime(2026, 3, 1), new DateTime(2026, 3, 5));
            // Counting the title's appearances shows both Gym events in 1 to 5 March are written.
            Assert.Equal(2, xml.Split(new[] { "<Title>Gym</Title>" }, StringSplitOptions.None).Length - 1);
            Assert.Contains("<Date>2026-03-04 00:00:00</Date>", xml);
        }

        [Fact]
        public void TheNextEventsComeInDateOrder()
        {
            Store.Add(calendar, "2026-03-02", "Swim", "Weekly", frequency: "1");
            Store.Add(calendar, "2026-03-04", "Dentist");

            // Takes the next three events from 1 March across all definitions, merged into date
            // order.
            EventCollection next = EventFactory.CreateEvents(new DateTime(2026, 3, 1), 3, calendar.GetDataStore().EventDefinitions);

            Assert.Equal(new[] { "Swim 2", "Dentist 4", "Swim 9" }, next.Select(e => e.Title + " " + e.Date.Day).ToArray());
        }

        [Fact]
        public void TheFactoryKeepsToFrequencyActivityAndMaximum()
        {
            Store.Add(calendar, "2026-03-02", "Swim", "Weekly", frequency: "1");
            EventDefinition swim = calendar.GetDataStore().EventDefinitions.Single();
            DateRange march = new DateRange(new DateTime(2026, 3, 1), new DateTime(2026, 3, 31));

            swim.MaxOccurrences = 2;
            // March 2026 has five Mondays, but MaxOccurrences caps the events at 2.
            Assert.Equal(2, EventFactory.CreateEvents(march, calendar.GetDataStore().EventDefinitions, true).Count);
            swim.IsActive = false;
            Assert.Empty(EventFactory.CreateEvents(march, calendar.GetDataStore().EventDefinitions, true));
            swim.Frequency = 0;
            // The definition is still inactive here, yet a zero frequency still throws.
            Assert.Equal("Event frequency cannot be zero.", Assert.Throws<Exception>(() => EventFactory.CreateEvents(march, calendar.GetDataStore().EventDefinitions, true)).Message);
        }
    }
}
