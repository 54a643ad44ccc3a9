/*
 * Checks that an added definition is read back by a second calendar over the same store, that an
 * unknown repeat type throws, and that ImportFromDat reads an older .dat file.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace ElvaTro.DesktopCalendar.Tests
{
    public class BuildTests
    {
        [Fact]
        public void AnAddedEventIsReadBackByASecondCalendar()
        {
            Store store = new Store();
            Store.Add(store.Open(), "2026-03-05", "Dentist", "Weekly", "Birthday", "2");

            EventDefinition read = store.Open().GetDataStore().EventDefinitions.Single();
            Assert.Equal(new DateTime(2026, 3, 5), read.Date);
            Assert.Equal("Dentist", read.Title);
            Assert.Equal(RepeatType.Weekly, read.RepeatType);
            Assert.Equal("Birthday", read.EventCategoryId);
        }

        [Fact]
        public void AnUnknownRepeatTypeThrowsItsMessage()
        {
            DesktopCalendar calendar = new Store().Open();
            Exception e = Assert.Throws<Exception>(() => Store.Add(calendar, "2026-03-05", "Dentist", "Fortnightly"));
            Assert.Equal(Store.Message("Error_NotValidRepeatType"), e.Message);
        }

        [Fact]
        public void AnOlderDatFileImportsItsRecords()
        {
            Store store = new Store();
            DesktopCalendar calendar = store.Open();
            // Four records: a '^' marker makes a yearly birthday, no marker leaves repeat type and
            // category None, '&&' makes a weekly repeat, '^^' makes a yearly anniversary, and the
            // year 9999 means every year. The line 'in room 4' carries on the Meeting record.
            File.WriteAllText(store.File("old.dat"),
                "//  03/05/1980,0{^Bob\r\n//  10/06/2026,0{Meeting\r\nin room 4\r\n//  01/07/2026,0{&&Gym\r\n//  29/02/9999,0{^^Leap\r\n");

            ImportFromDat import = new ImportFromDat { FilePath = store.File("old.dat") };
            import.Import(new DateRange(), true, true, true, true, true, true, true, true, false, calendar.GetDataStore());

            EventDefinition[] read = store.Open().GetDataStore().EventDefinitions.ToArray();
            Assert.Equal(4, read.Length);
            // A 29 February with no year lands on the 28th in a year that has no 29th.
            Assert.Equal(new[] { new DateTime(1980, 5, 3), new DateTime(2026, 6, 10), new DateTime(2026, 7, 1), new DateTime(2000, 2, 29).AddYears(DateTime.Now.Year - 2000) },
                read.Select(d => d.Date).ToArray());
            Assert.Equal(new[] { RepeatType.Yearly, RepeatType.None, RepeatType.Weekly, RepeatType.Yearly }, read.Select(d => d.RepeatType).ToArray());
            Assert.Equal(new[] { "Birthday", "None", "None", "Anniversary" }, read.Select(d => d.EventCategoryId).ToArray());
            // The continuation line is joined onto its record's text with '~', as GetLineDetails
            // expects.
            Assert.Equal(new[] { "Bob", "Meeting~in room 4", "Gym", "Leap" }, read.Select(d => d.Title).ToArray());
            // Two '&' marks give the Gym record a frequency of 2.
            Assert.Equal(2, read[2].Frequency);
        }
    }
}
