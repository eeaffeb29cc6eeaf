/*
 * Code-behind whose constructor builds the display's XAML-declared content by calling
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;


namespace Pellalin.NX.Controls
{
    public partial class ImagePairDisplay
    {
        public ImagePairDisplay()
        {
            InitializeComponent();
        }
    }
}
