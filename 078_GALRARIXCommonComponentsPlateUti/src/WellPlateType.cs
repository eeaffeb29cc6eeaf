/*
 * Plate kinds GetWellsCount recognises; one member, the 384-well plate.
 */
namespace GALRARIX.CommonComponents.PlateUtility
{
    public enum WellPlateType
    {
        Plate384
    }

}
