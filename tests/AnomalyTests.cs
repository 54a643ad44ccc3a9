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
            Assert.Null(store.Open().GetEventAnomalyAsXML(id, "2026-01-12"));
        }
    }
}
