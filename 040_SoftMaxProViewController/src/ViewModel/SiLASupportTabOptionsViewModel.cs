/*
 * Presents a SiLASupportOption to the options view. Each setter writes straight through to that
 * option object and raises change notifications for bound controls. The label properties return
 * resource strings. The five IP address fields are passed through as plain strings with no parsing
 * or validation here.
 */
using System.Windows;
using System.Windows.Media;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.ViewController.OptionsModel;
using SoftMaxPro.ViewController.Properties;

namespace SoftMaxPro.ViewController.ViewModel
{
    public class SiLASupportTabOptionsViewModel : NotifyPropertyChanged
    {
        #region Private Members

        /// <summary>
        /// Shared with whoever constructed this view model, so edits made through the properties
        /// are visible to that owner immediately.
        /// </summary>
        private SiLASupportOption mSiLASupportOption;
        #endregion Private Members

        #region Constructor

        public SiLASupportTabOptionsViewModel(SiLASupportOption siLASupportOption)
        {
            mSiLASupportOption = siLASupportOption;
        }
        #endregion Constructor

        #region Public Members
        /// <summary>
        /// Getter and setter both use the option's IsSiLaSupportEnabled flag. Setting it also
        /// raises SetForeGroundBrush, because that brush is computed from the same flag.
        /// </summary>
        public bool IsSiLASupportOptionDisabled
        {
            get
            {
                return mSiLASupportOption.IsSiLaSupportEnabled;
            }
            set
            {
                mSiLASupportOption.IsSiLaSupportEnabled = value;
                OnPropertyChanged("IsSiLASupportOptionDisabled");
                OnPropertyChanged("SetForeGroundBrush");
            }
        }

        public Brush SetForeGroundBrush
        {
            // Computed on each read: true gives black text and false gives gray. It has no backing
            // field, so it relies on the notification raised by the flag's setter.
            get { return mSiLASupportOption.IsSiLaSupportEnabled ? Brushes.Black : Brushes.Gray; }
        }

        public string Label_IpDescription
        {
            get { return Resources.SiLAIpDescription; }
        }
        /// <summary>
        /// The value is stored exactly as entered; each address setter only notifies its own
        /// property.
        /// </summary>
        public string IpAddress_1
        {
            get
            {
                return mSiLASupportOption.IpAddress_1;
            }
            set
            {
                mSiLASupportOption.IpAddress_1 = value;
                OnPropertyChanged("IpAddress_1");
            }
        }
        public string IpAddress_2
        {
            get
            {
                return mSiLASupportOption.IpAddress_2;
            }
            set
            {
                mSiLASupportOption.IpAddress_2 = value;
                OnPropertyChanged("IpAddress_2");
            }
        }
        public string IpAddress_3
        {
            get
            {
                return mSiLASupportOption.IpAddress_3;
            }
            set
            {
                mSiLASupportOption.IpAddress_3 = value;
                OnPropertyChanged("IpAddress_3");
            }
        }
        public string IpAddress_4
        {
            get
            {
                return mSiLASupportOption.IpAddress_4;
            }
            set
            {
                mSiLASupportOption.IpAddress_4 = value;
                OnPropertyChanged("IpAddress_4");
            }
        }
        public string IpAddress_5
        {
            get
            {
                return mSiLASupportOption.IpAddress_5;
            }
            set
            {
                mSiLASupportOption.IpAddress_5 = value;
                OnPropertyChanged("IpAddress_5");
            }
        }
        /// <summary>
        /// The five label properties are read-only resource lookups and never raise change
        /// notifications.
        /// </summary>
        public string Label_IpAddress_1
        {
            get { return Resources.Label_IpAddress_1; }
        }
        public string Label_IpAddress_2
        {
            get { return Resources.Label_IpAddress_2; }
        }
        public string Label_IpAddress_3
        {
            get { return Resources.Label_IpAddress_3; }
        }
        public string Label_IpAddress_4
        {
            get { return Resources.Label_IpAddress_4; }
        }
        public string Label_IpAddress_5
        {
            get { return Resources.Label_IpAddress_5; }
        }

        #endregion Public Members
    }
}
