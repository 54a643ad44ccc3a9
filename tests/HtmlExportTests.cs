/*
 * Checks the HTML export in its four appearances, the category colours it writes, and the HTML
 * encoding of titles and notes. Expected text is built with Environment.NewLine because the pages'
 * layout lines are compared as written.
 */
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

            // With the third argument false the styles go to cal.css beside the page; the other
            // test passes true and finds an inline style block.
            new ExportToHtml(1, HtmlAppearance.List, false) { FilePath = store.File("cal.htm") }
                .Export(new DateRange(new DateTime(2026, 1, 1), new DateTime(2026, 12, 31)), true, true, true, true, true, true, true, true, calendar.GetDataStore());

            // The Birthday category becomes a class carrying its colour as background.
            Assert.Contains(".Birthday" + NL + "{" + NL + "    background-color: #9ef3f7;" + NL + "}", File.ReadAllText(store.File("cal.css")));
        }

        [Fact]
        public void EachAppearanceWritesItsPagesWithEncodedTitles()
        {
            Store store = new Store();
            DesktopCalendar calendar = store.Open();
            Store.Add(calendar, "2026-03-10", "Tom & Jerry", notes: "<cartoon>");
            Store.Add(calendar, "2026-04-02", "Easter <prep>");
            DateRange spring = new DateRange(new DateTime(2026, 3, 1), new DateTime(2026, 4, 30));
            Func<HtmlAppearance, string, string> export = (appearance, name) =>
            {
                new ExportToHtml(1, appearance, true) { FilePath = store.File(name + ".htm") }.Export(spring, true, true, true, true, true, true, true, true, calendar.GetDataStore());
                return File.ReadAllText(store.File(name + ".htm"));
            };

            string list = export(HtmlAppearance.List, "list");
            Assert.Contains("<style type=\"text/css\">", list);
            Assert.Contains("<div class=\"title\">Tom &amp; Jerry</div>", list);
            Assert.Contains("<div class=\"notes\">&lt;cartoon&gt;</div>", list);

            string month = export(HtmlAppearance.MonthSinglePage, "month");
            // In the month grid an event sits under its day label, with its category name as the
            // div's class.
            Assert.Contains("<div class=\"daylabel\">10</div>" + NL + "                    <div class=\"None\">Tom &amp; Jerry</div>", month);
            Assert.Contains("<div class=\"None\">Easter &lt;prep&gt;</div>", month);

            string first = export(HtmlAppearance.MonthMultiplePages, "pages");
            // With multiple pages the first page holds March only.
            Assert.DoesNotContain("Easter", first);
            // The second month goes to a file named after the first page with _2.html inserted
            // before .htm.
            Assert.Contains("<div class=\"None\">Easter &lt;prep&gt;</div>", File.ReadAllText(store.File("pages_2.html.htm")));

            string year = export(HtmlAppearance.Year, "year");
            // The year view labels the weekday columns.
            Assert.Contains("<th class=\"dayname\"", year);
            // The month label takes one column, as its header does, so the days stay under their names.
            Assert.Contains("<td class=\"heading\" align=\"center\">", year);
            Assert.Contains("<div class=\"None\">Tom &amp; Jerry</div>", year);
        }
    }
}
