/*
 * Describes one curve fit parameter: its name, formula, confidence-interval flag and formula role.
 * Every item is written under its own name and read back by name, so reading does not depend on
 * the write order. FormulaRole is optional on read and keeps its current value when the section
 * has no element for it.
 */
using GALRARIX.CommonComponents.ReaderWriter;
using System.Xml.Serialization;

/// <summary>
/// This class is curve fit parameter info wrapper
/// </summary>

namespace SoftMaxPro.DataPersistence
{
    /// <summary>
    /// The XML type name differs from the class name, so renaming the class leaves XML output
    /// unchanged.
    /// </summary>
    [System.Xml.Serialization.XmlType("SerializableCurveFitParameterData")]
    public class SerializableCurveFitParameterInfo : SerializableObject
    {
        #region Property Definitions

       /// <summary>
        /// Gets or sets the ParameterName
        /// </summary>
        [XmlAttribute]
        public string ParameterName
        {
            get;
            set;
        }

       /// <summary>
       /// Gets or sets the FormulaRole
       /// </summary>
        [XmlAttribute]
        public DocumentModelWrapper.ParameterFormulaRole FormulaRole
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Formula
        /// </summary>
        [XmlAttribute]
        public string ParameterFormula
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the IsConfidenceInterval
        /// </summary>
        [XmlAttribute]
        public bool IsConfidenceInterval
        {
            get;
            set;
        }
        #endregion

        public override void Serialize(ISectionWriter sectionWriter)
        {
            SerializableObjectUtilities.WriteItem(sectionWriter, this.ParameterName, "ParameterName");
            SerializableObjectUtilities.WriteItem(sectionWriter, this.ParameterFormula, "ParameterFormula");
            SerializableObjectUtilities.WriteItem(sectionWriter, this.IsConfidenceInterval, "IsConfidenceInterval");
            // Written last, but Deserialize looks it up by name, so its position does not affect
            // reading.
            SerializableObjectUtilities.WriteItem(sectionWriter, this.FormulaRole, "FormulaRole");
        }

        public override bool Deserialize(ISectionReader sectionReader)
        {
            long lPosition;
            // Each lookup searches by name from offset 0, and the returned position is ignored.
            this.ParameterName = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetElement("ParameterName", 0, out lPosition));
            this.ParameterFormula = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetElement("ParameterFormula", 0, out lPosition));
            this.IsConfidenceInterval = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetElement("IsConfidenceInterval", 0, out lPosition));
            IElement element = sectionReader.GetElement("FormulaRole", 0, out lPosition);
            // With no FormulaRole element the property keeps its value, which on a new instance is
            // the enum's default.
            if (element != null)
            {
                this.FormulaRole = SerializableObjectUtilities.ReadItem<DocumentModelWrapper.ParameterFormulaRole>(element);
            }
            return true;
        }
    }
}
