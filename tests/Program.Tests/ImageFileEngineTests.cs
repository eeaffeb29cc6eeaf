/*
 * Checks the pointer-based Module1 functions for calendar conversion, row-size arithmetic,
 * property-name classification and file-format lookup, passing null as their first argument
 * throughout. The calendar tests go through a small wrapper that turns pointer outputs into out
 * parameters. The format test builds a temporary format folder and native ANSI path strings. It
 * must call ImageIO.Initialize before GetFormatId, and it releases everything in a finally block.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using BelleRo.FileEngine;
using Xunit;

namespace Program.Tests
{
    public unsafe class ImageFileEngineTests
    {
        private static void JulianToDate(uint julian, out int year, out int month, out int day)
        {
            // Stack locals need no fixed statement, so their addresses go straight to the call and
            // are copied into the out parameters afterwards.
            int y, m, d;
            Module1.JulianToDate(null, julian, &y, &m, &d);
            year = y;
            month = m;
            day = d;
        }

        [Fact]
        public void JulianToDateGivesTheCalendarDate()
        {
            JulianToDate(2451544, out int year, out int month, out int day);
            Assert.Equal(new[] { 2000, 1, 1 }, new[] { year, month, day });
        }

        [Fact]
        public void JulianToDateSwitchesToTheGregorianCalendarIn1582()
        {
            // The last Julian-calendar day is followed directly by 15 October 1582.
            JulianToDate(2299159, out int year, out int month, out int day);
            Assert.Equal(new[] { 1582, 10, 4 }, new[] { year, month, day });
            JulianToDate(2299160, out year, out month, out day);
            Assert.Equal(new[] { 1582, 10, 15 }, new[] { year, month, day });
        }

        [Fact]
        public void RowBytesRoundsBitsUpAndRejectsOtherDepths()
        {
            // Sizes are whole bytes of width times depth, with no padding: 9 pixels at 1 bit are 9
            // bits, rounded up to 2 bytes, and 10 pixels at 24 bits are exactly 30.
            Assert.Equal(2, Module1.RowBytes(null, 9, 1));
            Assert.Equal(30, Module1.RowBytes(null, 10, 24));
            Assert.Equal(60, Module1.RowBytes(null, 10, 48));
            Assert.Equal(2, Module1.BytesForBits(null, 9));
            Assert.Throws<ArgumentOutOfRangeException>(() => Module1.RowBytes(null, 10, 32));
        }

        [Fact]
        public void OnlyUnlistedPropertyNamesAreCustom()
        {
            Assert.False(Module1.IsCustomProperty(null, "stagelabel"));
            Assert.False(Module1.IsCustomProperty(null, "Wavelength"));
            Assert.True(Module1.IsCustomProperty(null, "Exposure"));
            // A null name is also reported as custom.
            Assert.True(Module1.IsCustomProperty(null, null));
        }

        [Fact]
        public void GetFormatIdNamesTheWrapperThatKnowsTheFileAndFailsWhenNoneDoes()
        {
            string formatDir = Path.Combine(Path.GetTempPath(), "ImageFileEngineTests-" + Guid.NewGuid());
            Directory.CreateDirectory(formatDir);
            IntPtr tiffSpec = Marshal.StringToHGlobalAnsi(Path.Combine(formatDir, "plane.tif"));
            IntPtr fileSpec = Marshal.StringToHGlobalAnsi(Path.Combine(formatDir, "plane.xyz"));
            // Neither path is ever written to disk, so the format can only come from the path
            // itself.
            ImageIO.Initialize(formatDir);
            try
            {
                // Preset to a value that is not the expected result, so the assert proves
                // GetFormatId wrote its output.
                uint formatId = 7;
                Assert.Equal(0, Module1.GetFormatId(null, (sbyte*)tiffSpec.ToPointer(), false, &formatId));
                Assert.Equal((uint)FormatId.Tiff, formatId);

                formatId = 7;
                Assert.Equal(-2147467259, Module1.GetFormatId(null, (sbyte*)fileSpec.ToPointer(), false, &formatId));
                // The output still holds the preset 7, so a failed lookup leaves it untouched.
                Assert.Equal(7u, formatId);
            }
            finally
            {
                ImageIO.Shutdown();
                Marshal.FreeHGlobal(tiffSpec);
                Marshal.FreeHGlobal(fileSpec);
                Directory.Delete(formatDir, true);
            }
        }
    }
}
