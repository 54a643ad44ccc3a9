using System;
using System.Xml.Serialization;
using System.Xml;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Schema;

namespace ElvaTro.DesktopCalendar
{
    [Serializable, SuppressMessage("Microsoft.Usage", "CA2237:MarkISerializableTypesWithSerializable", Justification = "CA2237 refers to 'a type which implements ISerializable ... does not have the SerializableAttribute' - not the case here so ignoring.")]
    public class DateRange : IXmlSerializable
    {
        public DateRange() { }

        /// <summary>
        /// This constructor takes a start date and end date
        /// </summary>
        /// <param name="startDate">Start of the range</param>
        /// <param name="endDate">End of the range</param>
        [SuppressMessage("Microsoft.Usage", "CA1062:Validate arguments of public methods", MessageId = "1"), SuppressMessage("Microsoft.Usage", "CA1062:Validate arguments of public methods", MessageId = "0")]
        public DateRange(DateTime? startDate, DateTime? endDate)
        {
            // A null at either end skips the order check, so half-open ranges are allowed.
            if (startDate != null && endDate != null && startDate > endDate)
                throw new ArgumentException("startDate cannot be greater than endDate");

            this.StartDate = startDate;
            this.EndDate = endDate;
        }

        /// <summary>
        /// This property is the first date in the range
        /// </summary>
        public DateTime? StartDate { get; set; }

        /// <summary>
        /// This property is the last date in the range
        /// </summary>
        public DateTime? EndDate { get; set; }

        /// <summary>
        /// This property is the difference between the start and end dates
        /// </summary>
        public TimeSpan? Difference
        {
            get
            {
                // This is counted in whole days with times ignored, so 1 Jan 23:00 to 2 Jan 01:00
                // gives one day. It is null if either end is null.
                if (this.StartDate != null && this.EndDate != null)
                    return this.EndDate.Value.Date.Subtract(this.StartDate.Value.Date);
                else
                    return null;
            }
        }

        /// <summary>
        /// This method checks to see if any of the dates in other's range are contained within the range of this object 
        /// including end points.
        /// Has null value check
        /// </summary>
        /// <param name="other">The other date range</param>
        /// <returns>True if successul otherwise false</returns>
        [SuppressMessage("Microsoft.Usage", "CA1062:Validate arguments of public methods", MessageId = "0"), SuppressMessage("Microsoft.Usage", "CA1062:Validate arguments of public methods", MessageId = "1")]
        public bool Intersects(DateRange other)
        {
            // If StartDate and EndDate are both null, then the range is open
            if (IsOpenRange() || other.IsOpenRange())
                return true;

            // The two ranges overlap when each start is on or before the other's end, with end
            // points counted. A null end stands for no upper limit, so it is replaced with a start
            // that makes that half of the check pass.
            return (WithoutTimeValues().StartDate <= (other.WithoutTimeValues().EndDate ?? WithoutTimeValues().StartDate) &&
                    other.WithoutTimeValues().StartDate <= (WithoutTimeValues().EndDate ?? other.WithoutTimeValues().StartDate));
        }

        /// <summary>
        /// This method checks to see if the date is contained within the range of this object including end points.
        /// </summary>
        /// <param name="date">The date to check</param>
        /// <returns>True if successul otherwise false</returns>
        public bool Contains(DateTime date)
        {
            // If StartDate and EndDate are both null, then this object has an open range
            if (Object.Equals(StartDate, null) && Object.Equals(EndDate, null))
                return true;

            // The start is compared by day, so a time on it does not leave out the start day.
            // Against a null StartDate this comparison is false, so a range with only an EndDate
            // contains nothing. A null EndDate means there is no upper bound.
            return (date.Date >= WithoutTimeValues().StartDate && date.Date <= (EndDate ?? date.Date));
        }

        /// <summary>
        /// This method returns a DateRange without time elements
        /// </summary>
        /// <returns>A DateRange object with all time values changed to 00.00</returns>
        public DateRange WithoutTimeValues()
        {
            return new DateRange(StartDate == null ? StartDate : StartDate.Value.Date, EndDate == null ? EndDate : EndDate.Value.Date);
        }

        /// <summary>
        /// This method indicates a DateRange which is not limited at either end
        /// </summary>
        /// <returns>True if both StartDate and EndDate are null, otherwise false</returns>
        public bool IsOpenRange()
        {
            return (StartDate == null && EndDate == null);
        }

        /// <summary>
        /// This method generates an System.Xml.Schema to be used by XmlSerializer
        /// </summary>
        /// <returns>null</returns>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// This method reads DateRange data from an xml file and sets the fields in this object to the read values
        /// </summary>
        /// <param name="reader">XmlReader</param>
        [SuppressMessage("Microsoft.Security", "CA2119:SealMethodsThatSatisfyPrivateInterfaces", Justification = "Warns that 'This inherits from an interface, but the method is hidden by name.'. I don't understand, 'Seal method' message states Marks the IXmlSerializable.ReadXml method as sealed. That doesn't make sense - ignoring!")]
        public void ReadXml(XmlReader reader)
        {
            // ReadXml and WriteXml must stay in the same element order, StartDate then EndDate,
            // because each optional element is checked only once, in that order.
            // An open range is written as an empty element, which has no end tag to read.
            if (reader.IsEmptyElement)
            {
                reader.ReadStartElement();
                return;
            }

            reader.ReadStartElement();

            if (reader.IsStartElement(XmlNames.StartDate))
                this.StartDate = DateTime.ParseExact(reader.ReadElementString(XmlNames.StartDate), XmlNames.DateXMLFormat, null);

            if (reader.IsStartElement(XmlNames.EndDate))
                this.EndDate = DateTime.ParseExact(reader.ReadElementString(XmlNames.EndDate), XmlNames.DateXMLFormat, null);

            // A null end is written as a missing element, so reading back leaves it null.
            reader.ReadEndElement();
        }

        /// <summary>
        /// This method saves DateRange data to an xml file
        /// </summary>
        /// <param name="writer">XmlWriter</param>
        [SuppressMessage("Microsoft.Security", "CA2119:SealMethodsThatSatisfyPrivateInterfaces", Justification = "Warns that 'This inherits from an interface, but the method is hidden by name.'. I don't understand, 'Seal method' message states Marks the IXmlSerializable.WriteXml method as sealed. That doesn't make sense - ignoring!")]
        public void WriteXml(XmlWriter writer)
        {
            // A null date writes no element at all, which is how nulls round-trip.
            if (StartDate != null)
                writer.WriteElementString(XmlNames.StartDate, StartDate.Value.ToString(XmlNames.DateXMLFormat));

            if (EndDate != null)
                writer.WriteElementString(XmlNames.EndDate, EndDate.Value.ToString(XmlNames.DateXMLFormat));
        }

        /// <summary>
        /// This method overrides Object.ToString to return a human readable string representation of this object
        /// </summary>
        /// <returns>A string representing this object</returns>
        public override string ToString()
        {
            if (StartDate != null && EndDate != null)
                return "Start Date: " + StartDate.Value.ToString() + "  End Date: " + EndDate.Value.ToString();
            else if (StartDate != null)
                return "Start Date: " + StartDate.Value.ToString();
            else if (EndDate != null)
                return "End Date: " + EndDate.Value.ToString();
            else
                return "RepeatIndefinitely";
        }
    }
}
