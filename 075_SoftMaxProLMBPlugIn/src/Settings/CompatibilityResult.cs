using GALRARIX.Hw.Communication.Fw.Interfaces;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.LMBPlugIn.SettingsViewController;
using System.Linq;

namespace SoftMaxPro.LMBPlugIn.Settings
{
    /// <summary>
    /// States whether ExcitationEmissionPair is compatible or not.  Used with self validation of the UI.  
    /// 
    /// ExactMatch states that the ExcitationEmissionPair is matched to emission and excitation of Dye from calibrations.
    /// 
    /// Compatible indicates that it is currently on the smm components but dye is not matched to calibration wavelengths.
    /// 
    /// NotSupported indicates that the wavelength pair is not on the smm components.
    /// </summary>
    public enum CompatibilityResult
    {
        /// <summary>
        /// The pair matches the dye's calibrated excitation and emission.
        /// </summary>
        ExactMatch,
        /// <summary>
        /// The pair is on the instrument components but does not match the calibration wavelengths.
        /// </summary>
        Compatible,
        /// <summary>
        /// The pair is not on the instrument components.
        /// </summary>
        NotSupported
    }
}
