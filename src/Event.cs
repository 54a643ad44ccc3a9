/*
 * Represents one occurrence of an event on a given date. It is built either from explicit values
 * or by copying an event definition's fields, and in the second case it looks up that definition's
 * anomaly type for the date. It reads and writes its own XML: the definition id and active flag go
 * in attributes, and the remaining fields go in child elements in a fixed order that both
 * directions share.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace ElvaTro.DesktopCalendar
{
    [Serializable]
    public class Event: EventBase, IXmlSerializable
    {
        private EventAnomalyType _anomalyType;

        /// <summary>
        /// RepeatType defaults to None, which matches WriteXml leaving out the repeat type element
        /// for None and ReadXml leaving the value untouched when that element is absent.
        /// </summary>
        public Event()
        {
            RepeatType = RepeatType.None;
        }

        public Event(Guid eventDefinitionId,
            DateTime dateTime,
            string title, string notes,
            RepeatType repeatType,
            string eventCategoryId,
            EventAnomalyType anomalyType,
            bool isActive)
        {
            EventDefinitionId = eventDefinitionId;

            Date = dateTime;

            Title = title;
            Notes = notes;
            RepeatType = repeatType;

            this.EventCategoryId = eventCategoryId;

            AnomalyType = anomalyType;
            IsActive = isActive;
        }

        /// <summary>
        /// The anomaly lookup uses the dateTime passed in; when the definition has no anomaly on
        /// it, AnomalyType becomes None.
        /// </summary>
        public Event(EventDefinition eventDefinition, DateTime dateTime)
        {
            Date = dateTime;

            EventDefinitionId = eventDefinition.EventDefinitionId;
            Title = eventDefinition.Title;
            Notes = eventDefinition.Notes;
            RepeatType = eventDefinition.RepeatType;

            this.EventCategoryId = eventDefinition.EventCategoryId;

            IsActive = eventDefinition.IsActive;

            if (eventDefinition.EventAnomalies.Contains(dateTime))
            {
                _anomalyType = eventDefinition.EventAnomalies[dateTime].AnomalyType;
            }
            else
            {
                _anomalyType = EventAnomalyType.None;
            }
        }

        public EventAnomalyType AnomalyType
        {
            get
            {
                return _anomalyType;
            }
            set
            {
                _anomalyType = value;
            }
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        [SuppressMessage("Microsoft.Security", "CA2119:SealMethodsThatSatisfyPrivateInterfaces", Justification = "Warns that 'This inherits from an interface, but the method is hidden by name.'. I don't understand, 'Seal method' message states Marks the IXmlSerializable.ReadXml method as sealed. That doesn't make sense - ignoring!")]
        public void ReadXml(XmlReader reader)
        {
            // Attributes have to be read before ReadStartElement moves past the start tag. A
            // missing attribute gives null, so both parses throw.
            EventDefinitionId = new Guid(reader.GetAttribute(XmlNames.EventDefinitionId));
            IsActive = bool.Parse(reader.GetAttribute(XmlNames.EventIsActiveAttribute));

            reader.ReadStartElement();

            // Each optional element is checked only once, in the order WriteXml writes them. An
            // element out of that order is not picked up, and ReadEndElement then meets it instead
            // of the end tag.
            if (reader.IsStartElement(XmlNames.EventDate))
                Date = DateTime.ParseExact(reader.ReadElementString(XmlNames.EventDate), XmlNames.DateXMLFormat, null);

            if (reader.IsStartElement(XmlNames.EventTitle))
                Title = reader.ReadElementString(XmlNames.EventTitle);

            if (reader.IsStartElement(XmlNames.EventNotes))
                Notes = reader.ReadElementString(XmlNames.EventNotes);

            if (reader.IsStartElement(XmlNames.EventRepeatType))
                RepeatType = (RepeatType)Enum.Parse(typeof(RepeatType), reader.ReadElementString(XmlNames.EventRepeatType));

            if (reader.IsStartElement(XmlNames.EventEventCategoryId))
                EventCategoryId = reader.ReadElementString(XmlNames.EventEventCategoryId);

            if (reader.IsStartElement(DataStoreNames.Event.EventAnomalyType))
                AnomalyType = (EventAnomalyType)Enum.Parse(typeof(EventAnomalyType), reader.ReadElementString(DataStoreNames.Event.EventAnomalyType));

            reader.ReadEndElement();
        }

        [SuppressMessage("Microsoft.Security", "CA2119:SealMethodsThatSatisfyPrivateInterfaces", Justification = "Warns that 'This inherits from an interface, but the method is hidden by name.'. I don't understand, 'Seal method' message states Marks the IXmlSerializable.WriteXml method as sealed. That doesn't make sense - ignoring!")]
        public void WriteXml(XmlWriter writer)
        {
            // XmlWriter needs attributes written before any child element, so these two come
            // first.
            writer.WriteAttributeString(XmlNames.EventDefinitionId, EventDefinitionId.ToString(XmlNames.DefaultGuidFormat));
            writer.WriteAttributeString(XmlNames.EventIsActiveAttribute, IsActive.ToString());
            writer.WriteElementString(XmlNames.EventDate, Date.ToString(XmlNames.DateXMLFormat));
            writer.WriteElementString(XmlNames.EventTitle, Title);

            // Empty or null notes are left out, so reading such an event back leaves Notes at its
            // default.
            if (!string.IsNullOrEmpty(Notes))
                writer.WriteElementString(XmlNames.EventNotes, Notes);

            if (RepeatType != RepeatType.None)
                writer.WriteElementString(XmlNames.EventRepeatType, RepeatType.ToString());

            writer.WriteElementString(XmlNames.EventEventCategoryId, EventCategoryId);

            // The anomaly type is always written, even None, although ReadXml also accepts the
            // element being missing.
            writer.WriteElementString(DataStoreNames.Event.EventAnomalyType, AnomalyType.ToString());
        }
    }
}
