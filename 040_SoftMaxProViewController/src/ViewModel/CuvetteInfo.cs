/*
 * Holds four display strings for a cuvette reading as bindable properties. All of them start as
 * empty strings, not null. Each setter returns without assigning or notifying when the new value
 * equals the current one, so assigning identical text raises no PropertyChanged.
 */
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace SoftMaxPro.ViewController.ViewModel
{
    internal class CuvetteInfo : NotifyPropertyChanged
    {
        private string _sampleName;
        private string _dataTimeStamp;
        private string _pointReadInfo;
        private string _refPointsReadInfo;

        public CuvetteInfo()
        {
            // The chained assignment sets all four backing fields to empty, so bindings get empty
            // text, not null, before any setter runs.
            _sampleName = _dataTimeStamp = _pointReadInfo = _refPointsReadInfo = string.Empty;
        }

        public string SampleName
        {
            get { return _sampleName; }
            set
            {
                // Strings compare by value, so re-setting the same text does nothing; setting null
                // while the field holds an empty string still counts as a change.
                if (_sampleName == value)
                    return;
                _sampleName = value;
                // The property is passed as an expression rather than as a name string.
                OnPropertyChanged(() => SampleName);
            }
        }

        public string DataTimeStamp
        {
            get { return _dataTimeStamp; }
            set
            {
                if (_dataTimeStamp == value)
                    return;
                _dataTimeStamp = value;
                OnPropertyChanged(() => DataTimeStamp);
            }
        }

        public string PointReadInfo
        {
            get { return _pointReadInfo; }
            set
            {
                if (_pointReadInfo == value)
                    return;
                _pointReadInfo = value;
                OnPropertyChanged(() => PointReadInfo);
            }
        }

        public string RefPointsReadInfo
        {
            get { return _refPointsReadInfo; }
            set
            {
                if (_refPointsReadInfo == value)
                    return;
                _refPointsReadInfo = value;
                OnPropertyChanged(() => RefPointsReadInfo);
            }
        }
    }
}
