using System;
using System.Collections.Generic;

namespace ElvaTro.DesktopCalendar
{
    /// <summary>
    /// This comparer is used to sort events chronologically based on the Date property.  Used for display strings.
    /// </summary>
    public class EventDateComparer : IComparer<Event>
    {
        #region IComparer<Event> Members

        public int Compare(Event x, Event y)
        {
            // Compares full DateTime values, so events on the same day are ordered by time as
            // well.
            return x.Date.CompareTo(y.Date);
        }

        #endregion
    }
}
