using System.Windows.Media;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    /// <summary>
    /// Palette providing a list of default colours for the XY Graph.
    /// </summary>
    public class GraphColorPalette : PaletteColor
    {
        /// <summary>
        /// Initializes a new instance of the GraphColorPalette class.
        /// </summary>
        public GraphColorPalette()
        {
            //Dark Red
            PaletteColorCollection.Add(Color.FromArgb(255, 160, 0, 0));
            //Green
            PaletteColorCollection.Add(Color.FromArgb(255, 0, 128, 0));
            //Blue
            PaletteColorCollection.Add(Color.FromArgb(255, 0, 0, 192));
            //Purple
            PaletteColorCollection.Add(Color.FromArgb(255, 128, 0, 128));
            //Red
            PaletteColorCollection.Add(Color.FromArgb(255, 255, 0, 0));           
            //Dull Teal
            PaletteColorCollection.Add(Color.FromArgb(255, 9, 153, 99));            
           
            //Blue
            PaletteColorCollection.Add(Color.FromArgb(255, 0, 0, 255));     
            
            //Pink
            PaletteColorCollection.Add(Color.FromArgb(255, 206, 6, 101));
            
            //Orange
            PaletteColorCollection.Add(Color.FromArgb(255, 255, 96, 0));
            
            //Blue Monsoon
            PaletteColorCollection.Add(Color.FromArgb(255, 7, 126, 151));
                       
            //Actual Blue
            PaletteColorCollection.Add(Color.FromArgb(255, 0, 102, 204));
            
            //Actual Purple
            PaletteColorCollection.Add(Color.FromArgb(255, 192, 0, 192));
            
            //Brown
            PaletteColorCollection.Add(Color.FromArgb(255, 148, 100, 31));
            
            //Olive
            PaletteColorCollection.Add(Color.FromArgb(255, 128, 128, 0));            
                       
            //Grey
            PaletteColorCollection.Add(Color.FromArgb(255, 96, 96, 96));               
            
            //Black
            PaletteColorCollection.Add(Color.FromArgb(255, 0, 0, 0));
        }

    }
}
