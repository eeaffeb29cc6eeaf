/*
 * Shows a caller-supplied message with two choices: the simulation button switches the reader
 * model into simulation mode and closes the dialog, while the exit button only closes it.
 */
using System.Windows;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.FilterMaxPlugIn.SettingsUI
{
    public partial class SettingsWindowMessage : GALRARIX.SoftMaxPro.CommonWpfLibrary.CustomizableWindow, ISettingsEditor
    {
        private FilterMaxReaderModel mReaderModel;

        public SettingsWindowMessage(string undefinedSlidesMessage, FilterMaxReaderModel readerModel)
        {
            InitializeComponent();
            //Copying the message to change hardcoded
            label1.Content = undefinedSlidesMessage;
            mReaderModel = readerModel;
        }     

        /// <summary>
        /// Returns null in every case, so no edited settings come back from this editor.
        /// </summary>
        public ReaderSettingsBase GetEditedSettings()
        {
            return null;
        }
        //function to pass simulation button to plug-in
        private void SimulationButton_Click(object sender, RoutedEventArgs e)
        {
            // The device command is sent before IsSimulated is set to true, and the window closes
            // after both steps.
            mReaderModel.ExecuteCommand(DeviceCommand.SetSimulationMode, null);
            mReaderModel.IsSimulated = true;
            this.Close();
        }

        //function to Exit and close the dialog box.
        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }


}
