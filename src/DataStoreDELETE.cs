/*
 * Holds a version string plus collections of event definitions and categories as plain get and set
 * properties, shaped for XML serialization; only the version starts with a value, and both
 * collections stay null until assigned.
 */
using System;
using System.Xml.Serialization;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;

namespace ElvaTro.DesktopCalendar
{
    public class DataStoreDELETE
    {
        /// <summary>
        /// Starts as the running assembly's version, so a new instance carries it unless Version is
        /// set later, for example by deserialization.
        /// </summary>
        private string _version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        private EventDefinitionCollection _eventDefinitions;
        private EventCategoryCollection _eventCategories;

        public DataStoreDELETE()
        {
        }

        public string Version
        {
            get
            {
                return _version;
            }
            set
            {
                _version = value;
            }
        }

        public EventDefinitionCollection EventDefinitions
        {
            get
            {
                return _eventDefinitions;
            }
            set
            {
                _eventDefinitions = value;
            }
        }

        /// <summary>
        /// XmlIgnore makes XmlSerializer skip the categories, so they are neither written nor
        /// restored with this object.
        /// </summary>
        [XmlIgnore]
        public EventCategoryCollection EventCategories
        {
            get
            {
                return _eventCategories;
            }
            set
            {
                _eventCategories = value;
            }
        }
    }
}
