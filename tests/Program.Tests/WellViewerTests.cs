// The well viewer (159) is referenced with the alias WellViewer: its internal BelleRo.SharedCode
// helpers share their names with those of the analysis host (021).
extern alias WellViewer;

using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Measurement;
using BelleRo.Utilities.Deployment;
using WellViewer::BelleRo.SharedCode;
using WellViewer::BelleRo.Utilities.Deployment;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The well viewer's start-up helpers (159): single instance by named mutex, assembly
    /// resolution from the "ImageFormats" folder and the container composed from its
    /// configuration in the program's Readers\Imaging folder.
    /// </summary>
    public class WellViewerTests
    {
        [Fact]
        public void SingleInstanceHelper_OnlyTheFirstInstanceOfANameIsFirst()
        {
            var uniqueName = "WellViewerTests_" + Guid.NewGuid().ToString("N");

            Assert.True(SingleInstanceHelper.InitializeAsFirstInstance(uniqueName));
            Assert.False(SingleInstanceHelper.InitializeAsFirstInstance(uniqueName));
        }

        [Fact]
        public void SingleInstanceHelper_RejectsANullName()
        {
            Assert.Throws<ArgumentNullException>(() => SingleInstanceHelper.InitializeAsFirstInstance(null));
        }

        [Fact]
        public void DeploymentHelper_ResolvesAnAssemblyFromTheImageFormatsFolder()
        {
            var folder = Path.Combine(DeploymentHelper.BasePath, "ImageFormats");
            Directory.CreateDirectory(folder);
            var probeName = "WellViewerProbe" + Guid.NewGuid().ToString("N");
            _WriteEmptyAssembly(folder, probeName);

            DeploymentHelper.SetupAssemblyResolutionPaths(new[] { "ImageFormats" });
            var resolved = Assembly.Load(probeName);

            Assert.Equal(Path.Combine(folder, probeName + ".dll"), resolved.Location);
        }

        [Fact]
        public void TheContainerOfTheViewersConfigurationOffersTheTransformsOfItsAnalysesAndTheDatabase()
        {
            // Composed as App.Main does it, in the viewer's folder with its configuration file.
            // Mono cannot load the WPF colour tables of AdvancedProcessing, nor the types of
            // Pellalin.Transforms that hold WPF colours, so the container is given the exported
            // types of the other composed assemblies.
            var imaging = Path.Combine(PluginManagerTests.ProgramFolder, "Readers", "Imaging");
            var composed = ProgramDomain.Run<string[]>(imaging, Path.Combine(imaging, "SoftMaxPro.MiniMax.WellViewer.exe.config"), null, argument =>
            {
                var catalogs = ((AggregateCatalog)Composition.ConfigureContainerUsingAppConfig().Catalog).Catalogs.Cast<AssemblyCatalog>().ToList();
                var loadable = new CompositionContainer(new TypeCatalog(
                    catalogs.Where(catalog => catalog.Assembly.GetName().Name != "BelleRo.ImageAnalysis.AdvancedProcessing")
                        .SelectMany(catalog => catalog.Assembly.GetTypes()).Where(type => type.IsDefined(typeof(ExportAttribute), false))));
                TransformCatalog.Catalog.Initialize(loadable, null);
                DatabaseModule.Initialize(loadable);

                return catalogs.Select(catalog => Path.GetFileName(catalog.Assembly.Location))
                    .Concat(new[] { "PellalinSegmentationTransform", "MachineLearning.TLConfluency", "Transform.MeasureMask" }.Select(id => TransformCatalog.Catalog.GetTransformByUniqueId(id).GetType().Name))
                    .Concat(new[] { DatabaseModule.Facade.GetType().Name })
                    .ToArray();
            }, null);

            Assert.Equal(new[] { "BelleRo.ImageAnalysis.AdvancedProcessing.dll", "BelleRo.ImageAnalysis.Transforms.dll", "Pellalin.Transforms.dll", "BelleRo.Data.Sqlite.dll",
                                 "SegmentationTransform", "TLConfluenceTransform", "MeasureMaskTransform", "SqliteFacade" }, composed);
        }

        private static void _WriteEmptyAssembly(string folder, string name)
        {
            var builder = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(name), AssemblyBuilderAccess.Save, folder);
            builder.DefineDynamicModule(name, name + ".dll");
            builder.Save(name + ".dll");
        }
    }
}
