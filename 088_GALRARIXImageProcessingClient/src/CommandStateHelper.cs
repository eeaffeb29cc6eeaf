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
                   RejectionCode.RejectionPending => ImagingCommandState.Rejected,
                   RejectionCode.RejectionInProgress => ImagingCommandState.Canceled,
                   RejectionCode.Invalid => ImagingCommandState.Failed,
                   RejectionCode.Success => ImagingCommandState.Success,
                   _ => ImagingCommandState.Failed,
               };

        /// <summary>
        /// Determines whether the specified value is success.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if the specified value is success; otherwise, <c>false</c>.</returns>
        public static Boolean IsSuccess(this ImagingCommandState value)
            => value switch
            {
                ImagingCommandState.Success => true,
                ImagingCommandState.Pending => true,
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
            // catch keeps the contract that any failure maps to Invalid.
            try
            {
                // Undefined integers, for example a code the server added later, map to Invalid
                // instead of an unnamed enum value, so ToCommandState reports them as Failed.
                if(Enum.IsDefined(typeof(RejectionCode), value))
                    return (RejectionCode)value;

                return RejectionCode.Invalid;
            }
            catch (Exception) 
            { 
                return RejectionCode.Invalid; 
            }
        }
    }
}
