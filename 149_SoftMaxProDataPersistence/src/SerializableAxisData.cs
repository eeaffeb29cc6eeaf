using GALRARIX.CommonComponents.ReaderWriter;
using System.Xml.Serialization;

/// <summary>
/// Axis wrapper. Use to identify the current Axis
/// </summary>

namespace SoftMaxPro.DataPersistence
{
    [System.Xml.Serialization.XmlType("SerializableAxis")]
    public class SerializableAxisData : SerializableObject
    {
        #region Property Definitions

        /// <summary>
        /// Gets or sets a value indicating whether the Axis Properties are custom or not.
        /// </summary>
        [XmlAttribute]
        public bool IsCustom
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets Axis Name Formula
        /// </summary>
        [XmlAttribute]
        public string CustomFormula
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets Experiment Name
        /// </summary>
        [XmlAttribute]
        public string ExperimentOfColumnGroup
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets Column Group Name
        /// </summary>
        [XmlAttribute]
        public string GroupOfColumn
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets Column Name
        /// </summary>
        [XmlAttribute]
        public string Column
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets Error Column Name
        /// </summary>
        [XmlAttribute]
        public string ErrorColumn
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets Group Column Name
        /// </summary>
        [XmlAttribute]
        public string GroupOfErrorColumn
        {
            get;
            set;
        }

        #endregion

        /// <summary>
        /// Seven unnamed items, read back strictly by position; Serialize and Deserialize must keep
        /// the same order and count.
        /// </summary>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            SerializableObjectUtilities.WriteItem(sectionWriter, IsCustom, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, CustomFormula, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, ExperimentOfColumnGroup, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, GroupOfColumn, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, Column, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, ErrorColumn, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, GroupOfErrorColumn, string.Empty);
        }

        /// <summary>
        /// Each GetNext advances one element, so inserting or reordering a field here breaks
        /// reading of files written with the old order.
        /// </summary>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            // GetFirst resets the cursor to the section start, so this must be the first read.
            IsCustom = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetFirst());
            CustomFormula = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
            ExperimentOfColumnGroup = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
            GroupOfColumn = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
            Column = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
            ErrorColumn = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
            GroupOfErrorColumn = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
            return true;
        }
    }
}
