/*
 * Keeps event definitions and event categories in two XML files in one folder, loading and saving
 * each collection separately. Definitions go through this class's own IXmlSerializable methods, so
 * the data file's root element carries the version and the created and modified dates as
 * attributes, followed by one EventDefinition element per definition. Categories are serialized
 * directly as an EventCategoryCollection, with no version or dates. Loading definitions
 * deserializes a temporary store and copies its values across, rejecting files newer than the
 * running assembly. The collection properties load on first read while their field is null. A
 * missing file gives an empty definition collection, or categories filled by
 * PopulateWithProtected.
 */
using System;
using System.Reflection;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace ElvaTro.DesktopCalendar
{
	/// <summary>
	/// Repository for application event definitions.
	/// </summary>
	[Serializable]
	public class XMLDataStore : IDataStore, IXmlSerializable
	{
		#region Member Variables
		private string _filePath;
		private string _dataFileName;
		private string _categoriesFileName;
		private string _version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
		private EventDefinitionCollection _eventDefinitions;
		private EventCategoryCollection _eventCategories;
		private DateTime? _dateCreated = DateTime.Now;
		private DateTime? _dateModified = null;
		private DateTime? _dateAccessed = null;
		#endregion
		#region Constructors
		/// <summary>
		/// Constructor.
		/// </summary>
		private XMLDataStore()
		{
		}

		/// <summary>
		/// Primary constructor.
		/// </summary>
		/// <param name="filePath">Folder into which source data is added to or read from.</param>
		public XMLDataStore(String filePath, string dataFileName, string categoriesFileName)
		{
			// Both names are required because this constructor loads both files at once. An empty
			// folder path is allowed, and then each name is used on its own as a path relative to
			// the current directory.
			if (string.IsNullOrEmpty(dataFileName) || string.IsNullOrEmpty(categoriesFileName))
			{
				throw new NullReferenceException("Must specify a data file and a categories file.");
			}

			this._filePath = filePath;
			this._categoriesFileName = categoriesFileName;
			this._dataFileName = dataFileName;

			// Definitions load before categories. Either call can throw if an existing file cannot
			// be deserialized.
			LoadEventDefinitions();
			LoadEventCategories();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="dataFile">File to load event definitions from.</param>
		public XMLDataStore(String dataFile, EventDefinitionCollection eventDefinitions)
		{
			if (string.IsNullOrEmpty(dataFile) || eventDefinitions == null)
			{
				throw new NullReferenceException("Specify a file path and provide a collection of event definitions to add to.");
			}

			// The full path is split into folder and name so GetFileLocation can rebuild it.
			// Nothing is loaded here, so the supplied collection is what SaveEventDefinitions
			// writes.
			FileInfo fileInfo = new FileInfo(dataFile);

			this._filePath = fileInfo.DirectoryName;
			this._dataFileName = fileInfo.Name;
			this._eventDefinitions = eventDefinitions;
		}

		/// <summary>
		/// Primary constructor.
		/// </summary>
		/// <param name="categoriesFile">File to load event categories from.</param>
		public XMLDataStore(String categoriesFile, EventCategoryCollection categories)
		{
			// Only the path is checked. The given collection is stored as it is and is what
			// SaveEventCategories writes.
			if (string.IsNullOrEmpty(categoriesFile))
			{
				throw new NullReferenceException("Specify a file path and provide a collection of categories to add to.");
			}

			FileInfo fileInfo = new FileInfo(categoriesFile);

			this._filePath = fileInfo.DirectoryName;
			this._categoriesFileName = fileInfo.Name;
			this._eventCategories = categories;
		}
		#endregion
		#region Public Properties
		/// <summary>
		/// Collection of event definitions.
		/// </summary>
		public EventDefinitionCollection EventDefinitions
		{
			get
			{
				// Lazy load: a null field means nothing has been loaded or supplied yet.
				if (this._eventDefinitions == null)
				{
					LoadEventDefinitions();
				}

				return this._eventDefinitions;
			}
		}

		/// <summary>
		/// Collection of event categories.
		/// </summary>
		[XmlIgnore]
		public EventCategoryCollection EventCategories
		{
			get
			{
				if (this._eventCategories == null)
				{
					LoadEventCategories();
				}

				return this._eventCategories;
			}
		}

		/// <summary>
		/// Application version number at time of save to XML file.
		/// </summary>
		public string Version
		{
			get { return this._version; }
		}

		/// <summary>
		/// Date XML file was created.
		/// </summary>
		public DateTime? DateCreated
		{
			get { return _dateCreated; }
		}

		/// <summary>
		/// Date XML file was saved.
		/// </summary>
		public DateTime? DateModified
		{
			get { return _dateModified; }
		}

		/// <summary>
		/// Date XML file last loaded.
		/// </summary>
		public DateTime? DateAccessed
		{
			get { return this._dateAccessed; }
		}
		#endregion
		#region Public Methods
		/// <summary>
		/// Load events.
		/// </summary>
		public void LoadEventDefinitions()
		{
			FileStream fs = null;
			XmlSerializer serializer = null;
			string fileLocation = GetFileLocation(this._filePath, this._dataFileName);

			if (File.Exists(fileLocation))
			{
				try
				{
					serializer = new XmlSerializer(typeof(XMLDataStore));
					fs = new FileStream(fileLocation, FileMode.Open, FileAccess.Read);
					// The whole store is deserialized through ReadXml, and then its version, dates
					// and definitions are copied across.
					XMLDataStore ds = serializer.Deserialize(fs) as XMLDataStore;

					System.Version version = new System.Version(ds.Version);
					if (version > Assembly.GetExecutingAssembly().GetName().Version)
					{
						throw new Exception("XML file version is incompatible with the running version of the application.");
					}

					this._version = ds.Version;
					this._dateCreated = ds.DateCreated;
					this._dateModified = ds.DateModified;
					// The accessed time is set to now rather than read from the file, because
					// WriteXml never stores it.
					this._dateAccessed = DateTime.Now;
					this._eventDefinitions = ds.EventDefinitions;
				}
				finally
				{
					// The stream is closed even when deserialization or the version check throws.
					// The exception still reaches the caller.
					if (fs != null)
					{
						fs.Close();
						fs.Dispose();
					}
				}
			}
			else
			{
				this._eventDefinitions = new EventDefinitionCollection();
			}
		}

		/// <summary>
		/// Load Event Categories.
		/// </summary>
		public void LoadEventCategories()
		{
			FileStream fs = null;
			XmlSerializer serializer = null;
			string fileLocation = GetFileLocation(this._filePath, this._categoriesFileName);

			// The field gets an empty collection first. If deserialization throws, that empty
			// collection is what remains.
			this._eventCategories = new EventCategoryCollection();

			if (File.Exists(fileLocation))
			{
				try
				{
					serializer = new XmlSerializer(typeof(EventCategoryCollection));
					fs = new FileStream(fileLocation, FileMode.Open, FileAccess.Read);
					this._eventCategories = (EventCategoryCollection)serializer.Deserialize(fs);
				}
				finally
				{
					if (fs != null)
					{
						fs.Close();
						fs.Dispose();
					}
				}
			}
			else
			{
				this._eventCategories.PopulateWithProtected();
			}
		}

		public void SaveEventDefinitions()
		{
			string fileLocation = GetFileLocation(this._filePath, this._dataFileName);

			if (string.IsNullOrEmpty(fileLocation))
			{
				throw new Exception("No field location set.");
			}

			FileStream fs = null;
			XmlSerializer serializer = null;

			try
			{
				// The modified date is stamped before serializing so that WriteXml puts the new
				// value in the file. It stays changed even if the write then fails.
				this._dateModified = DateTime.Now;

				serializer = new XmlSerializer(typeof(XMLDataStore));  // Serializes event definitions.

				// FileMode.Create truncates an existing file, so the old contents are gone as soon
				// as this stream opens.
				fs = new FileStream(fileLocation, FileMode.Create);

				// Serializing the store itself routes through WriteXml below.
				serializer.Serialize(fs, this);
			}
			catch (Exception exc)
			{
				throw exc;
			}
			finally
			{
				if (fs != null)
				{
					fs.Close();
					fs.Dispose();
				}
			}
		}

		public void SaveEventCategories()
		{
			string fileLocation = GetFileLocation(this._filePath, this._categoriesFileName);

			if (String.IsNullOrEmpty(fileLocation))
			{
				throw new Exception("No field location set.");
			}

			FileStream fs = null;
			XmlSerializer serializer = null;
			try
			{
				// The whole held collection is written, with no version or date attributes.
				serializer = new XmlSerializer(typeof(EventCategoryCollection));  // Serializes event categories.
				fs = new FileStream(fileLocation, FileMode.Create);
				serializer.Serialize(fs, this._eventCategories);
			}
			finally
			{
				if (fs != null)
				{
					fs.Close();
					fs.Dispose();
				}
			}
		}

		private string GetFileLocation(string filePath, string fileName)
		{
			if (String.IsNullOrEmpty(filePath))
			{
				return fileName;
			}
			else
			{
				// Trailing backslashes are trimmed so that, for example, "cal\\" and "cal" both
				// give "cal\\" followed by the name. The folder is created if it is absent, so
				// even a load can create directories.
				filePath = filePath.TrimEnd(new char[] {'\\'});
				if (!Directory.Exists(filePath))
				{
					Directory.CreateDirectory(filePath);
				}
				return filePath + "\\" + fileName;
			}
		}
		#endregion
		#region IXmlSerializable Members
		/// <summary>
		/// Returning null is the usual IXmlSerializable answer when no schema is provided.
		/// </summary>
		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			this._eventDefinitions = new EventDefinitionCollection();
			// Each value is read from the root's attributes before moving into child elements. The
			// dates are parsed with the same XmlDateFormat that WriteXml uses.
			this._version = reader.GetAttribute("Version");
			this._dateCreated = DateHelperFunctions.TryParseExact(reader.GetAttribute("DateCreated"), DateHelperFunctions.XmlDateFormat);
			this._dateModified = DateHelperFunctions.TryParseExact(reader.GetAttribute("DateModified"), DateHelperFunctions.XmlDateFormat);

			// ReadToDescendant moves to the first EventDefinition. The loop depends on
			// EventDefinition.ReadXml moving the reader forward, and it stops at the first content
			// node that is not an EventDefinition element.
			if (reader.ReadToDescendant("EventDefinition"))
			{
				while (reader.MoveToContent() == XmlNodeType.Element && reader.LocalName == "EventDefinition")
				{
					EventDefinition eventDefinition = new EventDefinition();
					eventDefinition.ReadXml(reader);
					this._eventDefinitions.Add(eventDefinition);
				}
			}

			reader.Read();  // Advance past end tag to read next tag.
		}

		public void WriteXml(XmlWriter writer)
		{
			// XmlSerializer opens the root element, so only its attributes and children are
			// written here. Attributes have to be written before the first child element.
			writer.WriteAttributeString("Version", this._version);

			// Null dates are left out rather than written empty.
			if (_dateCreated != null)
			{
				writer.WriteAttributeString("DateCreated", this.DateCreated.Value.ToString(DateHelperFunctions.XmlDateFormat));
			}
			if (_dateModified != null)
			{
				writer.WriteAttributeString("DateModified", this.DateModified.Value.ToString(DateHelperFunctions.XmlDateFormat));
			}

			// Each definition gets its own wrapper element, which is the element name ReadXml
			// looks for.
			foreach (EventDefinition eventDefinition in this._eventDefinitions)
			{
				writer.WriteStartElement("EventDefinition");
				eventDefinition.WriteXml(writer);
				writer.WriteEndElement();
			}
		}
		#endregion
	}
}
