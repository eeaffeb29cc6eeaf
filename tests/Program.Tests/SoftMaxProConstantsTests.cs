/*
 * Checks that SMPConstants derives its names from one product version string: the dotted version,
 * the SMP folder and pipe names built from its digits, and the data and temp folders. Initialize
 * sets process-wide static state, so each test calls it first instead of relying on values left by
 * another test.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using SoftMaxPro;
using SoftMaxPro.Constants;
using Xunit;

namespace Program.Tests
{
    public class SoftMaxProConstantsTests
    {
        [Fact]
        public void InitializeBuildsConstantsFromProductVersion()
        {
            // Text after the space stays only in the full product string; the digits 7, 1 and 2
            // give SMP712 and SoftMaxPro712NamedPipe.
            SMPConstants.Initialize("7.1.2 beta");

            Assert.Equal("7.1.2 beta", SMPConstants.GetProductVersionString);
            Assert.Equal("7.1.2", SMPConstants.GetVersionStringWithPoints);
            Assert.Equal("SMP712", SMPConstants.GetSmpApplicationDataSubfolderWithVersion);
            Assert.EndsWith("\\SMP712", SMPConstants.GetSmpApplicationDataFolder());
            // Same instance, not just equal text: the folder getter hands back the string held by
            // ApplicationDirectory.
            Assert.Same(SMPConstants.ApplicationDirectory.ApplicationDataFolder, SMPConstants.GetSmpApplicationDataFolder());
            Assert.Equal("SoftMaxPro712NamedPipe", SMPConstants.GetConstPipeName);
            Assert.Equal(@"SOFTWARE\IxleRix\Readers\SMP", SMPConstants.ReaderPluginsRegistryPath);
        }

        [Fact]
        public void IllegalVersionThrowsAndKeepsEarlierConstants()
        {
            SMPConstants.Initialize("6.4");

            // A version without digits throws, and the values set from 6.4 just above still hold
            // afterwards.
            Assert.Throws<ArgumentException>(() => SMPConstants.Initialize("six"));
            Assert.Equal("6.4", SMPConstants.GetVersionStringWithPoints);
            Assert.Equal("SoftMaxPro64NamedPipe", SMPConstants.GetConstPipeName);
        }

        [Fact]
        public void TempFolderIsCreatedWhenMissing()
        {
            SMPConstants.Initialize("9.8.7");
            var expected = Path.Combine(Path.GetTempPath(), "SMP987");
            // Removing the folder first makes its creation by the getter the thing under test; it
            // is removed again at the end.
            if (Directory.Exists(expected)) Directory.Delete(expected, true);

            Assert.Equal(expected, SMPConstants.GetSmpApplicationTempFolder());
            Assert.True(Directory.Exists(expected));
            Directory.Delete(expected, true);
        }

        [Fact]
        public void VersionTextShowsBuildAndPrivatePartsOnlyWhenSet()
        {
            var assembly = typeof(SMPConstants).Assembly;
            var info = FileVersionInfo.GetVersionInfo(assembly.Location);
            var v = assembly.GetName().Version;

            // The SDK stamps 1.0.0.0 on both the file and the assembly: build and private parts drop.
            Assert.Equal(v.Major + "." + v.Minor, info.GetSmpVersionFromProductInfoDot(assembly));
            Assert.Equal(v.Major + "" + v.Minor, info.GetSmpVersionFromProductInfo(assembly));
        }
    }
}
