using System;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.Readers.CommonSettingsComponents;
using SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.ReadersSpecLSettings
{
	/// <summary>
	/// This class contains settings applicable to SpectraMax L in single time-point measurement mode
	/// </summary>
	public class SpectraMaxLSingleTimePointSettings : SpectraMaxLTimeBasedSettings, Readers.CommonSettingsComponents.SettingsViewController.IEndpointSettings, Readers.CommonSettingsComponents.SettingsViewController.ITimeBasedSettings
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public SpectraMaxLSingleTimePointSettings()
		{
			InitializeDefaultValues();
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="originalObject">TimeBasedSettings object, to be used as values to construct the new SpectraMaxLSingleTimePointSettings object</param>
		public SpectraMaxLSingleTimePointSettings(TimeBasedSettings originalObject) : base(originalObject)
		{
			// Runs after the base copy, so the integrate time starts at 1 second even when
			// copying; CopyFrom is what carries it over.
			InitializeDefaultValues();
			CopyFrom(originalObject);
		}

		/// <summary>
		/// This property allows modify of IntegrateTimeInSeconds in single mode 
		/// </summary>
		public double IntegrateTimeInSeconds { get; set; }

		/// <summary>
		/// Will always return 1
		/// </summary>
		public override int NumberOfTimeSamples { get { return 1; } }

		/// <summary>
		/// Will always return 0
		/// </summary>
		public override int MillisecondPartOfTimeInterval { get { return 0; } }
		public override double TimeIntervalInSeconds { get; set; }

		/// <summary>
		/// the time the plate stays in reader for measurement
		/// </summary>
		public override double MainMeasurementTimeInSeconds { get { return IntegrateTimeInSeconds ; } }
		public override double PreMeasurementTimeInSeconds => MainMeasurementTimeInSeconds;

		public override double GetMinimumInterval()
		{
			// A single time-point read has no interval between samples, so no minimum applies.
			return 0; 
		}

		#region Private methods
		/// <summary>
		/// initialize values that are not yet set
		/// </summary>
		private void InitializeDefaultValues()
		{
			IntegrateTimeInSeconds = 1; 
		}
		#endregion

		#region Overrides of object
		public override bool Equals(object obj)
		{
			var srcSettings = obj as SpectraMaxLSingleTimePointSettings;
			// Only the integrate time is compared, which keeps Equals consistent with GetHashCode;
			// settings differing only in interval compare equal.
			return srcSettings != null &&
					IntegrateTimeInSeconds.Equals(srcSettings.IntegrateTimeInSeconds);
		}

		public override int GetHashCode()
		{
			return IntegrateTimeInSeconds.GetHashCode();
		}

		#endregion

		#region Implementation of IReaderSettings
		/// <summary>
		/// This method returns true if the settings is of type SpectraMaxL single time-point.
		/// </summary>
		public override bool IsCompatibleWith(object inSettings)
		{
			return inSettings is SpectraMaxLSingleTimePointSettings;
		}

		/// <summary>
		/// This method copies the values into this object.
		/// </summary>
		public override void CopyFrom(object inSettings)
		{
			var srcSettings = inSettings as SpectraMaxLSingleTimePointSettings;
			if (srcSettings == null)
			{
				// A different time-based SpectraMax L setting supplies its main measurement time
				// as the integrate time; any other type leaves this object unchanged.
				var srcTimeBasedSettings = inSettings as SpectraMaxLTimeBasedSettings;
				if (srcTimeBasedSettings != null)
				{
					// For the SpectraMaxL single mode, the Integrate time is the main reading time
					IntegrateTimeInSeconds = srcTimeBasedSettings.MainMeasurementTimeInSeconds;
				}
				return;
			}
			IntegrateTimeInSeconds = srcSettings.IntegrateTimeInSeconds;
		}
		#endregion

		#region Implementation of ICloneable 
		public object Clone()
		{
			// Creates the runtime type through its copy constructor, so a derived class must offer
			// a constructor taking this type.
			return Activator.CreateInstance(GetType(), new object[] { this });
		}
		#endregion
		
		#region Implementation of ISerializable
		public override void Serialize(ISectionWriter sectionWriter)
		{
			base.Serialize(sectionWriter);
			SerializableObjectUtilities.WriteItem(sectionWriter, IntegrateTimeInSeconds, "IntegrateTimeInSeconds");
			SerializableObjectUtilities.WriteItem(sectionWriter, TimeIntervalInSeconds, "TimeIntervalInSeconds");
		}

		public override bool Deserialize(ISectionReader sectionReader)
		{
			// Base Deserialize reports whether it consumed its own items; if it did, the read
			// continues after them, otherwise from the section's first item. The order must mirror
			// Serialize: integrate time, then interval.
			var nextReader = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst();
			IntegrateTimeInSeconds = SerializableObjectUtilities.ReadItem<double>(nextReader);
			// The interval is read from sectionReader, not nextReader, so it relies on both
			// referring to the same position.
			TimeIntervalInSeconds = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
			return true;
		}
		#endregion

		#region Implementation of IParameterizedObject
		public override IParameterBase ParameterSummary
		{
			get
			{
				var parameterSuite = new ParameterSuite("ReadTypeID")
				{
				    DisplayName = Properties.Resources.Endpoint
				};
				// Example: an integrate time of 1.5 shows as "1.5 " plus the seconds label,
				// formatted in the current culture.
				var valueString = string.Format("{0} ", IntegrateTimeInSeconds) + Properties.Resources.Sec;
			    parameterSuite.AddParameter(
                    new ValueParameter(null,"IntegrateID", Properties.Resources.LabelIntegrate,
                        valueString, string.Empty));

			    return parameterSuite;
			}
		}

        #endregion
	}
}
