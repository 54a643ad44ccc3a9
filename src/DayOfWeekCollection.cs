/*
 * Lists days of the week that a repeat rule selects, built from seven flags taken in
 * Monday-to-Sunday order.
 */
using System;
using System.Collections.ObjectModel;

namespace ElvaTro.DesktopCalendar
{
    [Serializable]
    public class DayOfWeekCollection : Collection<DayOfWeek>
    {
        public DayOfWeekCollection() { }
        /// <summary>
        /// Adds each day whose flag is true, in Monday-first order; all flags false gives an empty
        /// collection.
        /// </summary>
        public DayOfWeekCollection(bool monday, bool tuesday, bool wednesday, bool thursday, bool friday, bool saturday, bool sunday)
        {
            if (monday) Add(DayOfWeek.Monday);
            if (tuesday) Add(DayOfWeek.Tuesday);
            if (wednesday) Add(DayOfWeek.Wednesday);
            if (thursday) Add(DayOfWeek.Thursday);
            if (friday) Add(DayOfWeek.Friday);
            if (saturday) Add(DayOfWeek.Saturday);
            if (sunday) Add(DayOfWeek.Sunday);
        }
    }
}
