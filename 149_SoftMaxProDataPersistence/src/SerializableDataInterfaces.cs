/*
 * Persists per-wavelength measurement records and the experiment-level list of document sections
 * through the ISectionWriter/ISectionReader element stream. Each Serialize writes its values as a
 * positional sequence. The matching Deserialize reads them back with GetFirst and then GetNext in
 * exactly the same order, so the two methods of each class must be changed together. The
 * wavelength record can also read older layouts, choosing a branch from a stored version number.
 * The experiment record writes a type name before each section so the concrete section class can
 * be rebuilt on load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using SoftMaxPro.ReaderInterface;
using GALRARIX.CommonComponents.ReaderWriter;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Diagnostics;
using GALRARIX.CommonComponents.Logging;

namespace SoftMaxPro.DataPersistence
{
	/// <summary>
	/// One wavelength's readings with the temperature and time they were taken at; the XML
	/// attributes shape the XML form, while Serialize and Deserialize define the separate
	/// element-stream form.
	/// </summary>
	[XmlTypeAttribute("SerializableDocumentWavelengthData")]
	public class SerializableDocumentWavelengthDataInfo : SerializableObject
	{
		/// <summary>
		/// This is the only measurement array kept in the XML form; the XmlIgnore arrays below are
		/// still written and read by the element-stream methods.
		/// </summary>
		[XmlElement]
		public double[] MeasurementValues;

		/// <summary>
		/// Defunct -- should not be used in new code
		/// </summary>
		[XmlIgnore]
		public double[] MeasurementValueB;

		/// <summary>
		/// Defunct -- should not be used in new code
		/// </summary>
		[XmlIgnore]
		public double[] MeasurementTime;

		/// <summary>
		/// Defunct -- should not be used in new code
		/// </summary>
		[XmlIgnore]
		public double[] MeasurementTimeB;

		/// <summary>
		/// Left out of the XML form, but written and read by the element stream after the four
		/// measurement arrays.
		/// </summary>
		[XmlIgnore]
		public double[] ExternalMeasurementValues;	// external value, such as O2 values from the optical readers

		[XmlAttribute]
		public int NumberExternalValues;			// the number of external values, e.g. O2


		public SerializableDocumentWavelengthDataInfo()
		{
			WavelengthIndex = 0;
			Temperature = 0.0f;
			TimeValue = 0.0;
			NumberExternalValues = 0;
		}


		#region Properties

		[XmlAttribute]
		public int WavelengthIndex { get; set; }

		[XmlAttribute]
		public float Temperature { get; set; }

		[XmlAttribute]
		public double TimeValue { get; set; }

		#endregion

		#region Methods

		/// <summary>
		/// Joins the strings with commas by prefixing each one with a comma and then dropping the
		/// first character: {"a","b"} builds ",a,b" and returns "a,b", and an empty array returns
		/// the empty string.
		/// </summary>
		public static string ConvertArrayToString(string[] stringArray)
		{
			string allStrings = string.Empty;
			foreach (string data in stringArray)
			{
				allStrings += "," + data;
			}

			return allStrings.Length > 0 ? allStrings.Substring(1) : allStrings;
		}

		/// <summary>
		/// Undoes ConvertArrayToString, except that null or empty input returns null rather than an
		/// empty array, so an empty array joined to "" comes back as null; "a,b" returns {"a","b"}.
		/// </summary>
		public static string[] ConvertStringToArray(string arrayString)
		{
			if (string.IsNullOrEmpty(arrayString))
				return null;
			
			return arrayString.Split(',');
		}

		/// <summary>
		/// This method implements the custom serialization logic.
		/// </summary>
		public override void Serialize(ISectionWriter sectionWriter)
		{
			// Deserialize reads these items back positionally in this same order on its newest
			// path, so inserting or reordering a write shifts every later read.
			SerializableObjectUtilities.WriteItem(sectionWriter, WavelengthIndex, string.Empty);
			SerializableObjectUtilities.WriteItem(sectionWriter, Temperature, string.Empty);
			SerializableObjectUtilities.WriteItem(sectionWriter, TimeValue, string.Empty);
			SerializableObjectUtilities.WriteListItem(sectionWriter, MeasurementValues.AsEnumerable(), string.Empty);
			SerializableObjectUtilities.WriteListItem(sectionWriter, MeasurementValueB.AsEnumerable(), string.Empty);
			SerializableObjectUtilities.WriteListItem(sectionWriter, MeasurementTime.AsEnumerable(), string.Empty);
			SerializableObjectUtilities.WriteListItem(sectionWriter, MeasurementTimeB.AsEnumerable(), string.Empty);
			SerializableObjectUtilities.WriteListItem(sectionWriter, ExternalMeasurementValues.AsEnumerable(), string.Empty);
			SerializableObjectUtilities.WriteItem(sectionWriter, NumberExternalValues, string.Empty);
		}

		/// <summary>
		/// This method implements the custom deserialization logic.
		/// </summary>
		public override bool Deserialize(ISectionReader sectionReader)
		{
			long numFound;

			// Looks for an optional version element; numFound is not used afterwards.
			IElement element = sectionReader.GetElement("Vn", 0, out numFound);

			int mVersion = 0;

			bool bVersionFound = false;

			if (element != null)
			{
				mVersion = element.ReadInt();

				// Repositions the reader at its first element and discards the value, so the next
				// GetNext call moves on to the element after it.
				SerializableObjectUtilities.ReadItem<int>(sectionReader.GetFirst());

				bVersionFound = true;
			}
			else
			{
				// Without a version element, the version stored on the section object decides the
				// layout.
				mVersion = sectionReader.GetSectionObject().Version;
			}

			// Versions above 1 store each array as a list item; version 1 and below store each as
			// a comma-delimited string, handled in the else branch.
			if (mVersion > 1)
			{
				// When a version element was found, the data starts at the element after it;
				// otherwise the data starts at the first element.
				IElement element1 = bVersionFound ? sectionReader.GetNext() : sectionReader.GetFirst();

				WavelengthIndex = SerializableObjectUtilities.ReadItem<int>(element1);

				Temperature = (float)SerializableObjectUtilities.ReadItem<float>(sectionReader.GetNext());
				TimeValue	= (double)SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
				
				MeasurementValues	= SerializableObjectUtilities.ReadListItem(sectionReader.GetNext());
				MeasurementValueB	= SerializableObjectUtilities.ReadListItem(sectionReader.GetNext());
				MeasurementTime		= SerializableObjectUtilities.ReadListItem(sectionReader.GetNext());
				MeasurementTimeB	= SerializableObjectUtilities.ReadListItem(sectionReader.GetNext());

				// The external values and their count are read only for versions above 60104; at
				// 60104, for example, reading stops after MeasurementTimeB, leaving
				// ExternalMeasurementValues null and NumberExternalValues at the 0 set by the
				// constructor.
				if (mVersion > 60104)
				{
					// A failure while reading these two items is logged at debug level and
					// swallowed, so Deserialize still returns true with whatever was assigned
					// before the failure.
					try
					{
						ExternalMeasurementValues = SerializableObjectUtilities.ReadListItem(sectionReader.GetNext());
						NumberExternalValues = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetNext());
					}
					catch (Exception e)
					{
						LoggerFactory.Logger.Debug(e.Message);
						LoggerFactory.Logger.Debug(e.StackTrace);
					}
				}
			}
			else
			{
				IElement element1 = bVersionFound ? sectionReader.GetNext() : sectionReader.GetFirst();

				WavelengthIndex = SerializableObjectUtilities.ReadItem<int>(element1);

				Temperature = (float)SerializableObjectUtilities.ReadItem<float>(sectionReader.GetNext());
				TimeValue	= (double)SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());

				// In this layout each array arrives as one comma-delimited string, which
				// ArrayConversionHelper.ConvertToDouble turns into doubles.
				string CommaDelimitedValues = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
				MeasurementValues = ArrayConversionHelper.ConvertToDouble(CommaDelimitedValues);

				CommaDelimitedValues = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
				MeasurementValueB = ArrayConversionHelper.ConvertToDouble(CommaDelimitedValues);

				CommaDelimitedValues = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
				MeasurementTime = ArrayConversionHelper.ConvertToDouble(CommaDelimitedValues);

				CommaDelimitedValues = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
				MeasurementTimeB = ArrayConversionHelper.ConvertToDouble(CommaDelimitedValues);
			}
			// Returns true on every path that does not throw.
			return true;
		}

		#endregion
	}

	/// <summary>
	/// Experiment-level container holding the ordered section list and the user-defined group
	/// types, plus the last selected section name, the last used color and the auto-read delay.
	/// </summary>
	public class SerializableExperimentSectionData : SerializableBaseSectionData 
	{
		/// <summary>
		/// Readonly and created with the instance, so both collection properties expose the same
		/// objects for the instance's lifetime, and deserialization adds into them.
		/// </summary>
		private readonly Collection<SerializableBaseSectionData> sectionList = new Collection<SerializableBaseSectionData>();
		private readonly Collection<SerializableGroupTypeData> serializedGroupTypes = new Collection<SerializableGroupTypeData>();
		#region Public Section
		/// <summary>
		/// List of the Sections.
		/// </summary>
		[XmlElement(typeof(SerializablePlateSectionData))]
		[XmlElement(typeof(SerializableNoteSectionData))]
		[XmlElement(typeof(SerializableCuvetteSetSectionData))]
		[XmlElement(typeof(SerializableGroupSectionData))]
		[XmlElement(typeof(SerializableGraphSectionData))]
		public Collection<SerializableBaseSectionData> SectionList
		{
			get { return this.sectionList; }
		}

		/// <summary>
		/// List of Color serialized Group User defined Document type.
		/// </summary>
		public Collection<SerializableGroupTypeData> SerializedGroupTypes
		{
			get { return this.serializedGroupTypes; }
		}

		/// <summary>
		/// Gets or Sets the Last selected section's Name.
		/// </summary>
		[XmlAttribute]
		public String LastSelectedSectionName { get; set; }

		/// <summary>
		/// Gets or Sets the Color last Used in the Application.
		/// </summary>
		[XmlAttribute]
		public String ColorLastUsed { get; set; }

		/// <summary>
		/// Gets or Sets the default delay Time for the PlateSection Auto Read.
		/// </summary>
		[XmlAttribute]
		public int PlateSectionAutoReadDelayTime { get; set; }

		#endregion


		#region Serialize Deserialize

		/// <summary>
		/// Serialize this instance.
		/// </summary>
		/// <param name="sectionWriter">The section writer.</param>
		public override void Serialize(ISectionWriter sectionWriter)
		{
			// The base data is written first; Deserialize uses the base's result to decide whether
			// the count follows it or is the first element.
			base.Serialize(sectionWriter);
			SerializableObjectUtilities.WriteItem(sectionWriter, this.SectionList.Count, string.Empty);
			foreach (SerializableBaseSectionData serializableBaseSectionData in this.SectionList)
			{
				// The full type name precedes each section so Deserialize can find the concrete
				// type; the count written above tells it how many name/section pairs follow.
				SerializableObjectUtilities.WriteItem(sectionWriter, serializableBaseSectionData.GetType().FullName, string.Empty);
				SerializableObjectUtilities.WriteItem(sectionWriter, serializableBaseSectionData, string.Empty);
			}
			SerializableObjectUtilities.WriteList(sectionWriter, this.SerializedGroupTypes, string.Empty);
			SerializableObjectUtilities.WriteItem(sectionWriter, this.LastSelectedSectionName, string.Empty);
			SerializableObjectUtilities.WriteItem(sectionWriter, this.ColorLastUsed, string.Empty);
			SerializableObjectUtilities.WriteItem(sectionWriter, this.PlateSectionAutoReadDelayTime, string.Empty);
		}

		/// <summary>
		/// Deserialize this instance.
		/// </summary>
		/// <param name="sectionReader">The section reader.</param>
		/// <returns>bool indicating if deserialization was successful or not</returns>
		public override bool Deserialize(ISectionReader sectionReader)
		{
			bool mainSectionFound = base.Deserialize(sectionReader);
			// If the base found its data, the count follows it; otherwise the count is the first
			// element.
			int count = SerializableObjectUtilities.ReadItem<int>(mainSectionFound ? sectionReader.GetNext() : sectionReader.GetFirst());
			for (int i = 0; i < count; i++)
			{
				string sectionType = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
				// The type name is looked up only in the executing assembly, and Assembly.GetType
				// returns null when no type of that name exists there.
				SerializableBaseSectionData sectionData = SerializableObjectUtilities.ReadItemOfParticularType<SerializableBaseSectionData>(sectionReader.GetNext(), Assembly.GetExecutingAssembly().GetType(sectionType));
				// Sections are appended in stored order to the existing collection, which is empty
				// on a new instance.
				this.SectionList.Add(sectionData);
			}
			// Group types, the selected section name, the color and the delay follow the sections
			// in the order Serialize wrote them.
			SerializableObjectUtilities.ReadList(sectionReader.GetNext(), this.SerializedGroupTypes);
			this.LastSelectedSectionName = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
			this.ColorLastUsed = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
			this.PlateSectionAutoReadDelayTime = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetNext());
			return true;
		}
		#endregion
	}
}
