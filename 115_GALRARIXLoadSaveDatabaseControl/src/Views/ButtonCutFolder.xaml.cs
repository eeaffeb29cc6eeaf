using System.Windows.Controls;

namespace GALRARIX.LoadSaveDatabaseControl.Views
{
    /// <summary>
    /// Ribbon button that cuts the selected folder; RibbonCutAndPasteAction shows it in place of
    /// the document cut button while that one is disabled.
    /// </summary>
    public partial class ButtonCutFolder : UserControl
    {
        public ButtonCutFolder()
        {
            InitializeComponent();
        }
    }
}
