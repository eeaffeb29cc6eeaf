/*
 * Contract for the settings editor view model shared by the settings pages. Pages read Settings,
 * report errors by setting ErrorNavigationObjectName and then IsError, push help through
 * HelpParameterSuite, and call RefreshSettingsSummary after edits. The interface also exposes
 * navigation list upkeep, per-area error checks, plate well support, a resource helper and
 * hardware info, and raises property change notifications.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.Utilities;
using SoftMaxPro.Readers.SettingsModel;
using System.ComponentModel;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.CommonReadersControls.Interface;

namespace SoftMaxPro.Readers.CommonSettingsComponents.SettingsViewController
{
    public interface ISettingsEditorViewModel: INotifyPropertyChanged
    {
        void CheckAndUpdateNavigationList();
        event EventHandler PlateSettingsChanged;    
        void OnSettingsChanged(object sender);
        ISettingsWithPlate Settings { get; }
        Collection<NavigationObject> NavigationObjectList { get; set; }
        string ErrorNavigationObjectName { get; set; }
        bool IsPlateWellNumberSupported(int plateWellNumber);
        bool IsError { get; set; }
        void CheckTimingIsInError();
        void CheckIfPlateTypeIsInError();
        void CheckIfPmtOpticsIsInError();
        ParameterSuite SettingsSummary { get; set; }
        void RefreshSettingsSummary();
        ParameterSuite HelpParameterSuite { get; set; }
        IResourceHelper GetResourceHelper { get; }
        IReaderHardwareInfo HardwareInfo { get; }
    }
}
