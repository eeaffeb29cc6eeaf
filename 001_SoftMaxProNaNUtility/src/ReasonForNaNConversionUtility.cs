using System;
using System.Collections.Generic;
using SoftMaxPro.Utilities;

namespace SoftMaxPro.NaNUtility
{
    public static class ReasonForNaNConversionUtility
    {
        /// <summary>
        /// Uses the same number as ErrNanCd, so unknown text becomes a NaN whose code is 108.
        /// </summary>
        private const int DefaultErrorCode = BadNaNCd; // reason code used when the error text is not known

        /// <summary>
        /// Constant for NaN reason code for an empty field.
        /// </summary>
        public const int NaNCd = 0;
        /// <summary>
        /// Constant for NaN reason code for #ERR field.
        /// </summary>
        public const int ErrNanCd = 108;
        /// <summary>
        /// Constant for NaN reason code for #SAT field.
        /// </summary>
        public const int SatNanCd = 126;
        /// <summary>
        /// Constant for NaN reason code for #LOW field.
        /// </summary>
        public const int LowNaNCd = 125;
        /// <summary>
        /// Constant for NaN reason code for #BAD field.
        /// </summary>
        public const int BadNaNCd = 108;
        /// <summary>
        /// Constant for NaN reason code for #OPEN field.
        /// </summary>
        public const int OpenNaNCd = 112;
        /// <summary>
        /// Constant for NaN reason code for Limits- field.
        /// </summary>
        public const int LimMinusNanCd = 113;
        /// <summary>
        /// Constant for NaN reason code for Limits+ field.
        /// </summary>
        public const int LimPlusNanCd = 114;
        /// <summary>
        /// Constant for NaN reason code for --- field.
        /// </summary>
        public const int NoNumNanCd = 135;

        /// <summary>
        /// Keys compare ordinal and case-insensitive, so "#sat" and "#SAT" both give 126. Every
        /// value here is zero or greater, which is what the guard in GetReasonString(short) relies
        /// on.
        /// </summary>
        private static readonly Dictionary<string, short> ReasonCodeAndMessageMap = new Dictionary<string, short>(StringComparer.OrdinalIgnoreCase)
        {
            {string.Empty, NaNCd},
            {"#ERR", ErrNanCd},
            {"#SAT", SatNanCd},
            {"#LOW", LowNaNCd},
            {"#BAD", BadNaNCd},
            {"#OPEN", OpenNaNCd},
            {"Limits-", LimMinusNanCd},
            {"Limits+", LimPlusNanCd},
            {"---", NoNumNanCd}
        };

        /// <summary>
        /// Converts the value of this instance to its equivalent string representation using the specified format.
        /// </summary>
        /// <param name="value">number to convert to string.</param>
        /// <param name="format">A numeric format string.</param>
        /// <returns>A value converted to string according to the format.</returns>
        public static string ToString(double value, string format)
        {
            if (format == null)
            {
                throw new ArgumentNullException("format");
            }

            // A NaN is shown as its reason marker and the format is ignored. The null check above
            // still runs first, so a null format throws even for NaN input.
            if (double.IsNaN(value))
            {
                return GetReasonString(value);
            }

            // Uses the current culture, so the decimal separator follows the thread's settings.
            return value.ToString(format);
        }

        /// <summary>
        /// Converts the value of this instance to its equivalent string representation.
        /// </summary>
        /// <param name="value">number to convert to string.</param>
        /// <returns>A string representation of value.</returns>
        public static string ToString(double value)
        {
            if (double.IsNaN(value))
            {
                return GetReasonString(value);
            }

            // Default formatting, also in the current culture.
            return value.ToString();
        }

        /// <summary>
        /// Returns reason text for NaN.
        /// </summary>
        /// <param name="value">A double which is a NaN</param>
        /// <returns>Reason text for the NaN.</returns>
        public static string GetReasonString(double value)
        {
            // The reason code is read from the NaN's bits. A NaN without a code set goes through
            // the same lookup.
            short errorCode = SMPNaNUtility.WhatNAN(value);
            return GetReasonString(errorCode);
        }

        /// <summary>
        /// Returns the number of known reason texts.
        /// </summary>
        /// <returns>Number of known reason texts.</returns>
        public static int MaxReasons()
        {
            // Counts the empty-string entry too, so this returns 9 even though only 8 entries have
            // visible marker text.
            return ReasonCodeAndMessageMap.Count;
        }

        /// <summary>
        /// Returns reason text for a NaN reason code.
        /// </summary>
        /// <param name="reason">A NaN reason code</param>
        /// <returns>Reason text for the reason code.</returns>
        public static string GetReasonString(short reason)
        {
            // Negative codes can never match an entry here, so they skip the scan and go straight
            // to the document model.
            if (reason >= 0)
            {
                // Reverse lookup by value is a linear scan over nine entries. "#ERR" and "#BAD"
                // both hold 108, so code 108 returns whichever of the two the enumeration reaches
                // first. Round-tripping "#BAD" through GetReasonType and back can therefore
                // produce "#ERR".
                foreach (var reasonMap in ReasonCodeAndMessageMap)
                {
                    if (reason == reasonMap.Value)
                    {
                        return reasonMap.Key;
                    }
                }
            }

            // Use the document model method to find an error message for reason "codes" that don't exist as a view setting
            return DocumentModelWrapper.NaNUtilities.GetNaNString(reason);
        }

        /// <summary>
        /// Gets the reason type for specific NaNs
        /// </summary>
        /// <param name="errorText">The error text.</param>
        /// <returns>reason code for specific NaNs</returns>
        public static double GetReasonType(string errorText)
        {
            // Null or empty text never reaches the map, so an empty string gives DefaultErrorCode
            // (108), not NaNCd (0). The empty-string entry is used only in the code-to-text
            // direction, where 0 turns into an empty field.
            if (!string.IsNullOrEmpty(errorText) && ReasonCodeAndMessageMap.ContainsKey(errorText))
            {
                // Indexing after ContainsKey repeats the lookup, and both steps use the same
                // case-insensitive comparer.
                return SMPNaNUtility.MakeNAN(ReasonCodeAndMessageMap[errorText]);
            }

            return SMPNaNUtility.MakeNAN(DefaultErrorCode);
        }

        /// <summary>
        /// Makes a new NAN instance
        /// </summary>
        /// <param name="reason">The reason.</param>
        /// <returns>NAN Value</returns>
        public static double MakeNAN(short reason)
        {
            return SMPNaNUtility.MakeNAN(reason);
        }

        /// <summary>
        /// Returns the reason code for nan
        /// </summary>
        /// <param name="value">a NAN</param>
        /// <returns>a short</returns>
        public static short WhatNAN(double value)
        {
            return SMPNaNUtility.WhatNAN(value);
        }

        /// <summary>
        /// Determines whether the specified number is a limit minus nan.
        /// </summary>
        /// <param name="number">The number.</param>
        /// <returns>
        /// <c>true</c> if the specified number is limit minus nan; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsLimitMinusNaN(double number)
        {
            // True only for a NaN carrying code 113. Ordinary numbers give whatever code WhatNAN
            // reports for them.
            return (WhatNAN(number) == LimMinusNanCd);
        }

        /// <summary>
        /// Determines whether the specified number is a limit plus nan.
        /// </summary>
        /// <param name="number">The number.</param>
        /// <returns>
        /// <c>true</c> if the specified number is limit plus nan; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsLimitplusNaN(double number)
        {
            return (WhatNAN(number) == LimPlusNanCd);
        }
    }
}
