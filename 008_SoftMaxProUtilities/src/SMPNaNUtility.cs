namespace SoftMaxPro.Utilities
{
    /// <summary>
    /// Static class to support creating and decoding NaNs that encode a value.
    /// </summary>
    /// <remarks>
    /// This class provides two methods MakeNAN and WhatNAN, which support encoding
    /// a short value into the NaN. The value is stored in one of the four
    /// two byte values that make up a double.
    /// </remarks>
    public static class SMPNaNUtility
    {
        #region Fields

        /// <summary>
        /// Specifies that the third two byte value contains the reason.
        /// </summary>
        private const int cNANInfoIndex = 2;

        #endregion

        /// <summary>
        /// Value to represent NaN (Not-a-number).
        /// </summary>
        /// <param name="reason">Reason for NaN.</param>
        /// <returns>Specific NaN.</returns>
        public static unsafe double MakeNAN(short reason)
        {
            double d = double.NaN;
            short* p = (short*)&d;
            // Only the low 12 bits of the reason are kept, so reasons above 4095 or negative
            // values wrap. Element 2 of the little-endian double holds mantissa bits 32 to 47,
            // which leaves the NaN exponent untouched.
            p[cNANInfoIndex] = (short)(reason & 0xFFF);
            return d;
        }

        /// <summary>
        /// Method to decode what NaN represents.
        /// </summary>
        /// <param name="value">Indicates given value.</param>
        /// <returns>Returns the NaN components.</returns>
        public static unsafe short WhatNAN(double value)
        {
            short* p = (short*)&value;
            // Non-NaN inputs are decoded as well, returning whatever bits are in that position, so
            // callers should test for NaN first.
            short reason = (short)(p[cNANInfoIndex] & 0xFFF);

            return reason;
        }
    }
}
