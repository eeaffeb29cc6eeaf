using System;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.ApplicationController;
using System.ComponentModel;
using SoftMaxProApp.Properties;
using SoftMaxPro.DynamicHelp;
using System.Windows.Forms;
using Control = System.Windows.Controls.Control;
using Application = System.Windows.Application;
using Key = System.Windows.Input.Key;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using KeyboardDevice = System.Windows.Input.KeyboardDevice;
using ExecutedRoutedEventArgs = System.Windows.Input.ExecutedRoutedEventArgs;
using SoftMaxPro.ViewController.OptionsModel;
using SoftMaxPro.ViewController.ViewModel;
using RadioButton = System.Windows.Controls.RadioButton;
using ApplicationController = SoftMaxPro.ApplicationController;

namespace SoftMaxProApp
{
    /// <summary>
    /// Interaction logic for SoftMaxProOptionsDialog.xaml
    /// </summary>
    public sealed partial class SoftMaxProOptionsDialog : CustomizableWindow, System.Windows.Markup.IComponentConnector
    {
        /// <summary>
        /// The dialog owns one lazily built control and one edited options object per panel. A
        /// panel's object stays null until its tab is first opened, and DoneButton_Click only
        /// applies the panels whose object is non-null.
        /// </summary>
        private SoftMaxProOptionsViewController mController;
        private AutoSaveOptions mEditedAutoSaveOptions;
        private AutoSaveOptionsControl mAutoSaveOptionsControl;
        private BrowserTabOptions mEditedBrowserTabOptions;
        private BrowserTabOptionsControl mBrowserTabOptionsControl;
        private PlateWizardTabOptions mEditedPlateWizardTabOptions;
        private PlateHeightWarningTabOptions mEditedPlateHeightWarningTabOptions;
        private PlateEjectOptions mEditedPlateEjectTabOptions;
        private PlateWizardTabOptionsControl mPlateWizardTabOptionsControl;
        private SiLASupportOption mSiLaSupportOption;
        private SiLASupportTabOptionsControl mSiLaSupportTabOptionsControl;
        private PlateHeightWarningTabOptionsControl mPlateHeightWarningTabOptionsControl;
        private PlateEjectAfterReadTabOptionsControl mPlateEjectAfterReadTabOptionsControl;
        private RemoteTabOptionsControl mRemoteTabOptionsControl;
        private CalculationTabOptionsControl mCalculationTabOptionsControl;
        private RemoteOptions mEditedRemoteTabOptions;
        private CalculationOptions mEditedCalculationTabOptions;
        private bool disposed;

        /// <summary>
        /// Constructor that initializes various variables
        /// </summary>
        public SoftMaxProOptionsDialog()
        {
            // Checking mAutoSaveButton raises mAutoSaveButton_Checked, so mController has to be
            // set before it, because that handler writes SelectedPanel.
            InitializeComponent();
            mController = new SoftMaxProOptionsViewController();
            this.DataContext = mController;
            mAutoSaveButton.IsChecked = true;
            // Closing releases the autosave control; Dispose unhooks this handler again.
            Closing += SoftMaxProOptionsDialog_Closing;
        }
        /// <summary>
        /// Disposes the resources of Autosave options panel
        /// </summary>
        /// <param name="sender">Object that triggered this event</param>
        /// <param name="e">Event Arguments</param>
        private void SoftMaxProOptionsDialog_Closing(object sender, CancelEventArgs e)
        {
            // Only the autosave control is disposed here; the other panel controls and their
            // edited options are not released.
            if (mAutoSaveOptionsControl != null)
            {
                mAutoSaveOptionsControl. Dispose();
            }
            mAutoSaveOptionsControl = null;
            // Once closed, mController is null, so F1 help or OptionsViewController would find no
            // controller if used after closing.
            mController = null;
            mEditedAutoSaveOptions = null;
        }

        /// <summary>
        /// Saves the changes done in various options panel to SoftMax Pro Options and closes the window
        /// </summary>
        /// <param name="sender">Object that triggered this event</param>
        /// <param name="e">Event Arguments</param>
        private void DoneButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Always call set functions for SoftMax Pro options to make sure that
            // relevant SoftMax Pro and application features are applied
            if (mEditedAutoSaveOptions != null)
            {
                // Assigning the edited clone replaces the stored options. Unopened panels are
                // skipped so their settings are left untouched.
                ApplicationController.ApplicationController.DocumentController.SmpOptions.AutoSaveOptions = mEditedAutoSaveOptions;
            }

            if (mSiLaSupportOption != null)
            {
                ApplicationController.ApplicationController.DocumentController.SmpOptions.SiLASupportTabOptions = mSiLaSupportOption;
            }

            if (mEditedBrowserTabOptions != null)
            {
                ApplicationController.ApplicationController.DocumentController.SmpOptions.BrowserTabOptions = mEditedBrowserTabOptions;
            }

