/*
 * Carries one licensing log entry and whether it is an error, timestamped with local time when
 * created.
 */
using System;

namespace SoftMaxPro.ViewController.ViewModel.Licensing
{
    public sealed class LogEventArg : EventArgs
    {
        public LogEventArg(string logEntry, bool isError)
        {
            IsError = isError;
            LogEntry = logEntry;
            LogTimeStamp = DateTime.Now;
        }

        public DateTime LogTimeStamp { get; private set; }

        public string LogEntry { get; private set; }

        public bool IsError { get; private set; }
    }
}
