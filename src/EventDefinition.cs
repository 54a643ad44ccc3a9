/*
 * Holds one event's pattern (start date, date range, recurrence settings, weekdays and per-date
 * anomalies) and saves it through hand-written XML. The Guid constructor, which the parameterless
 * one chains to, makes a non-repeating, active definition with empty collections. The date
 * constructor also gives it a one-day range, and the full constructor takes every value and
 * rejects a zero frequency. ReadXml reads attributes first, then optional children in the fixed
 * order WriteXml writes them. EventController creates, edits and stores these in
 * IDataStore.EventDefinitions, which is keyed by EventDefinitionId.
 */
using System;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;

namespace ElvaTro.DesktopCalendar
{
    /// <summary>
    /// Stores the definition of a repeating event. Every time the event is to be displayed on the calendar, an instance
    /// of an event is created and from information in this object.
    /// </summary>
    [Serializable]
    public class EventDefinition : EventBase, IXmlSerializable
    {
        /// <summary>
        /// ReadXml later overwrites the ID from the ID attribute. It relies on the DaysOfWeek and
        /// EventAnomalies collections created by the chained constructor, since it calls Clear and
        /// Add on them.
        /// </summary>
        public EventDefinition() : this(Guid.NewGuid())
        { 
        }

        /// <summary>
        /// DateRange, MaxOccurrences, Frequency and PositionInMonth stay null here, and Date and
        /// Title keep their defaults.
        /// </summary>
        public EventDefinition(Guid eventDefinitionId)
        {
            this.EventDefinitionId = eventDefinitionId;
            this.DateCreated = DateTime.Now;
            this.DateModified = DateTime.Now;
            this.RepeatType = ElvaTro.DesktopCalendar.RepeatType.None;
            this.IsActive = true;
            this.DaysOfWeek = new DayOfWeekCollection();
            this.EventAnomalies = new EventAnomalyCollection();
        }

        public EventDefinition(DateTime date, string title, string notes, string eventCategoryId)
        {
            this.Date = date;

            // A range starting and ending on the same date limits the definition to that single
            // day.
            this.DateRange = new DateRange(date, date);
            
            this.Title = title;
            this.Notes = notes;

            this.EventCategoryId = eventCategoryId;

            this.EventDefinitionId = Guid.NewGuid();
            this.DateCreated = DateTime.Now;
            this.DateModified = DateTime.Now;
            this.RepeatType = ElvaTro.DesktopCalendar.RepeatType.None;
            this.IsActive = true;
            this.DaysOfWeek = new DayOfWeekCollection();
            this.EventAnomalies = new EventAnomalyCollection();
        }

        public EventDefinition(
            DateTime date, 
            string title, 
            string notes, 
            DateRange dateRange,
            int? maxOccurrences,
            DayOfWeekCollection daysOfWeek,
            RepeatType repeatType,
            string eventCategoryId,
            int? frequency,
            PositionInMonth? positionInMonth,
            EventAnomalyCollection anomalies,
            bool isActive)
        {
            // Only zero is rejected; null and negative frequencies pass through unchecked.
            if (frequency.HasValue)
            {
                if (frequency.Value == 0)
                {
                    throw new Exception("Freqency cannot be zero.");
                }
            }

            // DateModified is not set by this constructor, so it stays null and WriteXml omits its
            // attribute.
            this.EventDefinitionId = Guid.NewGuid();
            this.DateCreated = DateTime.Now;

            this.Date = date;
            this.Title = title;
            this.Notes = notes;
            this.DateRange = dateRange;
            this.MaxOccurrences = maxOccurrences;
            // The collections are stored as given, so they must not be null: WriteXml reads
            // DaysOfWeek.Count and EventAnomalies.Count.
            this.DaysOfWeek = daysOfWeek;
            this.RepeatType = repeatType;
            this.EventCategoryId = eventCategoryId;
            this.Frequency = frequency;
            this.PositionInMonth = positionInMonth;
            this.EventAnomalies = anomalies;
            this.IsActive = isActive;
        }

