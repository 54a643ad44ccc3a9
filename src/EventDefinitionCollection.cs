using System;
using System.Collections.ObjectModel;

namespace ElvaTro.DesktopCalendar
{
    /// <summary>
    /// This collection assigns a unique identifier to each EventDefinition as it is required for all future serialization
    /// and deserialization to work as thosee operations referrence data to the ID.
    /// </summary>
    [Serializable]
    public class EventDefinitionCollection : KeyedCollection<Guid, EventDefinition>
    {
        /// <summary>
        /// Definitions are keyed by their ID, so the ID must be set before Add and must not change
        /// while stored; a duplicate ID throws.
        /// </summary>
        public EventDefinitionCollection()
            : base()
        {
        }

        protected override Guid GetKeyForItem(EventDefinition item)
        {
            return item.EventDefinitionId;
        }
    }
}
