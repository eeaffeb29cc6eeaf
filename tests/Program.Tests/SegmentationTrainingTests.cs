using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Measurement;
using BelleRo.Utilities.Deployment;
using Pellalin.Analysis.Logic;
using Xunit;

namespace Program.Tests
{
    // The run that the segmentation training program (085) starts on its task: it reads the input
    // file, trains, and writes the output file only on success; the caller takes a missing output
    // file as failure. The input is written by hand with only its persistent values: the dataset
    // and mask name lists are read through code that loads WPF, and no image format is loaded
    // here, so no dataset reaches the machine-learning library. And the container its start
    // composes from its configuration in the program's Readers\Imaging folder. The program's start
    // and its report of a fault are WPF and do not run here.
    public class SegmentationTrainingTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "segtraining-" + Guid.NewGuid().ToString("N"));

        public SegmentationTrainingTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void TheContainerOfTheTrainersConfigurationOffersItsTransformsAndTheDatabase()
        {
            var composed = ComposeInImagingFolder("SoftMaxPro.MiniMax.SegmentationTrainingApp.exe.config", "MachineLearning.TLConfluency,MachineLearning.TLCountCells");

            Assert.Equal(new[] { "Pellalin.Transforms.dll", "BelleRo.Data.Sqlite.dll", "TLConfluenceTransform", "TLCountCellsTransform", "SqliteFacade" }, composed);
        }

        /// <summary>
        /// Composes the container of an imaging tool's configuration in the program's
        /// Readers\Imaging folder, as the tool's start does, and fills the transform catalog and the
        /// database module from it. Mono cannot load the WPF colour tables of AdvancedProcessing,
        /// the types of Pellalin.Transforms that hold WPF colours, nor the PowerPoint exporter of
        /// BelleRo.Data.Export, which takes a WPF bitmap, so the container is given the exported
        /// types of the other composed assemblies. Gives the composed assemblies' file
        /// names, then the types of the transforms of the given ids (comma-separated) and of the
        /// database facade.
        /// </summary>
        internal static string[] ComposeInImagingFolder(string configurationFile, string transformIds)
        {
            var imaging = Path.Combine(PluginManagerTests.ProgramFolder, "Readers", "Imaging");
            return ProgramDomain.Run<string[]>(imaging, Path.Combine(imaging, configurationFile), null, ids =>
            {
                var catalogs = ((AggregateCatalog)Composition.ConfigureContainerUsingAppConfig().Catalog).Catalogs.Cast<AssemblyCatalog>().ToList();
                var loadable = new CompositionContainer(new TypeCatalog(
                    catalogs.Where(catalog => catalog.Assembly.GetName().Name != "BelleRo.ImageAnalysis.AdvancedProcessing" && catalog.Assembly.GetName().Name != "BelleRo.Data.Export")
                        .SelectMany(catalog => catalog.Assembly.GetTypes()).Where(type => type.IsDefined(typeof(ExportAttribute), false))));
                TransformCatalog.Catalog.Initialize(loadable, null);
                DatabaseModule.Initialize(loadable);

                return catalogs.Select(catalog => Path.GetFileName(catalog.Assembly.Location))
                    .Concat(ids.Split(',').Select(id => TransformCatalog.Catalog.GetTransformByUniqueId(id).GetType().Name))
                    .Concat(new[] { DatabaseModule.Facade.GetType().Name })
                    .ToArray();
            }, transformIds);
        }

        [Fact]
        public void AFailedRunLeavesNoOutputBehind()
        {
            var input = Path.Combine(_folder, "SegmentationTrainingInputs.xml");
            File.WriteAllText(input,
                "<ParisUemParameter><TypeParameter Type=\"Pellalin.Analysis.Logic.ExternalSegmentationTrainerInputDataSerializer\">" +
                "<parameterItem itemType=\"suite\" id=\"inputs\" SuiteMajorVersion=\"1\" SuiteMinorVersion=\"0\">" +
                "<parameterItem itemType=\"valueSystem.Double\" id=\"SegmentationWavelengthId\">460</parameterItem>" +
                "<parameterItem itemType=\"valueSystem.String\" id=\"TransformId\">MachineLearning.TLCountCells</parameterItem>" +
                "<parameterItem itemType=\"valueSystem.Int32\" id=\"CellGrowDistanceId\">3</parameterItem>" +
                "</parameterItem></TypeParameter></ParisUemParameter>");
            var output = Path.Combine(_folder, "SegmentationTrainingOutputs.xml");
            File.WriteAllText(output, "from an earlier run");

            var error = Assert.Throws<PellalinAnalysisAppLogicFailureException>(() => ExternalSegmentationTrainer.Run(input, output));

            Assert.Equal("Invalid datasets", error.Message);
            Assert.False(File.Exists(output));
        }
    }
}
