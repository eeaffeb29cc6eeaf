using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    /// <summary>
    /// This user control provide a collection of predefined colors.
    /// </summary>
    public partial class ColorPalette : UserControl
    {        
        /// <summary>
        /// Holds only the last color chosen through a button; it starts as the default Color and
        /// nothing here raises ColorClick when it is set directly.
        /// </summary>
        private Color mSelectedColor;

        /// <summary>
        /// Name of the routed event.
        /// </summary>        
        public static readonly RoutedEvent ColorClickEvent = EventManager.RegisterRoutedEvent("ColorClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ColorPalette));
        /// <summary>
        /// A clr event wrapper that supports addition and removal of handlers.
        /// </summary>        
        public event RoutedEventHandler ColorClick
        {
            add { AddHandler(ColorClickEvent, value); }
            remove { RemoveHandler(ColorClickEvent, value); }
        }

        /// <summary>
        /// Creates and initializes an instance of the Color Palette class.
        /// </summary>        
        public ColorPalette()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the color selected in the palette.
        /// </summary>        
        public Color SelectedColor
        {
            get
            {
                return mSelectedColor;
            }
            set
            {
                mSelectedColor = value;
            }
        }

        /// <summary>
        /// Wired to both click and focus, so moving through the palette with the keyboard also
        /// selects and raises ColorClick each time.
        /// </summary>
        void Button_ClickedOrGotFocused(object sender, RoutedEventArgs e)
        {
            // The button's Tag must hold a boxed Color; a missing Tag, another type, or a sender
            // that is not a RadioButton throws here.
            SelectedColor = (Color)(sender as RadioButton).Tag;

            //Fire the routed event
            RaiseEvent(new RoutedEventArgs(ColorClickEvent, this));
        }
    }
}
