using System.Collections.Generic;
using GALRARIX.CommonComponents.PlateUtility;

namespace SoftMaxPro.ReaderInterface
{
    /// <summary>
    /// The wells, plate and reader data a zoom control's custom action works on.
    /// </summary>
    public interface IZoomControlCustomActionSettings
    {
        IPlateInfo GetPlateInfo();
        IEnumerable<RowColumnBase> GetWells();
        IExternalData GetExternalData();
    }
}
