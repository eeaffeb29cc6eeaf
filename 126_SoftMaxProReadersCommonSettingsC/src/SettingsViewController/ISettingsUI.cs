/*
 * Contract for the settings editor host. It provides a yes/no prompt, overall and per-navigation
 * error queries that return a message, and running an action behind a progress dialog with a
 * cancel callback.
 */
using SoftMaxPro.Readers.SettingsModel;
using System;

namespace SoftMaxPro.Readers.CommonSettingsComponents.SettingsViewController
{
    public interface ISettingsUI
    {      
        bool PromptWithResult(string message, string caption);
        bool IsSettingInErrorState(out string errorMessage);
        bool IsUserInterfaceInErrorState(NavigationObject navigationObject, out string errorMessage);
        void InvokeActionWithProgressDialog(string message, Action method, Action onUserCancel);
    }
}
