/*
 * Supplies a chart legend with five observable lists: well entries and wavelength entries with
 * symbol images, and VMax, R-squared and sample name texts, plus visibility flags, titles and a
 * well display string. Callers fill the lists through the AddTo methods and empty them with Clear.
 * Because the collections are created once and never replaced, bound views stay attached and see
 * each add and clear. ListBoxItemDetail pairs an optional image with the text shown for one entry.
 */
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;

namespace SoftMaxPro.ViewController.ViewModel
{
    public class LegendUCViewModel : GALRARIX.SoftMaxPro.CommonWpfLibraryModel.NotifyPropertyChanged
    {
        /// <summary>
        /// Created in the constructor and never reassigned, so the getters always hand out the same
        /// instances for binding.
        /// </summary>
        private ObservableCollection<ListBoxItemDetail> mWellListItems;
        private ObservableCollection<ListBoxItemDetail> mVMaxValues;
        private ObservableCollection<ListBoxItemDetail> mRSquareValues;
        private ObservableCollection<ListBoxItemDetail> mLambdaValues;
        private ObservableCollection<ListBoxItemDetail> mSampleValues;
        /// <summary>
        /// Kept apart from the VMaxPoints text; setting one does not update the other.
        /// </summary>
        private int mVMaxPointValue;
        private string mVMaxPoints;
        private bool mIsVMaxVisible;
        private bool mIsRSquareVisible;
        private bool mIsWavelengthVisible;
        private bool mIsSampleNameVisible;
        private bool mIsWellsVisible;
        private string mIndicatorTraceTitle;
        private string mWellDisplay;
        private string mIndicatorTitle;
        public LegendUCViewModel()
        {
            mWellListItems = new ObservableCollection<ListBoxItemDetail>();
            mVMaxValues = new ObservableCollection<ListBoxItemDetail>();
            mRSquareValues = new ObservableCollection<ListBoxItemDetail>();
            mLambdaValues = new ObservableCollection<ListBoxItemDetail>();
            mSampleValues = new ObservableCollection<ListBoxItemDetail>();
        }

        public bool IsVMaxVisible
        {
            get 
            {
                return mIsVMaxVisible;
            }
            set
            {
                mIsVMaxVisible = value;
                OnPropertyChanged("IsVMaxVisible");
            }
        }

        public string VMaxPoints
        {
            get 
            { 
                return mVMaxPoints; 
            }
            set
            {
                mVMaxPoints = value;
                OnPropertyChanged("VMaxPoints");
            }
        }
        public string WellDisplay
        {
            get
            {
                return mWellDisplay;
            }
            set
            {
                mWellDisplay = value;
                OnPropertyChanged("WellDisplay");
            }
        }

        public string IndicatorTitle
        {
            get
            {
                return mIndicatorTitle;
            }
            set
            {
                mIndicatorTitle = value;
                OnPropertyChanged("IndicatorTitle");
            }
        }

        public ObservableCollection<ListBoxItemDetail> WellListItems
        {
            get
            {
                return mWellListItems;
            }
        }

        public ObservableCollection<ListBoxItemDetail> VMaxValues
        {
            get
            {
                return mVMaxValues;
            }
        }

        public ObservableCollection<ListBoxItemDetail> RSquareValues
        {
            get
            {
                return mRSquareValues;
            }
        }

        public int VMaxPointValue
        {
            get
            {
                return mVMaxPointValue;
            }
            set
            {
                mVMaxPointValue = value;
                OnPropertyChanged("VMaxPointValue");
            }
        }

        public string IndicatorTraceTitle
        {
            get
            {
                return mIndicatorTraceTitle;
            }
            set
            {
                mIndicatorTraceTitle = value;
                OnPropertyChanged("IndicatorTraceTitle");
            }
        }

        public bool IsRSquareVisible
        {
            get 
            {
                return mIsRSquareVisible;
            }
            set
            {
                mIsRSquareVisible = value;
                OnPropertyChanged("IsRSquareVisible");
            }
        }
        public ObservableCollection<ListBoxItemDetail> LambdaValues
        {
            get
            {
                return mLambdaValues;
            }
        }

        public ObservableCollection<ListBoxItemDetail> SampleValues
        {
            get
            {
                return mSampleValues;
            }
        }

        public bool IsSampleNameVisible
        {
            get
            {
                return mIsSampleNameVisible;
            }
            set
            {
                mIsSampleNameVisible = value;
                OnPropertyChanged("IsSampleNameVisible");
            }
        }

        public bool IsWavelengthVisible
        {
            get
            {
                return mIsWavelengthVisible;
            }
            set
            {
                mIsWavelengthVisible = value;
                OnPropertyChanged("IsWavelengthVisible");
            }
        }

        public bool IsWellsVisible
        {
            get
            {
                return mIsWellsVisible;
            }
            set
            {
                mIsWellsVisible = value;
            }
        }
        /// <summary>
        /// Adds an entry that pairs the given symbol image with its text.
        /// </summary>
        public void AddToWellListItems(Image image, string plotName)
        {
            WellListItems.Add(new ListBoxItemDetail(image, plotName));
        }

        public void AddToLambdaItems(Image image, string plotName) 
        {
            LambdaValues.Add(new ListBoxItemDetail(image, plotName));
        }

        public void AddToVMaxValues(string maxValue)
        {
            VMaxValues.Add(new ListBoxItemDetail(maxValue));
        }

        /// <summary>
        /// An R-squared text equal to NaN formatted in the current culture is added as an empty
        /// entry, so callers must format with the current culture for the match to work; under
        /// en-US, "NaN" becomes an empty string. Every other text is added unchanged.
        /// </summary>
        public void AddToRSquareValues(string squareValue) 
        {
            RSquareValues.Add(new ListBoxItemDetail(squareValue.Equals(double.NaN.ToString(CultureInfo.CurrentCulture)) 
                ? string.Empty : squareValue));
        }

        public void AddToSampleValues(string sampleName)
        {
            SampleValues.Add(new ListBoxItemDetail(sampleName));
        }

        /// <summary>
        /// Empties only the five lists; titles, flags, VMax points and WellDisplay keep their
        /// values, and ClearWellDisplay resets WellDisplay separately.
        /// </summary>
        public void Clear()
        {
            WellListItems.Clear();
            VMaxValues.Clear();
            RSquareValues.Clear();
            LambdaValues.Clear();
            SampleValues.Clear();
        }

        public void ClearWellDisplay()
        {
            // Goes through the setter, so the change is notified to the view.
            WellDisplay = string.Empty;
        }
    }

    /// <summary>
    /// One legend entry: text alone, or text with a symbol image.
    /// </summary>
    public class ListBoxItemDetail
    {
        public ListBoxItemDetail(Image symbolPath, string wellName)
        {
            SymbolImage = symbolPath;
            TextValue = wellName;
        }

        /// <summary>
        /// Leaves SymbolImage null, for entries that show only text.
        /// </summary>
        public ListBoxItemDetail(string wellName)
        {
            TextValue = wellName;
        }

        public Image SymbolImage
        {
            get;
            set;
        }

        public string TextValue
        {
            get ;
            set ;
        }
    }
}
