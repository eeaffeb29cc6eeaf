/*
 * Each settings page implements this to report its error state with a message and to be disposed.
 */
using System;
using System.Windows;

namespace SoftMaxPro.Readers.CommonSettingsComponents.SettingsViewController
{
    public interface ISettingsUserControl: IDisposable
    {
        bool IsUserControlInErrorState(out string errorString);
    }
}
