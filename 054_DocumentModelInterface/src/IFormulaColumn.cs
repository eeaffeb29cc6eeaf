using System;
using System.Runtime.InteropServices;

namespace DocumentModelInterface
{
    /// <summary>
    /// A column of a group: a formula evaluated for each sample of the group.
    /// </summary>
    public interface IFormulaColumn
    {
        IFormula GetFormula();

        [return: MarshalAs(UnmanagedType.U1)]
        bool IsListColumn();

        bool IsNumerical();

        /// <summary>
        /// The formatted result for one sample (record) of the group.
        /// </summary>
        string GetCellContents(UInt32 recordIndex);
    }
}
