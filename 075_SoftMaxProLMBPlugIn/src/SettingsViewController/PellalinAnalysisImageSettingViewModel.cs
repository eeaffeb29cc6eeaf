/*
 * Drives the analysis image setup screen, which needs both a maximum and a minimum image data set
 * before its captures count as valid. Generate builds the instance and then runs InitializeClass,
 * which shows the read area's selected wells and sets the notification message. Images are
 * captured for every channel at a single site of one well, and defaults are delegated to the
 * analysis settings controller built in the constructor.
 */
using System;
using System.Linq;
using System.Reflection;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.LMBPlugIn.PellalinSystems;
using SoftMaxPro.LMBPlugIn.Settings;
using SoftMaxPro.LMBPlugIn.Utilities;
using SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.LMBPlugIn.SettingsViewController
{
    internal class PellalinAnalysisImageSettingViewModel : ParadigmImageSettingViewModelBase
    {
        private readonly IImageSetupSettingsController _settingsController;

        /// <summary>
        /// Construction and initialization are separate steps; if either throws, the error is
        /// logged, any partly built instance is disposed and the exception is rethrown, so callers
        /// get either a ready instance or an exception.
        /// </summary>
        internal static ParadigmImageSettingViewModelBase Generate(IMiniMaxSettings settings)
        {
            PellalinAnalysisImageSettingViewModel instance = null;
            try
            {
                instance = new PellalinAnalysisImageSettingViewModel(settings);
                instance.InitializeClass();
            }
            catch (Exception ex)
            {
                LoggerHelper.MethodErrorWithTrace(MethodBase.GetCurrentMethod(), ex);
                if (instance != null)
                    instance.Dispose();
                throw;
            }
            return instance;
        }

        private PellalinAnalysisImageSettingViewModel(IMiniMaxSettings settings) : base(settings)
        {
            // The controller is created from ImageSetupSettings here, before InitializeClass runs,
            // so SetDefaults can use it.
            _settingsController = AnalysisImageSetupSettingsController.Generate(MiniMaxSettings.ImageSetupSettings);
        }

        protected override void InitializeClass()
        {
            base.InitializeClass();
            // When there are no settings the displayed wells are left unchanged, but the image
            // display is still refreshed.
            if (MiniMaxSettings != null)
            {
                PlateControlViewModel.DisplayedWells = MiniMaxSettings.ReadAreaSettings.SelectedRowColumns;
            }
            RefreshImageDisplay();
            // The message is written to the field directly, so the notification has to be raised
            // by hand for the view to pick it up.
            mNotificationMessage = Properties.Resources.BothImagesRequiredMessage;
            OnPropertyChanged(() => NotificationMessage);
        }


        protected override ISingleWellImagingController CreateImagingController()
        {
            // Captures use the centered site of a single well, with the site pattern taken from
            // the imaging well area settings.
            return SingleWellAcquiredImageController.GetSingleWellCenteredSiteImagingController(ImagingDeviceImp.GetImagingDevice(MiniMaxSettings.IsSimulated, null, null, false), 
                SettingsHelper.ToAcquiredDataExperimentInfo(MiniMaxSettings), MiniMaxSettings.ImagingWellAreaSettings.Sites);
        }

        protected override IImagingOperation GetAcquireAllChannelImagesOperation(IGetWell wellGetter)
        {
            return AllChannelImageCaptureOperation.GetOperation(ImageCaptureRequestParamsFromSettings
                                .CreateAllChannelImageCaptureRequestParams(MiniMaxSettings)
                                    .GetSingleSiteAllChannelImageRequestParams(wellGetter), ImagingAcquisitionOp);
        }

        /// <summary>
        /// Valid only once both the maximum and minimum image sets exist; otherwise the message
        /// asks for both images.
        /// </summary>
        protected override bool IsCapturedImagesValid(out string message)
        {
            if (MaxImageDataSet == null || MinImageDataSet == null)
            {
                message = Properties.Resources.BothImagesRequiredMessage;
                return false;
            }
            message = string.Empty;
            return true; 
        }

        protected override int ImagesToCaptureCount
        {
            get
            {
                // One image is expected per configured channel acquisition setting.
                return MiniMaxSettings.ImageSetupSettings.ChannelAcquisitionSettings.Count();
            }
        }

        protected override void _currentOperation_DataResults(object sender, DataResultsArgs e)
        {
        }

        /// <summary>
        /// Defaults come from the controller, which is given the current read area and plate.
        /// </summary>
        protected override void SetDefaults()
        {
            _settingsController.ReadAreaSettingsChanged(MiniMaxSettings.ReadAreaSettings,
                MiniMaxSettings.Plate);
        }
    }
}
