/*
 * Presents the read-order choice for a plate area as Row and Column toggle buttons bound to
 * IReadAreaSettings. Checking a button writes its read order into the settings, raises
 * PlateAreaFillType and tells the plan manager through RaiseReadAreaPropertyChanged. Each read of
 * ToggleButtons re-syncs every button's enabled and checked state from the settings. Changes
 * reported by the settings refresh the summary bindings. A relay command for a pop-up close
 * reassigns the current read order and refreshes the fill type.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using AcquisitionPlanLib;
using AcquisitionPlanUI.Properties;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using System;

namespace AcquisitionPlanUI.ViewModels
{
    internal sealed class ReadAreaViewModel : GALRARIX.SoftMaxPro.CommonWpfLibraryModel.NotifyPropertyChanged
    {
        /// <summary>
        /// The settings must be stored before CreateButtons runs, since it reads SupportedReadOrder
        /// and SelectedReadOrder.
        /// </summary>
        public ReadAreaViewModel(IReadAreaSettings readArea, IAcquisitionPlanManager manager)
        {
            _manager =  manager;
            mReadAreaSettings = readArea;
            mReadAreaSettings.ReadAreaSettingsChanged += ReadAreaSettingsOnReadAreaSettingsChanged;
            CreateButtons();
            mReadAreaCommand = new RelayCommand(PopUpCloseExecute, CanOnPopUpCloseExcecute);
        }

        private void ReadAreaSettingsOnReadAreaSettingsChanged(object sender, EventArgs eventArgs)
        {
            UpdateSummary();
        }

        private void PopUpCloseClicked()
        {
            // Assigns the read order its own current value, running the settings' setter again
            // before the fill type is raised.
            mReadAreaSettings.SelectedReadOrder = mReadAreaSettings.SelectedReadOrder;
            OnPropertyChanged("PlateAreaFillType");
        }

        private readonly RelayCommand mReadAreaCommand;

        private void PopUpCloseExecute(object param)
        {
            PopUpCloseClicked();
        }

        private bool CanOnPopUpCloseExcecute(object param)
        {
            // The close command is always executable.
            return true;
        }

        public ICommand OnPopUpClosed
        {
            get
            {
                return mReadAreaCommand;
            }
        }

        public Control ContentControl
        {
            get
            {
                return mReadAreaSettings.EditingControl;
            }
        }

        public string PlateAreaFillType
        {
            get
            {
                return mReadAreaSettings.PlateAreaFillType;
            }
            set
            {
                mReadAreaSettings.PlateAreaFillType = value;
            }
        }

        private IEnumerable<ToggleButtonViewModel> CreateButtons()
        {
            if (mList == null)
            {
                mList = new List<ToggleButtonViewModel>();
            }
            // When the supported count differs from the button count, the existing buttons are
            // unsubscribed and discarded so they are rebuilt below, e.g. two supported orders
            // against a fresh empty list.
            if (mReadAreaSettings.SupportedReadOrder.Count() != mList.Count)
            {
                foreach (var toggleButtonModel in mList)
                {
                    toggleButtonModel.ToggleButtonChecked -= ToggleModelOnToggleButtonChecked;
                }
                mList = new List<ToggleButtonViewModel>();
            }
            // ListSorter orders buttons by read order descending, so Row comes before Column.
            mList.Sort(ListSorter);
            if (mList.Any())
            {
                return mList;
            }
            foreach (string readOrder in new List<string> {"Row", "Column"})
            {
                // A button created already checked notifies nobody, because its handler is
                // attached only on the next line.
                ToggleButtonViewModel toggleButtonModel = new ToggleButtonViewModel(
                    readOrder,
                    readOrder.Equals(mReadAreaSettings.SelectedReadOrder),
                    new System.Windows.Media.Imaging.BitmapImage(GetUri(readOrder)));
                toggleButtonModel.ToggleButtonChecked += ToggleModelOnToggleButtonChecked;
                // Hides only read orders containing "Well"; neither Row nor Column does, so both
                // stay visible.
                toggleButtonModel.IsVisible = !readOrder.Contains("Well");
                toggleButtonModel.IsEnabled = mReadAreaSettings.SupportedReadOrder.Contains(readOrder);
                mList.Add(toggleButtonModel);
            }
            return mList;
        }

        private IEnumerable<ToggleButtonViewModel> UpdateState()
        {
            foreach (ToggleButtonViewModel toggleButtonModel in mList)
            {
                // Runs on every ToggleButtons read. Setting IsChecked true on the selected button
                // raises ToggleButtonChecked, so the handler writes the read order again and calls
                // the manager.
                toggleButtonModel.IsEnabled = mReadAreaSettings.SupportedReadOrder.Contains(toggleButtonModel.ReadOrder);
                toggleButtonModel.IsChecked = toggleButtonModel.ReadOrder == mReadAreaSettings.SelectedReadOrder;
            }
            return mList;
        }

        private static int ListSorter(ToggleButtonViewModel a, ToggleButtonViewModel b)
        {
            // Compares b with a, which gives reverse ordinal order.
            return string.Compare(b.ReadOrder, a.ReadOrder, StringComparison.Ordinal);
        }

        public void UpdateSummary()
        {
            OnPropertyChanged("IsToggleButtonEnabled");
            OnPropertyChanged("PlateAreaFillType");
        }

        public IEnumerable<ToggleButtonViewModel> ToggleButtons
        {
            get
            {
                return UpdateState();
            }
        }

        public Visibility IsToggleButtonVisible
        {
            get
            {
                if (ToggleButtons.IsAtLeastOneVisible())
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        public bool IsToggleButtonEnabled
        {
            get
            {
                // Enabled exactly when at least one button is visible; that check reads
                // ToggleButtons and so re-syncs the button state.
                return IsToggleButtonVisible == Visibility.Visible;
            }
        }

        private void ToggleModelOnToggleButtonChecked(object sender, EventArgs eventArgs)
        {
            ToggleButtonViewModel toggleButtonModel = sender as ToggleButtonViewModel;
            // Ignores senders that are not toggle button models.
            if (toggleButtonModel == null)
            {
                return;
            }
            mReadAreaSettings.SelectedReadOrder = toggleButtonModel.ReadOrder;
            OnPropertyChanged("PlateAreaFillType");
            _manager.RaiseReadAreaPropertyChanged();
        }

        private static System.Uri GetUri(string readOrder)
        {
            // Builds a component resource path from the order name, e.g. "Row" gives
            // .../Icon_ReadOrderRow.png.
            return new Uri(string.Format(CultureInfo.InvariantCulture, "/SoftMaxPro.AcquisitionPlanUI;component/Resources/Icon_ReadOrder{0}.png", readOrder), UriKind.RelativeOrAbsolute);
        }
        internal class ToggleButtonViewModel : GALRARIX.SoftMaxPro.CommonWpfLibraryModel.NotifyPropertyChanged
        {
            #region Data Members
            private bool mIsChecked;
            private bool mEnabled;
            private ImageSource mIcon;

            internal ToggleButtonViewModel(string readOrder, bool isChecked, ImageSource icon)
            {
                ReadOrder = readOrder;
                IsChecked = isChecked;
                Icon = icon;
                IsVisible = true;
            }

            public event EventHandler ToggleButtonChecked;
            #endregion

            #region Properties

            public string ToolTipReadOrder
            {
                get
                {
                    // The mapping ignores case; any order other than Well or Column gets the row
                    // tooltip.
                    if (ReadOrder.ToUpperInvariant().Equals("WELL"))
                    {
                        return Resources.ToolTipWellMode;
                    }
                    if (ReadOrder.ToUpperInvariant().Equals("COLUMN"))
                    {
                        return Resources.ToolTipColumnMode;
                    }
                    return Resources.ToolTipRowMode;
                }
            }

            public string ReadOrder
            {
                get;
                private set;
            }

            /// <summary>
            /// Raises no change notification, unlike IsEnabled and IsChecked.
            /// </summary>
            public bool IsVisible
            {
                get;
                set;
            }

            public bool IsEnabled
            {
                get
                {
                    return mEnabled;
                }
                set
                {
                    mEnabled = value;
                    OnPropertyChanged("IsEnabled");
                }
            }

            public bool IsChecked
            {
                get
                {
                    return mIsChecked;
                }

                set
                {
                    // Raises ToggleButtonChecked only for true and before the IsChecked
                    // notification; both fire even when the value is unchanged.
                    mIsChecked = value;
                    if (value)
                    {
                        OnToggleButtonChecked();
                    }
                    OnPropertyChanged("IsChecked");
                }
            }

            public ImageSource Icon
            {
                get
                {
                    return mIcon;
                }

                private set
                {
                    mIcon = value;
                }
            }

            #endregion

            #region Methods
            private void OnToggleButtonChecked()
            {
                if (ToggleButtonChecked != null)
                {
                    ToggleButtonChecked(this, new EventArgs());
                }
            }
            #endregion
        }

        private List<ToggleButtonViewModel> mList;
        private readonly IReadAreaSettings mReadAreaSettings;
        private AcquisitionPlanLib.IAcquisitionPlanManager _manager;
    }
}
