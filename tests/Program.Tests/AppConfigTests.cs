/*
 * Checks that the configuration factory derives the version strings, data and temp folders, named
 * pipe and registry path from a product version string, an application name and a short prefix. It
 * also checks that a one-part version or a blank name is rejected with ArgumentException.
 */
using System;
using System.IO;
using GALRARIX.AppConfig;
using Xunit;

namespace Program.Tests
{
    public class AppConfigTests
    {
        [Fact]
        public void FactoryDerivesVersionFoldersPipeAndRegistryKey()
        {
            var factory = AppConfigFactory.InitializeAppConfigFactory("4.2.1.7 beta", "MyApp", "MA");

            Assert.Equal("4.2.1.7 beta", factory.GetApplicationVersion().ProductVersionString);
            Assert.Equal("4.2.1", factory.GetApplicationVersion().VersionStringWithPoints);
            Assert.Equal("MA421", factory.GetApplicationDirectory().ApplicationDataSubfolderWithVersion);
            Assert.EndsWith("\\Example Instruments\\MA421", factory.GetApplicationDirectory().ApplicationDataFolder);
            // The temp folder sits directly under the system temp path and carries the versioned
            // subfolder name.
            Assert.Equal(Path.Combine(Path.GetTempPath(), "MA421"), factory.GetApplicationDirectory().ApplicationTempFolder);
            Assert.Equal("MyApp421NamedPipe", factory.GetApplicationNamedPipes().ConstPipeName);
            Assert.Equal(@"SOFTWARE\Example Instruments\Readers\MA421\", factory.GetReaderPluginsRegistry().ReaderPluginsRegistryPath);
        }

        [Fact]
        public void ZeroBuildNumberIsLeftOut()
        {
            // With 7.0.0 the zero third number is dropped but the zero minor number stays, giving
            // 7.0 and MA70.
            var factory = AppConfigFactory.InitializeAppConfigFactory("7.0.0", "MyApp", "MA");

            Assert.Equal("7.0", factory.GetApplicationVersion().VersionStringWithPoints);
            Assert.Equal("MA70", factory.GetApplicationDirectory().ApplicationDataSubfolderWithVersion);
        }

        [Fact]
        public void BadVersionOrBlankNamesAreRejected()
        {
            // A version without a second number is refused, as are a whitespace-only name and an
            // empty prefix below.
            Assert.Throws<ArgumentException>(() => AppConfigFactory.InitializeAppConfigFactory("4", "MyApp", "MA"));
            Assert.Throws<ArgumentException>(() => AppConfigFactory.InitializeAppConfigFactory("4.2", " ", "MA"));
            Assert.Throws<ArgumentException>(() => AppConfigFactory.InitializeAppConfigFactory("4.2", "MyApp", ""));
        }
    }
}
