using System;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;

namespace ElvaTro.DesktopCalendar
{
    /// <summary>
    /// Contains information about a category and an associated image to be displayed on the desktop.
    /// </summary>
    public class EventCategory : IXmlSerializable
    {
        public EventCategory()
        {
            this.IsProtected = false;
            this.RepeatType = ElvaTro.DesktopCalendar.RepeatType.None;
        }

        public EventCategory(string name, string colour, string icon, bool isProtected)
            : this(name, colour, icon, ElvaTro.DesktopCalendar.RepeatType.None, isProtected)
        {
        }

        public EventCategory(string name, string colour, string icon, RepeatType repeatType, bool isProtected)
        {
            this.Name = name;
            this.Colour = colour;
            this.Icon = icon;
            this.IsProtected = isProtected;
            this.RepeatType = repeatType;
        }

        /// <summary>
        /// This unique identifier is used as a reference elsewhere in the program.
        /// </summary>
        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value;
            }
        }

        private string _name;

        /// <summary>
        /// Stores the hex value of a colour.
        /// </summary>
        public string Colour
        {
            get
            {
                return this._colour;
            }
            set
            {
                this._colour = value;
            }
        }

        private string _colour;

        /// <summary>
        /// The icon to be displayed alongside an event that has been placed into this category.
        /// </summary>
        public string Icon
        {
            get
            {
                return this._icon;
            }
            set
            {
                this._icon = value;
            }
        }

        private string _icon;

        /// <summary>
        /// 'None' indicates that this category refers to a non-repeating event type by default.
        /// All other values for this property indicate that this category is repeating by default.
        /// Events created where RepeatType is None can still inherit a repeat type from this category.
        /// </summary>
        public RepeatType? RepeatType
        {
            get
            {
                return this._repeatType;
            }
            set
            {
                this._repeatType = value;
            }
        }

        private RepeatType? _repeatType;

        /// <summary>
        /// This property is used to determine if the category is one of the four default protected categories.
        /// </summary>
        public bool IsProtected
        {
            get
            {
                return this._isProtected;
            }
            set
            {
                this._isProtected = value;
            }
        }

        private bool _isProtected;

        public override string ToString()
        {
            return this.Name;
        }

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// The Name attribute must be read before ReadStartElement moves the reader past the start
        /// tag.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            this.Name = reader.GetAttribute("Name");

            reader.ReadStartElement();
            if (reader.IsStartElement("Colour"))
            {
                this.Colour = reader.ReadElementString("Colour");
            }
            if (reader.IsStartElement("Icon"))
            {
                this.Icon = reader.ReadElementString("Icon");
            }
            // RepeatType is omitted for None, so a missing element leaves the value set by the
            // constructor, which is None.
            if (reader.IsStartElement("RepeatType"))
            {
                this.RepeatType =  (RepeatType)Enum.Parse(typeof(RepeatType), reader.ReadElementString("RepeatType"));
            }
            // IsProtected is written only when true, so absence means unprotected.
            if (reader.IsStartElement("IsProtected"))
            {
                this.IsProtected = bool.Parse(reader.ReadElementString("IsProtected"));
            }

            reader.ReadEndElement();
        }

        /// <summary>
        /// RepeatType is nullable, so null compares unequal to None and is written as an empty
        /// RepeatType element, which Enum.Parse rejects on reading.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("Name", this.Name);

            writer.WriteElementString("Colour", this.Colour);

            writer.WriteElementString("Icon", this.Icon);

            if (this.RepeatType != ElvaTro.DesktopCalendar.RepeatType.None)
                writer.WriteElementString("RepeatType", this.RepeatType.ToString());

            if (this.IsProtected)
            {
                writer.WriteElementString("IsProtected", this.IsProtected.ToString());
            }
        }

        #endregion
    }
}
