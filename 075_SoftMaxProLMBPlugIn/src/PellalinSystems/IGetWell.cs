/*
 * Supplies the plate well, as a row and column, for a capture request.
 */
#region Using Directives

using GALRARIX.CommonComponents.PlateUtility;

#endregion Using Directives

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal interface IGetWell
    {
        RowColumnBase GetWell();
    }
}
