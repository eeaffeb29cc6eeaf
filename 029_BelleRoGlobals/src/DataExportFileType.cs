/*
 * Scriptable choice of data export format, Excel or CSV.
 */
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Globals
{
    [Scriptable]
    public enum DataExportFileType
    {
        Excel,
        Csv,
    }
}
