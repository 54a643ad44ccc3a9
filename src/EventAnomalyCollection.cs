using System;
using System.Xml.Serialization;
using System.Collections.ObjectModel;

namespace ElvaTro.DesktopCalendar
{
    /// <summary>
    /// This collection stores 'exceptions' to a recurring event pattern dictated by an EventDefinition.
    /// </summary>
    [Serializable]
    public class EventAnomalyCollection : KeyedCollection<DateTime, EventAnomaly>
    {
        public EventAnomalyCollection():base()
        {
        }

        /// <summary>
        /// Two anomalies on the same date cannot coexist: Add throws ArgumentException on a
        /// duplicate key, so callers check Contains first.
        /// </summary>
        protected override DateTime GetKeyForItem(EventAnomaly item)
        {
            return item.Date;
        }
    }
}
