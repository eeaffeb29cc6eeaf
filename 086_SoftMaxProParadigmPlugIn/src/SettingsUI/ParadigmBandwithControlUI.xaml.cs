/*
 * Code-behind for a user control with no logic of its own. The constructor only loads the
 * XAML-defined content through InitializeComponent.
 */
#define CODE_ANALYSIS

using System.Windows;
using System.Windows.Controls;

using Apex.Extensibility.Interfaces;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.Readers.SettingsUI;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.ParadigmPlugIn.SettingsUI
{
    /// <summary>
    /// Interaction logic for ParadigmBandwithControlUI.xaml
    /// </summary>
    public partial class ParadigmBandwithControlUI : UserControl
    {
        public ParadigmBandwithControlUI()
        {
            this.InitializeComponent();
        }
    }
}
