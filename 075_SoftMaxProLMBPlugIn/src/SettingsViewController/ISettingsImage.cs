/*
 * Contract for one settings image tied to a well: it is updated from captured image info, saved
 * and deleted, and it exposes its file path.
 */
using GALRARIX.CommonComponents;
using GALRARIX.CommonComponents.PlateUtility;
using SoftMaxPro.LMBPlugIn.PellalinSystems;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using SoftMaxPro.LMBPlugIn.SettingsUI;

namespace SoftMaxPro.LMBPlugIn.SettingsViewController
{
    /// <summary>
    /// Interface specification for the SettingsImage class.
    /// </summary>
    internal interface ISettingsImage
    {
        void Update(CapturedImageInfo info);
        void Save();
        GALRARIX.CommonComponents.PlateUtility.RowColumnBase WellRowColumn();
        void Delete();
        string ImageFilePath { get; }
    }

}
