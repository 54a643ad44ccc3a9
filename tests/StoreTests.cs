/*
 * Runs DesktopCalendar against a data folder created for each test by Store. Most tests then
 * reopen the folder with a second Open call and read the result, so they check what was written to
 * disk, not only the in-memory store. The tests cover loading, rejecting bad input, editing,
 * removing, searching and XML output.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace ElvaTro.DesktopCalendar.Tests
{
    public class StoreTests
    {
        [Fact]
        public void ANewFolderHasNoDefinitionsAndTheDefaultCategories()
        {
            IDataStore dataStore = new Store().Open().GetDataStore();
            Assert.Empty(dataStore.EventDefinitions);
            // A folder with no data files is given 21 default categories, and Birthday is among
            // those marked protected.
            Assert.Equal(21, dataStore.EventCategories.Count);
            Assert.True(dataStore.EventCategories["Birthday"].IsProtected);
        }

        [Fact]
        public void ADataFileOfANewerVersionIsRefused()
        {
            Store store = new Store();
            // The first Open call is needed so the data folder exists before the file is written.
            // The folder path is joined to "data.xml" by plain concatenation, so it ends with a
            // separator.
            File.WriteAllText(store.Open().GetDataFolder(false) + "data.xml", "<XMLDataStore Version=\"99.0.0.0\" />");
            // Only the second Open reads the overwritten file, and it fails because version 99 is
            // newer than the program's own.
            Exception e = Assert.Throws<Exception>(() => store.Open());
            Assert.Contains("version is incompatible", e.Message);
        }

        [Fact]
        public void AddEventRejectsEachMistakeWithItsMessage()
        {
            Store store = new Store();
            DesktopCalendar calendar = store.Open();
            Assert.Equal(Store.Message("Error_InvalidDate"), Assert.Throws<Exception>(() => Store.Add(calendar, "2026-13-45", "A")).Message);
            // The category "none" is rejected although "None" is the default, so category names
            // are matched case-sensitively.
            Assert.Equal(Store.Message("Error_NotValidCategory"), Assert.Throws<Exception>(() => Store.Add(calendar, "2026-03-01", "A", category: "none")).Message);
            Assert.Equal(Store.Message("Error_NotValidFrequency"), Assert.Throws<Exception>(() => Store.Add(calendar, "2026-03-01", "A", "Daily", frequency: "often")).Message);
            Assert.Equal(Store.Message("Error_NotValidPositionInMonth"), Assert.Throws<Exception>(() => Store.Add(calendar, "2026-03-01", "A", "Monthly", position: "Middle")).Message);
            // A failed add leaves no definition in memory, and the reopened folder shows that none
            // was saved to disk either.
            Assert.Empty(calendar.GetDataStore().EventDefinitions);
            Assert.Empty(store.Open().GetDataStore().EventDefinitions);
        }

        [Fact]
        public void EditEventKeepsTheAnomaliesAndTheCreationDate()
        {
            Store store = new Store();
            DesktopCalendar calendar = store.Open();
            string id = Store.Add(calendar, "2026-01-05", "Swim", "Weekly", frequency: "1");
            // 12 January is the second weekly occurrence after 5 January, and it is stored as an
            // anomaly on the definition.
            calendar.AddRemoveAnomaly(id, "2026-01-12");
            // The creation date is read from a fresh open, so it is the saved value that the edit
            // must keep.
            DateTime created = store.Open().GetDataStore().EventDefinitions.Single().DateCreated;

            // The edit changes the title and switches the definition to repeat every 2 days. The
            // anomaly is expected to survive this change.
            calendar.EditEvent(id, "2026-01-05", "Run", null, "Daily", "None", "2", null, false, false, false, false, false, false, false, null, null);

            EventDefinition read = store.Open().GetDataStore().EventDefinitions.Single();
            Assert.Equal("Run", read.Title);
            Assert.Equal(RepeatType.Daily, read.RepeatType);
            Assert.True(read.EventAnomalies.Contains(new DateTime(2026, 1, 12)));
            Assert.Equal(created, read.DateCreated);
        }

        [Fact]
        public void RemoveEventDeletesTheDefinition()
        {
            Store store = new Store();
            DesktopCalendar calendar = store.Open();
            string id = Store.Add(calendar, "2026-01-05", "Swim");
            Store.Add(calendar, "2026-01-06", "Run");

            calendar.RemoveEvent(id);

            Assert.Equal("Run", store.Open().GetDataStore().EventDefinitions.Single().Title);
        }

        [Fact]
        public void SearchMatchesTheStartOfTitles()
        {
            DesktopCalendar calendar = new Store().Open();
            Store.Add(calendar, "2026-01-05", "Dentist");
            Store.Add(calendar, "2026-01-06", "dental check");
            Store.Add(calendar, "2026-01-07", "The dentist");

            // The search term matches only the start of a title, so "The dentist" is excluded
            // whatever the case setting.
            string caseSensitive = calendar.SearchResultsAsXML("Dent", true);
            string anyCase = calendar.SearchResultsAsXML("Dent", false);

            Assert.Contains("<Title>Dentist</Title>", caseSensitive);
            Assert.DoesNotContain("dental check", caseSensitive);
            Assert.Contains("<Title>Dentist</Title>", anyCase);
            Assert.Contains("<Title>dental check</Title>", anyCase);
            Assert.DoesNotContain("The dentist", anyCase);
        }

        [Fact]
        public void ADefinitionIsGivenAsXmlWithItsRepeatType()
        {
            DesktopCalendar calendar = new Store().Open();
            string id = Store.Add(calendar, "2026-01-20", "Rent", "Monthly", frequency: "1");

            string xml = calendar.GetEventDefinitionAsXML(id);

            // The id returned by Add appears as an ID attribute, and the frequency "1" is written
            // as its own element.
            Assert.Contains("ID=\"" + id + "\"", xml);
            Assert.Contains("<Title>Rent</Title>", xml);
            Assert.Contains("<Frequency>1</Frequency>", xml);
            Assert.Equal(RepeatType.Monthly, calendar.GetRepeatType(id));
        }
    }
}
