using System;
using System.Collections.Generic;

namespace ElvaTro.DesktopCalendar
{
    /// <summary>
    /// This collection is used almost everywhere events are required as it has useful properties on it.
    /// </summary>
    [Serializable]
    public class EventCollection:List<Event>
    {
        /// <summary>
        /// A plain list, so duplicates and any order are allowed, unlike the keyed collections.
        /// </summary>
        public EventCollection():base()
        {
        }
    }
}