        public DateRange DateRange { get; set; }
        /// <summary>
        /// In order to cap the number of events, this property can be used, limits the number to a value.
        /// </summary>
        public int? MaxOccurrences { get; set; }
        /// <summary>
        /// A collection of days where the repeating event will take place
        /// </summary>
        public DayOfWeekCollection DaysOfWeek { get; set; }
        /// <summary>
        /// Some repeating events do not occur every day, week, month or year, but occur every [frequency] days,
        /// weeks, months or years.
        /// </summary>
        public int? Frequency { get; set; }
        /// <summary>
        /// Used when the repeating event occurs in a position (First, Second, Third, Fourth, or Last) rather than simply
        /// a day of the month.
        /// </summary>
        public PositionInMonth? PositionInMonth { get; set; }
        /// <summary>
        /// Allows the user to remove, replace or cancel a single event from the recurring pattern dictated by an event definition.
        /// </summary>
        public EventAnomalyCollection EventAnomalies { get; set; }
        /// <summary>
        /// Used only internally for an 'audit' style display
        /// </summary>
        public DateTime DateCreated { get; set; }
        /// <summary>
        /// Used only internally for an 'audit' style display
        /// </summary>
        public DateTime? DateModified { get; set; }

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Expects the reader on the definition's own element. ID, IsActive and DateCreated are
        /// required attributes, and a missing one makes the Guid constructor, bool.Parse or
        /// ParseExact throw.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            // This is necessary to prevent a null reference exception.
            this.DateRange = new DateRange();

            this.EventDefinitionId = new Guid(reader.GetAttribute("ID"));
            this.IsActive = bool.Parse(reader.GetAttribute("IsActive"));
            this.DateCreated = DateTime.ParseExact(reader.GetAttribute("DateCreated"), DateHelperFunctions.XmlDateFormat, null);

            // Goes through the helper rather than ParseExact because WriteXml omits this attribute
            // when DateModified has no value.
            this.DateModified = DateHelperFunctions.TryParseExact(reader.GetAttribute("DateModified"), DateHelperFunctions.XmlDateFormat);

            // Attributes must be read before this call, because it moves the reader past the start
            // tag that carries them.
            reader.ReadStartElement();

            if (reader.IsStartElement("Date"))
            {
                this.Date = DateTime.ParseExact(reader.ReadElementString("Date"), DateHelperFunctions.XmlDateFormat, null);
            }

            if (reader.IsStartElement("Title"))
            {
                this.Title = reader.ReadElementString("Title");
            }

            if (reader.IsStartElement("Notes"))
            {
                this.Notes = reader.ReadElementString("Notes");
            }

            // WriteXml omits None, so a missing element leaves the value set by the constructor.
            if (reader.IsStartElement("RepeatType"))
            {
                this.RepeatType = (RepeatType)Enum.Parse(typeof(RepeatType), reader.ReadElementString("RepeatType"));
            }

            if (reader.IsStartElement("EventCategoryReference"))
            {
                this.EventCategoryId = reader.ReadElementString("EventCategoryReference");
            }

            // WriteXml always writes this element, empty when DateRange was null. An empty element
            // is only consumed, so DateRange stays the fresh instance created above, and a null
            // range reads back as an empty one.
            if (reader.IsStartElement("DateRange"))
            {
                if (reader.IsEmptyElement)
                {
                    reader.ReadStartElement();
                }
                else
                {
                    this.DateRange.ReadXml(reader);
                }
            }

            // An empty element is consumed without parsing, since int.Parse would throw on the
            // empty string it yields.
            if (reader.IsStartElement("MaxNumberOfOccurrences"))
            {
                if (!reader.IsEmptyElement)
                {
                    this.MaxOccurrences = int.Parse(reader.ReadElementString("MaxNumberOfOccurrences"));
                }
                else
                {
                    reader.ReadStartElement();
                }
            }

            if (reader.IsStartElement("DaysOfTheWeek"))
            {
                // Clearing first makes the stored days replace the list rather than add to it.
                this.DaysOfWeek.Clear();

                if (reader.IsEmptyElement)
                {
                    reader.ReadStartElement();
                }
                else
                {
                    reader.ReadStartElement();

                    // Each ReadElementString moves to the next sibling. For example, Monday and
                    // Friday children yield [Monday, Friday], and the loop stops at the closing
                    // DaysOfTheWeek tag, which ReadEndElement then consumes.
                    while (reader.LocalName == "DayOfWeek")
                    {
                        this.DaysOfWeek.Add((DayOfWeek)Enum.Parse(typeof(DayOfWeek), reader.ReadElementString("DayOfWeek")));
                    }
                    reader.ReadEndElement();

                }
            }

