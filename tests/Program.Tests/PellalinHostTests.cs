using System;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Measurement;
using BelleRo.SharedCode;
using BelleRo.Utilities.Deployment;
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
            // configuration file. Mono cannot load the WPF colour tables of AdvancedProcessing and
            // Pellalin.Transforms, so the catalog and the database module are filled from the other
            // two assemblies of the container.
            var readers = Path.Combine(PluginManagerTests.ProgramFolder, "Readers");
            var composed = ProgramDomain.Run<string[]>(readers, Path.Combine(readers, "Pellalin.Analysis.Application.exe.config"), null, argument =>
            {
                var catalogs = ((AggregateCatalog)Composition.ConfigureContainerUsingAppConfig().Catalog).Catalogs.Cast<AssemblyCatalog>().ToList();
                var loadable = new CompositionContainer(new AggregateCatalog(
                    catalogs.Where(catalog => new[] { "BelleRo.ImageAnalysis.Transforms", "BelleRo.Data.Sqlite" }.Contains(catalog.Assembly.GetName().Name))));
                TransformCatalog.Catalog.Initialize(loadable, null);
                DatabaseModule.Initialize(loadable);

                return catalogs.Select(catalog => Path.GetFileName(catalog.Assembly.Location))
                    .Concat(new[] { TransformCatalog.Catalog.GetTransformByUniqueId("Transform.SimpleThreshold").GetType().Name, DatabaseModule.Facade.GetType().Name })
                    .ToArray();
            }, null);

            Assert.Equal(new[] { "BelleRo.ImageAnalysis.AdvancedProcessing.dll", "BelleRo.ImageAnalysis.Transforms.dll", "Pellalin.Transforms.dll", "BelleRo.Data.Sqlite.dll",
                                 "SimpleThresholdTransform", "SqliteFacade" }, composed);
        }
    }
}
