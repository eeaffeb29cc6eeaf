using GALRARIX.AutomationInterface;
using GALRARIX.ImageProcessingExtensions;
using GALRARIX.ImagingDeviceInterface;
using GALRARIX.ImagingSystemInterface;
using System;

namespace GALRARIX.ImageProcessingClient
{
    /// <summary>
    /// Provides extension methods for command state of execution.
    /// </summary>
    internal static class CommandStateHelper
    {
        /// <summary>
        /// Maps the instrument specific RejectionCode with a ImagingCommandState.
        /// </summary>
        /// <param name="value">RejectionCode instance</param>
        /// <returns>ImagingCommandState instance</returns>
        public static ImagingCommandState ToCommandState(this RejectionCode value) 
            => value switch
               {
                   RejectionCode.InstrumentNotReady => ImagingCommandState.InstrumentNotReady,
                   RejectionCode.InvalidParam => ImagingCommandState.InvalidParameters,
                   RejectionCode.Unknown => ImagingCommandState.FailedUnknown,
                   RejectionCode.Success => ImagingCommandState.Accepted,
                   _ => ImagingCommandState.FailedUnknown,
               };

        /// <summary>
        /// Determines whether the specified value is success.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if the specified value is success; otherwise, <c>false</c>.</returns>
        public static Boolean IsSuccess(this ImagingCommandState value)
            => value switch
            {
                ImagingCommandState.Accepted => true,
                ImagingCommandState.Done => true,
                _ => false,
            };

        /// <summary>
        /// Converts the value of current integer to instance of RejectionCode type.
        /// </summary>
        /// <param name="value">Enum value as integer</param>
        /// <returns>RejectionCode instance.</returns>
        public static RejectionCode ToRejectionCode(this Int32 value)
        {
            // Enum.IsDefined throws only for a non-enum type or a mismatched underlying type; the
            // catch keeps the contract that any failure maps to Unknown.
            try
            {
                // Undefined integers, for example a code the server added later, map to Unknown
                // instead of an unnamed enum value, so ToCommandState reports them as Failed.
                if(Enum.IsDefined(typeof(RejectionCode), value))
                    return (RejectionCode)value;

                return RejectionCode.Unknown;
            }
            catch (Exception) 
            { 
                return RejectionCode.Unknown; 
            }
        }
    }
}
