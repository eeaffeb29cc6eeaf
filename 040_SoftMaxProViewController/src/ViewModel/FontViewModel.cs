/*
 * Holds a font choice (name, size, and two bool flags for weight and style) as a bindable object
 * that raises a change notification on every property set. The name is checked against
 * Fonts.GetRegularBoldItalicFontList and replaced by "Arial" when absent, so the stored name is
 * either in that list or "Arial". The defaults are Arial, 12, weight true and style false.
 */
using System.Windows;
using System.Windows.Media;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace SoftMaxPro.ViewController.ViewModel
{
    public class FontViewModel : NotifyPropertyChanged
    {
        private bool mFontStyle;
        private string mFontName = "Arial";
        private int mFontSize = 12;
        private bool mFontWeight = true;

        public FontViewModel()
        {
        }

        /// <summary>
        /// Copies through the property setters, so the name is validated again and the copy raises
        /// four change notifications; a null source throws NullReferenceException.
        /// </summary>
        public FontViewModel(FontViewModel fontViewModel)
        {
            FontName = fontViewModel.FontName;
            FontSize = fontViewModel.FontSize;
            FontWeight = fontViewModel.FontWeight;
            FontStyle = fontViewModel.FontStyle;
        }
        public string FontName
        {
            get { return mFontName; }
            set
            {
                // A name missing from the list, such as a misspelled face, is stored as "Arial";
                // the notification fires in both cases.
                if (Fonts.GetRegularBoldItalicFontList.Contains(value))
                {
                    mFontName = value;
                }
                else
                {
                    mFontName = "Arial";
                }
                OnPropertyChanged("FontName");
            }
        }

        public int FontSize
        {
            get { return mFontSize; }
            set
            {
                // There is no range check, so zero or negative sizes are stored as given.
                mFontSize = value;
                OnPropertyChanged("FontSize");
            }
        }

        public bool FontWeight
        {
            get { return mFontWeight; }
            set
            {
                mFontWeight = value;
                OnPropertyChanged("FontWeight");
            }
        }

        public bool FontStyle
        {
            get { return mFontStyle; }
            set
            {
                mFontStyle = value;
                OnPropertyChanged("FontStyle");
            }
        }
    }
}
