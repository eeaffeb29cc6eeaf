/*
 * Pairs a legend name with a brush colour for display, raising change notifications when either
 * value is set through its property.
 */
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using System.Windows.Media;

namespace SoftMaxPro.ViewController
{
    public class GraphLegendVM : NotifyPropertyChanged
    {
        private string mName;
        private Brush mLegendColor;

        /// <summary>
        /// The constructor writes the fields directly, so no change notification is raised for the
        /// initial values.
        /// </summary>
        public GraphLegendVM( string name, Brush color)
        {
            mName = name;
            mLegendColor = color;
        }

        public string Name 
        {
            get
            {
                return mName;
            }
            set
            {
                mName = value;
                // The notification string must match the property name exactly, or bound views
                // will not refresh.
                OnPropertyChanged("Name");
            }
        }

        public Brush LegendColor
        {
            get
            {
                return mLegendColor;
            }
            set
            {
                mLegendColor = value;
                OnPropertyChanged("LegendColor");
            }
        }
    }
}
