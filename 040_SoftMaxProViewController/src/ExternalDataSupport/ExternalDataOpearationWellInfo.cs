/*
 * Holds a data source, plate info and a well list, and exposes them read-only to external data
 * controls and operations. Generate returns the object typed as the control parameter interface,
 * but the same object also implements the operation parameter interface.
 */
using System.Collections.Generic;
using GALRARIX.CommonComponents.PlateUtility;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReaderInterface.ExternalDataSupport;

namespace SoftMaxPro.ViewController.ExternalDataSupport
{
    internal class ExternalDataOpearationWellInfo : IExternalDataControlParam, IExternalOperationParam
    {
        private readonly IExternalDataSource _data;
        private readonly IPlateInfo _plateInfo;
        private readonly IEnumerable<RowColumnBase> _wells;
        internal static IExternalDataControlParam Generate(IExternalDataSource data, IPlateInfo plateInfo, IEnumerable<RowColumnBase> wells)
        {
            return new ExternalDataOpearationWellInfo(data, plateInfo, wells);
        }

        private ExternalDataOpearationWellInfo(IExternalDataSource data, IPlateInfo plateInfo, IEnumerable<RowColumnBase> wells)
        {
            _data = data;
            _plateInfo = plateInfo;
            _wells = wells;
        }

        public IExternalDataSource GetExternalDataSource()
        {
            return _data;
        }

        public IPlateInfo PlateInfo
        {
            get { return _plateInfo; }
        }

        /// <summary>
        /// Returns the stored sequence itself, so callers get whatever was passed to Generate,
        /// including null if null was given.
        /// </summary>
        public IEnumerable<RowColumnBase> GetWells()
        {
            return _wells;
        }
    }
}
