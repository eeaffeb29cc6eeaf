namespace DocumentModelWrapper
{
    /// <summary>
    /// Construction and the cell contents of IFormulaColumn.
    /// </summary>
    public partial class FormulaColumn
    {
        public unsafe FormulaColumn(SampleModel.CFormulaColumn* inModelObject) : base(inModelObject)
        {
        }

        /// <summary>
        /// The formatted result of the column for one sample of its group.
        /// </summary>
        public virtual unsafe string GetCellContents(uint recordIndex)
        {
            return Module1.GetFormulaColumnCell(this.mModelObject, recordIndex);
        }
    }
}
