/*
 * Stores how data is shown: which raw or reduced views are selected, the display type, the
 * reduced-data low and high limits, an external measurement choice and two number formats. The
 * first nine values are written unnamed and read by position, while the two formats are written
 * under their property names and found by name with GetElement. Deserialize decides what to read
 * from the version of the section being read, not from this class's constant. Older files that
 * lack the later fields therefore still load, and those properties stay at their defaults.
 */
using System;
using SoftMaxPro.ReaderFramework;
using GALRARIX.CommonComponents.ReaderWriter;

namespace SoftMaxPro.DataPersistence
{
    /// <summary>
    /// SerializableDisplayOptionsData
    /// </summary>
    public class SerializableDisplayOptionsData : ISerializableObject
    {
        /// <summary>
        /// Reported through Version as the layout this class writes, and used in Deserialize as the
        /// first section version that carries the two display formats.
        /// </summary>
        private const int CurrentVersion = 60503;

        /// <summary>
        /// IsRawDataSelected
        /// </summary>
        public bool IsRawDataSelected { get; set; }

        /// <summary>
        /// IsReducedDataSelected
        /// </summary>
        public bool IsReducedDataSelected { get; set; }

        /// <summary>
        /// IsDataInThousandsSelected
        /// </summary>
        public bool IsDataInThousandsSelected { get; set; }

        /// <summary>
        /// IsRawDataWithReducedNumberSelected
        /// </summary>
        public bool IsRawDataWithReducedNumberSelected { get; set; }

        /// <summary>
        /// IsReducedDataWithReducedNumberSelected
        /// </summary>
        public bool IsReducedDataWithReducedNumberSelected { get; set; }

        /// <summary>
        /// DisplayType
        /// </summary>
        public string DisplayType { get; set; }

        /// <summary>
        /// ReducedDataOptionsLowLimit
        /// </summary>
        public double ReducedDataOptionsLowLimit { get; set; }

        /// <summary>
        /// ReducedDataOptionsHighLimit
        /// </summary>
        public double ReducedDataOptionsHighLimit { get; set; }

        /// <summary>
        /// SelectedExternalMeasurement
        /// </summary>
        public string SelectedExternalMeasurement { get; set; }

        /// <summary>
        /// RawDisplayFormat.
        /// </summary>
        public SerializableNumberToStringConfiguration RawDisplayFormat { get; set; }

        /// <summary>
        /// ReducedDisplayFormat.
        /// </summary>
        public SerializableNumberToStringConfiguration ReducedDisplayFormat { get; set; }

        /// <summary>
        /// Serialize
        /// </summary>
        /// <param name="sectionWriter">sectionWriter</param>
        public void Serialize(ISectionWriter sectionWriter)
        {
            // The unnamed items must keep this order, which Deserialize follows with GetFirst and
            // GetNext.
            SerializableObjectUtilities.WriteItem(sectionWriter, IsRawDataSelected, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, IsReducedDataSelected, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, IsDataInThousandsSelected, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, IsRawDataWithReducedNumberSelected, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, IsReducedDataWithReducedNumberSelected, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, DisplayType, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, ReducedDataOptionsLowLimit, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, ReducedDataOptionsHighLimit, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, SelectedExternalMeasurement, string.Empty);
            // The formats are written under names so that the reader can look them up with
            // GetElement instead of by position.
            SerializableObjectUtilities.WriteItem(sectionWriter, RawDisplayFormat, nameof(RawDisplayFormat));
            SerializableObjectUtilities.WriteItem(sectionWriter, ReducedDisplayFormat, nameof(ReducedDisplayFormat));
        }

        /// <summary>
        /// Deserialize
        /// </summary>
        /// <param name="sectionReader">sectionReader</param>
        public bool Deserialize(ISectionReader sectionReader)
        {
            // The version is read once, up front, and drives the two conditional blocks below.
            int sectionVersion = sectionReader.GetSectionObject().Version;
            IsRawDataSelected = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetFirst());
            IsReducedDataSelected = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());
            IsDataInThousandsSelected = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());
            IsRawDataWithReducedNumberSelected = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());
            IsReducedDataWithReducedNumberSelected = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());
            DisplayType = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
            ReducedDataOptionsLowLimit = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
            ReducedDataOptionsHighLimit = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());

            // The comparison is strict: a section of version 60300 has no external measurement
            // item, while 60301 and later do; when the read is skipped,
            // SelectedExternalMeasurement stays null.
            if (sectionVersion > 60300)
            {
                SelectedExternalMeasurement = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
            }

            // For example, a version 60400 section gets SelectedExternalMeasurement but not the
            // formats, which stay null, while a 60503 section gets both.
            if (sectionVersion >= CurrentVersion)
            {
                // GetElement requires this out argument, and its value is not used after either
                // call.
                long noOfBytesToNextElement;
                // Each format is looked up by the name it was written under, with index 0 passed
                // to GetElement.
                RawDisplayFormat = SerializableObjectUtilities.ReadItem<SerializableNumberToStringConfiguration>(
                    sectionReader.GetElement(nameof(RawDisplayFormat), 0, out noOfBytesToNextElement));
                ReducedDisplayFormat = SerializableObjectUtilities.ReadItem<SerializableNumberToStringConfiguration>(
                    sectionReader.GetElement(nameof(ReducedDisplayFormat), 0, out noOfBytesToNextElement));
            }

            // True is returned in every case, including when the version checks skip fields.
            return true;
        }

        /// <summary>
        /// The version of the serialized data written.
        /// </summary>
        public int Version
        {
            get { return CurrentVersion; }
        }
    }
}
