/*
 * Satisfies IZStageSystem with no device behind it. Apart from initialization, which writes
 * calibration files and loads program data, its members return fixed results or do nothing, and
 * OnDone fires only when Stop is called.
 */
using System;
using System.Globalization;
using Apex.Device;
using Hw.Communication.MiniMax;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.CommonComponents.Logging;
using BelleRo.Utilities;
using BelleRo.Utilities.Core;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Image.Arithmetic;
using SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData;
using SoftMaxPro.LMBPlugIn.Settings;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ParadigmPlugIn.Utilities;
using SoftMaxPro.ReaderFramework;
using SoftMaxPro.ParadigmPlugIn.UpdateUtility;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    #region ZStageSystemSimulated
    /// <summary>
    ///     Simulated Z stage of the Pellalin system.
    ///     Initialization creates simulation calibration files and loads the program data;
    ///     plate reads succeed immediately and stopping raises the done event.
    /// </summary>
    internal class ZStageSystemSimulated : ErrorHandlingImp, IZStageSystem
    {
        private readonly ISoftwareLog _logger;

        protected internal ZStageSystemSimulated()
          
        {
            _logger = LoggerFactory.Logger;
        }

        #region IZStageSystem Members

        public event VoidCommand OnDone;

        /// <summary>
        /// Ignores the read settings and raises no OnDone, so a caller waiting for completion gets
        /// it only through Stop.
        /// </summary>
        public bool StartPlateRead(IZPlateReadSettings readSettings)
        {
            return true;
        }

        #endregion

        

        #region InitializeSubsystem
        public bool InitializeConnection(DSSysItems ds, FluoroLmb fluoroLmb, Action onFirmwareUpdate)
        {
            // Runs outside the try, so an exception while writing the calibration files propagates
            // instead of returning false; its error count is handed on to the loader.
            int iCalibErrors = SmmCalibrationFactory.Instance.CreateSimulationCalibrationFiles(
                SmmDirectoryFinder.Get());

            try
            {
                SmmProgramDataFileLoader.LoadFiles(iCalibErrors, null, null);
            }
            catch (Exception e)
            {
                // Invariant culture keeps the log text the same on every locale, and the exception
                // is written through its ToString.
                _logger.Error(string.Format(CultureInfo.InvariantCulture, "Pellalin initialization failed: {0}", e));
                return false;
            }
        
            return true;
        }  
        #endregion

        #region Properties
        /// <summary>
        /// Get the serial number of this simulated Pellalin device.
        /// </summary>
        public int SerialNumber {get { return 0; }  }
        #endregion

        #region Functionality


        public void Disconnect()
        {
        }

        public void Stop()
        {
            // With no subscribers Stop does nothing, avoiding a NullReferenceException.
            if (OnDone != null)
                OnDone();
        }
        #endregion
    }
    #endregion
}
