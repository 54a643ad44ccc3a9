/*
 * Checks how replace and remove anomalies change single occurrences of a weekly definition
 * starting Monday 5 January 2026, whose occurrences fall on the 12th and the 19th. A replace
 * anomaly swaps the title and notes for one date, a remove anomaly hides a date, and deleting each
 * kind brings back what lay under it.
 */
using System;
using System.Linq;
using Xunit;

namespace ElvaTro.DesktopCalendar.Tests
{
    public class AnomalyTests
    {
        [Fact]
        public void DeleteReplaceAnomalyRestoresTheDefinition()
        {
            Store store = new Store();
            DesktopCalendar calendar = store.Open();
            string id = Store.Add(calendar, "2026-01-05", "Swim", "Weekly", frequency: "1");
            calendar.AddReplaceAnomaly(id, "2026-01-12", "Swim late", "bring a towel");

            calendar.DeleteReplaceAnomaly(id, "2026-01-12");

            Event swim = calendar.GetEvents(new DateTime(2026, 1, 12)).Single();
            Assert.Equal("Swim", swim.Title);
            Assert.Equal(EventAnomalyType.None, swim.AnomalyType);
            // A second calendar opened over the same store finds no anomaly, so the deletion
            // reached the saved file.
            Assert.Null(store.Open().GetEventAnomalyAsXML(id, "2026-01-12"));
        }

        [Fact]
        public void OneOccurrenceIsReplacedRemovedAndBroughtBack()
        {
            DesktopCalendar calendar = new Store().Open();
            string id = Store.Add(calendar, "2026-01-05", "Swim", "Weekly", frequency: "1");
            DateTime replaced = new DateTime(2026, 1, 12), removed = new DateTime(2026, 1, 19);

            calendar.AddReplaceAnomaly(id, "2026-01-12", "Swim late", "bring a towel");
            Assert.Contains("<Title>Swim late</Title>", calendar.GetEventAnomalyAsXML(id, "2026-01-12"));
            Assert.Equal("Swim late", calendar.GetEvents(replaced).Single().Title);

            calendar.AddRemoveAnomaly(id, "2026-01-19");
            // The 12th already carries a replacement, so this remove anomaly lies over it.
            calendar.AddRemoveAnomaly(id, "2026-01-12");
            Assert.Empty(calendar.GetEvents(removed));
            Assert.Empty(calendar.GetEvents(replaced));
            // The removed occurrence no longer shows as an event but still counts as one anomaly
            // on its date.
            Assert.Equal(1, calendar.GetEventAnomalyCount(removed));
            Assert.Contains("<AnomalyType>Remove</AnomalyType>", calendar.GetEventRemoveAnomaliesAsXML(removed, false));

            calendar.DeleteRemoveAnomaly(id, "2026-01-19");
            calendar.DeleteRemoveAnomaly(id, "2026-01-12");
            Assert.Equal(EventAnomalyType.None, calendar.GetEvents(removed).Single().AnomalyType);
            Event back = calendar.GetEvents(replaced).Single();
            Assert.Equal("Swim late", back.Title);
            // Deleting the remove anomaly uncovers the replacement, not the definition's own
            // title.
            Assert.Equal(EventAnomalyType.Replace, back.AnomalyType);

            // Deleting the replacement itself removes it.
            EventController.DeleteEventAnomaly(new Guid(id), replaced, calendar.GetDataStore());
            Assert.Equal("Swim", calendar.GetEvents(replaced).Single().Title);
        }
    }
}
