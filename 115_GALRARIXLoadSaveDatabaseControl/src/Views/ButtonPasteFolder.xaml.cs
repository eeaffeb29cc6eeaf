using System.Windows.Controls;

namespace GALRARIX.LoadSaveDatabaseControl.Views
{
    /// <summary>
    /// Ribbon button that pastes the cut folder; RibbonCutAndPasteAction shows it in place of the
    /// document paste button while that one is disabled.
    /// </summary>
    public partial class ButtonPasteFolder : UserControl
    {
        public ButtonPasteFolder()
        {
            InitializeComponent();
        }
    }
}
