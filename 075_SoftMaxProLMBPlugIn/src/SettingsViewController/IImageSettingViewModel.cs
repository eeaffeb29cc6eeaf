using System.Linq;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;
using System;
using System.Windows;
using SoftMaxPro.LMBPlugIn.PellalinSystems;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.Utilities;
using GALRARIX.CommonComponents;
using GALRARIX.CommonComponents.ErrorHandling;
using SoftMaxPro.LMBPlugIn.SettingsUI;
using GALRARIX.PlateControl.ViewModel;
using BelleRo.Utilities;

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
