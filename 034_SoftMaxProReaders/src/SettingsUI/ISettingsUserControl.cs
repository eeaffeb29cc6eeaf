using System;

namespace SoftMaxPro.Readers.SettingsUI
{
    /// <summary>
    /// Interface for setttings user control.
    /// </summary>
    public interface ISettingsUserControl : IDisposable
    {
        /// <summary>
        /// This function will return bool value which is used to check that whether the error is there on UI which indicates
        /// that some values entered by user is not correct
        /// </summary>
        bool IsUserControlInErrorState(out string errorString);
    }
}
