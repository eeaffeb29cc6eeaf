/*
 * A window showing one zoomed well scan of a plate, with a heat-colour legend, up to six
 * wavelength radio buttons and a scale-to-data checkbox. Initialize must be called after
 * construction. It binds the first selected well and subscribes to read-stopped and data-ready
 * events, and Closing removes both subscriptions. Incoming data is moved onto the UI thread and
 * pushed into the wells' view models when it covers the selected wavelength. The scale and legend
 * are then refreshed. Choosing a wavelength clears the wells and reloads them. Scaling either fits
 * the view controller to the data or autoscales through the plate section.
 */
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.PlateControl.WellControls.ViewModel;
using GALRARIX.Printing;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.Utilities;
using SoftMaxPro.ApplicationController;
using SoftMaxPro.Constants;
using SoftMaxPro.DataPersistence;
using SoftMaxPro.Utilities;
using SoftMaxPro.ViewController;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace SoftMaxProApp
{
    public partial class ZoomedWellScanWindow : CustomizableWindow
    {
        private bool disposed;
        /// <summary>
        /// Wells passed to Initialize; only the first is plotted and must be a WellPointsVM, but
        /// every well receives data and scaling. The field is null until Initialize, and the
        /// wavelength and scale paths that check for this return early.
        /// </summary>
        private Collection<WellControlViewModel> mSelectedWells;
        public string PlateName { get; set; }
        private PlateCloneViewModel mControllerPlateSection;
        private delegate void UpdateUIGraph();
        private delegate void UpdateUIGraphOnReadComplete();
        /// <summary>
        /// View controller holding the selected wavelength, scale mode, legend data and value
        /// range; it also serves as the DataContext.
        /// </summary>
        private ZoomedWellScanWindowVC mWellScanWindowVC { get; set; }
        public ZoomedWellScanWindow(PlateCloneViewModel controllerPlateSection) : base() {
            mControllerPlateSection = controllerPlateSection;
            PlateName = mControllerPlateSection.Name;
            // SetTitle reads PlateName, so PlateName must be assigned before this call.
            SetTitle();
            ModifyWindow(SystemMenuMode.KeepSystemMenu);
            Owner = Application.Current.MainWindow;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            mWellScanWindowVC = new ZoomedWellScanWindowVC(controllerPlateSection);
            Closing += new CancelEventHandler(ZoomedWellScanWindow_Closing);
            InitializeComponent();
            // The scale-to-data checkbox is shown only if raw data was selected when the window
            // was built.
            scaleToData.Visibility = controllerPlateSection.CurrentDisplayOptions.IsRawDataSelected ? Visibility.Visible : Visibility.Collapsed;
            // Named elements such as wellScanLegend exist only after InitializeComponent, so this
            // must follow it.
            wellScanLegend.LegendColors = SMPHeatColors.GetSMPHeatColorList();
            DataContext = mWellScanWindowVC;
        }

        private void SetTitle() {
            // Adding raw to title string so as to avoid translation issue
            string titleString = ResourceHelper.GetString("Raw");
            // Example: plate "P1" gives "P1 " followed by the WellScan string, with the Raw string
            // appended directly and no space before it.
            Title = PlateName + " " + ResourceHelper.GetString("WellScan") + titleString;
        }

        public void Initialize(Collection<WellControlViewModel> selectedWells) {
            mSelectedWells = selectedWells;
            // An empty collection throws at index 0, and a well that is not a WellPointsVM yields
            // null here.
            WellPointsVM wellViewModelForState = mSelectedWells[0] as WellPointsVM;
            zoomedWellScanControl.UpdateWellScanWellControlViewController(wellViewModelForState);
            // Shows one radio button per wavelength the view controller reports.
            UpdateRadioControls(mWellScanWindowVC.GetNumberOfWavelength());

            // Subscribe to read and data events

            mControllerPlateSection.SubscribeToReadEvents(null, OnReadStopped);
            ApplicationController.DocumentController.ReadController.DataReady += OnDataReady;

        }

        private void ZoomedWellScanWindow_Closing(object sender, CancelEventArgs e) {
            // Locks zoomedWellScanControl, the same object UpdateUIOnReadComplete and the checkbox
            // handlers lock.
            lock (zoomedWellScanControl) {
                // Unsubscribe from read and data events
                mControllerPlateSection.UnsubscribeFromReadEvents(null, OnReadStopped);
                ApplicationController.DocumentController.ReadController.DataReady -= OnDataReady;
            }
        }      

        void OnReadStopped(object sender, System.EventArgs e) {
            // The event may come from a non-UI thread, so the refresh is queued on the dispatcher.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new UpdateUIGraphOnReadComplete(UpdateUIOnReadComplete));
        }

        private void HideAllRadioButtons() {
            // ToList takes a snapshot of the panel's RadioButtons before changing them.
            foreach (var button in spRadioButtons.Children.OfType<RadioButton>().ToList()) {
                button.Visibility = Visibility.Hidden;
            }
        }

        private void ShowRadioButtonsForSelectedWavelengths(int count) {
            var lstRadioButtons = spRadioButtons.Children.OfType<RadioButton>().ToList();
            // The panel must hold at least count RadioButtons, or indexing throws.
            for (int i = 0; i < count; i++) {
                lstRadioButtons[i].Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Examples: a count of 1 hides every button, because a single wavelength needs no choice;
        /// 3 shows the first three; 8 is capped to 6. A count of 0 also leaves all buttons hidden.
        /// </summary>
        private void UpdateRadioControls(int count) {
            HideAllRadioButtons();
            if (count == 1)
                return;
            if (count > 6)
                count = 6;
            ShowRadioButtonsForSelectedWavelengths(count);

        }        
        
        /// <summary>
        /// When called off the UI thread, the method re-queues itself on the dispatcher with the
        /// same arguments and returns.
        /// </summary>
        void OnDataReady(int dataSetIndex, RowColumnBase[] rowColumns, int StartWavelength, int NumberOfWavelengths, bool dataLost) {
            if (!Dispatcher.CheckAccess()) {
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => OnDataReady(dataSetIndex, rowColumns, StartWavelength, NumberOfWavelengths, dataLost)));
                return;
            }
            // Example: StartWavelength 2 with NumberOfWavelengths 3 covers wavelengths 2, 3 and 4;
            // only the one equal to SelectedWavelength pushes data.
            for (int wavelength = StartWavelength; wavelength < (StartWavelength + NumberOfWavelengths); wavelength++) {
                if (wavelength == mWellScanWindowVC.SelectedWavelength) {
                    // Null rowColumns pushes the whole wavelength block for all selected wells.
                    // Otherwise data is pushed only when a reported row and column match the
                    // plotted well, and then only for this wavelength.
                    if (rowColumns == null) {
                        mControllerPlateSection.PushWellScanDataToViewModels(dataSetIndex, mSelectedWells, StartWavelength, NumberOfWavelengths);
                    } else {
                        var selectedWell = mSelectedWells[0] as WellPointsVM;
                        for (int j = 0; j < rowColumns.Count(); j++) {
                            if (rowColumns[j].RowIndex == selectedWell.Row && rowColumns[j].ColumnIndex == selectedWell.Column) {
                                mControllerPlateSection.PushWellScanDataToZoomedViewModels(dataSetIndex, mSelectedWells, wavelength);
    
                            }
                        }
                    }
                }
            }
            // The scale and legend refresh is queued even when no wavelength matched.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new UpdateUIGraph(UpdateUI));
        }

        private void UpdateUI() {
            UpdateScaleOnUI();
            mWellScanWindowVC.UpdateLegendData();
        }

        /// <summary>
        /// With reduced data selected, this rebinds the plotted well, stops listening for read
        /// stops and updates the value range. Legend and scale are refreshed in every case.
        /// </summary>
        void UpdateUIOnReadComplete() {
            lock (zoomedWellScanControl) {
                if (mControllerPlateSection.CurrentDisplayOptions.IsReducedDataSelected) {
                    var wellViewModelForState = mSelectedWells[0] as WellPointsVM;
                    zoomedWellScanControl.UpdateWellScanWellControlViewController(wellViewModelForState);
                    mControllerPlateSection.UnsubscribeFromReadEvents(null, OnReadStopped);

                    mWellScanWindowVC.UpdateValueRange();
                }
            }

            mWellScanWindowVC.UpdateLegendData();
            UpdateScaleOnUI();
        }

        /// <summary>
        /// Clearing every well first keeps points from the previous wavelength out of the new plot.
        /// Before Initialize this does nothing.
        /// </summary>
        private void GetWavelengthData(int wavelength) {
            if (mSelectedWells == null) 
                return;
            
            for (int i = 0; i < mSelectedWells.Count; i++) {
                (mSelectedWells[i] as WellPointsVM).Clear();
            }
            mControllerPlateSection.PushWellScanDataToViewModels(mSelectedWells, wavelength);
        }

        /// <summary>
        /// Each radio handler maps button n to zero-based wavelength n-1, reloads that wavelength
        /// and rescales.
        /// </summary>
        private void radioLm1_Checked(object sender, RoutedEventArgs e) {
            mWellScanWindowVC.SelectedWavelength = 0;
            GetWavelengthData(mWellScanWindowVC.SelectedWavelength);
            UpdateScaleOnUI();
        }

        private void radioLm2_Checked(object sender, RoutedEventArgs e) {
            mWellScanWindowVC.SelectedWavelength = 1;
            GetWavelengthData(mWellScanWindowVC.SelectedWavelength);
            UpdateScaleOnUI();
        }

        private void radioLm3_Checked(object sender, RoutedEventArgs e) {
            mWellScanWindowVC.SelectedWavelength = 2;
            GetWavelengthData(mWellScanWindowVC.SelectedWavelength);
            UpdateScaleOnUI();
        }

        private void radioLm4_Checked(object sender, RoutedEventArgs e) {
            mWellScanWindowVC.SelectedWavelength = 3;
            GetWavelengthData(mWellScanWindowVC.SelectedWavelength);
            UpdateScaleOnUI();
        }

        private void radioLm5_Checked(object sender, RoutedEventArgs e) {
            mWellScanWindowVC.SelectedWavelength = 4;
            GetWavelengthData(mWellScanWindowVC.SelectedWavelength);
            UpdateScaleOnUI();
        }

        private void radioLm6_Checked(object sender, RoutedEventArgs e) {
            mWellScanWindowVC.SelectedWavelength = 5;
            GetWavelengthData(mWellScanWindowVC.SelectedWavelength);
            UpdateScaleOnUI();
        }

        /// <summary>
        /// In scale-to-data mode the view controller fits the wells. Otherwise the plate section
        /// autoscales them for raw or reduced data, the first well is rebound so the plot picks up
        /// the new scale, and the value range is refreshed.
        /// </summary>
        private void UpdateScaleOnUI() {
            lock (this) {
                if (mSelectedWells == null || mSelectedWells.Count == 0)
                    return;
                if (mWellScanWindowVC.IsScaleToData) {
                    mWellScanWindowVC.ScaleToData(mSelectedWells);
                } else {
                    mControllerPlateSection.AutoscaleData(mSelectedWells, mControllerPlateSection.CurrentDisplayOptions.IsRawDataSelected);
                    var wellViewModelForState = mSelectedWells[0] as WellPointsVM;
                    zoomedWellScanControl.UpdateWellScanWellControlViewController(wellViewModelForState);
                    mWellScanWindowVC.UpdateValueRange();
                }
            }
        }

        /// <summary>
        /// Leaves scale-to-data mode and applies the same autoscale-and-rebind steps as
        /// UpdateScaleOnUI.
        /// </summary>
        private void CheckBox_Unchecked(object sender, RoutedEventArgs e) {
            lock (zoomedWellScanControl) {
                mWellScanWindowVC.IsScaleToData = false;
                mControllerPlateSection.AutoscaleData(mSelectedWells, mControllerPlateSection.CurrentDisplayOptions.IsRawDataSelected);
                var wellViewModelForState = mSelectedWells[0] as WellPointsVM;
                zoomedWellScanControl.UpdateWellScanWellControlViewController(wellViewModelForState);
                mWellScanWindowVC.UpdateValueRange();
            }
        }

        /// <summary>
        /// Enters scale-to-data mode and fits the wells; this is skipped before Initialize.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e) {
            lock (zoomedWellScanControl) {
                if (mSelectedWells == null)
                    return;
                mWellScanWindowVC.IsScaleToData = true;
                mWellScanWindowVC.ScaleToData(mSelectedWells);
            }
        }

        /// <summary>
        /// Detaches the Closing handler and disposes the six radio buttons, then lets the base
        /// class dispose.
        /// </summary>
        public override void Dispose() {
            this.Dispose(true);
            base.Dispose();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag skips the cleanup on repeat calls; it is set on every call.
        /// </summary>
        private void Dispose(bool disposing) {
            // Check to see if Dispose has already been called.
            if (!this.disposed) {
                // If disposing equals true, dispose all managed
                // and unmanaged resources.
                if (disposing) {
                    Closing -= new CancelEventHandler(ZoomedWellScanWindow_Closing);
                    radioLm1.Dispose();
                    radioLm2.Dispose();
                    radioLm3.Dispose();
                    radioLm4.Dispose();
                    radioLm5.Dispose();
                    radioLm6.Dispose();
                }
            }
            disposed = true;
        }
    }
}
