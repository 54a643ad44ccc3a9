/*
 * Round-trips event definitions through the export and import classes and checks each export
 * format's exact text. Each test builds its own stores, passes a date range and eight flags to
 * Export or Import, and reads the result back from the written file or from a second calendar
 * opened over the target store. The XML data file keeps definition ids, so a re-import can match
 * definitions the target already holds.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace ElvaTro.DesktopCalendar.Tests
{
    public class ExportImportTests
    {
        /// <summary>
        /// Range for calls that should keep to 2026; calls passing new DateRange() still take the
        /// 1980 birthday.
        /// </summary>
        private static readonly DateRange Year2026 = new DateRange(new DateTime(2026, 1, 1), new DateTime(2026, 12, 31));

        /// <summary>
        /// Titles are sorted so the comparison does not depend on the order the store keeps
        /// definitions in.
        /// </summary>
        private static string[] Titles(Store store)
        {
            return store.Open().GetDataStore().EventDefinitions.Select(d => d.Title).OrderBy(t => t).ToArray();
        }

        /// <summary>
        /// Adds a one-off Dentist with repeat type and category None, a yearly Birthday-category
        /// Bob and a weekly Swim.
        /// </summary>
        private static DesktopCalendar OneOfEachKind(Store store)
        {
            DesktopCalendar calendar = store.Open();
            Store.Add(calendar, "2026-03-10", "Dentist");
            Store.Add(calendar, "1980-05-03", "Bob", "Yearly", "Birthday", "1");
            Store.Add(calendar, "2026-01-05", "Swim", "Weekly", frequency: "1");
            return calendar;
        }

        [Fact]
        public void ADataFileCarriesTheDefinitionsIntoAnotherStore()
        {
            Store from = new Store();
            DesktopCalendar source = OneOfEachKind(from);
            ExportToDat export = new ExportToDat { FilePath = from.File("all.xml") };
            export.Export(new DateRange(), true, true, true, true, true, true, true, true, source.GetDataStore());
            Assert.Equal(3, export.ExportCount);

            Store to = new Store();
            DesktopCalendar target = to.Open();
            ImportFromDat import = new ImportFromDat { FilePath = from.File("all.xml") };
            import.Import(new DateRange(), true, true, true, true, true, true, true, true, false, target.GetDataStore());
            Assert.Equal(new[] { "Bob", "Dentist", "Swim" }, Titles(to));
            // The ids written by ExportToDat come back unchanged.
            Assert.Equal(source.GetDataStore().EventDefinitions.Select(d => d.EventDefinitionId), to.Open().GetDataStore().EventDefinitions.Select(d => d.EventDefinitionId));

            string id = target.GetDataStore().EventDefinitions.First(d => d.Title == "Dentist").EventDefinitionId.ToString();
            target.EditEvent(id, "2026-03-11", "Dentist moved", null, "None", "None", null, null, false, false, false, false, false, false, false, null, null);
            import.Import(new DateRange(), true, true, true, true, true, true, true, true, true, target.GetDataStore());
            // With the tenth flag true the import leaves definitions whose ids the store already
            // has, so the edited Dentist survives and nothing counts as imported.
            Assert.Equal(0, import.ImportCount);
            Assert.Equal(new[] { "Bob", "Dentist moved", "Swim" }, Titles(to));
            import.Import(new DateRange(), true, true, true, true, true, true, true, true, false, target.GetDataStore());
            // With it false all three are written over the store's copies, undoing the edit.
            Assert.Equal(3, import.ImportCount);
            Assert.Equal(new[] { "Bob", "Dentist", "Swim" }, Titles(to));
        }

        [Fact]
        public void DataFileFlagsFilterByRepeatTypeAndCategory()
        {
            Store from = new Store();
            DesktopCalendar source = OneOfEachKind(from);
            ExportToDat export = new ExportToDat { FilePath = from.File("some.xml") };
            // Clearing the third and sixth flags, together with the 2026 range, leaves only
            // Dentist of the three.
            export.Export(Year2026, true, true, false, true, true, false, true, true, source.GetDataStore());
            Assert.Equal(1, export.ExportCount);
            new ExportToDat { FilePath = from.File("all.xml") }.Export(new DateRange(), true, true, true, true, true, true, true, true, source.GetDataStore());

            Store to = new Store();
            new ImportFromDat { FilePath = from.File("some.xml") }.Import(new DateRange(), true, true, true, true, true, true, true, true, false, to.Open().GetDataStore());
            Assert.Equal(new[] { "Dentist" }, Titles(to));
            Store other = new Store();
            // Clearing the first and sixth flags on import leaves Dentist and Bob out, so only
            // Swim arrives.
            new ImportFromDat { FilePath = from.File("all.xml") }.Import(new DateRange(), false, true, true, true, true, false, true, true, false, other.Open().GetDataStore());
            Assert.Equal(new[] { "Swim" }, Titles(other));
        }

        [Fact]
        public void AnOlderDatFileCanLeaveBirthdaysOut()
        {
            Store store = new Store();
            File.WriteAllText(store.File("old.dat"), "//  03/05/1980,0{^Bob\r\n//  10/06/2026,0{Meeting\r\n//  01/07/2026,0{&Gym\r\n");
            // The cleared sixth flag drops the '^' birthday record; the other two records are
            // kept.
            new ImportFromDat { FilePath = store.File("old.dat") }.Import(new DateRange(), true, true, true, true, true, false, true, true, false, store.Open().GetDataStore());
            Assert.Equal(new[] { "Gym", "Meeting" }, Titles(store));
        }

        [Fact]
        public void CsvExportQuotesEachCellAndDropsAColumnWithNoHeader()
        {
            Store store = new Store();
            DesktopCalendar calendar = store.Open();
            Store.Add(calendar, "2026-03-10", "Say \"hi\"", notes: "left out");

            // The null third header drops that column from the output, and the notes 'left out'
            // appear nowhere in the file.
            ExportToCsv export = new ExportToCsv("Date", "Title", null, "Category") { FilePath = store.File("out.csv") };
            export.Export(Year2026, true, true, true, true, true, true, true, true, calendar.GetDataStore());

            string date = new DateTime(2026, 3, 10).ToShortDateString();
            // Each cell is quoted and the quotes inside the title are doubled; the date follows
            // the current culture's short date format.
            Assert.Equal(new[] { "\"Date\",\"Title\",\"Category\"", "\"" + date + "\",\"Say \"\"hi\"\"\",\"None\"" }, File.ReadAllLines(store.File("out.csv")));
            Assert.Equal(1, export.ExportCount);
        }

        [Fact]
        public void CsvImportMapsColumnsReadsTheDateFormatAndSkipsRowsOutOfRange()
        {
            Store store = new Store();
            IDataStore dataStore = store.Open().GetDataStore();
            // The header row is skipped; the quoted notes cell keeps its comma, and the empty
            // notes cells of the other rows read as null.
            File.WriteAllText(store.File("in.csv"), "Subject,When,Details\nLunch,03/05/2026,\"with Ann, Bo\"\nDinner,12/05/2026,\nOld,01/01/2020,\n");

            // Date from column 1, title from 0, notes from 2, and -1 for a column left unmapped;
            // the last argument picks the date format, 1 reading 03/05/2026 as 3 May.
            ImportFromCsv british = new ImportFromCsv(1, 0, 2, -1, 1) { FilePath = store.File("in.csv") };
            british.Import(Year2026, true, true, true, true, true, true, true, true, false, dataStore);
            // Format 3 reads the same text month first, so 03/05/2026 becomes 5 March.
            new ImportFromCsv(1, 0, 2, -1, 3) { FilePath = store.File("in.csv") }.Import(Year2026, true, true, true, true, true, true, true, true, false, dataStore);

            // The 2020 row falls outside Year2026, so each import takes two rows.
            Assert.Equal(2, british.ImportCount);
            EventDefinition[] read = store.Open().GetDataStore().EventDefinitions.ToArray();
            // Definitions come back in the order they were added: the day-first import, then the
            // month-first one.
            Assert.Equal(new[] { "Lunch 05-03", "Dinner 05-12", "Lunch 03-05", "Dinner 12-05" }, read.Select(d => d.Title + " " + d.Date.ToString("MM-dd")).ToArray());
            Assert.Equal("with Ann, Bo", read[0].Notes);
            Assert.Null(read[1].Notes);
        }

        [Fact]
        public void CsvImportThrowsOnAHeaderOnlyAndOnADateThatDoesNotParse()
        {
            Store store = new Store();
            IDataStore dataStore = store.Open().GetDataStore();
            File.WriteAllText(store.File("header.csv"), "Subject,When\n");
            File.WriteAllText(store.File("bad.csv"), "Subject,When\nLunch,someday\n");

            Assert.Equal("There are no records to import.", Assert.Throws<Exception>(() =>
                new ImportFromCsv(1, 0, -1, -1, 1) { FilePath = store.File("header.csv") }.Import(Year2026, true, true, true, true, true, true, true, true, false, dataStore)).Message);
            Assert.Equal("Unable to parse the date.", Assert.Throws<Exception>(() =>
                new ImportFromCsv(1, 0, -1, -1, 1) { FilePath = store.File("bad.csv") }.Import(Year2026, true, true, true, true, true, true, true, true, false, dataStore)).Message);
            // Neither failing import leaves a definition in the store.
            Assert.Empty(store.Open().GetDataStore().EventDefinitions);
        }

        [Fact]
        public void TextExportWritesALineAnEventAndLeavesBirthdaysOut()
        {
            Store store = new Store();
            DesktopCalendar calendar = store.Open();
            Store.Add(calendar, "2026-03-10", "Lunch", notes: "at noon");
            Store.Add(calendar, "2026-03-11", "Tea");
            Store.Add(calendar, "1980-03-12", "Bob", "Yearly", "Birthday", "1");

            ExportToText export = new ExportToText { FilePath = store.File("out.txt") };
            // The cleared sixth flag keeps Bob's birthday out of the file.
            export.Export(Year2026, true, true, true, true, true, false, true, true, calendar.GetDataStore());

            // Each line is short date, title and notes, and a definition with no notes ends after
            // its title with no trailing comma.
            Assert.Equal(new[] { new DateTime(2026, 3, 10).ToShortDateString() + ",Lunch,at noon", new DateTime(2026, 3, 11).ToShortDateString() + ",Tea" }, File.ReadAllLines(store.File("out.txt")));
        }

        [Fact]
        public void RssExportWritesAnItemAnOccurrence()
        {
            Store store = new Store();
            DesktopCalendar calendar = store.Open();
            // Weekly from Monday 2 March ending on the 9th gives two occurrences, the 2nd and the
            // 9th.
            string id = Store.Add(calendar, "2026-03-02", "Swim & sauna", "Weekly", frequency: "1", end: "2026-03-09", notes: "pool <café>");

            ExportToRss export = new ExportToRss { FilePath = store.File("out.rss") };
            export.Export(Year2026, true, true, true, true, true, true, true, true, calendar.GetDataStore());

            string rss = File.ReadAllText(store.File("out.rss"));
            Assert.Equal(2, export.ExportCount);
            Assert.StartsWith("<?xml version=\"1.0\" encoding=\"UTF-8\" ?>", rss);
            // The channel's pubDate is today at midnight, with invariant-culture day and month
            // names.
            Assert.Contains("<pubDate>" + DateTime.Today.ToString("ddd, dd MMM yyyy", System.Globalization.CultureInfo.InvariantCulture) + " 00:00:00 GMT</pubDate>", rss);
            // Each item's guid joins DC, the definition id and the occurrence date; title and
            // description are XML-escaped; line endings are normalised before comparing.
            Assert.Contains("<item>\n<title>Swim &amp; sauna</title>\n<description>pool &lt;café&gt;</description>\n<guid>DC:" + id + ":2026-03-09:DC</guid>\n<pubDate>Mon, 09 Mar 2026 00:00:00 GMT</pubDate>\n</item>", rss.Replace("\r", ""));
            Assert.EndsWith("</channel>\n</rss>\n", rss.Replace("\r", ""));
        }

        [Fact]
        public void Legacy5ExportWritesSingleLineFormsAndExpandsTheRest()
        {
            Store store = new Store();
            DesktopCalendar calendar = store.Open();
            Store.Add(calendar, "2026-03-10", "Dentist", notes: "bring card");
            Store.Add(calendar, "2020-12-25", "Xmas", "Yearly", frequency: "1");
            Store.Add(calendar, "1980-05-03", "Bob", "Yearly", "Birthday", "1");
            Store.Add(calendar, "2001-09-15", "Wedding", "Yearly", "Anniversary", "1");
            Store.Add(calendar, "2026-01-20", "Rent", "Monthly", frequency: "1");
            Store.Add(calendar, "2026-01-05", "Swim", "Weekly", frequency: "1");
            Store.Add(calendar, "2026-01-06", "Bins", "Weekly", frequency: "2");
            Store.Add(calendar, "2026-03-01", "Pills", "Daily", frequency: "3", end: "2026-03-07");

            ExportToLegacy5 export = new ExportToLegacy5 { FilePath = store.File("out.txt") };
            export.Export(Year2026, true, true, true, true, true, true, true, true, calendar.GetDataStore());

            // Single-line forms use unpadded day/month/year: a plain yearly repeat writes year 0,
            // a Birthday adds Y, an Anniversary A, monthly M, weekly W and every second week E,
            // while the every-third-day Pills is written out as its dates, 1, 4 and 7 March.
            Assert.Equal(new[] { "[10/3/2026]Dentist,bring card", "[25/12/0]Xmas", "[3/5/1980Y]Bob", "[15/9/2001A]Wedding", "[20/1/2026M]Rent",
                "[5/1/2026W]Swim", "[6/1/2026E]Bins", "[1/3/2026]Pills", "[4/3/2026]Pills", "[7/3/2026]Pills" }, File.ReadAllLines(store.File("out.txt")));
            // Seven single lines plus three expanded Pills dates make ten.
            Assert.Equal(10, export.ExportCount);
        }
    }
}
