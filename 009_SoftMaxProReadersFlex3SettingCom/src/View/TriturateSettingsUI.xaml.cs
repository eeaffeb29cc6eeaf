/*
 * Code-behind for the trituration transfer settings view; it only loads its XAML component.
 */
using System.Windows;
using SoftMaxPro.ReadersFlex3SettingComponents.Properties;

namespace SoftMaxPro.ReadersFlex3SettingComponents.View
{
    public partial class TriturateTransferSettingsUI
    {
        public TriturateTransferSettingsUI()
        {
            InitializeComponent();
        }
    }
}
