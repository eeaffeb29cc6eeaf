using System.Windows.Controls;
using Infragistics.Windows.Ribbon;

namespace GALRARIX.LoadSaveDatabaseControl.Views
{
    /// <summary>
    /// Interaction logic for ButtonCutDocument.xaml
    /// </summary>
    public partial class ButtonCutDocument : UserControl
    {
        /// <summary>
        /// Instantiate a new instance of the ButtonCutDocument class.
        /// </summary>
        public ButtonCutDocument()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Exposes the ButtonTool.
        /// </summary>
        public ButtonTool CutDocumentButton
        {
            // Returns the ribbon tool named CutDocument in the XAML, so a host can place or wire
            // the cut button without reaching into the control's markup.
            get { return CutDocument; }
        }

    }
}
