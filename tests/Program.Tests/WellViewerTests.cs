// The well viewer (159) is referenced with the alias WellViewer: its internal BelleRo.SharedCode
// helpers share their names with those of the analysis host (021).
extern alias WellViewer;

using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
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
            // A fresh GUID keeps the mutex name apart from other tests and runs.
            var uniqueName = "WellViewerTests_" + Guid.NewGuid().ToString("N");

            Assert.True(SingleInstanceHelper.InitializeAsFirstInstance(uniqueName));
            // A second call with the same name, even from the same process, is not the first.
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
            // The probe gets a unique name, so no other copy of it can satisfy Assembly.Load.
            var folder = Path.Combine(DeploymentHelper.BasePath, "ImageFormats");
            Directory.CreateDirectory(folder);
            var probeName = "WellViewerProbe" + Guid.NewGuid().ToString("N");
            _WriteEmptyAssembly(folder, probeName);

            // The folder is registered by its name relative to the base path, and the Location
            // check then shows that the load by simple name was served from there.
            DeploymentHelper.SetupAssemblyResolutionPaths(new[] { "ImageFormats" });
            var resolved = Assembly.Load(probeName);

            Assert.Equal(Path.Combine(folder, probeName + ".dll"), resolved.Location);
        }

        [Fact]
        public void TheContainerOfTheViewersConfigurationOffersTheTransformsOfItsAnalysesAndTheDatabase()
        {
            // The viewer's configuration file is composed with a comma-separated list of analyses;
            // the result lists assemblies first, then one transform name per analysis in the order
            // given, then the database facade.
            var composed = ProgramDomain.ComposeToolConfiguration(Path.Combine("Readers", "Imaging"), "SoftMaxPro.MiniMax.WellViewer.exe.config",
                "PellalinSegmentationTransform,PellalinSimpleSegmentationTransform,PellalinCountCells,MachineLearning.TLConfluency,MachineLearning.TLCountCells,Transform.MeasureMask,Transform.SimpleThreshold");

            Assert.Equal(new[] { "BelleRo.ImageAnalysis.AdvancedProcessing.dll", "BelleRo.ImageAnalysis.Transforms.dll", "Pellalin.Transforms.dll", "BelleRo.Data.Sqlite.dll", "BelleRo.Data.Export.dll",
                                 "SegmentationTransform", "SimpleSegmentationTransform", "PellalinCountCells", "TLConfluenceTransform", "TLCountCellsTransform", "MeasureMaskTransform", "SimpleThresholdTransform", "SqliteFacade" }, composed);
        }

        /// <summary>
        /// Writes an assembly with one empty module to folder/name.dll; AssemblyBuilderAccess.Save
        /// and Save exist only on .NET Framework.
        /// </summary>
        private static void _WriteEmptyAssembly(string folder, string name)
        {
            var builder = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(name), AssemblyBuilderAccess.Save, folder);
            builder.DefineDynamicModule(name, name + ".dll");
            builder.Save(name + ".dll");
        }
    }
}
