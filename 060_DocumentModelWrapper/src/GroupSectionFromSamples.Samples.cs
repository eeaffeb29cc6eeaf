using DocumentModelInterface;

namespace DocumentModelWrapper
{
    /// <summary>
    /// The sample, descriptor and column members of IGroupSection, over the same native group
    /// calls as the other members.
    /// </summary>
    public partial class GroupSectionFromSamples
    {
        public virtual unsafe ISample AddSample(string sampleName)
        {
            return new Sample(Module1.AddGroupSample(this.mModelObject, sampleName));
        }

        /// <summary>
        /// The container is a plate or cuvette set section of this wrapper, which hands over its
        /// native sample container.
        /// </summary>
        public virtual unsafe ISample Add(string sampleName, ISampleContainerInterface sampleContainer, ushort rowIndex, ushort colIndex)
        {
            return new Sample(Module1.AddGroupSampleWell(this.mModelObject, sampleName, ((ISampleContainer)sampleContainer).GetSampleContainerSection(), rowIndex, colIndex));
        }

        public virtual unsafe void AddToBlank(ISampleContainerInterface sampleContainer, ushort rowIndex, ushort colIndex)
        {
            Module1.AddGroupBlankWell(this.mModelObject, ((ISampleContainer)sampleContainer).GetSampleContainerSection(), rowIndex, colIndex);
        }

        /// <summary>
        /// Null when the group has no sample of that name.
        /// </summary>
        public virtual unsafe ISample GetSampleInterface(string sampleName)
        {
            SampleModel.CSample* sample = Module1.FindGroupSample(this.mModelObject, sampleName);
            return (sample != null) ? new Sample(sample) : null;
        }

        public virtual unsafe void SetSampleDescriptorName(uint descriptorIndex, string name)
        {
            Module1.SetSampleDescriptorName(Module1.GetGroupSampleDescriptor(this.mModelObject, descriptorIndex), name);
        }

        public virtual unsafe void SetSampleDescriptorUnits(uint descriptorIndex, string units)
        {
            Module1.SetSampleDescriptorUnits(Module1.GetGroupSampleDescriptor(this.mModelObject, descriptorIndex), units);
        }

        /// <summary>
        /// The column's number format is copied into the native one before the column is added.
        /// </summary>
        public virtual unsafe IFormulaColumn AddColumn(string name, string formula, NumberFormatBase numberFormat)
        {
            SampleModel.NumberFormat format;
            Module1.SetNumberFormat(&format, numberFormat.mUseScientificNotation, numberFormat.mUseSignificantFigures, numberFormat.mNumDecimalPlaces, numberFormat.mNumSignificantFigures);
            return new FormulaColumn(Module1.AddGroupColumn((SampleModel.CGroupSection*)this.mModelObject, name, formula, &format));
        }

        public virtual unsafe void DeleteColumn(string name)
        {
            Module1.DeleteGroupColumn((SampleModel.CGroupSection*)this.mModelObject, name);
        }

        public virtual unsafe void RenameColumn(string oldName, string newName)
        {
            Module1.RenameGroupColumn((SampleModel.CGroupSection*)this.mModelObject, oldName, newName);
        }

        public virtual unsafe void SetColumnFormula(string name, string formula)
        {
            Module1.SetGroupColumnFormula((SampleModel.CGroupSection*)this.mModelObject, name, formula);
        }

        public virtual unsafe string GetCellContents(string columnName, uint sampleIndex)
        {
            return Module1.GetGroupCellContents((SampleModel.CGroupSection*)this.mModelObject, columnName, sampleIndex);
        }
    }
}
