/*
 * Fixes the plate at 16 rows by 24 columns, 384 wells.
 */
namespace GALRARIX.CommonComponents.PlateUtility
{
    class WellPlate384 : WellPlate
    {
        #region Intialization
        internal WellPlate384() : base(16,24)
        {
        }
        #endregion
    }
}
