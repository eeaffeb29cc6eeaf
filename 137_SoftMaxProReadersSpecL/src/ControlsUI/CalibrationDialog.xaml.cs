/*
 * Hosts the calibration window. The constructor builds a CalibrationViewModel and makes it the
 * data context, and the button handlers defer to it. OK asks the view model whether the window may
 * close, and Close requests a false result. The Closing handler vetoes any close while the view
 * model reports dark adaptation or calibration in progress; otherwise it has the view model send
 * its audit record. F1 and the help command open the same help topic.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.ReaderInterface;


namespace SoftMaxPro.ReadersSpecL.ControlsUI
{
    /// <summary>
    /// Interaction logic for CalibrationDialog.xaml
    /// </summary>
    public sealed partial class CalibrationDialog : CustomizableWindow
    {
        private readonly SpectraMaxLModel _reader;
        private readonly SpecLHardwareInfo _hardwareInfo;
        private readonly SpecLHardwareProperties _hardwareProperties;

        /// <summary>
        /// Static so the XAML command binding can refer to it; executing it runs
        /// HelpCommandBinding_Executed.
        /// </summary>
        public static RoutedCommand DialogHelp = new RoutedCommand();
        public CalibrationDialog(ReaderModelBase reader, SpecLHardwareInfo hardwareInfo, SpecLHardwareProperties hardwareProperties, double usernum0, double usernum1)
        {
            InitializeComponent();
            _reader = reader as SpectraMaxLModel;
            _hardwareInfo = hardwareInfo;
            _hardwareProperties = hardwareProperties;
            ViewModel = new CalibrationViewModel(_reader, hardwareInfo, hardwareProperties, usernum0, usernum1);

            // Bindings in the XAML resolve against the view model from here on; ViewModel is
            // assigned first, so this points at the live instance.
            DataContext = ViewModel;


            
            
        }

        private void CloseDialog(object obj)
        {
            // ReSharper disable ImplicitlyCapturedClosure
            Dispatcher.Invoke(new Action(() => Close()));
            // ReSharper restore ImplicitlyCapturedClosure
        }

        public CalibrationViewModel ViewModel { get; private set; }

        private void OKButton_Click( object sender, RoutedEventArgs e )
        {
            // OkStopButtonClicked returns true only after saving manually entered values. Starting
            // the countdown, stopping, or a failed pre-check returns false, so the window stays
            // open to show progress.
            bool isSuccess = ViewModel.OkStopButtonClicked();
            if(isSuccess == false)
            {
                return;
            }
            DialogResult = true;
        }

        private void CloseButton_Click( object sender, RoutedEventArgs e )
        {
            // Setting DialogResult closes the modal window, but the close still passes through
            // CalibrationDialog_OnClosing and can be vetoed there.
            DialogResult = false;
        }

        private void CalibrationDialog_OnClosing( object sender, CancelEventArgs e )
        {
            if(ViewModel.IsCloseEnabled == false)
            {
                // Blocks every close attempt, including from DialogResult or the title bar, while
                // dark adaptation or calibration is active.
                e.Cancel = true;
                return;
            }
            // Runs only for closes that are allowed; it reports nothing unless an abort was
            // recorded.
            ViewModel.SendAuditTrail();
        }

        private void mTextBox_TextChanged( object sender, TextChangedEventArgs e )
        {
            
        }

        private void CalibrationDialog_Loaded( object sender, RoutedEventArgs e )
        {
            
        }

        private void comboBoxCustomCalibration_SelectionChanged( object sender, SelectionChangedEventArgs e )
        {
            
        }

        static private void NavigateToTopicIdInHelpFile()
        {
            var readersHelpTopicId = ReadersSpecLResourceHelper.ResourceHelper.GetHelpTopicId("HelpTopicId_OP_Calibration");
            DynamicHelp.DynamicHelp.ShowHelpTopic(null, readersHelpTopicId);
        }

        private void HelpCommandBinding_Executed( object sender, ExecutedRoutedEventArgs e )
        {
            NavigateToTopicIdInHelpFile();
        }

        private void CustomizableWindow_KeyDown( object sender, KeyEventArgs e )
        {
            // Checked on every key press in the window, so F1 opens the same topic as the help
            // command.
            if(IsF1KeyDown(e.KeyboardDevice))
            {
                NavigateToTopicIdInHelpFile();
            }
        }
        private static bool IsF1KeyDown( KeyboardDevice keyboardDevice )
        {
            return (keyboardDevice.IsKeyDown(Key.F1));
        }

    }
}
