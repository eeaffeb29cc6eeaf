using SoftMaxPro.LMBPlugIn.PellalinSystems;
using SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.LMBPlugIn.Settings
{
    /// <summary>
    /// Holds the images of one experiment: SetImage adds a captured image, Save stores the images,
    /// and Invalidate marks them for capture again.
    /// </summary>
    internal interface IImageExperiment
    {
        IExperiment GetExperiment();
        void Clear();
        void SetImage(CapturedImageInfo value);
        void Save();
        void Invalidate();
    }

    /// <summary>
    /// A definition of how SettingsView will gather  related to a full plate for corresponding dye.
    /// </summary>
    internal interface IImageSetupSettingsController
    {
        /// <summary>
        /// Called when the read area changes, so the plate-wide settings can follow it.
        /// </summary>
        void ReadAreaSettingsChanged(ReadAreaSettings readAreaSettings, PlateDescriptor plate);
        /// <summary>
        /// Receives both the old and the new plate so settings can be mapped from one to the other.
        /// </summary>
        void PlateTypeChanged(PlateDescriptor oldPlate, PlateDescriptor newPlate, ReadAreaSettings readAreaSettings);
    }
}
