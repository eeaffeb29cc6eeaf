/*
 * Code-behind for the transfer settings control. It only loads the layout defined in XAML.
 */
using System.Windows.Controls;

namespace SoftMaxPro.ReadersFlex3SettingComponents.View
{
    /// <summary>
    /// Interaction logic for TransferSettingsUI.xaml
    /// </summary>
    public partial class TransferSettingsUI : UserControl
    {
        public TransferSettingsUI()
        {
            InitializeComponent();
        }
    }
}
