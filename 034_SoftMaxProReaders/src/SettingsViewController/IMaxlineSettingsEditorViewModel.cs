/*
 * Describes a view model for editing Maxline settings. It holds the settings, the selected read
 * mode and type with their choice lists, the navigation entries, the help content, and an error
 * flag with the name of the navigation entry in error. It raises property change notifications.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using GALRARIX.Utilities;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.Readers.SettingsViewController
{
    public interface IMaxlineSettingsEditorViewModel : INotifyPropertyChanged
    {
        IMaxlineSettings Settings { get; }

        ReadType SelectedReadType { get; set; }

        Collection<ReadModeObject> ReadModes { get; set; }

        Collection<NavigationObject> NavigationObjectList { get; set; }

        ParameterSuite HelpParameterSuite { get; set; }

        IResourceHelper GetResourceHelper { get; }

        ReadMode SelectedReadMode { get; set; }

        Collection<ReadTypeObject> ReadTypes { get; set; }

        bool IsError { get; set; }

        string ErrorNavigationObjectName { get; set; }
        
        void RefreshSettingsSummary();

        void CheckTimingIsInError();

        bool IsPlateWellNumberSupported(int plateWellNumber);
    }
}
