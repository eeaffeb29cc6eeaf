using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Threading;
using GALRARIX.ZoomableImageControl;

namespace SoftMaxPro.MembraneImageControlPlugIn.Toolbar
{
    /// <summary>
    /// Toolbar state: every setting change raises SettingsChanged, except the LUT, which raises
    /// SelectedLutChanged, and subtract text, which is applied only on commit.
    /// </summary>
    internal class ImageControlHeaderViewModel : INotifyPropertyChanged, IImageControlHeader
    {
        // members
        private readonly IList<string> mLutValues;
        private string mSelectedLut;
        private string mSubtractValue;
        private bool mIsNormalized;
        private bool mIsLog;
        private bool mIsInverted;
        private bool mHasImage;
        private bool mIsUnlocked;
        private readonly string mDefaultLut;
        private string mSelectedImageResolution;
        private readonly DispatcherTimer mTimer;
        /// <summary>
        /// Last subtract text that was applied; compared with the current text to skip redundant
        /// re-renders.
        /// </summary>
        private string mSubtractedValueTemp;

        /// <summary>
        /// Generating function for the object.
        /// </summary>
        /// <param name="lutTables">list of names of the different luts</param>
        /// <param name="defaultLut">name of the default lut</param>
        /// <returns>instance of this object</returns>
        internal static IImageControlHeader Generate(IList<string> lutTables, string defaultLut)
        {
            return new ImageControlHeaderViewModel(lutTables, defaultLut);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="lutTables">list of names of the different luts</param>
        /// <param name="defaultLut">name of the default lut</param>
        internal ImageControlHeaderViewModel(IList<string> lutTables, string defaultLut)
        {
            if (lutTables == null)
            {
                throw new ArgumentNullException();
            }
            mLutValues = lutTables;
            mDefaultLut = defaultLut;
            // Set through the property so an unknown default is rejected and the LUT stays null.
            SelectedLut = defaultLut;

            mTimer = new DispatcherTimer(); 
            mTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
            RestoreCommand = new ActionCommand(RestoreCommandExecuted, RestoreCommandCanExecute);

            // Both start at "0" so the first commit of an unchanged value fires nothing.
            mSubtractedValueTemp = SubtractValue = "0";

            ImageControlHasImage = false;
            SubtractValueMin = 0;
            SubtractValueMax = 65535;
            IsNormalized = true;

            SelectedImageResolution = "Low";

            mTimer.Tick += TimerTick;
        }

        /// <summary>
        /// Restarts auto applying the data
        /// </summary>
        public void RestartTimer()
        {
            mTimer.Stop();
            mTimer.Start();
        }

        /// <summary>
        /// Fires once per pause; stopping it first makes it a one-shot delay.
        /// </summary>
        private void TimerTick(object sender, EventArgs e)
        {
            mTimer.Stop();
            if (mSubtractedValueTemp != mSubtractValue)
            {
                SubtractValueNow();
            }
        }

        #region properties

        /// <summary>
        /// Gets the list of luts that we support
        /// </summary>
        public IList<string> LutValues
        {
            get { return mLutValues; }
        }

        /// <summary>
        /// Sets or gets the selected lut from the list
        /// </summary>
        public string SelectedLut
        {
            get
            {
                return mSelectedLut;
            }
            set
            {
                string newValue = value;
                // Null or empty falls back to the default LUT.
                if (string.IsNullOrEmpty(newValue))
                {
                    newValue = mDefaultLut;
                }

                // verify it's in our list
                if (mLutValues.Contains(newValue) == false)
                {
                    return;
                }

                mSelectedLut = newValue;
                OnPropertyChanged("SelectedLut");
                OnSelectedLutChanged();
            }
        }

        /// <summary>
        /// Gets or sets the flag to indicate whether to display normalized image.
        /// </summary>
        public bool IsNormalized
        {
            get
            {
                return mIsNormalized;
            }
            set
            {
                mIsNormalized = value;
                OnPropertyChanged("IsNormalized");
                OnSettingsChanged();
            }
        }

        /// <summary>
        /// Gets or sets the flag to indicate whether to display image in Log.
        /// </summary>
        public bool IsLog
        {
            get
            {
                return mIsLog;
            }
            set
            {
                mIsLog = value;
                OnPropertyChanged("IsLog");
                OnSettingsChanged();
            }
        }

        /// <summary>
        /// Gets or sets the flag to indicate whether Invert the image.
        /// </summary>
        public bool IsInverted
        {
            get
            {
                return mIsInverted;
            }
            set
            {
                mIsInverted = value;
                OnPropertyChanged("IsInverted");
                OnSettingsChanged();
            }
        }

        /// <summary>
        /// Gets the restore command.
        /// </summary>
        public ActionCommand RestoreCommand { get; private set; }

        /// <summary>
        /// Forces the subtract value
        /// </summary>
        public void SubtractValueNow()
        {
            mTimer.Stop();

            int oldvalue = 0;
            int newvalue = 0;

            // Unparsable text counts as 0, so changing "abc" to "0" fires nothing, while "" after
            // "5" applies 0.
            int.TryParse(mSubtractValue, NumberStyles.Integer, CultureInfo.CurrentCulture, out newvalue);
            int.TryParse(mSubtractedValueTemp, NumberStyles.Integer, CultureInfo.CurrentCulture, out oldvalue);
            if (oldvalue == newvalue)
            {
                return;
            }
            mSubtractedValueTemp = mSubtractValue;
            OnSettingsChanged();
        }

        /// <summary>
        /// Gets the current subtracted value
        /// </summary>
        public string SubtractValue
        {
            get
            {
                return mSubtractValue;
            }
            set
            {
                // Only stores the text; re-rendering waits for SubtractValueNow via Return or the
                // timer.
                mSubtractValue = value;
                OnPropertyChanged("SubtractValue");
            }
        }

        ///<summary>
        /// Gets the current selected image resolution
        ///</summary>
        public string SelectedImageResolution
        {
            get
            {
                return mSelectedImageResolution;
            }
            set
            {
                // A null selection from the combo box is ignored so the resolution is never
                // cleared.
                if (value == null)
                {
                    return;
                }
                mSelectedImageResolution = value;
                OnPropertyChanged("SelectedImageResolution");
                OnSettingsChanged();
            }
        }

        /// <summary>
        /// Gets a list of available image resolutions.
        /// </summary>
        public List<string> AvailableImageResolutions
        {
            get
            {
                // A new list per call, so edits to it are never kept.
                return new List<string>
                       {
                           "Low",
                           "Medium",
                           "High"
                       };
            }
        }

        /// <summary>
        /// Gets or sets the flag to indicate whether the document is unlocked.
        /// </summary>
        public bool IsUnlocked
        {
            get
            {
                return mIsUnlocked;
            }
            set
            {
                mIsUnlocked = value;
                OnPropertyChanged("IsUnlocked");
            }
        }

        /// <summary>
        /// Gets or sets the min for the subtract value
        /// </summary>
        public int SubtractValueMin
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the max for the subtract value
        /// </summary>
        public int SubtractValueMax
        {
            get; set;
        }
        #endregion

        #region events
        /// <summary>
        /// Settings changed event. 
        /// </summary>
        public event EventHandler SettingsChanged;

        /// <summary>
        /// Restore executed event. 
        /// </summary>
        public event EventHandler RestoreExecuted;

        /// <summary>
        /// Lut value changed event. 
        /// </summary>
        public event EventHandler SelectedLutChanged;

        /// <summary>
        /// Raises the selected lut changed event.
        /// </summary>
        protected void OnSelectedLutChanged()
        {
            if (SelectedLutChanged != null)
            {
                SelectedLutChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Raises the settings changed event.
        /// </summary>
        protected void OnSettingsChanged()
        {
            if (SettingsChanged != null)
            {
                SettingsChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Raises the restore executed event.
        /// </summary>
        protected void OnRestoreExecuted()
        {
            if (RestoreExecuted != null)
            {
                RestoreExecuted(this, new EventArgs());
            }
        }

        /// <summary>
        /// Handles the restore command executed event.
        /// </summary>
        /// <param name="param"></param>
        public void RestoreCommandExecuted(object param)
        {
            OnRestoreExecuted();
        }

        /// <summary>
        /// Indicates whether the restore command can execute.
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private bool RestoreCommandCanExecute(object param)
        {
            // Restore is offered only when an image is shown; CanExecute requery depends on the
            // command.
            return ImageControlHasImage;
        }
        #endregion

        #region INotifyPropertyChanged members
        /// <summary>
        /// INPC event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        /// <param name="name"></param>
        protected void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion // INotifyPropertyChanged members

        /// <summary>
        /// Gets or sets the flag to indicate whether the toolbar is enabled to have image tools.
        /// </summary>
        public bool ImageControlHasImage
        {
            get
            {
                return mHasImage;
            }
            set
            {
                mHasImage = value;
                OnPropertyChanged("ImageControlHasImage");
                // Clearing the image unlocks the settings so a later image starts editable until
                // its folder is checked.
                if (mHasImage == false)
                {
                    IsUnlocked = true;
                }
            }
        }
    }
}
