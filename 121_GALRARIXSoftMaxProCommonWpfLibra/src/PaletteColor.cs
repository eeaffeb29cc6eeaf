using System;
using System.Collections.ObjectModel;
using System.Windows.Media;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    /// <summary>
    /// This class represents a collection of derived colors from its base color.
    /// </summary>
    public abstract class PaletteColor : NotifyPropertyChanged
    {
        #region properties
        /// <summary>       
        /// Observable collection of colors from palette color
        /// </summary>
        public ObservableCollection<Color> PaletteColorCollection
        {
            get { return mPaletteColorCollection; }
        }
        #endregion

        #region function
        /// <summary>
        /// Get the number of colors in the collection
        /// </summary>
        /// <returns>the number of colors</returns>
        public int GetColorCount()
        {
            return PaletteColorCollection.Count;
        }

        /// <summary>
        /// Get the color that follows the last generated color
        /// </summary>
        /// <returns>the next color</returns>
        public virtual Color GetNextColor()
        {
            // Cycles starting from White. If White is not in the palette, the first call returns
            // entry 0.
            mLastColor = GetNextColor(mLastColor);
            return mLastColor;
        }

        /// <summary>
        /// Get the color that follows the given color in the palette. After the last color, or for a color
        /// that is not in the palette, the first color is returned.
        /// </summary>
        /// <param name="colorLastUsed">the color used last</param>
        /// <returns>the next color</returns>
        public virtual Color GetNextColor(Color colorLastUsed)
        {
            // An empty palette throws when the collection is indexed. Subclasses are expected to
            // fill it.
            int colorToUse = 0;
            int pos = FindColorIndex(colorLastUsed);

            // Find the last color, returns the first color
            if ((pos == -1) || (pos == PaletteColorCollection.Count - 1))
            {
                colorToUse = 0;
            }
            // Returns the next color for the rank
            else
            {
                colorToUse = pos + 1;
            }

            return PaletteColorCollection[colorToUse];
        }

        /// <summary>
        /// Takes in a color and find its index in the palette color
        /// </summary>
        /// <param name="color">The color need to find it index position</param>
        /// <returns>int</returns>
        private int FindColorIndex(Color color)
        {
            int colorIndex = -1;
            foreach (var currColor in PaletteColorCollection)
            {
                if (currColor == color)
                {
                    colorIndex = PaletteColorCollection.IndexOf(currColor);
                    break;
                }
            }
            return colorIndex;
        }
        #endregion

        #region variables
        /// <summary>
        /// Hold the last generate color
        /// </summary>
        private Color mLastColor = Colors.White;
        private ObservableCollection<Color> mPaletteColorCollection = new ObservableCollection<Color>();
        #endregion
    }

}