            if (reader.IsStartElement("Frequency"))
            {
                if (!reader.IsEmptyElement)
                {
                    this.Frequency = int.Parse(reader.ReadElementString("Frequency"));
                }
                else
                {
                    reader.ReadStartElement();
                }
            }

            if (reader.IsStartElement("PositionInMonth"))
            {
                if (!reader.IsEmptyElement)
                {
                    this.PositionInMonth = (PositionInMonth)Enum.Parse(typeof(PositionInMonth), reader.ReadElementString("PositionInMonth"));
                }
                else
                {
                    reader.ReadStartElement();
                }
            }

            if (reader.IsStartElement("EventAnomalies"))
            {
                if (reader.IsEmptyElement)
                {
                    reader.ReadStartElement();
                }
                else
                {
                    reader.ReadStartElement();

                    // Each anomaly's ReadXml consumes its whole EventAnomaly element, which is
                    // what moves this loop forward. Add throws ArgumentException if two anomalies
                    // share a date, because the collection is keyed by Date.
                    while (reader.LocalName == "EventAnomaly")
                    {
                        EventAnomaly anomaly = new EventAnomaly();
                        anomaly.ReadXml(reader);
                        this.EventAnomalies.Add(anomaly);
                    }
                    reader.ReadEndElement();
                }
            }

            // Closes the definition element, so the reader ends just past it, ready for the next
            // sibling.
            reader.ReadEndElement();
        }

        /// <summary>
        /// The caller writes the wrapping element; this method writes attributes first, because
        /// attributes cannot follow child elements.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            // The "D" format, 32 hex digits separated by hyphens, is what new Guid(string) parses
            // in ReadXml.
            writer.WriteAttributeString("ID", this.EventDefinitionId.ToString("D"));

            writer.WriteAttributeString("IsActive", this.IsActive.ToString());

            writer.WriteAttributeString("DateCreated", this.DateCreated.ToString(DateHelperFunctions.XmlDateFormat));

            if (this.DateModified.HasValue)
            {
                writer.WriteAttributeString("DateModified", this.DateModified.Value.ToString(DateHelperFunctions.XmlDateFormat));
            }

            writer.WriteElementString("Date", this.Date.ToString(DateHelperFunctions.XmlDateFormat));

            writer.WriteElementString("Title", this.Title);

            // Null or empty notes are left out, so after a reload empty notes become null.
            if (!string.IsNullOrEmpty(this.Notes))
            {
                writer.WriteElementString("Notes", this.Notes);
            }

            if (this.RepeatType != RepeatType.None)
            {
                writer.WriteElementString("RepeatType", this.RepeatType.ToString());
            }

            writer.WriteElementString("EventCategoryReference", this.EventCategoryId);

            // Always written, even for a null range, so ReadXml can find it in its fixed place.
            writer.WriteStartElement("DateRange");
            if (this.DateRange != null)
            {
                this.DateRange.WriteXml(writer);
            }
            writer.WriteEndElement();

            if (this.MaxOccurrences.HasValue)
            {
                writer.WriteElementString("MaxNumberOfOccurrences", this.MaxOccurrences.ToString());
            }

            // An empty day list is left out, and ReadXml then keeps the constructor's empty
            // collection.
            if (this.DaysOfWeek.Count > 0)
            {
                writer.WriteStartElement("DaysOfTheWeek");

                foreach (DayOfWeek d in this.DaysOfWeek)
                {
                    writer.WriteElementString("DayOfWeek", d.ToString());
                }
                writer.WriteEndElement();
            }

            if (this.Frequency.HasValue)
            {
                writer.WriteElementString("Frequency", this.Frequency.ToString());
            }

            if (this.PositionInMonth.HasValue)
            {
                writer.WriteElementString("PositionInMonth", this.PositionInMonth.Value.ToString());
            }

            if (this.EventAnomalies.Count > 0)
            {
                writer.WriteStartElement("EventAnomalies");

                foreach (EventAnomaly anomaly in this.EventAnomalies)
                {
                    // EventAnomaly.WriteXml writes only child elements, so the wrapper is written
                    // here; EventAnomaly.ReadXml expects that wrapper and consumes it.
                    writer.WriteStartElement("EventAnomaly");
                    anomaly.WriteXml(writer);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        #endregion
    }
}
