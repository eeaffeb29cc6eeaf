using System;
using System.Collections.Generic;

namespace SoftMaxPro.ViewController.ViewModel.Licensing
{
    /// <summary>
    /// Log provider
    /// </summary>
    public interface ILicenseLogProvider
    {
        /// <summary>
        /// Gets log history
        /// </summary>
        IEnumerable<LogEventArg> LogHistory { get; }

        /// <summary>
        /// Occurs when writes to the log provider
        /// </summary>
        event EventHandler<LogEventArg> OnLicenseLogEvent;
    }
}
