/*
 * Copies the auto-save settings of one save location between the view-model object and its
 * serializable data, in both directions. Both methods set the same eighteen values in the same
 * order. ExportDataFormat and FileFormat map onto the Selected-prefixed serializable names.
 * SerializableAutoSaveSettings calls these methods once per location when saving or loading.
 */
using SoftMaxPro.DataPersistence;
using SoftMaxPro.ViewController.ViewModel;

namespace SoftMaxPro.ViewController.SerializationModel
{
    public static class SerializableAutoSaveLocations
    {
        /// <summary>
        /// Every field of the target is written and none is read first, so a fresh data object and
        /// a reused one end up with the same values.
        /// </summary>
        internal static void CopyToSerializableProperties(AutoSaveSettingsForLocation autoSaveSettingsForLocation,
            SerializableAutoSaveLocationData data)
        {
            data.FileName = autoSaveSettingsForLocation.FileName;
            data.FileLocation = autoSaveSettingsForLocation.FileLocation;
            data.PathGuid = autoSaveSettingsForLocation.PathGuid;
            // The option flags are copied one by one without any check that they agree with each
            // other. For example, if create-new and append are both true, both are stored as true.
            data.IsCreateNewFileSelected = autoSaveSettingsForLocation.IsCreateNewFileSelected;
            data.IsAssignedNameSelected = autoSaveSettingsForLocation.IsAssignedNameSelected;
            data.IsAssignedFolderSelected = autoSaveSettingsForLocation.IsAssignedFolderSelected;
            data.IsProtocolNameSelected = autoSaveSettingsForLocation.IsProtocolNameSelected;
            data.IsProtocolFolderSelected = autoSaveSettingsForLocation.IsProtocolFolderSelected;
            data.IsOverwriteFileSelected = autoSaveSettingsForLocation.IsOverwriteFileSelected;
            data.IsTimeToBeAppended = autoSaveSettingsForLocation.IsTimeToBeAppended;
            data.IsDateToBeAppended = autoSaveSettingsForLocation.IsDateToBeAppended;
            data.IsNotSdaFormat = autoSaveSettingsForLocation.IsNotSdaFormat;
            data.IsAppendToFileSelected = autoSaveSettingsForLocation.IsAppendToFileSelected;
            data.NoOfPlates = autoSaveSettingsForLocation.NoOfPlates;
            data.SelectedExportDataFormat = autoSaveSettingsForLocation.ExportDataFormat;
            data.SelectedFileFormat = autoSaveSettingsForLocation.FileFormat;
            data.IsSignXMLSelected = autoSaveSettingsForLocation.IsSignXMLSelected;
            data.IsXMLFormat5Selected = autoSaveSettingsForLocation.IsXMLFormat5Selected;
        }

        /// <summary>
        /// Mirror of CopyToSerializableProperties. A field added to one method must also be added
        /// to the other, or it is lost when settings are saved and loaded again.
        /// </summary>
        internal static void CopyFromSerializableProperties(SerializableAutoSaveLocationData data,
            AutoSaveSettingsForLocation autoSaveSettingsForLocation)
        {
            // The location's values are overwritten unconditionally, so any defaults the caller
            // set before this call are replaced by the stored values.
            autoSaveSettingsForLocation.FileName = data.FileName;
            autoSaveSettingsForLocation.FileLocation = data.FileLocation;
            autoSaveSettingsForLocation.PathGuid = data.PathGuid;
            autoSaveSettingsForLocation.IsCreateNewFileSelected = data.IsCreateNewFileSelected;
            autoSaveSettingsForLocation.IsAssignedNameSelected = data.IsAssignedNameSelected;
            autoSaveSettingsForLocation.IsAssignedFolderSelected = data.IsAssignedFolderSelected;
            autoSaveSettingsForLocation.IsProtocolNameSelected = data.IsProtocolNameSelected;
            autoSaveSettingsForLocation.IsProtocolFolderSelected = data.IsProtocolFolderSelected;
            autoSaveSettingsForLocation.IsOverwriteFileSelected = data.IsOverwriteFileSelected;
            autoSaveSettingsForLocation.IsTimeToBeAppended = data.IsTimeToBeAppended;
            autoSaveSettingsForLocation.IsDateToBeAppended = data.IsDateToBeAppended;
            autoSaveSettingsForLocation.IsNotSdaFormat = data.IsNotSdaFormat;
            autoSaveSettingsForLocation.IsAppendToFileSelected = data.IsAppendToFileSelected;
            // The number of plates is passed through without any range check.
            autoSaveSettingsForLocation.NoOfPlates = data.NoOfPlates;
            autoSaveSettingsForLocation.ExportDataFormat = data.SelectedExportDataFormat;
            autoSaveSettingsForLocation.FileFormat = data.SelectedFileFormat;
            autoSaveSettingsForLocation.IsSignXMLSelected = data.IsSignXMLSelected;
            autoSaveSettingsForLocation.IsXMLFormat5Selected = data.IsXMLFormat5Selected;
        }
    }
}
