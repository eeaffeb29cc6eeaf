using MD.BasicUIComponents;
using GALRARIX.Utilities.MdMath;
using System.Linq;
using GALRARIX.SoftMaxPro.CommonWpfLibrary.ImageUI.ViewModel;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;
using System;
using System.Windows;
using SoftMaxPro.LMBPlugIn.PellalinSystems;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.Utilities;
using GALRARIX.CommonComponents;
using MD.BasicUIComponents.Windows;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.Utilities.Exceptions;
using Pellalin.MiniMax.Interop;
using MD.LoggingInterface;
using SoftMaxPro.LMBPlugIn.PellalinSystems.Actors;
using SoftMaxPro.LMBPlugIn.Settings.Util;
using SoftMaxPro.LMBPlugIn.SettingsUI;
using SoftMaxPro.Readers.SettingsProvider.Utilities;
using GALRARIX.PlateControl.ViewModel;
using GALRARIX.CommonComponents.Utilities;
using SoftMaxPro.Readers.Model;
using GALRARIX.CommonComponents.Wavelengths;
using SoftMaxPro.Readers.Model.Channels.Wells;
using BelleRo.Utilities;
using WLSpectrum = GALRARIX.CommonComponents.Wavelengths.Spectrum;
using static SoftMaxPro.Readers.SettingsViewController.ChannelsFeatureDesignInfo;
using static GALRARIX.SoftMaxPro.CommonWpfLibraryModel.SettingsUI.PlateImageDisplayViewModel;

namespace SoftMaxPro.LMBPlugIn.SettingsViewController
{
    /// <summary>
    /// The Image Settings view model is used for capturing max and min images on select wells.
    /// The Target region of interest is used to pick the intensity from all captured images to
    /// be displayed and picked up by the autoexposure mechanism.
    /// </summary>
    public interface IImageSettingViewModel : SoftMaxPro.Readers.SettingsViewController.ISettingsEditorViewModel, IDisposable
    {
        /// <summary>
        /// Asks the running acquisition to stop, which IsCancelled and IsStopping then report.
        /// </summary>
        void SetCancel();
        void AcquireMaxImageForAllChannels();
        void AcquireMinImageForAllChannels();

        void RefreshMaxImageDisplay();
        void RefreshMinImageDisplay();

        IDataset MaxImageDataSet { get; }
        IDataset MinImageDataSet { get; }

        /// <summary>
        /// Tells whether intensity is picked from the max images or the min images.
        /// </summary>
        bool IsMaxIntensitySelected { get; set; }
        bool IsMinIntensitySelected { get; set; }
        PlateControlViewModel PlateControlViewModel { get; }

        void HandleChannelElementSelected(ChannelImageAcquisitionSettingsViewModel channelViewModel);
        void SelectMaxIntensity(bool selected);
        void AssignCurrentSelection();
        /// <summary>
        /// Indexes of the channels shown in the left and right image panes.
        /// </summary>
        int SelectedLeftImageChannel { get; }
        int SelectedRightImageChannel { get; }
        RowColumnBase CurrentSelectedWell { get; }
        bool IsCancelled { get; }
        bool IsError { get; }
        bool IsStopping { get; }
        bool IsLeftImageOverlaySelected();
        bool IsRightImageOverlaySelected();
        /// <summary>
        /// The wells where the max and min images are captured.
        /// </summary>
        RowColumnBase MaxSelectedWellRowColumn { get; }
        RowColumnBase MinSelectedWellRowColumn { get; }

        /// <summary>
        /// Raised after the images change so that the displays can redraw.
        /// </summary>
        event EventHandler ImagesUpdatedEvent;
    }
}
