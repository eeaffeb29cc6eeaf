/*
 * Wraps one licensing log event for display, copying its text, error flag and time when it is
 * created.
 */
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using System;

namespace SoftMaxPro.ViewController.ViewModel.Licensing
{
    public class LicenseLogEventViewModel : NotifyPropertyChanged
    {
        public LicenseLogEventViewModel(LogEventArg arg)
        {
            Log = arg.LogEntry;
            IsError = arg.IsError;
            TimeStamp = arg.LogTimeStamp;
        }

        public string Log { get; private set; }

        public bool IsError { get; private set; }

        public DateTime  TimeStamp { get; private set; } 
    }
}
