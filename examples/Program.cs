using System;
using System.Globalization;
using ElvaTro.DesktopCalendar;

namespace ElvaTro.DesktopCalendar.Example
{
    /// <summary>
    /// Does the host's part: opens the user's data store, adds the event given on the command line
    /// and prints that month's events.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: Example.exe yyyy-MM-dd title");
                return 2;
            }

            using (DesktopCalendar calendar = new DesktopCalendar())
            {
                calendar.LoadXMLDataStore(false, "data.xml", "categories.xml");
                calendar.AddEvent(args[0], args[1], null, "None", "None", null, null,
                    false, false, false, false, false, false, false, null, null);

                DateTime date = DateTime.Parse(args[0], CultureInfo.InvariantCulture);
                DateTime first = new DateTime(date.Year, date.Month, 1);
                Console.WriteLine(calendar.GetEventsAsXML(first, first.AddMonths(1).AddDays(-1)));
            }
            return 0;
        }
    }
}
