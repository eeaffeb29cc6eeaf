/*
 * Font style window whose OK command sets DialogResult to true and closes, so a ShowDialog caller
 * gets true only when OK was executed.
 */
using System.Windows.Input;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;

namespace SoftMaxProApp
{
    /// <summary>
    /// Interaction logic for FontStyleDialog.xaml
    /// </summary>
    public sealed partial class FontStyleDialog : CustomizableWindow
    {
        public FontStyleDialog()
        {
            InitializeComponent();
        }

        private void CommandBinding_ExecutedOk(object sender, ExecutedRoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
    }
}
