using GALRARIX.CommonComponents.ReaderWriter;
using System.Xml.Serialization;

/// <summary>
/// Axis type wrapper.
/// </summary>

namespace SoftMaxPro.DataPersistence
{
    [System.Xml.Serialization.XmlType("SerializableAxisType")]
    public class SerializableAxisTypeData : SerializableObject
    {
        #region Property Definitions

        /// <summary>
        /// Gets or sets a value indicating whether axis intervals are enabled.
        /// </summary>
        [XmlAttribute]
        public bool IsIntervalsEnabed
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets Axis Interval Value
        /// </summary>
        [XmlAttribute]
        public double XInterval
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets Show All Interval Labels
        /// </summary>
        [XmlAttribute]
        public bool ShowAllIntervalLabels
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets Name of the formula type
        /// </summary>
        [XmlAttribute]
        public string Name
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Written unnamed in this order: interval flag, interval, label flag, name; Deserialize
        /// reads by the same positions.
        /// </summary>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            SerializableObjectUtilities.WriteItem(sectionWriter, IsIntervalsEnabed, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, XInterval, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, ShowAllIntervalLabels, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, Name, string.Empty);
        }

        /// <summary>
        /// Reading a type other than the one written at a position, such as double for XInterval,
        /// depends on this order staying fixed.
        /// </summary>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            IsIntervalsEnabed = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetFirst());
            XInterval = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
            ShowAllIntervalLabels = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());
            Name = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
            return true;
        }
    }
}
