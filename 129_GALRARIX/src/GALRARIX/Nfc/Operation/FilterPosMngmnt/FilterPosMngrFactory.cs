/*
 * Builds the filter-position manager by handing the tag manipulator and the stopNfcTerminal action
 * to FilterPosMngrExEm.Generate.
 */
using System;
using GALRARIX.Nfc.Common.StrTagManipulation;

namespace GALRARIX.Nfc.Operation.FilterPosMngmnt
{
    public class FilterPosMngrFactory
    {
        public static IFilterPosMngr GenerateFilterPosMngr(IStrTagManipulator strTagManipulator, Action stopNfcTerminal)
        {
            return FilterPosMngrExEm.Generate(strTagManipulator, stopNfcTerminal);
        }
    }
}
