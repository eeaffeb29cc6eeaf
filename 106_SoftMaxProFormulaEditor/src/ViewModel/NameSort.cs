/*
 * Compares items by operator name in culture-sensitive string order; an item that is not an
 * SMPOperator throws.
 */
using System;
using System.Collections.Generic;
using DocumentModelWrapper;

namespace SoftMaxPro.FormulaEditor.ViewModel
{
	public class NameSort<T> : IComparer<T>
	{
        #region IComparer<T> implementation
        public int Compare(T x, T y)
        {
            return (x as SMPOperator).opName.CompareTo((y as SMPOperator).opName);
        }
        #endregion
	}
}
