/*
 * Window that only reports a missing cartridge, naming it in a formatted resource message, and
 * closes from its exit button handler; as an ISettingsEditor it yields no settings object.
 */
using System.Windows;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.ParadigmPlugIn.Properties;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.ParadigmPlugIn.SettingsUI
{
    /// <summary>
    /// Interaction logic for SettingsWindowMessage.xaml
    /// </summary>
    public partial class SettingsWindowMessage : CustomizableWindow, ISettingsEditor
    {
        private IParadigmReaderModel mReaderModel;

        public SettingsWindowMessage(string missingCartridge, IParadigmReaderModel readerModel)
        {
            InitializeComponent();

            // missingCartridge fills placeholder {0} of the CartridgeMissing resource text.
            label1.Content = string.Format(Properties.Resources.CartridgeMissing, missingCartridge);

            mReaderModel = readerModel;
        }

        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        // The message window edits no settings.
        public ReaderSettingsBase GetEditedSettings()
        {
            return null;
        }
    }
}
