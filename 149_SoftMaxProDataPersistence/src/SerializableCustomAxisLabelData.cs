using System;
using GALRARIX.CommonComponents.ReaderWriter;
using System.Xml.Serialization;

///<summary>
///Serializable Axis Label Data
/// </summary>
namespace SoftMaxPro.DataPersistence
{
    [System.Xml.Serialization.XmlType("SerializableCustomAxisLabel")]
    public class SerializableCustomAxisLabelData : SerializableObject
    {
        /// <summary>
        /// Gets or set the name
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or set the Alias Name
        /// </summary>
        public string AliasName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or set the Axis Type Data
        /// </summary>
        public string AxisTypeData
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or set the Data Value
        /// </summary>
        public double DataValue
        {
            get;
            set;
        }

        /// <summary>
        /// Serialize method
        /// </summary>
        /// <param name="sectionWriter">Section Writer</param>
        public override void Serialize(ISectionWriter sectionWriter)
        {                     
            // Four unnamed items in fixed order; Deserialize reads them by position with the same
            // types.
            SerializableObjectUtilities.WriteItem(sectionWriter, Name, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, AliasName, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, AxisTypeData, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, DataValue, string.Empty);  
        }

        /// <summary>
        /// Deserialize method
        /// </summary>
        /// <param name="sectionReader">Section Reader</param>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            // GetFirst restarts at the section start; each later GetNext takes the next item.
            Name = SerializableObjectUtilities.ReadItem <string>(sectionReader.GetFirst());
            AliasName = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
            AxisTypeData = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
            DataValue = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());

            return true;
        }
    }
}
