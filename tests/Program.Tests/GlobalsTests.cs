/*
 * Tests the static ApplicationData.Initialize: the names it stores, the folder names derived from
 * them, and the rejection of a blank argument. Because these values are static and shared across
 * tests, the rejection test records the current values before calling instead of assuming any
 * particular ones.
 */
using System;
using System.IO;
using BelleRo.Globals;
using Xunit;

namespace Program.Tests
{
    public class GlobalsTests
    {
        [Fact]
        public void ApplicationData_Initialize_SetsTheNamesTheFoldersAreBuiltFrom()
        {
            ApplicationData.Initialize("Imaging App", "Imaging App Config", "Imaging Licences", "Imaging Software");

            Assert.Equal("Imaging App", ApplicationData.ApplicationName);
            Assert.Equal("Imaging Licences", ApplicationData.BaseLicenseConfigurationFolder);
            Assert.Equal("Imaging Software", ApplicationData.LicenseElementApplicationName);
            // The configuration folder name is also kept with its spaces removed.
            Assert.Equal("ImagingAppConfig", ApplicationData.BaseApplicationConfigurationFolderNameNoSpaces);
            // The user configuration folder sits under the roaming ApplicationData folder.
            Assert.Equal(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Imaging App Config"),
                ApplicationData.UserConfigurationFolder);
        }

        [Fact]
        public void ApplicationData_Initialize_RejectsABlankNameAndKeepsEveryName()
        {
            var applicationName = ApplicationData.ApplicationName;
            var folderName = ApplicationData.BaseApplicationConfigurationFolderName;

            // A whitespace-only third argument is rejected, and ParamName names that argument.
            var ex = Assert.Throws<ArgumentException>(() => ApplicationData.Initialize("Other App", "Other Config", "  ", "Other Software"));

            Assert.Equal("licenseConfigurationFolderName", ex.ParamName);
            // The valid arguments passed in the same call are not applied either.
            Assert.Equal(applicationName, ApplicationData.ApplicationName);
            Assert.Equal(folderName, ApplicationData.BaseApplicationConfigurationFolderName);
        }
    }
}
