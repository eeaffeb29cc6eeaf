/*
 * Command that re-processes an existing dataset instead of acquiring a new one, reusing the base
 * class's event handling to deliver per-well results. StartExperiment records an
 * ExistingExperiment for the given dataset parameters so that incoming results can be matched and
 * counted, then asks the imaging component to process the dataset. A refused request records
 * CommandNotAccepted and clears the current experiment. Any exception is logged with the class and
 * method name, then recorded as an analysis error carrying its message, and the method returns
 * false.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.ImagingDeviceInterface;
using GALRARIX.ImagingSystemInterface;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.LMBPlugIn.Properties;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal class RunReanalizeCommand : RunExperimentDeviceCommandBase
    {
        #region Data Members

        private readonly ProcessDatasetParams _processDatasetParams;
        #endregion

        #region Constructors

        /// <summary>
        /// Factory; a null imaging component is rejected before construction.
        /// </summary>
        internal static IDeviceCommand GetDeviceCommand(IImageProcessing imageProcessing, IDataReady dataReady, ProcessDatasetParams processDatasetParams)
        {
            if (imageProcessing == null)
            {
                AcquisitionErrorStatics.ThrowExceptionInvalidArgument();
            }
            return new RunReanalizeCommand(imageProcessing, dataReady, processDatasetParams);
        }

        private RunReanalizeCommand(IImageProcessing imageProcessing, IDataReady dataReady, ProcessDatasetParams processDatasetParams)
            : base(imageProcessing, dataReady)
        {
            _processDatasetParams = processDatasetParams;

        }

        #endregion

        #region Methods

        protected override bool StartExperiment()
        {
            try
            {
                // Set before the request so that results raised while processing starts are
                // already matched against this experiment.
                _currentExperiment = new ExistingExperiment(_processDatasetParams);
                if (_imageProcessing.ProcessDataset(_processDatasetParams) != ImagingCommandState.Accepted)
                {
                    SetLastError(new ComponentError(AcquisitionErrors.CommandNotAccepted));
                    _currentExperiment = null;
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                LoggerHelper.Error(string.Format(System.Globalization.CultureInfo.CurrentCulture, LogMessageResources.ClassObjectException,
                    System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                    System.Reflection.MethodBase.GetCurrentMethod().Name, ex));
                SetLastError(new ComponentError(AcquisitionErrors.ImageAcquisitionAnalysisErrorWithArgs, new object[] { ex.Message }, null));
            }
            return false;
        }

        #endregion
    }
}
