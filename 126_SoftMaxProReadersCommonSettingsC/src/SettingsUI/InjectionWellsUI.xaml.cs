using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using SoftMaxPro.Readers.CommonSettingsComponents.Properties;
using SoftMaxPro.Readers.CommonSettingsComponents.SettingsViewController;

namespace SoftMaxPro.Readers.CommonSettingsComponents.SettingsUI
{
    /// <summary>
    /// Interaction logic for InjectionWellsUI.xaml
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
        Justification = "This type is an aggregate class")]
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
        Justification = "This type is an aggregate class")]
    public sealed partial class InjectionWellsUI : UserControl, ISettingsUserControl, IDisposable
    {
        #region Members

        private readonly InjectionWellsViewModel mViewModel;

        /// <summary>
        /// Kept from the constructor argument but not read elsewhere in this class.
        /// </summary>
        private ISettingsEditorViewModel mSettingsModel;

        private bool disposed;

        #endregion

        #region Properties

        public static string NavigationName => Properties.Resources.NavigationInjectionWellsName;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="InjectionWellsUI"/> class.
        /// </summary>
        /// <param name="settingsModel">The settings model.</param>
        public InjectionWellsUI(ISettingsEditorViewModel settingsModel)
        {
            InitializeComponent();

            mSettingsModel = settingsModel;

            // Initialise the member variables
            mViewModel = new InjectionWellsViewModel(settingsModel);
            // Extended-area selection makes a click select a well together with its adjacent
            // wells; otherwise each well is selected on its own.
            mPlateControl.SelectionBehavior = mViewModel.IsExtendedAreaSelection ? GALRARIX.PlateControl.SelectionBehavior.Extended : GALRARIX.PlateControl.SelectionBehavior.Single;

            // With neither injector in use, well selection is disabled and the radio buttons are
            // left in their default state.
            if (!mViewModel.IsPInjectorUsed && !mViewModel.IsMInjectorUsed)
            {
                mPlateControl.IsEnabled = false;
                // Returning early skips the injector radio setup, so IsPInjectorSelected keeps
                // whatever value the view model starts with.
                return;
            }
            
            RadioButtonPInjector.IsEnabled = mViewModel.IsPInjectorUsed;
            RadioButtonMInjector.IsEnabled = mViewModel.IsMInjectorUsed;           

            // The P injector is preferred when it is in use. Otherwise the M injector must be in
            // use, given the early return above.
            if (mViewModel.IsPInjectorUsed)
            {
                RadioButtonPInjector.IsChecked = true;
            }
            else
            {
                RadioButtonMInjector.IsChecked = true;
                // Set explicitly as well as through the radio button, because the Checked handler
                // may not update the view model.
                mViewModel.IsPInjectorSelected = false;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Checks whether the user control is in an error state (any errors will be back populated in the errorString)
        /// </summary>
        /// <param name="errorString">string</param>
        /// <returns>true or false</returns>
        bool ISettingsUserControl.IsUserControlInErrorState(out string errorString)
        {
            // This page never reports an error; well selection has no range validation.
            errorString = string.Empty;
            return false;
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Handles the Loaded event of the UserControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The plate control's DataContext is assigned on Loaded rather than in the
            // constructor, so it is set once the control is in the visual tree.
            mPlateControl.DataContext = mViewModel.PlateControlViewModel;
        }


        /// <summary>
        /// Raised when a selection on the plate completes, not on each intermediate change.
        /// </summary>
        private void OnWellSelectionChanged(object sender, EventArgs e)
        {
            mViewModel.OnWellSelectionChanged();
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or 
        /// resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// Set the disposing flag to true to release both managed and 
        /// unmanaged resources; set it to false to release only unmanaged resources.
        /// </summary>
        /// <param name="disposing">
        /// The disposing.
        /// </param>
        private void Dispose(bool disposing)
        {
            // Guards against disposing the view model twice when Dispose is called more than once.
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.mViewModel.Dispose();
                }
            }

            disposed = true;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The null check covers Checked events that fire before mViewModel is assigned, for
        /// example during InitializeComponent.
        /// </summary>
        private void RadioButtonPInjector_OnChecked(object sender, RoutedEventArgs e)
        {
            if (mViewModel != null)
            {
                mViewModel.IsPInjectorSelected = true;
            }
        }

        private void RadioButtonMInjector_OnChecked(object sender, RoutedEventArgs e)
        {
            if (mViewModel != null)
            {
                mViewModel.IsPInjectorSelected = false;
            }
        }

        #endregion
    }
}
