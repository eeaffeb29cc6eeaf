/*
 * Backs the instrument information and lamp-adjust dialog for a multi-mode reader. Generate builds
 * it over a reader configuration and subscribes to that configuration's lamp-adjust progress,
 * failure and finish events. It also builds one numbered filter item per default filter. AdjustAll
 * puts the view into a busy state and starts the adjustment, and the event handlers then update
 * the status text and the visibility, close and error flags the view binds to. In simulated mode,
 * serial number and firmware show a not-available text and adjustment is disabled.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using GALRARIX.MultiModeDeviceWrapper;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.ReadersEmaxPlus.Properties;
using SoftMaxPro.ReadersEmaxPlusGui;


namespace SoftMaxPro.ReadersEmaxPlus.Settings
{
    public sealed class EmaxPlusInstrumentViewModel : NotifyPropertyChanged, IEmaxPlusInstrumentInfoViewModel
    {
        private string mAdjustStatus = String.Empty;
        /// <summary>
        /// Used to estimate total adjust time; eight filters give 8 × 13 = 104 seconds.
        /// </summary>
        private const int AdjustDurationPerFilterInSeconds = 13;
        private readonly IMultiModeReaderConfiguration mReaderConfiguration;
        private bool mAdjustButtonVisible;
        private bool mAdjustProgressVisible;
        private bool mIsError;
        private bool mCanClose;
        private bool mIsSimulated;

        public IEnumerable<IFilterItem> GetFilterItems()
        {
            return FilterItems;
        }

        /// <summary>
        /// Private, so instances come only through Generate, which rejects a null source. The event
        /// subscriptions made here are what carry adjust results back into this object.
        /// </summary>
        private EmaxPlusInstrumentViewModel(IMultiModeReaderConfiguration dataSource, bool isSimulated)
        {

            mReaderConfiguration = dataSource;
            mReaderConfiguration.FilterConfiguration.AdjustLampProgress += FilterConfigurationOnAdjustLampProgress;
            mReaderConfiguration.FilterConfiguration.AdjustLampFailed += FilterConfigurationOnAdjustLampFailed;
            mReaderConfiguration.FilterConfiguration.AdjustLampFinished += FilterConfigurationOnAdjustLampFinished;
            CreateFilterItems();
            // Depends on FilterItems, so this must come after CreateFilterItems.
            AdjustDuration = new Duration(new TimeSpan(0, 0, FilterItems.Count * AdjustDurationPerFilterInSeconds));
            SetInitialStatus();
            mIsSimulated = isSimulated;
        }

        public string SerialNumber
        {
            get { return mIsSimulated ? Resources.NotAvailableText : mReaderConfiguration.SerialNumber; }
        }

        public string DeviceNumber
        {
            get { return mReaderConfiguration.DeviceType; }
        }

        public string FirmwareVersion
        {
            get { return mIsSimulated ? Resources.NotAvailableText : mReaderConfiguration.FirmwareVersion; }
        }

        public string ModelName
        {
            get { return mReaderConfiguration.ReaderIdentity.ReaderType; }
        }

        private List<FilterItemClass> FilterItems { get; set; }

        /// <summary>
        /// Truncates the installed wavelengths to integers and compares them in order with the
        /// default filters, so the same filters in a different slot order also fail. On failure the
        /// message lists the installed values separated by spaces, such as "620 492 450".
        /// </summary>
        public bool IsAdjustSafe(out string message)
        {
            var installedFilters = new List<int>(mReaderConfiguration.FilterConfiguration.Configuration.FilterList.Select(d => (int)d));
            if (!mReaderConfiguration.FilterConfiguration.DefaultFilters.SequenceEqual(installedFilters))
            {
                message = string.Format(CultureInfo.CurrentCulture, Resources.InvalidFilterConfigurationWarning,
                    string.Join(" ", installedFilters.Select(i => i.ToString(CultureInfo.InvariantCulture))));
                return false;
            }
            message = string.Empty;
            return true;
        }

        /// <summary>
        /// Sets the busy state before calling AdjustLamp, so the dialog cannot be closed until a
        /// finished or failed event sets CanClose again.
        /// </summary>
        public void AdjustAll()
        {
            IsError = false;
            CanClose = false;
            AdjustProgressVisible = true;
            AdjustButtonVisible = false;
            AdjustStatus = "Adjusting Lamp - please wait";
            mReaderConfiguration.FilterConfiguration.AdjustLamp();
        }
        

        public string AdjustStatus
        {
            get { return mAdjustStatus; }
            private set
            {
                mAdjustStatus = value;
                OnPropertyChanged("AdjustStatus");
            }
        }

        public bool AdjustProgressVisible
        {
            get { return mAdjustProgressVisible; }
            private set
            {
                mAdjustProgressVisible = value;
                OnPropertyChanged("AdjustProgressVisible");
            }
        }

        public bool AdjustButtonVisible
        {
            get { return mAdjustButtonVisible; }
            private set
            {
                mAdjustButtonVisible = value;
                OnPropertyChanged("AdjustButtonVisible");
            }
        }
        public Duration AdjustDuration { get; private set; }

        public bool CanClose
        {
            get { return mCanClose; }
            private set
            {
                mCanClose = value;
                OnPropertyChanged("CanClose");
            }
        }

        public string CanNotCloseReason
        {
            get { return Resources.CanNotCloseCalibrationDlgReason; }

        }

        public bool IsError
        {
            get { return mIsError; }
            private set
            {
                mIsError = value;
                OnPropertyChanged("IsError");
            }
        }

        /// <summary>
        /// Unlike the other state properties, setting this raises no change notification.
        /// </summary>
        public bool IsDeviceError { get; private set; }

        public bool CanAdjust
        {
            get { return !mIsSimulated; }
        }

        /// <summary>
        /// Makes one empty item per default filter, and SetFilterWavelength then fills each item by
        /// position.
        /// </summary>
        private void CreateFilterItems()
        {
            FilterItems = new List<FilterItemClass>();
            foreach (var t in mReaderConfiguration.FilterConfiguration.DefaultFilters.Select(t =>  new FilterItemClass  ()))
            {
                FilterItems.Add(t);
            }
            SetFilterWavelength();
        }

        private void SetFilterWavelength()
        {
            var i = 0;
            foreach (var filterValue in mReaderConfiguration.FilterConfiguration.DefaultFilters)
            {
                FilterItems[i].MinimumWavelength = mReaderConfiguration.FilterConfiguration.Configuration.MinimumFilterWavelength;
                FilterItems[i].MaximumWavelength = mReaderConfiguration.FilterConfiguration.Configuration.MaximumFilterWavelength;
                FilterItems[i].Index = i + 1;
                FilterItems[i++].Wavelength = filterValue;
            }
        }

        public static IEmaxPlusInstrumentInfoViewModel Generate(IMultiModeReaderConfiguration dataSource)
        {
            return Generate(dataSource, false);
        }

        /// <summary>
        /// A simulated reader reports no serial number or firmware and cannot be adjusted.
        /// </summary>
        public static IEmaxPlusInstrumentInfoViewModel Generate(IMultiModeReaderConfiguration dataSource, bool isSimulated)
        {
            if (dataSource == null)
            {
                throw new ArgumentException("ViewModel DataSource not found");
            }
            return new EmaxPlusInstrumentViewModel(dataSource, isSimulated);
        }

        private void SetInitialStatus()
        {
            AdjustStatus = "";
            AdjustProgressVisible = false;
            AdjustButtonVisible = true;
            CanClose = true;
            IsError = false;
            IsDeviceError = false;
        }

        /// <summary>
        /// After success the adjust button stays hidden, since only the failure handler shows it
        /// again.
        /// </summary>
        private void FilterConfigurationOnAdjustLampFinished(object sender, EventArgs eventArgs)
        {
            IsError = false;
            IsDeviceError = false;
            AdjustStatus = Resources.AdjustLampSuccess;
            AdjustProgressVisible = false;
            CanClose = true;
        }

        private void FilterConfigurationOnAdjustLampFailed(object sender, AdjustLampStatusArgs args)
        {
            IsError = true;
            AdjustStatus = args.Status;
            AdjustProgressVisible = false;
            AdjustButtonVisible = true;
            CanClose = true;
            // Infers a device error from the status text alone, by checking whether it reads as a
            // disconnection message.
            IsDeviceError = DeviceDisconnectedException.IsDisconnectedMessage(args.Status);
        }

        /// <summary>
        /// Progress events only replace the status text; the flags stay as AdjustAll set them.
        /// </summary>
        private void FilterConfigurationOnAdjustLampProgress(object sender, AdjustLampStatusArgs args)
        {
            AdjustStatus = args.Status;
        }
    }
}
