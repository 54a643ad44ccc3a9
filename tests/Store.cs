using System;
using System.IO;
using System.Linq;
using System.Resources;
using Xunit;

// Each test points the user's data folder at a folder of its own through one process-wide
// variable, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ElvaTro.DesktopCalendar.Tests
{
    /// <summary>
    /// A data folder of the test's own, opened as the host opens it.
    /// </summary>
    public sealed class Store
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "dc-tests", Guid.NewGuid().ToString("N"));

        public Store()
        {
            Directory.CreateDirectory(Folder);
            // Under Mono the user's application data folder follows XDG_CONFIG_HOME.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Folder);
        }

        public DesktopCalendar Open()
        {
            DesktopCalendar calendar = new DesktopCalendar();
            calendar.LoadXMLDataStore(false, "data.xml", "categories.xml");
            return calendar;
        }

        public string File(string name)
        {
            return Path.Combine(Folder, name);
        }

        /// <summary>
        /// Adds an event through DesktopCalendar.AddEvent and returns its id.
        /// </summary>
        public static string Add(DesktopCalendar calendar, string date, string title, string repeat = "None", string category = "None",
            string frequency = null, string position = null, string start = null, string end = null, string notes = null, params DayOfWeek[] days)
        {
            calendar.AddEvent(date, title, notes, repeat, category, frequency, position,
                days.Contains(DayOfWeek.Monday), days.Contains(DayOfWeek.Tuesday), days.Contains(DayOfWeek.Wednesday),
                days.Contains(DayOfWeek.Thursday), days.Contains(DayOfWeek.Friday), days.Contains(DayOfWeek.Saturday),
                days.Contains(DayOfWeek.Sunday), start, end);
            return calendar.GetDataStore().EventDefinitions.Last().EventDefinitionId.ToString();
        }

        /// <summary>
        /// The dates, as yyyy-MM-dd, on which one definition occurs in a range.
        /// </summary>
        public static string Dates(DesktopCalendar calendar, string id, DateTime from, DateTime to)
        {
            return string.Join(" ", calendar.GetEvents(from, to).Where(e => e.EventDefinitionId.ToString() == id).Select(e => e.Date.ToString("yyyy-MM-dd")));
        }

        public static string Message(string name)
        {
            return new ResourceManager("ElvaTro.DesktopCalendar.Properties.Resources", typeof(DesktopCalendar).Assembly).GetString(name);
        }
    }
}
