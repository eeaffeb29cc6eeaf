using GALRARIX.CommonComponents;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.CommonComponents.ReaderWriter.Localization;
using MD.Primitives.ErrorHandling;
using SoftMaxPro.LMBPlugIn.PellalinSystems;
using SoftMaxPro.LMBPlugIn.PellalinSystems.ImageCapture;
using SoftMaxPro.SettingsController.Proxy;
using BelleRo.NetCore;
using LMFileEngine = BelleRo.NetCore.FileEngine;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Image.ImageIO;
using BelleRo.Utilities.Logging;
using SoftMaxPro.LMBPlugIn.Settings.Memory;
using SoftMaxPro.LMBPlugIn.SettingsUI;
using WLUnit = GALRARIX.CommonComponents.Wavelengths.WavelengthUnit;

namespace SoftMaxPro.LMBPlugIn.SettingsViewController
{
    /// <summary>
    /// Interface specification for the SettingsImage class.
    /// </summary>
    internal interface ISettingsImage
    {
        /// <summary>
        /// Takes the newly captured image for this entry; Save writes it to ImageFilePath.
        /// </summary>
        void Update(CapturedImageInfo info);
        void Save();
        /// <summary>
        /// The well the image was captured from.
        /// </summary>
        GALRARIX.CommonComponents.PlateUtility.RowColumnBase WellRowColumn();
        void Delete();
        string ImageFilePath { get; }
    }

}