            if (mEditedPlateWizardTabOptions != null)
            {
                ApplicationController.ApplicationController.DocumentController.SmpOptions.PlateWizardTabOptions = mEditedPlateWizardTabOptions;
            }

            if (mEditedPlateHeightWarningTabOptions != null)
            {
                ApplicationController.ApplicationController.DocumentController.SmpOptions.PlateHeightWarningTabOptions = mEditedPlateHeightWarningTabOptions;
            }

            if (mEditedPlateEjectTabOptions != null)
            {
                ApplicationController.ApplicationController.DocumentController.SmpOptions.PlateEjectafterReadTabOptions = mEditedPlateEjectTabOptions;
            }

            if (mEditedRemoteTabOptions != null)
            {
                // This must be read before the new remote options are assigned, or the port
                // comparison would see the new values.
                var oldRemoteTabOptions = ApplicationController.ApplicationController.DocumentController.SmpOptions.RemoteTabOptions;
                if (oldRemoteTabOptions.RemoteEnabled)
                {
                    // if remote option is changed then disbale remote server
                    if (!mEditedRemoteTabOptions.RemoteEnabled || mEditedRemoteTabOptions.RemotePort != oldRemoteTabOptions.RemotePort)
                    {
                        // A running communicator is stopped when remote access is turned off or
                        // the port changes, before any restart on the new port.
                        ApplicationController.ApplicationController.DocumentController.DisableRemoteCommunicator();
                    }
                }

                // set the remote options 
                ApplicationController.ApplicationController.DocumentController.SmpOptions.RemoteTabOptions = mEditedRemoteTabOptions;
                // The communicator is enabled whenever remote access is on, even when the port is
                // unchanged and it was already running.
                if (mEditedRemoteTabOptions.RemoteEnabled)
                {                    
                    ApplicationController.ApplicationController.DocumentController.EnableRemoteCommunicator(mEditedRemoteTabOptions.RemotePort);
                }
            }

            if (mEditedCalculationTabOptions != null)
            {
                // The edited clone replaces the stored options. The setters below apply those
                // values to the running controller.
                ApplicationController.ApplicationController.DocumentController.SmpOptions.CalculationTabOptions = mEditedCalculationTabOptions;
                ApplicationController.ApplicationController.DocumentController.SetCalculationDuringAcquisitionEnabled(mEditedCalculationTabOptions.DuringAcquisition);
                ApplicationController.ApplicationController.DocumentController.SetCalculationCycleInterval(mEditedCalculationTabOptions.CycleInterval);
                ApplicationController.ApplicationController.DocumentController.SetRoundingBias(mEditedCalculationTabOptions.LegacyRounding);
            }
            // Result is only set to true on Done; closing any other way leaves it unchanged.
            Result = true;
            Close();
        }

