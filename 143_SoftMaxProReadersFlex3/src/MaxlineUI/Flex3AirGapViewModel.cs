using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.ReadersFlex3.MaxlineUI;

namespace SoftMaxPro.ReadersFlex3.MaxlineUI
{
    /// <summary>
    /// Holds an editable copy of a reader's air gap and its allowed range, raising change
    /// notifications for binding; the reader is updated only when SetAirGap is called.
    /// </summary>
    public class Flex3AirGapViewModel:NotifyPropertyChanged
    {
        private IReaderWithAirGap mModel;
        private int mAirGap;
        private int mMinimumAirGap;
        private int mMaximumAirGap;

        public Flex3AirGapViewModel(IReaderWithAirGap model)
        {
            mModel = model;
            // The range is fixed at 0 to 10 here, and the dialog reads these values to set up its
            // validation rule.
            MinimumAirGap = 0;
            MaximumAirGap = 10;
            AirGap = model.AirGap;
        }

        public int AirGap
        {
            get { return mAirGap; }
            set
            {
                mAirGap = value;
                OnPropertyChanged("AirGap");
            }
        }
        
        public int MinimumAirGap
        {
            get { return mMinimumAirGap; }
            set
            {
                mMinimumAirGap = value;
                OnPropertyChanged("MinimumAirGap");
            }
        }

        public int MaximumAirGap
        {
            get { return mMaximumAirGap; }
            set
            {
                mMaximumAirGap = value;
                OnPropertyChanged("MaximumAirGap");
            }
        }

        public void SetAirGap()
        {
            // No range check is made here; the edited value is written to the reader as it stands.
            mModel.AirGap = mAirGap;
        }
    }
}
