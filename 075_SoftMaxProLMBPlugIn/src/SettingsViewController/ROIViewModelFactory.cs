  /*
   * Supplies the ROI settings view model for image analysis in two variants, chosen by
   * ROIViewModelFactory from whether the settings are in image-analysis mode. The reanalysis
   * variant hides the acquire button and builds its imaging controller over already acquired data.
   * The acquisition variant shows the button and builds a controller that drives the imaging
   * device and Z stage. Both are created only through their static Generate, which runs
   * InitializeClass after construction; if anything throws, it logs the error, disposes any partly
   * built instance and rethrows. Each variant picks a default ROI well from the settings through a
   * fixed chain of fallbacks.
   */
  using System;
using System.Windows;
using System.Linq;
using System.Reflection;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.CommonComponents.PlateUtility;
using IMaxlineSettings = SoftMaxPro.Readers.SettingsModel.IMaxlineSettings;
using Apex.Extensibility.Interfaces;
using SoftMaxPro.LMBPlugIn.PellalinSystems;

namespace SoftMaxPro.LMBPlugIn.SettingsViewController
{
    internal class ReanalysisROISettingsViewModel : ParadigmImageAnalysisROISettingsViewModel
    {
        /// <summary>
        /// The constructor is private, so this is the only way to get an instance, and
        /// InitializeClass always runs on it. helper stays null if the constructor itself throws,
        /// hence the check before Dispose. The bare throw keeps the original stack trace.
        /// </summary>
        internal static ParadigmImageAnalysisROISettingsViewModel Generate(IMiniMaxSettings settings)
        {
            ReanalysisROISettingsViewModel helper = null;
            try
            {
                helper = new ReanalysisROISettingsViewModel(settings);
                helper.InitializeClass();
            }
            catch (Exception e)
            {
                LoggerHelper.MethodErrorWithTrace(MethodInfo.GetCurrentMethod(), e);
                if (helper != null) { helper.Dispose(); }
                throw;
            }
            return helper;
        }

        private ReanalysisROISettingsViewModel(IMiniMaxSettings settings) : base(settings) { }
        public override Visibility AcquireButtonVisibility
        {
            get { return Visibility.Hidden; }
        }

        /// <summary>
        /// Builds the acquired-data controller from the device and the experiment info derived from
        /// the settings, instead of the method-driven controller that the acquisition variant
        /// builds.
        /// </summary>
        protected override ISingleWellImagingController GetImagingController()
        {
            return SingleWellAcquiredImageController.GetSingleWellImagingController(ImagingDeviceImp.GetImagingDevice(MiniMaxSettings.IsSimulated), SettingsHelper.ToAcquiredDataExperimentInfo(MiniMaxSettings));
        }

        /// <summary>
        /// Prefers MaxSelectedWellRowColumn, then the first selected read-area well, and otherwise
        /// row 0, column 0. Unlike the acquisition variant, it never falls back to StartingWell.
        /// </summary>
        protected override RowColumnBase DefaultROIWell()
        {
            if (MiniMaxSettings.ImageSetupSettings != null && MiniMaxSettings.ImageSetupSettings.MaxSelectedWellRowColumn != null)
            {
                return MiniMaxSettings.ImageSetupSettings.MaxSelectedWellRowColumn;
            }
            if (MiniMaxSettings.ReadAreaSettings != null
                && MiniMaxSettings.ReadAreaSettings.SelectedRowColumns != null
                && MiniMaxSettings.ReadAreaSettings.SelectedRowColumns.Count > 0)
            {
                return MiniMaxSettings.ReadAreaSettings.SelectedRowColumns.FirstOrDefault();
            }

            return new RowColumn(0, 0);
        }

        public override String TitleText
        {
            get
            {
                if( !IsRoiModeAvailable())
                { return Properties.Resources.ROI_ReanalysisTip; }
                return Properties.Resources.ROI_ReanalysisWithROITip;
            }
        }

        protected override void SetDefaults()
        { }
    }

    internal class AcquisitionROISettingsViewModel : ParadigmImageAnalysisROISettingsViewModel
    {
        /// <summary>
        /// Follows the same pattern as the reanalysis variant: construct, initialise, and on
        /// failure log, dispose and rethrow.
        /// </summary>
        internal static ParadigmImageAnalysisROISettingsViewModel Generate(IMiniMaxSettings settings)
        {
            AcquisitionROISettingsViewModel helper = null;
            try
            {
                helper = new AcquisitionROISettingsViewModel(settings);
                helper.InitializeClass();
            }
            catch (Exception e)
            {
                LoggerHelper.MethodErrorWithTrace(MethodInfo.GetCurrentMethod(), e);
                if (helper != null) { helper.Dispose(); }
                throw;
            }
            return helper;
        }

        private AcquisitionROISettingsViewModel(IMiniMaxSettings settings) : base(settings) { }
        public override Visibility AcquireButtonVisibility
        {
            get { return Visibility.Visible; }
        }
        protected override ISingleWellImagingController GetImagingController()
        {
            IMethodController method = ImagingMethodControllerFactory.GetImagingMethodController(MiniMaxSettings, MiniMaxSettings.IsSimulated);
            // The Z stage is simulated when either the settings are simulated or IsZStageSimulated
            // is set. So a real imaging device can run with a simulated Z stage, but a simulated
            // device always gets a simulated Z stage.
            return SingleWellImagingController.GetImagingController(MiniMaxSettings, method, ImagingDeviceImp.GetImagingDevice(MiniMaxSettings.IsSimulated), ZStageSystemFactory.GetPellalinSystem(MiniMaxSettings.IsSimulated || LMBPlugInSettings.Default.IsZStageSimulated));
        }

        protected override RowColumnBase DefaultROIWell()
        {
            if (MiniMaxSettings.ImageSetupSettings != null && MiniMaxSettings.ImageSetupSettings.MaxSelectedWellRowColumn != null)
            {
                return MiniMaxSettings.ImageSetupSettings.MaxSelectedWellRowColumn;
            }
            if (MiniMaxSettings.ReadAreaSettings != null)
            {
                if (MiniMaxSettings.ReadAreaSettings.SelectedRowColumns != null && MiniMaxSettings.ReadAreaSettings.SelectedRowColumns.Count > 0)
                {
                    return MiniMaxSettings.ReadAreaSettings.SelectedRowColumns.FirstOrDefault();
                }

                // When read-area settings exist but no wells are selected, the starting well is
                // used instead of row 0, column 0.
                return MiniMaxSettings.ReadAreaSettings.StartingWell;
            }

            return new RowColumn(0, 0);
        }

        public override String TitleText
        {
            get
            {
                if(!IsRoiModeAvailable())
                {
                    return Properties.Resources.ROI_ViewAllSitesNotification;
                }
                return Properties.Resources.AcquireImageMessageForROIView;
            }
        }

        protected override void SetDefaults()
        { }

     }


    internal static class ROIViewModelFactory
    {
        internal static ParadigmImageAnalysisROISettingsViewModel Generate(IMiniMaxSettings settings)
        {
            // Image-analysis mode builds the reanalysis variant, and any other mode builds the
            // acquisition one. Both are returned as the common base type, so callers need not know
            // which one they got.
            return (settings.IsImageAnalysisMode() ? ReanalysisROISettingsViewModel.Generate(settings) : AcquisitionROISettingsViewModel.Generate(settings));
        }
    }
}