        /// <summary>
        /// Event to open autosave options panel
        /// </summary>
        /// <param name="sender">Object that triggered this event</param>
        /// <param name="e">Event Arguments</param>
        private void mAutoSaveButton_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            // The control and its clone are created on the first visit only, so edits survive
            // switching between tabs until Done or close.
            if (mAutoSaveOptionsControl == null)
            {
                // A clone is edited so that cancelling the dialog leaves the stored autosave
                // options unchanged.
                mEditedAutoSaveOptions = ApplicationController.ApplicationController.
                                                           DocumentController.SmpOptions.AutoSaveOptions.Clone() as AutoSaveOptions;
                var viewModel = new AutoSaveOptionsViewModel(mEditedAutoSaveOptions);
                mAutoSaveOptionsControl = new AutoSaveOptionsControl(viewModel);
            }
            // The grid shows one panel at a time, so the previous panel is removed before this one
            // is added.
            mGrid.Children.Clear();
            // Unlike the other panels, the autosave panel is shown disabled, so its values can be
            // viewed but not edited here.
            mAutoSaveOptionsControl.IsEnabled=false;
            mGrid.Children.Add(mAutoSaveOptionsControl);
            // SelectedPanel is what the F1 help handlers pass on.
            mController.SelectedPanel = SoftMaxProOptionType.AutoSave;
        }

        /// <summary>
        /// Event to open browser options panel
        /// </summary>
        /// <param name="sender">Object that triggered this event</param>
        /// <param name="e">Event Arguments</param>
        private void mBroserTabButton_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (mBrowserTabOptionsControl == null)
            {
                // The clone keeps browser edits away from the stored options until Done assigns
                // them.
                mEditedBrowserTabOptions = ApplicationController.ApplicationController.
                                                               DocumentController.SmpOptions.BrowserTabOptions.Clone() as BrowserTabOptions;
                var viewModel = new BrowserTabOptionsViewModel(mEditedBrowserTabOptions);
                mBrowserTabOptionsControl = new BrowserTabOptionsControl(viewModel);
            }
           
                // Same show sequence as the other panels: clear the grid, enable the control, add
                // it, record the selection.
                mGrid.Children.Clear();
                mBrowserTabOptionsControl.IsEnabled = true;
                mGrid.Children.Add(mBrowserTabOptionsControl);
                mController.SelectedPanel = SoftMaxProOptionType.HideBrowserTab;
     
        }

        /// <summary>
        /// Event to open plate wizard options panel
        /// </summary>
        /// <param name="sender">Object that triggered this event</param>
        /// <param name="e">Event Arguments</param>
        private void mPlateWizardTabButton_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (mPlateWizardTabOptionsControl == null)
            {
                // The clone keeps plate wizard edits pending until Done.
                mEditedPlateWizardTabOptions = ApplicationController.ApplicationController.
                                                DocumentController.SmpOptions.PlateWizardTabOptions.Clone() as PlateWizardTabOptions;
                var viewModel = new PlateWizardTabOptionsViewModel(mEditedPlateWizardTabOptions);
                mPlateWizardTabOptionsControl = new PlateWizardTabOptionsControl(viewModel);
            }
           
                mGrid.Children.Clear();
                mPlateWizardTabOptionsControl.IsEnabled = true;
                mGrid.Children.Add(mPlateWizardTabOptionsControl);
                mController.SelectedPanel = SoftMaxProOptionType.PlateWizardTab;
        
        }

        /// <summary>
        /// Event to open SiLA Support options panel
        /// </summary>
        /// <param name="sender">Object that triggered this event</param>
        /// <param name="e">Event Arguments</param>
        private void mSiLASupport_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (mSiLaSupportTabOptionsControl == null)
            {
                // The clone keeps SiLA edits pending until Done, which assigns it to
                // SiLASupportTabOptions.
                mSiLaSupportOption = ApplicationController.ApplicationController.
                                                DocumentController.SmpOptions.SiLASupportTabOptions.Clone() as SiLASupportOption;
                var Viewmodel = new SiLASupportTabOptionsViewModel(mSiLaSupportOption);
                mSiLaSupportTabOptionsControl = new SiLASupportTabOptionsControl(Viewmodel);
            }

            mGrid.Children.Clear();
            mSiLaSupportTabOptionsControl.IsEnabled = true;
            mGrid.Children.Add(mSiLaSupportTabOptionsControl);
            mController.SelectedPanel = SoftMaxProOptionType.SiLATab;

        }

        /// <summary>
        /// Event to open plate height warning options panel
        /// </summary>
        /// <param name="sender">Object that triggered this event</param>
        /// <param name="e">Event Arguments</param>
        private void mPlateHeightWarningTabButton_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (mPlateHeightWarningTabOptionsControl == null)
            {
                // The clone keeps plate height warning edits pending until Done.
                mEditedPlateHeightWarningTabOptions = ApplicationController.ApplicationController.
                                                DocumentController.SmpOptions.PlateHeightWarningTabOptions.Clone() as PlateHeightWarningTabOptions;
                var viewModel = new PlateHeightWarningTabOptionsViewModel(mEditedPlateHeightWarningTabOptions);
                mPlateHeightWarningTabOptionsControl = new PlateHeightWarningTabOptionsControl(viewModel);
            }
            mGrid.Children.Clear();

            mPlateHeightWarningTabOptionsControl.IsEnabled = true;
            mGrid.Children.Add(mPlateHeightWarningTabOptionsControl);
            mController.SelectedPanel = SoftMaxProOptionType.PlateHeightWarningTab;
        }

        /// <summary>
        /// Event to open plate eject options panel
        /// </summary>
        /// <param name="sender">Object that triggered this event</param>
        /// <param name="e">Event Arguments</param>
        private void mPlateEjectafterReadTabButton_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (mPlateEjectAfterReadTabOptionsControl == null)
            {
                // The clone keeps plate eject edits pending until Done, which stores them in
                // PlateEjectafterReadTabOptions.
                mEditedPlateEjectTabOptions = ApplicationController.ApplicationController.
                    DocumentController.SmpOptions.PlateEjectafterReadTabOptions.Clone() as PlateEjectOptions;
                var viewModel = new PlatesEjectAfterReadTabOptionsViewModel(mEditedPlateEjectTabOptions);
                mPlateEjectAfterReadTabOptionsControl = new PlateEjectAfterReadTabOptionsControl(viewModel);
            }
            mGrid.Children.Clear();
            
            mPlateEjectAfterReadTabOptionsControl.IsEnabled = true;
            mGrid.Children.Add(mPlateEjectAfterReadTabOptionsControl);
            mController.SelectedPanel = SoftMaxProOptionType.PlateEjectTab;
        }

        /// <summary>
        /// Event to open Remote options panel
        /// </summary>
        /// <param name="sender">Object that triggered this event</param>
        /// <param name="e">Event Arguments</param>
        private void mRemoteTabButton_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (mRemoteTabOptionsControl == null)
            {
                // The clone lets Done compare the new port and enabled flag with the stored ones
                // before replacing them.
                mEditedRemoteTabOptions = ApplicationController.ApplicationController.DocumentController.SmpOptions.RemoteTabOptions.Clone() as RemoteOptions;
                var viewModel = new RemoteTabOptionsViewModel(mEditedRemoteTabOptions);
                mRemoteTabOptionsControl = new RemoteTabOptionsControl(viewModel);                              
            }
            mGrid.Children.Clear();
            mRemoteTabOptionsControl.IsEnabled = true;
            mGrid.Children.Add(mRemoteTabOptionsControl);
            mController.SelectedPanel = SoftMaxProOptionType.RemoteTab;
            
        }

        /// <summary>
        /// Event to open Calculation options panel
        /// </summary>
        /// <param name="sender">Object that triggered this event</param>
        /// <param name="e">Event Arguments</param>
        private void mCalculation_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (mCalculationTabOptionsControl == null)
            {
                // A clone is edited so that calculation edits stay pending until Done assigns them.
                mEditedCalculationTabOptions = ApplicationController.ApplicationController.DocumentController.SmpOptions.CalculationTabOptions.Clone() as CalculationOptions;
                var viewModel = new CalculationOptionsViewModel(mEditedCalculationTabOptions);
                mCalculationTabOptionsControl = new CalculationTabOptionsControl(viewModel);
            }
            mGrid.Children.Clear();
            mCalculationTabOptionsControl.IsEnabled = true;
            mGrid.Children.Add(mCalculationTabOptionsControl);
            mController.SelectedPanel = SoftMaxProOptionType.CalculationTab;
        }

        /// <summary>
        /// Sets the controller property OptionsViewController
        /// </summary>
        public SoftMaxProOptionsViewController OptionsViewController
        {
            get
            {
                return mController;
            }
            // Replacing the controller also replaces the source of SelectedPanel for help, but
            // DataContext still points at the controller set in the constructor.
            set
            {
                mController = value;
            }
        }

        #region F1 Help

        /// <summary>
        /// Event to open the HTML help
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">Event Arguments</param>
        private void CommandBinding_ShowSMPHelpExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // Help is requested for the selected panel, but NavigateToTopicIdInHelpFile always
            // opens the autosave topic whatever the option type.
            NavigateToTopicIdInHelpFile(mController.SelectedPanel);
        }

        /// <summary>
        /// To get help from keyboard
        /// </summary>
        /// <param name="sender">Object that triggered this event</param>
        /// <param name="e">Event Argument</param>
        private void CustomizableWindow_KeyDown(object sender, KeyEventArgs e)
        {
            // This reads the live key state for F1, not e.Key, so it also fires while another
            // key's event arrives with F1 held down.
            if (IsF1KeyDown(e.KeyboardDevice))
            {
                NavigateToTopicIdInHelpFile(mController.SelectedPanel);
            }
        }

        /// <summary>
        /// An API function that opens and navigates to different Htmla help topics
        /// </summary>
        /// <param name="optionType">Option Type whoses Html Help is required</param>
        private static void NavigateToTopicIdInHelpFile(SoftMaxProOptionType optionType)
        {
            // optionType is not read here; every panel leads to the same help topic.
            string topicId = Properties.Resources.TopicIdSoftMaxProOptionsAutoSaveDialog;
            // No owner control is passed to the help call.
            DynamicHelp.ShowHelpTopic(null, topicId);
        }

        /// <summary>
        /// To check is F1 key is pressed
        /// </summary>
        /// <param name="keyboardDevice">Keyboard object</param>
        /// <returns>True if F1 key is pressed</returns>
        private static bool IsF1KeyDown(KeyboardDevice keyboardDevice)
        {
            return keyboardDevice.IsKeyDown(Key.F1);
        }

        #endregion

        /// <summary>
        /// Public implementation of Dispose pattern callable by consumers.
        /// </summary>
        public override void Dispose()
        {
            // The instance cleanup runs before the base class disposes, then finalization is
            // suppressed.
            Dispose(true);
            base.Dispose();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Protected implementation of Dispose pattern.
        /// </summary>
        /// <param name="disposing">To know whether we have to dispose managed objects or not</param>
        private void Dispose(bool disposing)
        {
            // The disposed flag makes a second Dispose call skip unhooking the event.
            if (!disposed)
            {
                if (disposing)
                {
                    Closing -= SoftMaxProOptionsDialog_Closing;
                }
            }
            disposed = true;
        }
    }
}
