/*
 * Checks how a reason code travels inside a NaN double. A code is packed into a NaN and read back,
 * and codes map to marker text and back in both directions. When a value is formatted, the marker
 * takes the place of the number. The tests also cover the 12-bit width of a stored code and the
 * case where two markers share one code.
 */
using System;
using SoftMaxPro.NaNUtility;
using Xunit;

namespace Program.Tests
{
    public class NaNUtilityTests
    {
        [Fact]
        public void ToStringShowsTheReasonMarkerOfACodedNaNAndFormatsNumbers()
        {
            // A NaN carrying SatNanCd; both ToString overloads print its marker, and the "F2"
            // format has no effect on a coded NaN.
            double saturated = ReasonForNaNConversionUtility.MakeNAN(ReasonForNaNConversionUtility.SatNanCd);

            Assert.Equal("#SAT", ReasonForNaNConversionUtility.ToString(saturated));
            Assert.Equal("#SAT", ReasonForNaNConversionUtility.ToString(saturated, "F2"));
            // An ordinary number uses the given format. The expected text is built with
            // double.ToString, so the check holds under any current culture.
            Assert.Equal(1.5.ToString("F2"), ReasonForNaNConversionUtility.ToString(1.5, "F2"));
            // The format is checked before the NaN test.
            Assert.Throws<ArgumentNullException>(() => ReasonForNaNConversionUtility.ToString(saturated, null));
        }

        [Fact]
        public void GetReasonStringMapsKnownCodesAndTheEmptyField()
        {
            Assert.Equal("Limits-", ReasonForNaNConversionUtility.GetReasonString(ReasonForNaNConversionUtility.LimMinusNanCd));
            // The NaN itself, built from code 135, is passed instead of a short code, and it maps
            // to "---".
            Assert.Equal("---", ReasonForNaNConversionUtility.GetReasonString(ReasonForNaNConversionUtility.MakeNAN(135)));
            // Code 0 maps to an empty string, not to a marker.
            Assert.Equal(string.Empty, ReasonForNaNConversionUtility.GetReasonString((short)0));
            // #ERR and #BAD share code 108; the first entry wins.
            Assert.Equal("#ERR", ReasonForNaNConversionUtility.GetReasonString((short)108));
        }

        [Fact]
        public void GetReasonTypeCodesMarkerTextIgnoringCaseAndUnknownTextAsError()
        {
            // "#low" in lower case still parses to LowNaNCd. The result is a real NaN, and WhatNAN
            // reads the code back out of it.
            double low = ReasonForNaNConversionUtility.GetReasonType("#low");
            Assert.True(double.IsNaN(low));
            Assert.Equal(ReasonForNaNConversionUtility.LowNaNCd, ReasonForNaNConversionUtility.WhatNAN(low));
            Assert.Equal("#OPEN", ReasonForNaNConversionUtility.GetReasonString(ReasonForNaNConversionUtility.GetReasonType("#OPEN")));

            // Text that matches no marker falls back to BadNaNCd, and so does an empty string.
            Assert.Equal(ReasonForNaNConversionUtility.BadNaNCd, ReasonForNaNConversionUtility.WhatNAN(ReasonForNaNConversionUtility.GetReasonType("overflow")));
            Assert.Equal(ReasonForNaNConversionUtility.BadNaNCd, ReasonForNaNConversionUtility.WhatNAN(ReasonForNaNConversionUtility.GetReasonType(string.Empty)));
        }

        [Fact]
        public void MakeNaNKeepsTheLowTwelveBitsOfTheReason()
        {
            // 4096 + 126 sets bit 12, which is just above the low twelve bits (4096 = 2^12). Only
            // 126 is kept, so WhatNAN returns 126.
            double value = ReasonForNaNConversionUtility.MakeNAN(4096 + 126);

            Assert.True(double.IsNaN(value));
            Assert.Equal(126, ReasonForNaNConversionUtility.WhatNAN(value));
        }

        [Fact]
        public void LimitChecksTellLimitsMinusFromLimitsPlus()
        {
            // Both limit NaNs come from parsing marker text. Each check accepts only its own kind,
            // and a #SAT NaN fails the minus check.
            double minus = ReasonForNaNConversionUtility.GetReasonType("Limits-");
            double plus = ReasonForNaNConversionUtility.GetReasonType("Limits+");

            Assert.True(ReasonForNaNConversionUtility.IsLimitMinusNaN(minus));
            Assert.False(ReasonForNaNConversionUtility.IsLimitplusNaN(minus));
            Assert.True(ReasonForNaNConversionUtility.IsLimitplusNaN(plus));
            Assert.False(ReasonForNaNConversionUtility.IsLimitMinusNaN(plus));
            Assert.False(ReasonForNaNConversionUtility.IsLimitMinusNaN(ReasonForNaNConversionUtility.GetReasonType("#SAT")));
        }
    }
}
