/*
 * Error codes for the imaging systems layer. The first five cover failures while receiving
 * experiment data, and each narrows the cause to a general failure, a conversion, a cast, a null
 * result or an overflow. A separate code covers the all-channel image capture broadcast event.
 */
#region Using Directives

using GALRARIX.CommonComponents;
using GALRARIX.CommonComponents.ErrorHandling;

#endregion Using Directives

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    /// <summary>
    /// Device errors registered under "MD.LMBPlugIn.PellalinSystems", with zero meaning success. The
    /// gap from -5 to -10 leaves those values unassigned.
    /// </summary>
    [RegisteredErrorCode(ComponentID = "MD.LMBPlugIn.PellalinSystems", SuccessValue = 0)]
    public enum PellalinSystemsDeviceErrors
    {
        Success = 0,
        [DisplayString("Error occurred while receiving new experiment data.")]
        EventDataGeneral = -1,
        [DisplayString("Error occurred while receiving new experiment data.  Failed to convert result to double.")]
        EventDataConvert = -2,
        [DisplayString("Error occurred while receiving new experiment data.  Failed to cast result to double.")]
        EventDataCast = -3,
        [DisplayString("Error occurred while receiving new experiment data.  Result is null.")]
        EventDataNullResult = -4,
        [DisplayString("Error occurred while receiving new experiment data.  Result caused overflow error.")]
        EventDataOverflowResult = -5,
        /// <summary>
        /// Escaped quotes put the operation name inside quotation marks in the displayed message.
        /// </summary>
        [DisplayString("Error occurred while \"All Channel Image Capture Operation\" broadcast event.")]
        AllChannelImageCaptureOperationError = -10
    }
}
