/*
 * Hosts a reader-supplied calibration control inside a dialog and wires it to
 * MaxlineInstrumentCalibrationViewModel. The constructor asks the view model for the control. When
 * the control is a MaxlineCalibrationUI, the constructor binds its plate and cuvette flags two-way
 * to the view model. It then places the control in the stack panel and makes the view model the
 * DataContext. The F1 key and the help command both open the same calibration help topic. Dispose
 * releases the hosted control but does not dispose the view model.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace SoftMaxPro.ReadersFlex3.MaxlineUI
{
    public sealed partial class MaxlineInstrumentCalibrationDialog : CustomizableWindow
    {
        private MaxlineInstrumentCalibrationViewModel mViewModel;
        /// <summary>
        /// Control obtained from the view model. It is null when the view model returns nothing or
        /// returns an object that is not a UIElement, and the dialog then shows no calibration
        /// content.
        /// </summary>
        private UIElement readerCalibration;
        private bool disposed = false;

        /// <summary>
        /// A single static command instance shared by every dialog of this type.
        /// </summary>
        public static RoutedCommand DialogHelp = new RoutedCommand();

        public MaxlineInstrumentCalibrationDialog(MaxlineInstrumentCalibrationViewModel viewModel)
        {
            InitializeComponent();
            this.ModifyWindow(SystemMenuMode.CloseButtonOnly);
            mViewModel = viewModel;

            readerCalibration = mViewModel.GetReaderCalibrationUI() as UIElement;

            if(readerCalibration is MaxlineCalibrationUI)
            {
                // The PropertyChanged trigger pushes each change of the control's flag to the view
                // model at once, instead of waiting for focus to be lost.
                Binding readflag = new Binding("CalibratePlate")
                {
                    Source = mViewModel,
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                };

                (readerCalibration as MaxlineCalibrationUI).SetBinding(MaxlineCalibrationUI.CalibratePlateProperty, readflag);

                Binding readflag1 = new Binding("CalibrateCuvette")
                {
                    Source = mViewModel,
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                };

                (readerCalibration as MaxlineCalibrationUI).SetBinding(MaxlineCalibrationUI.CalibrateCuvetteProperty, readflag1);
            }

            if (readerCalibration != null)
            {
                mStackPannelConnection.Children.Add(readerCalibration);
            }

            DataContext = mViewModel;
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window shown with ShowDialog and returns true to the
            // caller.
            DialogResult = true;
        }

        private void CustomizableWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (IsF1KeyDown(e.KeyboardDevice))
            {
                NavigateToTopicIdInHelpFile();
            }
        }

        private static bool IsF1KeyDown(KeyboardDevice keyboardDevice)
        {
            return(keyboardDevice.IsKeyDown(Key.F1));
        }

        /// <summary>
        /// Both the F1 handler and the help command end here, so the two paths always show the same
        /// topic.
        /// </summary>
        private static void NavigateToTopicIdInHelpFile()
        {
             string helpTopicId = ReadersCommon.Properties.Resources.CalibrationHelpTopicId;
             DynamicHelp.DynamicHelp.ShowHelpTopic(null, helpTopicId);
        }

        private void HelpCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            NavigateToTopicIdInHelpFile();
        }

        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing more. Only a MaxlineCalibrationUI
            // child is disposed; any other hosted element is left as is.
            if (!disposed)
            {
                if (disposing)
                {
                    if (readerCalibration is MaxlineCalibrationUI)
                    {
                        ((MaxlineCalibrationUI)readerCalibration).Dispose();
                    }
                    // free managed resources
                    UnsubscribeEvents();
                }
            }

            disposed = true;
        }

        private static void UnsubscribeEvents()
        {
        }

    }
}
