using GALRARIX.ImagingDeviceInterface;
using GALRARIX.ImageProcessingServer;

namespace GALRARIX.ImageProcessingServer
{
    /// <summary>
    /// Extension methods let callers write code.IsSuccess() or code.ToInt() directly on a
    /// RejectionCode.
    /// </summary>
    public static class RejectionCodeHelper
    {
        /// <summary>
        /// check whether value is not rejection code.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsSuccess(this RejectionCode value)
        {
            // Only RejectionCode.Success counts as success. Every other value, including any
            // undefined numeric value, is treated as a rejection.
            if (value == RejectionCode.Success)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// returns value in int from rejection code value.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static int ToInt(this RejectionCode value)
        {
            // This is a plain cast, so values that are not defined in the enum pass through
            // unchanged.
            return (int)value;
        }
    }
}
