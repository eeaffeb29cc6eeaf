/*
 * Parameter object passed to an external operation command. It carries plate info, external data
 * and the chosen wells, all fixed at construction through Generate. ExternalCommand builds one of
 * these per command and hands it over on every Execute.
 */
using System.Collections.Generic;
using GALRARIX.CommonComponents.PlateUtility;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReaderInterface.ExternalDataSupport;

namespace SoftMaxPro.ViewController.ExternalDataSupport
{
    internal class ExternalOperationParam : IExternalOperationParamVer1, IExternalOperationParam
    {
        private readonly IPlateInfo _plateInfo;
        private readonly IExternalData _externalData;
        private readonly IEnumerable<RowColumnBase> _wells;

        public static IExternalOperationParamVer1 Generate(IPlateInfo plateInfo,
            IExternalData externalData, IEnumerable<RowColumnBase> wells)
        {
            return new ExternalOperationParam(plateInfo, externalData, wells);
        }

        private ExternalOperationParam(IPlateInfo plateInfo, IExternalData externalData, IEnumerable<RowColumnBase> wells)
        {
            _plateInfo = plateInfo;
            _externalData = externalData;
            _wells = wells;
        }

        public IPlateInfo PlateInfo
        {
            get { return _plateInfo; }
        }

        public IExternalData GetExternalData()
        {
            return _externalData;
        }

        public IEnumerable<RowColumnBase> GetWells()
        {
            return _wells;
        }

        /// <summary>
        /// This parameter type carries no serialized parameters, so the property always returns an
        /// empty string.
        /// </summary>
        public string SerializedParameters { get { return string.Empty; } }
    }
}
