/*
 * User control for picking an instrument connection and a reader model. SimulatorStackPanel holds
 * its XAML children plus at most one reader configuration element, and that element is replaced
 * whenever the model or connection selection changes. Auto-detection can start from the button or,
 * when the read controller has auto-detect switched on, from a one-shot timer that hands the work
 * back to the dispatcher thread. Either way the control is disabled and the selection handlers are
 * detached until AutoDetectComplete turns them back on. The first completion loads the current
 * reader's configuration UI. SaveValues gives the selected connection to the view model, and
 * Dispose stops the timer and releases the bindings and view model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using Infragistics.Windows.Controls;
using SoftMaxPro.ViewController;
using SoftMaxPro.ViewController.ViewModel;
using System.Globalization;
using ApplicationController = SoftMaxPro.ApplicationController;

namespace SoftMaxProApp.Instrument
{
    /// <summary>
    /// Interaction logic for InstrumentControl.xaml
    /// </summary>
    public partial class InstrumentControl : UserControl
    {
        /// <summary>
        /// View model built on the application-wide DocumentController; Dispose disposes it and
        /// sets the field to null.
        /// </summary>
        private InstrumentControlViewModel mInstrumentControlViewModel;
        /// <summary>
        /// Number of panel children created by the XAML. The single reader configuration element,
        /// when there is one, sits at exactly this index.
        /// </summary>
        private readonly int mInitialChildCount;
        /// <summary>
        /// Lets StartAutoDetect post itself onto the dispatcher when it is called from the timer
        /// thread.
        /// </summary>
        private delegate void DelayedStart();
        /// <summary>
        /// Set by the first AutoDetectComplete. After that the timed start is skipped and later
        /// completions do not reload the initial reader UI.
        /// </summary>
        private bool isInitialReaderSet = false;

        /// <summary>
        /// Created only when auto-detect is on, so it can be null; Dispose checks for that.
        /// </summary>
        private readonly Timer mDelayTimer;
        /// <summary>
        /// Token from OverrideCursor.Wait, which StopWait needs to end that particular wait.
        /// </summary>
        private object mCursorToken;

        public InstrumentControl()
        {
            InitializeComponent();

            mInstrumentControlViewModel = new InstrumentControlViewModel(SoftMaxPro.ApplicationController.ApplicationController.DocumentController);
            mInstrumentControlViewModel.AutoDetectComplete += new EventHandler(mInstrumentControlViewModel_AutoDetectComplete);

            SimulatorStackPanel.DataContext = mInstrumentControlViewModel;
            StackPanelConnection.DataContext = mInstrumentControlViewModel;

            // Counted right after InitializeComponent, so it covers only the XAML-defined children
            // and never an added reader element.
            mInitialChildCount = SimulatorStackPanel.Children.Count;

            comboBoxSupportedReaderModels.SelectionChanged += new SelectionChangedEventHandler(comboBoxSupportedReaderModels_SelectionChanged);
            comboBoxInstrumentConnections.SelectionChanged += new SelectionChangedEventHandler(comboBoxInstrumentConnections_SelectionChanged);

            // Due time 100 and period -1 make the timer fire once, on a thread-pool thread, about
            // 100 ms after construction.
            if(SoftMaxPro.ApplicationController.ApplicationController.DocumentController.ReadController.IsAutoDetectInstruments)
            {
                //Delay Start of AutoDetect to wait for Shell to show first.
                mDelayTimer = new Timer(new TimerCallback(DelayDetect), new AutoResetEvent(false), 100, -1);
            }
        }

        public SetInstrumentConnectionResult SaveValues()
        {
            // The connection combo's selected item is cast to Instrument and passed on; the
            // returned result decides whether the dialog closes.
            SoftMaxPro.ViewController.Instrument instrument = (SoftMaxPro.ViewController.Instrument)comboBoxInstrumentConnections.SelectedItem;
            return mInstrumentControlViewModel.SetInstrumentConnectionSettings(instrument);
        }

        public void Dispose()
        {
            if(mDelayTimer != null)
            {
                // Changing both times to Infinite stops any further callback before the timer is
                // disposed.
                mDelayTimer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
                mDelayTimer.Dispose();
            }

            SimulatorStackPanel.DataContext = null;
            StackPanelConnection.DataContext = null;
            // A new delegate instance still removes the handler, because delegate equality
            // compares the target and the method.
            mInstrumentControlViewModel.AutoDetectComplete -= new EventHandler(mInstrumentControlViewModel_AutoDetectComplete);
            comboBoxInstrumentConnections.SelectionChanged -= new SelectionChangedEventHandler(comboBoxInstrumentConnections_SelectionChanged);
            mInstrumentControlViewModel.Dispose();
            mInstrumentControlViewModel = null;
        }

        /// <summary>
        /// Runs on the timer's thread-pool thread, so StartAutoDetect has to marshal itself onto
        /// the UI thread.
        /// </summary>
        private void DelayDetect(object stateInfo)
        {
            this.StartAutoDetect();
        }


        private void StartAutoDetect()
        {
            // Off the UI thread the method posts itself through BeginInvoke; the second pass then
            // passes CheckAccess and takes this branch.
            if (this.Dispatcher.CheckAccess())
            {
                // If detection already finished once, for example because the Auto Detect button
                // was clicked before the timer fired, the timed start does nothing.
                if(!isInitialReaderSet)
                {
                    this.InvokeAutoDetect();
                }
            }
            else
            {
                DelayedStart delayedStart = new DelayedStart(StartAutoDetect);
                this.Dispatcher.BeginInvoke(delayedStart);
            }
        }


        private void AutoDetect_Click(object sender, RoutedEventArgs e)
        {
            // The button path ignores isInitialReaderSet, so the user can run detection again at
            // any time.
            this.InvokeAutoDetect();
        }


        private void InvokeAutoDetect()
        {
            // Both handlers are detached so that selection changes made during detection don't
            // swap the reader UI or trigger the offline branch; AutoDetectComplete attaches them
            // again.
            comboBoxSupportedReaderModels.SelectionChanged -= new SelectionChangedEventHandler(comboBoxSupportedReaderModels_SelectionChanged);
            comboBoxInstrumentConnections.SelectionChanged -= new SelectionChangedEventHandler(comboBoxInstrumentConnections_SelectionChanged);

            // The control stays disabled, with the wait cursor showing, until AutoDetectComplete
            // fires.
            this.IsEnabled = false;
            mCursorToken = GALRARIX.SoftMaxPro.CommonWpfLibrary.OverrideCursor.Instance.Wait();
            mInstrumentControlViewModel.AutoDetect();
        }

        private void mInstrumentControlViewModel_AutoDetectComplete(object sender, EventArgs e)
        {
            // Only the first completion loads the current reader's configuration UI; later ones
            // just restore the control.
            if(!isInitialReaderSet)
            {
                LoadInitialReader();
                isInitialReaderSet = true;
            }

            this.IsEnabled = true;
            GALRARIX.SoftMaxPro.CommonWpfLibrary.OverrideCursor.Instance.StopWait(mCursorToken);

            // These additions balance the removals in InvokeAutoDetect, leaving one subscription
            // per combo box after a detect cycle.
            comboBoxSupportedReaderModels.SelectionChanged += new SelectionChangedEventHandler(comboBoxSupportedReaderModels_SelectionChanged);
            comboBoxInstrumentConnections.SelectionChanged += new SelectionChangedEventHandler(comboBoxInstrumentConnections_SelectionChanged);
        }

        private void LoadInitialReader()
        {
            // The `as` cast gives null for anything that is not a UIElement, and the add method
            // then only clears the old element.
            UIElement readerConfigUI = mInstrumentControlViewModel.GetCurrentReaderConfigUI() as UIElement;
            AddReaderConfigToSimulatorStackPanel(readerConfigUI);
        }

        private void comboBoxSupportedReaderModels_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string selectedModel = string.Empty;
            // The first added item is turned into text with the invariant culture; a selection
            // that was only cleared leaves the string empty and nothing changes.
            if(e.AddedItems.Count > 0)
                selectedModel = Convert.ToString(e.AddedItems[0], CultureInfo.InvariantCulture);

            if (!string.IsNullOrEmpty(selectedModel))
            {
                // The reader UI is swapped only while a connection is selected.
                if (comboBoxInstrumentConnections.SelectedItem != null)
                {
                    SetReaderToTemporarySelectedOne(selectedModel);
                }
            }
        }

        private void comboBoxInstrumentConnections_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string instrumentName = string.Empty;
            if (e.AddedItems.Count > 0)
            {
                // Takes the port name of the newly selected Instrument; with no added item the
                // name stays empty, and the offline check below fails.
                instrumentName = ((SoftMaxPro.ViewController.Instrument)e.AddedItems[0]).PortName;
            }

            //this should be done when instrument selection changes to offline
            if (instrumentName.Contains(Properties.Resources.Offline))
            {
                string offlineReaderMethodName = InstrumentControlViewModel.GetReaderModelDisplayName();
                SetReaderToTemporarySelectedOne(offlineReaderMethodName);
            }
        }

        private void SetReaderToTemporarySelectedOne(string modelDisplayName)
        {
            // The view model supplies the configuration UI for the given model display name, and
            // it replaces whatever element was shown.
            UIElement readerConfigUI = mInstrumentControlViewModel.GetReaderConfigUIForSelectedReaderModel(modelDisplayName) as UIElement;
            AddReaderConfigToSimulatorStackPanel(readerConfigUI);
        }

        private void AddReaderConfigToSimulatorStackPanel(UIElement readerConfig)
        {
            // Removing before adding keeps at most one reader element in the panel.
            RemoveExistingReaderConfigFromSimulatorStackPanel();
            if (readerConfig != null)
            {
                SimulatorStackPanel.Children.Add(readerConfig);
            }
        }

        private void RemoveExistingReaderConfigFromSimulatorStackPanel()
        {
            // Example: with 2 XAML children, mInitialChildCount is 2 and the reader element is at
            // index 2; a count of 3 is greater than 2, so index 2 is removed, while a count of 2
            // leaves the panel unchanged.
            if (SimulatorStackPanel.Children.Count > mInitialChildCount)
            {
                SimulatorStackPanel.Children.RemoveAt(mInitialChildCount);
            }
        }
    }
}
