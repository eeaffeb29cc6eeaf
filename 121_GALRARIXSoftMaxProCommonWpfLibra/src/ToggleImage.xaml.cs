/*
 * Extends Image with a bindable bool IsOn dependency property that defaults to true and is read
 * and written through GetValue/SetValue; the constructor loads the companion XAML through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    /// <summary>
    /// Interaction logic for ToggleImage.xaml
    /// </summary>
    public partial class ToggleImage : Image
    {
        public static DependencyProperty IsOnProperty = DependencyProperty.Register("IsOn",
                typeof(bool), typeof(ToggleImage), new FrameworkPropertyMetadata(true));


        public ToggleImage()
        {
            InitializeComponent();
        }

        public bool IsOn
        {
            get { return (bool)GetValue(IsOnProperty); }
            set { SetValue(IsOnProperty, value); }
        }

    }
}
