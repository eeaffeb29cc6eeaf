/*
 * Two registered error-code enums, one for general failures and one for licensing failures, each
 * tied to a component ID and a success value and carrying the display text for each code.
 */
using System;
using System.Linq;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.CommonComponents;

namespace GALRARIX.LicensingHASP.ErrorHandling
{
    /// <summary>
    /// ComponentID points at the general constant in LicensingHasp, so IsLicensingError there
    /// returns false for errors of this enum.
    /// </summary>
    [RegisteredErrorCode(ComponentID = LicensingHasp.GeneralErrorComponentId, SuccessValue = (int)GeneralError.CodeSuccess)]
    public enum GeneralError
    {
        /// <summary>
        /// The catch-all failure sits at -100, apart from the specific codes that count down from
        /// -1.
        /// </summary>
        [DisplayString("Unexpected Error.")]
        CodeFailGeneral = -100, 
        
        [DisplayString("Success.")]
        CodeSuccess = 0,

        [DisplayString("Invalid file format.")]
        InvalidFileFormat = -1, 
        
        [DisplayString("File operation error.")]
        FileIO = -2, 
        
        [DisplayString("Object does not exist.")]
        ObjectNotExist = -3, 
        
        [DisplayString("End of file reached.")]
        EOF = -4
    };

    /// <summary>
    /// Errors with this component ID are the ones IsLicensingError in LicensingHasp reports as
    /// licensing errors.
    /// </summary>
    [RegisteredErrorCode(ComponentID = LicensingHasp.LicensingErrorComponentId, SuccessValue = (int)LicenseError.CodeSuccess)]
    public enum LicenseError
    {
        [DisplayString("Success.")]
        CodeSuccess                       = 0, 
        
        /// <summary>
        /// The {0} slot matches the single-element object array LicensingHasp passes with this
        /// code, which carries the IResult ErrorMessage.
        /// </summary>
        [DisplayString("Device activation failed. \"{0}\"")]
        DeviceActivationFailed            = -6, 
        
        [DisplayString("Activation update failed. \"{0}\"")]
        ActivateHaspUpdate                = -7, 
        
        [DisplayString("Activation response failed. \"{0}\"")]
        ActivateResponseStatus            = -8, 
        
        [DisplayString("Activation response incorrect. Contact IxleRix support.")]
        ActivationResponseEmpty           = -9, 
        
        [DisplayString("WebException: There is a problem contacting the licensing server. SoftMax Pro Software requires access to the internet to activate the license. Check your system internet connection and then try again. If your internet connection seems fine, then contact IxleRix support.")]
        ActivateOnlineWebException        = -10, 
        
        /// <summary>
        /// No {0} slot here, matching the SetLastError call without arguments that LicensingHasp
        /// uses for an empty product key; the text ends in a newline.
        /// </summary>
        [DisplayString("Type a valid product key and click the activate button.\n")]
        ActivateOnlineInvalidProduct      = -11, 
        
        [DisplayString("Cannot get license information. Please check if Provisional Product was created.  Error Description: \"{0}\"")]
        ActivationGetLicenseFailed = -12, 
        
        [DisplayString("Cannot write into HASP file. \"{0}\"")]
        WriteHASPFileFailed = -13, 
        
        [DisplayString("Cannot read from HASP file. \"{0}\"")]
        ReadHASPFileFailed  = -14, 
        
        [DisplayString("Failed to log off. \"{0}\"")]
        LogOffFailed        = -15, 
        
        [DisplayString("Retrieving customer to vendor string failed. \"{0}\"")]
        GettingCustomerToVendorKeyFailed = -16,
        
        /// <summary>
        /// Unlike the codes above, this text has no slot for a driver message.
        /// </summary>
        [DisplayString("Retrieving feature information failed.")]
        GettingFeatureInformationFailed = -17
    }
}
