/*
 * Maps one assay column to the tip column and compound column used for it in a compound transfer.
 * It supports copying, value equality, a "tip-compound-assay" text form and positional
 * serialization.
 */
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.ReadersFlex3SettingComponents.SettingsModel
{
    public class TipCompoundAssignment : IDisplayableSetting
    {

        public int TipColumn { get; set; }
        public int CompoundColumn { get; set; }
        public int AssayColumn { get; set; }

        /// <summary>
        /// Defaults all three columns to 1, whereas CompoundTransferSettings creates its entries
        /// with tip and compound 0.
        /// </summary>
        public TipCompoundAssignment()
        {
            TipColumn = 1;
            CompoundColumn = 1;
            AssayColumn = 1;
        }

        public TipCompoundAssignment(int tip, int compound, int assay)
        {
            TipColumn = tip;
            CompoundColumn = compound;
            AssayColumn = assay;
        }

        public TipCompoundAssignment(TipCompoundAssignment originalObj)
        {
            TipColumn = originalObj.TipColumn;
            CompoundColumn = originalObj.CompoundColumn;
            AssayColumn = originalObj.AssayColumn;
        }

        public object Clone()
        {
            return new TipCompoundAssignment(this);
        }

        public override bool Equals(object obj)
        {
            var objAsAssignment = obj as TipCompoundAssignment;
            if (objAsAssignment == null)
                return false;
            else
                return TipColumn == objAsAssignment.TipColumn &&
                    CompoundColumn == objAsAssignment.CompoundColumn &&
                    AssayColumn == objAsAssignment.AssayColumn;
        }

        /// <summary>
        /// XOR of the three columns, for example 1, 2 and 3 give 0; equal objects still share
        /// hashes.
        /// </summary>
        public override int GetHashCode()
        {
            return TipColumn ^ CompoundColumn ^ AssayColumn;
        }

        public override string DisplayName => "Tip Compound Assignments";

        public override IParameterBase ParameterSummary => null;

        /// <summary>
        /// Example: tip 2, compound 3, assay 1 give "2-3-1".
        /// </summary>
        public string GetAssignment()
        {
            return $"{TipColumn}-{CompoundColumn}-{AssayColumn}";
        }

        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
            SerializableObjectUtilities.WriteItem(sectionWriter, TipColumn, "TipColumn");
            SerializableObjectUtilities.WriteItem(sectionWriter, CompoundColumn, "CompoundColumn");
            SerializableObjectUtilities.WriteItem(sectionWriter, AssayColumn, "AssayColumn");
        }

        /// <summary>
        /// Expects TipColumn first and returns false otherwise, leaving the values unchanged; the
        /// next two elements are read by position in Serialize order.
        /// </summary>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            IElement element = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst();
            if (!element.Name.Equals("TipColumn"))
            {
                return false;
            }
            TipColumn = SerializableObjectUtilities.ReadItem<int>(element);
            CompoundColumn = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetNext());
            AssayColumn = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetNext());
            return true;
        }
    }
}
