/*
 * Holds the display settings of a plate section: whether raw or reduced data is chosen, the option
 * objects for each kind, and an external measurement accessor string. It also holds a combo item
 * that pairs a reduced display mode with its localized caption. The choice is kept as one enum
 * value, so the two boolean properties both read it and each can only set it to its own choice.
 * Equality compares the option objects, the choice and the accessor string, while the hash uses
 * only the choice and the option objects. DeepClone copies the option objects through their own
 * DeepClone and copies the choice and accessor directly.
 */
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.Utilities;
using System;

namespace SoftMaxPro.ViewController.DisplayModel
{
    /// <summary>
    /// An item for a list of reduced display modes; the list shows ToString, which returns the
    /// caption picked in the constructor.
    /// </summary>
    public class ReducedDisplayModeComboItem
    {

        private ReducedDisplayMode mReducedDisplayMode;

        private string mDisplayString = string.Empty;

        public ReducedDisplayModeComboItem(ReducedDisplayMode reducedDisplayMode)
        {
            mReducedDisplayMode = reducedDisplayMode;

            // Each known mode gets its resource caption; a mode without a case leaves the caption
            // as the empty string.
            switch (mReducedDisplayMode)
            {
                case ReducedDisplayMode.Number:
                    mDisplayString = Properties.Resources.NumberDisplayTypeChoice;
                    break;
                case ReducedDisplayMode.Plot:
                    mDisplayString = Properties.Resources.PlotDisplayTypeChoice;
                    break;
                case ReducedDisplayMode.Grayscale:
                    mDisplayString = Properties.Resources.GrayscaleDisplayTypeChoice;
                    break;
                case ReducedDisplayMode.ColorMap:
                    mDisplayString = Properties.Resources.ColorMapDisplayTypeChoice;
                    break;
            }
        }

        public ReducedDisplayMode ReducedDisplayMode
        {
            get {return mReducedDisplayMode;}
        }

        public override string ToString()
        {
            return mDisplayString;
        }
    }

    public class DisplayOptions : NotifyPropertyChanged, IDeepCloneable<DisplayOptions>
    {
        private DisplayDataType mSelectedDisplayDataType;
        private RawDataOptions mRawDataOptions;
        private ReducedDataOptions mReducedDataOptions;
        private string mSelectedExternalMeasurementAccessor;

        public DisplayOptions()
        {
            this.RawDataOptions = new RawDataOptions();
            this.ReducedDataOptions = new ReducedDataOptions();
            // A new instance starts with raw data chosen and an empty accessor.
            mSelectedDisplayDataType = DisplayDataType.RawData;
            mSelectedExternalMeasurementAccessor = string.Empty;
        }

        public DisplayDataType SelectedDisplayDataType
        {
            get { return mSelectedDisplayDataType; }
        }

        public bool IsRawDataSelected
        {
            get { return mSelectedDisplayDataType == DisplayDataType.RawData; }
            set
            {
                // Setting false is ignored, so the choice only moves when the other property is
                // set true, and the pair acts as one exclusive option.
                if (value)
                {
                    mSelectedDisplayDataType = DisplayDataType.RawData;
                }
            }
        }

        public bool IsReducedDataSelected
        {
            get { return mSelectedDisplayDataType == DisplayDataType.ReducedData; }
            set
            {
                if (value)
                {
                    mSelectedDisplayDataType = DisplayDataType.ReducedData;
                    OnPropertyChanged("IsReducedDataSelected");
                }
            }
        }

        public RawDataOptions RawDataOptions
        {
            get { return mRawDataOptions; }
            set
            {
                mRawDataOptions = value;
                OnPropertyChanged("RawDataOptions");
            }
        }

        public ReducedDataOptions ReducedDataOptions
        {
            get { return mReducedDataOptions; }
            set
            {
                mReducedDataOptions = value;
                OnPropertyChanged("ReducedDataOptions");
            }
        }

        public string SelectedExternalMeasurementAccessor
        {
            get { return mSelectedExternalMeasurementAccessor; }
            set
            {
                mSelectedExternalMeasurementAccessor = value;
            }
        }

        public bool IsReducedDataDisplayed
        {
            get 
            { 
                // Reduced values show when reduced data is chosen, or when raw data is chosen with
                // its reduced-number option; for example, raw data with
                // IsWithReducedNumberSelected true gives true.
                return (IsReducedDataSelected || 
                        (IsRawDataSelected && RawDataOptions.IsWithReducedNumberSelected));
            }
        }


        public override bool Equals(object obj)
        {
            if (!(BasicEquality.AreBothNullOrBothNotNull(this, obj) && BasicEquality.AreSameTypeCompare(this, obj)))
                return false;

            var other = obj as DisplayOptions;

            // Returns false if only one side has an option object, if present option objects
            // differ, if the choices differ, or if the accessor strings differ; two null accessors
            // count as equal.
            if (
                   !(BasicEquality.AreBothNullOrBothNotNull(this.RawDataOptions, other.RawDataOptions) && BasicEquality.AreBothNullOrBothNotNull(this.ReducedDataOptions, other.ReducedDataOptions)) ||
                   !(this.RawDataOptions == null || RawDataOptions.Equals(other.RawDataOptions)) ||
                   !(this.ReducedDataOptions == null || ReducedDataOptions.Equals(other.ReducedDataOptions)) ||
                   !(mSelectedDisplayDataType == other.mSelectedDisplayDataType) ||
                   !(BasicEquality.AreBothNullOrBothNotNull(mSelectedExternalMeasurementAccessor, other.mSelectedExternalMeasurementAccessor) && 
                     !(mSelectedExternalMeasurementAccessor != null && other.mSelectedExternalMeasurementAccessor != null 
                     && !mSelectedExternalMeasurementAccessor.Equals(other.mSelectedExternalMeasurementAccessor)))
                )
                return false;

            return true;
        }

        public override int GetHashCode()
        {
            // Raw data seeds the hash with 0 and reduced data with 8, then XORs in the hash of
            // each present option object.
            int hash = mSelectedDisplayDataType == DisplayDataType.RawData ? 0 : 8;

            if (this.RawDataOptions != null)
            {
                hash ^= this.RawDataOptions.GetHashCode();
            }

            if (this.ReducedDataOptions != null)
            {
                hash ^= this.ReducedDataOptions.GetHashCode();
            }

            return hash;
        }

        #region Implementation of IDeepCloneable

        public virtual DisplayOptions DeepClone()
        {
            // The initializer runs after the constructor, so the fresh option objects it made are
            // replaced by clones; the copy then shares no option object with this instance.
            var newObject = new DisplayOptions()
            {
                RawDataOptions = this.RawDataOptions.DeepClone(),
                ReducedDataOptions = this.ReducedDataOptions.DeepClone(),
                mSelectedDisplayDataType = mSelectedDisplayDataType,
                mSelectedExternalMeasurementAccessor = mSelectedExternalMeasurementAccessor
            };
            return newObject;
        }

        #endregion
        
    }
}
