/*
 * Checks licensing behaviour with no dongle attached: Initialize is refused, only one module
 * reports enabled, and the build date is read from AssemblyBuildDate. The assembly-level attribute
 * below gives this test assembly a known date. Each test creates its own temporary error folder
 * and removes it in Dispose.
 */
using System;
using System.Reflection;
using BelleRo.Licensing;
using Xunit;

[assembly: AssemblyBuildDate("2014-03-15T10:30:00")]

namespace Program.Tests
{
    public class BelleRoLicensingTests : IDisposable
    {
        // The HASP farm writes the error file of its enums into the error folder on first use.
        private readonly LicensingHASPWrapperTests.TemporaryErrorFolder _errorFolder = new LicensingHASPWrapperTests.TemporaryErrorFolder("BelleRoLicensingTests_");

        public void Dispose()
        {
            _errorFolder.Dispose();
        }

        [Fact]
        public void WithoutADongleInitializeIsRefusedAndTheLicenceStaysUninitialized()
        {
            Assert.False(License.IsInitialized);

            // None of the features 12, 15 and 13 is Ok on the HASP stand-in; after three attempts
            // the last refusal is thrown.
            var refused = Assert.Throws<LicensingException>(() => License.Initialize());
            Assert.Equal("Activation problem", refused.Message);
            // After the refusal the licence still reports that it is not initialized.
            Assert.False(License.IsInitialized);

            // Shutdown without a successful Initialize throws as well.
            Assert.Throws<LicensingException>(() => License.Shutdown());
        }

        [Fact]
        public void OnlyTheCountNucleiModuleIsEnabledAndEveryFeatureExists()
        {
            Assert.False(License.IsFeatureEnabled(LicenseFileKeys.NxCoreKey));
            Assert.False(License.IsFeatureEnabled("count nuclei application module"));
            // A null feature name gives false rather than an exception.
            Assert.False(License.IsFeatureEnabled(null));
            Assert.True(License.IsFeatureEnabled(LicenseFileKeys.CountNucleiApplicationModule));

            // FeatureExists answers true even for a name that is no feature key.
            Assert.True(License.FeatureExists("Unknown feature"));
            Assert.Throws<NotSupportedException>(() => License.SystemID);
        }

        [Fact]
        public void TheBuildDateIsReadFromTheAssemblyAttribute()
        {
            Assert.Equal(new DateTime(2014, 3, 15, 10, 30, 0), AssemblyBuildDateAttribute.GetBuildDate(typeof(BelleRoLicensingTests).Assembly));
            // For the licensing assembly the result is DateTime.MinValue.
            Assert.Equal(DateTime.MinValue, AssemblyBuildDateAttribute.GetBuildDate(typeof(License).Assembly));
        }
    }
}
