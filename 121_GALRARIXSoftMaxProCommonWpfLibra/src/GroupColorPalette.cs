using System.Windows.Media;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    /// <summary>
    /// Palette providing a list of default colours for the text background in the datagrid. 
    /// </summary>
    public class GroupColorPalette : PaletteColor
    {
        /// <summary>
        /// Initializes a new instance of the GroupColorPalette class.
        /// </summary>
        public GroupColorPalette()
        {
            // PaletteColor may fill its collection first; clearing makes these sixteen colors the
            // whole list, in this order.
            PaletteColorCollection.Clear();
            //light blue
            PaletteColorCollection.Add(Color.FromArgb(255, 205, 237, 255));
            //light pink
            PaletteColorCollection.Add(Color.FromArgb(255, 255, 217, 233));
            //light green
            PaletteColorCollection.Add(Color.FromArgb(255, 225, 252, 215));
            //light yellow
            PaletteColorCollection.Add(Color.FromArgb(255, 255, 252, 214));
            //lavender
            PaletteColorCollection.Add(Color.FromArgb(255, 230, 230, 255));
            //salmon
            PaletteColorCollection.Add(Color.FromArgb(255, 255, 198, 186));
            //mint
            PaletteColorCollection.Add(Color.FromArgb(255, 179, 255, 204));
            //beige
            PaletteColorCollection.Add(Color.FromArgb(255, 234, 216, 197));
            //sky blue
            PaletteColorCollection.Add(Color.FromArgb(255, 178, 220, 252));
            //red light
            PaletteColorCollection.Add(Color.FromArgb(255, 249, 170, 175));
            //green light
            PaletteColorCollection.Add(Color.FromArgb(255, 209, 243, 157));
            //orange
            PaletteColorCollection.Add(Color.FromArgb(255, 255, 215, 151));
            //brown light
            PaletteColorCollection.Add(Color.FromArgb(255, 217, 208, 143));
            //pink
            PaletteColorCollection.Add(Color.FromArgb(255, 255, 200, 234));
            //spring green
            PaletteColorCollection.Add(Color.FromArgb(255, 169, 229, 168));
            //pale yellow
            PaletteColorCollection.Add(Color.FromArgb(255, 255, 255, 185));
        }
    }
}
