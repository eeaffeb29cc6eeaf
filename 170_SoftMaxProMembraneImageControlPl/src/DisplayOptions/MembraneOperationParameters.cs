/*
 * Bundles the external data, plate information and serialized parameter text into a read-only
 * IExternalOperationParamVer1 object. The constructor is private, so the two Generate factories
 * are the way to create one. The second factory unpacks an IExternalDataControlParam and passes
 * null for any piece it cannot reach. The getters and properties then return the stored values
 * unchanged.
 */
using GALRARIX.CommonComponents.PlateUtility;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReaderInterface.ExternalDataSupport;
using SoftMaxPro.Utilities;
using System.Collections.Generic;

namespace SoftMaxPro.MembraneImageControlPlugIn.DisplayOptions
{
    /// <summary>
    /// *INTERNALIZED*
    /// Implementation of IExternalOperationParamVer1 for use with IExternalDataProcessor
    /// Used by MembraneImageControl to pass parameters from a UserControl to a Header
    /// </summary>
    internal class MembraneOperationParameters : IExternalOperationParamVer1
    {
        // GENERATE
        internal static IExternalOperationParamVer1 Generate(IExternalData externalData, IPlateInfo plateInfo, string serializedParameters)
        {
            // All three values go straight to the private constructor, and none of them is checked
            // for null.
            return new MembraneOperationParameters(externalData, plateInfo, serializedParameters);
        }

        // GENERATE
        internal static IExternalOperationParamVer1 Generate(IExternalDataControlParam param, string serializedParameters)
        {
            // A null param, or one whose GetExternalDataSource returns null, gives null external
            // data instead of an exception. PlateInfo is also null when param is null, and
            // serializedParameters is passed through as it is.
            return new MembraneOperationParameters(
                        (param != null && param.GetExternalDataSource() != null) ? param.GetExternalDataSource().GetExternalData() : null,
                        (param != null) ? param.PlateInfo : null,
                        serializedParameters);
        }

        ////////////////////////////////////////////////////////////////////////////////////////

        #region CONSTRUCTION / INITIALIZATION

        private readonly IList<RowColumnBase> _listWells = new List<RowColumnBase>();
        /// <summary>
        /// The fields are readonly and set only here, so an instance keeps the values it was
        /// created with.
        /// </summary>
        private MembraneOperationParameters(IExternalData externalData, IPlateInfo plateInfo, string serializedParameters)
        {
            mExternalData = externalData;
            mPlateInfo = plateInfo;
            mSerializedParameters = serializedParameters;
        }
        #endregion

        #region EXTERNAL DATA PARAM
        public IExternalData GetExternalData()
        {
            return mExternalData;
        }

        public IEnumerable<RowColumnBase> GetWells()
        {
            return _listWells;
        }
        #endregion

        #region PROPERTIES

        public string SerializedParameters
        {
            get { return mSerializedParameters; }
        }

        public IPlateInfo PlateInfo
        {
            get { return mPlateInfo; }
        }

        #endregion

        #region PRIVATE MEMBERS
        private readonly IExternalData mExternalData = null;
        private readonly string mSerializedParameters = string.Empty;
        private readonly IPlateInfo mPlateInfo;

        #endregion
    }
}
