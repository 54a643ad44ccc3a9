/*
 * Records one date on which a recurring event's pattern is overridden, either by dropping that
 * occurrence or by showing replacement title and notes. The date-only constructor makes a removal
 * with no replacement text, and the three-argument one makes a replacement. WriteXml writes only
 * the child elements: Date, then AnomalyType, then a nested Replace element for replacements only.
 * ReadXml consumes the wrapping element itself and reads the same children in that order, skipping
 * any that are absent.
 */
using System;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;

namespace ElvaTro.DesktopCalendar
{
    /// <summary>
    /// This class represents an exception to the standard pattern indicated by an event definition.
    /// </summary>
    [Serializable]
    public class EventAnomaly : IXmlSerializable
    {
        private DateTime _date;
        private EventAnomalyType _anomalyType;
        private string _replacementTitle;
        private string _replacementNotes;

        /// <summary>
        /// Leaves every field at its default until ReadXml fills it, as EventDefinition.ReadXml
        /// does for each stored anomaly.
        /// </summary>
        public EventAnomaly()
        {
        }

        public EventAnomaly(DateTime date)
        {
            this.Date = date;
            this.AnomalyType = EventAnomalyType.Remove;
            this.ReplacementTitle = null;
            this.ReplacementNotes = null;
        }

        public EventAnomaly(DateTime date, string title, string notes)
        {
            this.Date = date;
            this.AnomalyType = EventAnomalyType.Replace;
            this.ReplacementTitle = title;
            this.ReplacementNotes = notes;
        }

        public DateTime Date
        {
            get
            {
                return this._date;
            }
            set
            {
                this._date = value;
            }
        }

        public EventAnomalyType AnomalyType
        {
            get
            {
                return this._anomalyType;
            }
            set
            {
                this._anomalyType = value;
            }
        }

        public string ReplacementTitle
        {
            get
            {
                return this._replacementTitle;
            }
            set
            {
                this._replacementTitle = value;
            }
        }

        public string ReplacementNotes
        {
            get
            {
                return this._replacementNotes;
            }
            set
            {
                this._replacementNotes = value;
            }
        }

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // Steps into the wrapping EventAnomaly element that the caller wrote around WriteXml's
            // output.
            reader.ReadStartElement();

            if (reader.IsStartElement("Date"))
            {
                // A date string that does not match the shared XmlDateFormat throws a
                // FormatException.
                this.Date = DateTime.ParseExact(reader.ReadElementString("Date"), DateHelperFunctions.XmlDateFormat, null);
            }

            if (reader.IsStartElement("AnomalyType"))
            {
                this.AnomalyType =  (EventAnomalyType)Enum.Parse(typeof(EventAnomalyType), reader.ReadElementString("AnomalyType"));
            }

            // Absent for removals, in which case the replacement text keeps its current value.
            if (reader.IsStartElement("Replace"))
            {
                reader.ReadStartElement();

                if (reader.IsStartElement("Title"))
                {
                    this.ReplacementTitle = reader.ReadElementString("Title");
                }

                if (reader.IsStartElement("Notes"))
                {
                    this.ReplacementNotes = reader.ReadElementString("Notes");
                }

                reader.ReadEndElement();
            }

            // Each IsStartElement check looks only at the current node, so children out of
            // WriteXml's order are skipped and then break this closing read.
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteElementString("Date", this.Date.ToString(DateHelperFunctions.XmlDateFormat));

            writer.WriteElementString("AnomalyType", this.AnomalyType.ToString());

            // Removals write no Replace element, so replacement text held by a removal is not
            // written out.
            if (this.AnomalyType == EventAnomalyType.Replace)
            {
                writer.WriteStartElement("Replace");
                // A null title or notes is written as an empty element and so reads back as an
                // empty string.
                writer.WriteElementString("Title", this.ReplacementTitle);
                writer.WriteElementString("Notes", this.ReplacementNotes);
                writer.WriteEndElement();
            }
        }

        #endregion
    }
}
