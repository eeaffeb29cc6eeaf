using System;

namespace DocumentModelInterface
{
    /// <summary>
    /// A group of samples taken from the wells of a plate or cuvette set, with its sample
    /// descriptors, blanks and formula columns.
    /// </summary>
    public interface IGroupSection
    {
        ISample AddSample(string sampleName);

        /// <summary>
        /// Adds the well at the given row and column of the container to the named sample, and
        /// returns that sample.
        /// </summary>
        ISample Add(string sampleName, ISampleContainerInterface sampleContainer, UInt16 rowIndex, UInt16 colIndex);

        void AddToBlank(ISampleContainerInterface sampleContainer, UInt16 rowIndex, UInt16 colIndex);

        ISample GetSampleInterface(string sampleName);

        void DeleteSamples();

        void ClearBlanks();

        void InvalidateBlankCorrection();

        void SetSampleDescriptorName(UInt32 descriptorIndex, string name);

        void SetSampleDescriptorUnits(UInt32 descriptorIndex, string units);

        IFormulaColumn AddColumn(string name, string formula, NumberFormatBase numberFormat);

        void DeleteColumn(string name);

        void DeleteColumns();

        void RenameColumn(string oldName, string newName);

        void SetColumnFormula(string name, string formula);

        string GetCellContents(string columnName, UInt32 sampleIndex);
    }
}
