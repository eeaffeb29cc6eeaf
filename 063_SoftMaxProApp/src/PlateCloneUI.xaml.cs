/*
 * Hosts a plate control and opens zoom views for its bound view model. A double-click on the
 * plate, when the model allows zoom, chooses one path: nothing for membrane scan reads, a
 * well-scan window, a reader-supplied zoom well control, or the general zoomed graph window. The
 * reader-supplied control loads its settings from an app setting keyed by the control's unique ID
 * and saves them back there. Plate selection events are passed on to the active plate control view
 * model. Dispose detaches handlers, clears the plate's DataContext and disposes the plate control.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GALRARIX.PlateControl;
using GALRARIX.PlateControl.WellControls.ViewModel;
using SoftMaxPro.Constants;
using SoftMaxPro.Logger;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Utilities;
using SoftMaxPro.ViewController;

namespace SoftMaxProApp
{
    public partial class PlateCloneUI : UserControl, IDisposable
    {
        /// <summary>
        /// Registered as a dependency property so that the owning view can bind the view model.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel", typeof(PlateCloneViewModel), typeof(PlateCloneUI));

        public PlateCloneViewModel ViewModel
        {
            get { return (PlateCloneViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        public PlateCloneUI()
        {
            InitializeComponent();
            mPlateControl.Loaded += mPlateControl_Loaded;
        }

		private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			if (ViewModel.IsZoomButtonEnabled)
				ShowZoomedGraphWindow();
		}

		/// <summary>
		/// actual invocation of zoom window
		/// </summary>
		internal void ShowZoomedGraphWindow()
		{
			// The checks run in order and the first match wins, so a well scan never reaches the
			// settings-control or generic paths.
			if (ReadTypeHelper.IsMembraneScanKind(ViewModel.CurrentReaderSettings.ReadType))
				return;

			if (ViewModel.CurrentReaderSettings.ReadType == ReadType.WellScan)
			{
				ShowZoomedWellScanWindow();
				return;
			}
			if (ViewModel.CurrentReaderSettings is IReaderSettingBaseVersion2 && (ViewModel.CurrentReaderSettings as IReaderSettingBaseVersion2).IsZoomWellControlAvailable())
			{
				ShowSettingsWellZoomControl();
				return;
			}
			// The modal window is shown under a lock on this control, and then disposed once
			// ShowDialog returns.
			lock (this)
			{
				var zoomWindow = new ZoomedGraphWindow(ViewModel);
				zoomWindow.ShowDialog();
				zoomWindow.Dispose();
			}
			// Only the generic path and the well-scan path close the zoom well window; the
			// settings-control path does not.
			ViewModel.CloseZoomWellWindow();
		}

		private void ShowSettingsWellZoomControl()
		{
			try
			{
                // Any exception from building or showing the control is reported in an error
                // message box that includes the exception message.
                ShowSettingsZoomWellControl();
            }
			catch (Exception ex)
			{
				MessageBox.Show(string.Format(System.Globalization.CultureInfo.CurrentCulture, SoftMaxProApp.Properties.Resources.ZoomWellWindowError, ex.Message),
					ApplicationSettingsHelper.GetSmpApplicationName(), MessageBoxButton.OK, MessageBoxImage.Hand);
			}
		}

		private static string GetWellZoomControlRegistryKey(string controlID)
		{
			// For example, the ID "A1" gives the key "WellZoomControls_A1\", which ends in a
			// trailing backslash.
			return string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}_{1}\\", "WellZoomControls", controlID);
		}

		public string GetWellZoomControlSettings(string controlID)
		{
			string registryKey = GetWellZoomControlRegistryKey(controlID);
			try
			{
				// A missing setting yields an empty string, and a read error is logged and also
				// yields an empty string, so the control then starts from empty settings.
				return SettingsUtility.GetAppSetting(registryKey, string.Empty);
			}
			catch (Exception exception)
			{
				SmpLogger.Error("Cannot read WellZoomControl setting from config file. Error: " + exception);
				return string.Empty;
			}
		}
		public void SaveWellZoomControlSettings(string controlID, string settings)
		{
			string registryKey = GetWellZoomControlRegistryKey(controlID);
			try
			{
				// Write failures are logged and swallowed, so closing the zoom control never
				// throws from here.
				SettingsUtility.AddOrUpdateAppSetting(registryKey, settings);
			}
			catch (Exception exception)
			{
				SmpLogger.Error("Cannot read WellZoomControl setting from config file. Error: " + exception);
			}
		}

		public void ShowSettingsZoomWellControl()
		{
			using (var zoomWellControl = ViewModel.GetImagingZoomWellControl())
			{
				// The using block disposes the zoom control even when this early return is taken.
				if (zoomWellControl == null || !zoomWellControl.IsWindow)
					return;

				lock (this)
				{
					string controlID = zoomWellControl.ControlUniqueID;
					string controlSettings = GetWellZoomControlSettings(controlID);

					// gets and shows control
                    using (IDisposable iControl = zoomWellControl.GetWellControlUI(ViewModel.GetZoomWellControlSettings(controlSettings)))
					{
						if (iControl == null) return;

						// Only a Window result is shown; any other IDisposable is disposed without
						// being displayed, and its settings are not saved.
						Window control = iControl as Window;
						if (control != null)
						{
							control.Owner = Application.Current.MainWindow;
							control.ShowInTaskbar = false;
							control.ShowActivated = true;
							control.ShowDialog();
							// Settings are read back and saved only after the modal window has
							// closed.
							SaveWellZoomControlSettings(controlID, zoomWellControl.GetSerializedSettings);
						}
					}
				}
			}
		}

		internal void Show3DGraphWindow()
		{
			lock (this)
			{
				var zoomWindow = new ThreeDGraphWindow(ViewModel) { Owner = Application.Current.MainWindow };
				zoomWindow.ShowDialog();
				zoomWindow.Dispose();
			}
		}

		internal void ShowOpenTifImageWindow()
		{
			ViewModel.MainPlateControlViewModel.StartLinkedTifProgram();
		}

        public static void SetChartSymbols(Collection<WellControlViewModel> selectedWellList)
        {
            // An empty selection returns without assigning symbols.
            if (selectedWellList.Count == 0)
                return;

            PlotSymbolAssigner.AssignSymbolsForSelectedWells(selectedWellList);
        }

        public void ShowZoomedWellScanWindow()
        {
            Collection<WellControlViewModel> plateZoomSelectionWellList = new Collection<WellControlViewModel>();

		    // Each selected well must be a WellPointsVM, otherwise the cast throws; each one gets
		    // the model's scan density before the window is initialized.
		    foreach (var well in ViewModel.OpenZoomWindow().SelectedWellList)
		    {
		        ((WellPointsVM) well).Density = ViewModel.WellScanDensity;
                plateZoomSelectionWellList.Add(well);
            }
            ZoomedWellScanWindow zoomWindow = new ZoomedWellScanWindow(ViewModel);
            zoomWindow.Initialize(plateZoomSelectionWellList);
            zoomWindow.ShowDialog();
            zoomWindow.Dispose();
            ViewModel.CloseZoomWellWindow();
        }

        private void mPlateControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Forces a redraw once the plate control has loaded.
            mPlateControl.InvalidateVisual();
        }

        public bool IsMouseOnPlateControl
        {
            get { return mPlateControl.IsMouseOver; }
        }

        #region IDisposable Members

        bool disposed;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // The DataContext is cleared before the plate control is disposed.
                    mPlateControl.DataContext = null;
                    mPlateControl.Loaded -= mPlateControl_Loaded;
                    mPlateControl.SelectionCompleted -= mPlateControl_SelectionCompleted;
                    mPlateControl.SelectionChanged -= mPlateControl_SelectionChanged;
                    // A new delegate instance still removes the handler, because delegates compare
                    // equal by target and method.
                    mPlateControl.RemoveHandler(Control.MouseDoubleClickEvent, new MouseButtonEventHandler(OnMouseDoubleClick));

                    mPlateControl.Dispose();
                    // After disposal, members that use mPlateControl, such as
                    // IsMouseOnPlateControl, throw NullReferenceException.
                    mPlateControl = null;
                }
            }
            disposed = true;
        }

        #endregion

        void mPlateControl_SelectionCompleted(object sender, EventArgs e)
        {
            // Selection events arriving while no view model is bound are ignored.
            if (ViewModel != null)
            {
                ViewModel.ActivePlateControlViewModel.RaiseSelectionCompletedEvent();
            }
        }

        void mPlateControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.ActivePlateControlViewModel.RaiseSelectionChangedEvent();
            }
        }

        private void ContextMenu_OnOpened(object sender, RoutedEventArgs e)
        {
            // The menu contents are rebuilt from the model each time the menu opens.
            this.ViewModel.RefreshContextMenu();
        }
    }
}
