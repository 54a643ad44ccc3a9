using System;

namespace ElvaTro.DesktopCalendar
{
    /// <summary>
    /// A starting point for creating an actual event or a definition of a pattern of events.
    /// </summary>
    [Serializable]
    public abstract class EventBase
    {
        /// <summary>
        /// Only derived types can be created; EventDefinition is the serialized one.
        /// </summary>
        protected EventBase()
        {
        }

        /// <summary>
        /// Shared by a definition and the events generated from it, which is how an event finds its
        /// definition.
        /// </summary>
        public Guid EventDefinitionId { get; set; }
        /// <summary>
        /// Represents the date of the event.  Time should be ignored.
        /// </summary>
        public DateTime Date { get; set; }
        /// <summary>
        /// Event title, displayed on the screen
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// Notes, possibly more detail about the event
        /// </summary>
        public string Notes { get; set; }
        /// <summary>
        /// The repeating pattern of the event.  When an EventDefinition represents an event outside of a pattern,
        /// RepeatType should be set to None.
        /// </summary>
        public RepeatType RepeatType { get; set; }
        /// <summary>
        /// Refers to the associated category that dictates the the colour and especially the icon.
        /// </summary>
        public string EventCategoryId { get; set; }
        /// <summary>
        /// An inactive event can be stored and saved but is not displayed
        /// </summary>
        public bool IsActive { get; set; }
    }
}
