using System.Windows.Controls;
using Infragistics.Windows.Ribbon;

namespace GALRARIX.LoadSaveDatabaseControl.Views
{
    /// <summary>
    /// Interaction logic for ButtonPasteDocument.xaml
    /// </summary>
    public partial class ButtonPasteDocument : UserControl
    {
        /// <summary>
        /// Instantiate a new instance of the ButtonPasteDocument class.
        /// </summary>
        public ButtonPasteDocument()
        {
            // Builds the paste ribbon button from its XAML; this control exposes no property for
            // its tool.
            InitializeComponent();
        }

    }
}
