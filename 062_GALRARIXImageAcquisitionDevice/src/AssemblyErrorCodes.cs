using GALRARIX.CommonComponents;
using GALRARIX.CommonComponents.ErrorHandling;


namespace GALRARIX.ImageAcquisitionDevice
{
    /// <summary>
    /// The error codes defined for GALRARIX.ImageAcquisitionDevice.dll.  These codes will be automatically
    /// registered with the Error API.
    /// </summary>
    [RegisteredErrorCode( SuccessValue = (int) AssemblyErrorCodes.Success, 
                          Warnings = new int[] { (int) AssemblyErrorCodes.Warning },
                          ComponentID = "GALRARIX.ImageAcquisitionDevice")]
    public enum AssemblyErrorCodes
    {
        /// <summary>
        /// Success
        /// </summary>
        [DisplayString("Success.")]
        Success = 0,

        /// <summary>
        /// Unknown error
        /// </summary>
        [DisplayString("Unknown error.")]
        Unknown = 1,

        /// <summary>
        /// Warning
        /// </summary>
        [DisplayString("Warning.")]
        Warning = 2,



        // Remainder of the errors are really specific to this assembly


        #region GALRARIX.ImageAcquisitionDevice Errors


        /// <summary>
        /// Error occurred during simulated imaging acquisition
        /// </summary>
        [DisplayString("Error occurred during simulated imaging acquisition.\r\nReason: {0}")]
        ImageReadingError = -1,
        
        #endregion
    }



}
