/*
 * Builds a plain-text report of the firmware, stage, detector, injector and barcode reader
 * versions and shows it in one text control. The report is assembled once in the constructor, so
 * it does not refresh while the dialog is open. For a simulated reader, each installed item
 * reports the Simulated resource string instead of asking the reader model. Items that can be
 * absent report NotInstalled. Labels and line layouts come from format strings in the project
 * resources.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Windows;
using System.Windows.Input;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.ReadersSpecLResourceHelper;

namespace SoftMaxPro.ReadersSpecL.ControlsUI
{
    /// <summary>
    /// Interaction logic for InstrumentVersionInfoDialog.xaml
    /// </summary>
    public sealed partial class InstrumentVersionInfoDialog : CustomizableWindow
    {
        private readonly SpecLHardwareInfo _hardwareInfo;
        /// <summary>
        /// Read once from the reader model; for every section it decides whether the reader is
        /// queried.
        /// </summary>
        private bool _isSimulated;
        private SpectraMaxLModel _readerModel;

        // Member for Help support
        public static RoutedCommand DialogHelp = new RoutedCommand();

        public InstrumentVersionInfoDialog(SpecLHardwareInfo hardwareInfo, SpectraMaxLModel reader)
        {
            InitializeComponent();
            _hardwareInfo = hardwareInfo;
            _readerModel = reader;
            _isSimulated = _readerModel.IsSimulated;

            mVersionInformation.Text = GetVersionInformation();
        }

        private string GetVersionInformation()
        {
            // The layout is a firmware line, a stage line, a blank line, six detector lines,
            // twelve injector lines and the barcode line. The detector and injector blocks already
            // end with a newline, so the AppendLine after each one leaves a blank line between
            // blocks.
            StringBuilder versionInformation = new StringBuilder();

            // firmware version
            versionInformation.Append(GetFirmwareVersion());
            versionInformation.AppendLine();

            // stage version
            versionInformation.Append(GetStageVersion());
            versionInformation.AppendLine();

            // blank line for readability
            versionInformation.AppendLine();

            // Detector versions
            versionInformation.Append(GetDetectorsVersion());
            versionInformation.AppendLine();

            // injectors versions
            versionInformation.Append(GetInjectorsVersion());
            versionInformation.AppendLine();

            // barcode reader version
            versionInformation.Append(GetBarcodeReaderVersion());
            versionInformation.AppendLine();

            return versionInformation.ToString();
        }

        private string GetFirmwareVersion()
        {
            // The reader is asked for its version with an empty suffix; the stage, barcode and
            // detector queries pass their own suffixes to the same method.
            string firmwareVersion = _isSimulated ? Properties.Resources.Simulated : _readerModel.GetVersionInformation("");
            return string.Format(Properties.Resources.FirmwareVersionFormat, firmwareVersion);
        }

        private string GetStageVersion()
        {
            string stageVersion = _isSimulated ? Properties.Resources.Simulated : _readerModel.GetVersionInformation(" stage");
            return string.Format(Properties.Resources.StageVersionFormat, stageVersion);
        }

        private string GetBarcodeReaderVersion()
        {
            // Starts as NotInstalled and is replaced only when the hardware reports a barcode
            // reader.
            string barcodeReaderVersion = Properties.Resources.NotInstalled;
            if (_hardwareInfo.HasBarcodeReader)
            {
                barcodeReaderVersion = _isSimulated ? Properties.Resources.Simulated : _readerModel.GetVersionInformation(" barcode");
            }
            return string.Format(Properties.Resources.BarCodeVersionFormat, barcodeReaderVersion);
        }

        private string GetInjectorsVersion()
        {
            StringBuilder injectorVersion = new StringBuilder();
            
            // check each PMT for installed injector and get version
            for (int i = 0; i < 6; i++)
            {
                string pmtName = _hardwareInfo.GetPmtName(i);
                string plusVersion = Properties.Resources.NotInstalled;
                string minusVersion = Properties.Resources.NotInstalled;
                // Injector flags are checked only on channels with a PMT, so an injector on a
                // channel without one is reported as not installed.
                if (_hardwareInfo.HasPmt(i))
                {
                    if (_hardwareInfo.HasPInjector(i))
                    {
                        // The "p" query fills the plus line and the "m" query fills the minus line
                        // for channel i.
                        plusVersion = _isSimulated ? Properties.Resources.Simulated : _readerModel.GetInjectorVersion(i, "p");
                    }
                    if (_hardwareInfo.HasMInjector(i))
                    {
                        minusVersion = _isSimulated ? Properties.Resources.Simulated : _readerModel.GetInjectorVersion(i, "m");
                    }
                }
                injectorVersion.AppendLine(string.Format(Properties.Resources.PInjectorVersionFormat, pmtName, plusVersion));
                injectorVersion.AppendLine(string.Format(Properties.Resources.MInjectorVersionFormat, pmtName, minusVersion));
            }
            return injectorVersion.ToString();
        }

        private string GetDetectorsVersion()
        {
            StringBuilder detectorVersion = new StringBuilder();
            
            // check each PMT for installed and get version
            for (int i = 0; i < 6; i++)
            {
                string pmtName = _hardwareInfo.GetPmtName(i);
                string detVersion = Properties.Resources.NotInstalled;
                if (_hardwareInfo.HasPmt(i))
                {
                    // The query text is " det " followed by the channel's PMT name, so the
                    // detector is addressed by name rather than by index.
                    detVersion = _isSimulated ? Properties.Resources.Simulated : _readerModel.GetVersionInformation(String.Format(" det {0}", pmtName));
                }
                // Channels without a PMT still get a line, showing NotInstalled.
                detectorVersion.AppendLine(String.Format(Properties.Resources.DetectorVersionFormat, pmtName, detVersion));
            }
            return detectorVersion.ToString();
        }

        private void OKButton_Click(Object sender, RoutedEventArgs e)
        {
            // OK only closes the dialog; nothing is written back anywhere.
            DialogResult = true;
        }

        // Handle F1 pressed
        private static void NavigateToTopicIdInHelpFile()
        {
            var helpTopicId = ResourceHelper.GetHelpTopicId("HelpTopicId_OP_InstrumentVersionInfo");
            SoftMaxPro.DynamicHelp.DynamicHelp.ShowHelpTopic(null, helpTopicId);
        }

        private void HelpCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            NavigateToTopicIdInHelpFile();
        }

        private void CustomizableWindow_KeyDown(object sender, KeyEventArgs e)
        {
            // F1 opens the version information help topic, which is separate from the
            // configuration dialog's topic.
            if (IsF1KeyDown(e.KeyboardDevice))
            {
                NavigateToTopicIdInHelpFile();
            }
        }

        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.Windows.Input.KeyboardDevice.IsKeyDown", Justification = "Need to call this method to check if the key is pressed.  Don't need the return value.")]
        private static bool IsF1KeyDown(KeyboardDevice keyboardDevice)
        {
            return keyboardDevice.IsKeyDown(Key.F1);
        }
    }
}
