using System.Collections.Generic;
using GALRARIX.CommonComponents.PlateUtility;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.ViewController
{
    public class ZoomControlCustomActionSettings : IZoomControlCustomActionSettings
    {
        private readonly IEnumerable<RowColumnBase> _wells;
        private readonly IPlateInfo _plateInfo;
        private readonly IExternalData _data;

        /// <summary>
        /// Factory for the settings, since the constructor is private.
        /// </summary>
        public static IZoomControlCustomActionSettings Generate(IEnumerable<RowColumnBase> wells, IPlateInfo plateInfo, IExternalData data)
        {
            return new ZoomControlCustomActionSettings(wells, plateInfo, data);
        }

        /// <summary>
        /// This private constructor is for use with the zoom control's ESC button behaviour.
        /// </summary>
        /// <param name="wells">The well or wells that should be displayed when the zoom control is shown.</param>
        /// <param name="plateInfo">The plate information required to display the zoom control.</param>
        /// <param name="data">The raw data that is required to display the zoom control.</param>
        private ZoomControlCustomActionSettings(IEnumerable<RowColumnBase> wells, IPlateInfo plateInfo, IExternalData data)
        {
           
            // Stored as given with no null check or copy, so callers see later changes to the
            // wells sequence.
            _wells = wells;
            _plateInfo = plateInfo;
            _data = data;
        }

        public IPlateInfo GetPlateInfo()
        {
            return _plateInfo;
        }

        /// <summary>
        /// Returns the same sequence passed to Generate.
        /// </summary>
        public IEnumerable<RowColumnBase> GetWells()
        {
            return _wells;
        }

        public IExternalData GetExternalData()
        {
            return _data;
        }
    }
}
