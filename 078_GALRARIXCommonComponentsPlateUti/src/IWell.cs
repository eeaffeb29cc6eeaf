/*
 * Contract for a well: a row/column position with flat index and name.
 */
namespace GALRARIX.CommonComponents.PlateUtility
{
    public interface IWell : RowColumnBase
    {
        int WellIndex();
        string WellName();
    }
}
