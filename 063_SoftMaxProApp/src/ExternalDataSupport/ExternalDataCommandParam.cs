using System;
using System.Collections.Generic;

using GALRARIX.CommonComponents.PlateUtility;

using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReaderInterface.ExternalDataSupport;
using SoftMaxPro.ViewController;

namespace SoftMaxProApp.ExternalDataSupport
{
    /// <summary>
    /// Represents the command parameters of an external command.
    /// </summary>
    internal class ExternalDataCommandParam : IExternalOperationParamVer1
    {
        #region Data
        /// <summary>
        /// The plate section is read on every call, so the plate info, external data and wells
        /// reflect the section's state at the time of the call, not at creation.
        /// </summary>
        private readonly PlateOrCuvetteSetSection _plateSection;
        private string _serializedConfig;
        #endregion

        #region Methods
        /// <summary>
        /// A factory method to create command param.
        /// </summary>
        public static IExternalOperationParamVer1 Generate(PlateOrCuvetteSetSection plateSection,string serializedConfig)
        {
            // The settings string is passed through unchanged; an empty string means no saved
            // settings were found.
            return new ExternalDataCommandParam(plateSection)
            {
                _serializedConfig = serializedConfig
            };
        }

        /// <summary>
        /// No public constructor.
        /// </summary>
        private ExternalDataCommandParam(PlateOrCuvetteSetSection plateSection)
        {
            _plateSection = plateSection;
        }
        #endregion
 
        #region IExternalOperationParamVer1 Members
        /// <summary>
        /// Get the plate info.
        /// </summary>
        public IPlateInfo PlateInfo
        {
            // The plate info is fetched from the section on each access rather than cached.
            get { return _plateSection.GetPlateInfo(); }
        }

        /// <summary>
        /// Get the external data.
        /// </summary>
        public IExternalData GetExternalData()
        {
            return _plateSection.GetExternalData();
        }

        /// <summary>
        /// Get the selected wells (zero based).
        /// </summary>
        public IEnumerable<RowColumnBase> GetWells()
        {
            // Wells come back zero based, as the interface summary states.
            return _plateSection.SelectedWellsOrCuvettes.Convert();
        }

        /// <summary>
        /// Get the serialized parameters.
        /// </summary>
        public string SerializedParameters
        {
            get { return _serializedConfig; }
        }
        #endregion
    }
}
