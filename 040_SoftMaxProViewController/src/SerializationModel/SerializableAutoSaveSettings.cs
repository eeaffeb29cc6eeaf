/*
 * Saves and restores the whole auto-save view model: the save-after-read flag plus one entry per
 * save location. Each location is handled by SerializableAutoSaveLocations. Saving replaces the
 * data's location collection with a fresh one. Loading clears the view model's list and rebuilds
 * it from the data in the same order.
 */
using SoftMaxPro.DataPersistence;
using SoftMaxPro.ViewController.ViewModel;

namespace SoftMaxPro.ViewController.SerializationModel
{
    public static class SerializableAutoSaveSettings
    {
        internal static void CopyToSerializableProperties(AutoSaveViewModel autoSaveSettings,
            SerializableAutoSaveSettingsData data)
        {
            data.IsSaveDataAfterRead = autoSaveSettings.IsSaveDataAfterReadChecked;
            // A new collection is assigned here rather than added to, so calling this twice on the
            // same data object does not duplicate locations.
            data.AutoSaveLocations = new System.Collections.ObjectModel.Collection<SerializableAutoSaveLocationData>();
            foreach (AutoSaveSettingsForLocation autoSaveSettingsForLocation in
                autoSaveSettings.AutoSaveLocationsSettings)
            {
                SerializableAutoSaveLocationData serializableAutoSaveLocationData =
                    new SerializableAutoSaveLocationData();
                SerializableAutoSaveLocations.CopyToSerializableProperties(autoSaveSettingsForLocation,
                    serializableAutoSaveLocationData);
                data.AutoSaveLocations.Add(serializableAutoSaveLocationData);
            }
        }

        internal static void CopyFromSerializableProperties(SerializableAutoSaveSettingsData data,
            AutoSaveViewModel autoSaveSettings)
        {
            // Null data leaves the view model untouched, so it keeps its current settings.
            if (data != null)
            {
                // The flag is read through Value, so whenever data is non-null it must hold a
                // save-after-read value.
                autoSaveSettings.IsSaveDataAfterReadChecked = data.IsSaveDataAfterRead.Value;
                // Existing locations are cleared first, so the loaded list replaces the current
                // one instead of extending it.
                autoSaveSettings.AutoSaveLocationsSettings.Clear();
                foreach (SerializableAutoSaveLocationData serializableAutoSaveLocationData in data.AutoSaveLocations)
                {
                    // These three flags are set to true before the copy, but the copy below
                    // overwrites all of them with the stored values.
                    AutoSaveSettingsForLocation autoSaveSettingsForLocation = new AutoSaveSettingsForLocation()
                    {
                        IsCreateNewFileSelected = true,
                        IsAssignedFolderSelected = true,
                        IsAssignedNameSelected = true
                    };
                    SerializableAutoSaveLocations.CopyFromSerializableProperties(serializableAutoSaveLocationData,
                        autoSaveSettingsForLocation);

                    autoSaveSettings.AutoSaveLocationsSettings.Add(autoSaveSettingsForLocation);
                }
            }
        }
    }
}
