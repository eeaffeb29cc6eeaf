using System;
using System.IO;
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
            var composed = ProgramDomain.ComposeToolConfiguration(Path.Combine("Readers", "Imaging"), "SoftMaxPro.MiniMax.SegmentationTrainingApp.exe.config", "MachineLearning.TLConfluency,MachineLearning.TLCountCells");

            Assert.Equal(new[] { "Pellalin.Transforms.dll", "BelleRo.Data.Sqlite.dll", "TLConfluenceTransform", "TLCountCellsTransform", "SqliteFacade" }, composed);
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
