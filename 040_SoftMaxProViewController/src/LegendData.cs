/*
 * Holds the text lines of a plate legend (device, temperature, read details, read info, checksum
 * results and user details) as XML-serialized attributes. Each text is paired with a
 * non-serialized flag that is true when the text is non-empty. Every setter raises notifications
 * for both the text and its flag, so bound views can hide empty lines. The two methods blank most
 * of the texts or copy all of them from another legend.
 */
using System.Xml.Serialization;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace SoftMaxPro.ViewController
{
    public class LegendData : NotifyPropertyChanged
    {
        private string mReadInfo;
        private string mDeviceInfo = string.Empty;
        private string mTemperatureInfo = string.Empty;
        private string mReadDetails = string.Empty;
        private string mChecksumResults = string.Empty;
        private string mReductionSettingsInfo = string.Empty;
        private string mUserDetails = string.Empty;

        /// <summary>
        /// Every field starts empty, so every visibility flag starts false.
        /// </summary>
        public LegendData()
        {
            mReadInfo = string.Empty;
        }

        /// <summary>
        /// Null counts as empty for the flag, which is computed on each read rather than stored.
        /// </summary>
        [XmlAttribute]
        public string DeviceInfo
        {
            get
            {
                return mDeviceInfo;
            }
            set
            {
                mDeviceInfo = value;

                OnPropertyChanged("DeviceInfo");
                OnPropertyChanged("IsDeviceInfoVisible");
            }
        }

        /// <summary>
        /// XmlIgnore keeps the computed flags out of the serialized legend, and they are rebuilt
        /// from the texts after loading.
        /// </summary>
        [XmlIgnore]
        public bool IsDeviceInfoVisible
        {
            get
            {
                return ! string.IsNullOrEmpty(DeviceInfo);
            }
        }

        [XmlAttribute]
        public string TemperatureInfo
        {
            get
            {
                return mTemperatureInfo;
            }
            set
            {
                mTemperatureInfo = value;

                OnPropertyChanged("TemperatureInfo");
                OnPropertyChanged("IsTemperatureInfoVisible");
            }
        }

        [XmlIgnore]
        public bool IsTemperatureInfoVisible
        {
            get
            {
                return !string.IsNullOrEmpty(TemperatureInfo);
            }
        }

        [XmlAttribute]
        public string ReadDetails
        {
            get
            {
                return mReadDetails;
            }
            set
            {
                mReadDetails = value;

                OnPropertyChanged("ReadDetails");
                OnPropertyChanged("IsReadDetailsVisible");
            }
        }

        [XmlIgnore]
        public bool IsReadDetailsVisible
        {
            get
            {
                return !string.IsNullOrEmpty(ReadDetails);
            }
        }

        [XmlAttribute]
        public string ReadInfo
        {
            get
            {
                return mReadInfo;
            }
            set
            {
                mReadInfo = value;

                OnPropertyChanged("ReadInfo");
                OnPropertyChanged("IsReadInfoVisible");
            }
        }

        [XmlIgnore]
        public bool IsReadInfoVisible
        {
            get
            {
                return !string.IsNullOrEmpty(ReadInfo);
            }
        }

        [XmlAttribute]
        public string ChecksumResults
        {
            get
            {
                return mChecksumResults;
            }
            set
            {
                mChecksumResults = value;

                OnPropertyChanged("ChecksumResults");
                OnPropertyChanged("IsChecksumVisible");
            }
        }

        [XmlIgnore]
        public bool IsChecksumVisible
        {
            get
            {
                return !string.IsNullOrEmpty(ChecksumResults);
            }
        }

        [XmlAttribute]
        public string UserDetails
        {
            get
            {
                return mUserDetails;
            }
            set
            {
                mUserDetails = value;

                OnPropertyChanged("UserDetails");
                OnPropertyChanged("IsUserDetailsVisible");
            }
        }

        [XmlIgnore]
        public bool IsUserDetailsVisible
        {
            get
            {
                return !string.IsNullOrEmpty(UserDetails);
            }
        }

        /// <summary>
        /// Blanks five of the six texts; ChecksumResults is left as it is. Each assignment raises
        /// two notifications, so ten events fire.
        /// </summary>
        public void ClearDeviceInfoAndTemperatureInfo()
        {
            DeviceInfo = string.Empty;
            TemperatureInfo = string.Empty;
            ReadDetails = string.Empty;
            UserDetails = string.Empty;
            ReadInfo = string.Empty;
        }

        /// <summary>
        /// Copies all six texts through their setters, so every setter notifies even when the value
        /// is unchanged. A null source throws NullReferenceException.
        /// </summary>
        public void CopyReadInfoFrom(LegendData legendData)
        {
            DeviceInfo = legendData.DeviceInfo;
            TemperatureInfo = legendData.TemperatureInfo;
            ReadDetails = legendData.ReadDetails;
            ChecksumResults = legendData.ChecksumResults;
            UserDetails = legendData.UserDetails;
            ReadInfo = legendData.ReadInfo;
        }
    }
}
