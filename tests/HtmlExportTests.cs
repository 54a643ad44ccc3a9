using System;
using System.IO;
using Xunit;

namespace ElvaTro.DesktopCalendar.Tests
{
    public class HtmlExportTests
    {
        private static readonly string NL = Environment.NewLine;

        [Fact]
        public void AnExternalStyleSheetCarriesTheCategoryColour()
        {
            Store store = new Store();
            DesktopCalendar calendar = store.Open();
            Store.Add(calendar, "2026-05-03", "Bob", "Yearly", "Birthday", "1");

            new ExportToHtml(1, HtmlAppearance.List, false) { FilePath = store.File("cal.htm") }
                .Export(new DateRange(new DateTime(2026, 1, 1), new DateTime(2026, 12, 31)), true, true, true, true, true, true, true, true, calendar.GetDataStore());

            Assert.Contains(".Birthday" + NL + "{" + NL + "    background-color: #9ef3f7;" + NL + "}", File.ReadAllText(store.File("cal.css")));
        }
    }
}
