using System;
using BelleRo.SharedCode;
using Xunit;

namespace Program.Tests
{
    // The tray host's single-instance rule and the container its start composes from its
    // configuration in the program's Readers folder. The rest of the host is its WPF start and
    // WinForms tray icon, which do not run here.
    public class PellalinHostTests
    {
        [Fact]
        public void OnlyTheFirstClaimOfTheNameWins()
        {
            var name = "PellalinHostTests_" + Guid.NewGuid().ToString("N");

            Assert.True(SingleInstanceHelper.InitializeAsFirstInstance(name));
            Assert.False(SingleInstanceHelper.InitializeAsFirstInstance(name));
        }

        [Fact]
        public void TheContainerOfTheHostsConfigurationOffersTheTransformsAndTheDatabase()
        {
            // Composed as AppMain.OnStartup does it, in the host's folder with the host's
            // configuration file.
            var composed = ProgramDomain.ComposeToolConfiguration("Readers", "Pellalin.Analysis.Application.exe.config", "Transform.SimpleThreshold");

            Assert.Equal(new[] { "BelleRo.ImageAnalysis.AdvancedProcessing.dll", "BelleRo.ImageAnalysis.Transforms.dll", "Pellalin.Transforms.dll", "BelleRo.Data.Sqlite.dll",
                                 "SimpleThresholdTransform", "SqliteFacade" }, composed);
        }
    }
}
