using System.IO;
using System.Linq;
using NUnit.Framework;
using SoftMaxPro.DataPersistence;
using SoftMaxPro.ReadersFlex3;

namespace ReadersFlex3_Test
{
  /// <summary>
  /// The Verify helpers of Flex3CommandBuilderTest: each takes the reader settings of one plate
  /// section of the converted document into the model, builds a start-read command list from
  /// them and compares it, one command per line, with the baseline file.
  /// The fixture builds a Flex3Model, whose WPF fields need PresentationFramework: it runs on
  /// Windows, not on Mono.
  /// </summary>
  [Platform(Exclude = "Mono", Reason = "Flex3Model needs WPF (PresentationFramework) at run time")]
  public partial class Flex3CommandBuilderTest
  {
    void VerifyGetNonFlexStartReadCommands(SerializableDocumentData documentData, int experimentIndex, int plateIndex, string baselineFile)
    {
      var builder = GetCommandBuilder(documentData, experimentIndex, plateIndex);
      VerifyCommands(builder.GetPlateStartReadCommands(0), baselineFile);
    }

    void VerifyGetNonFlexStartReadAfterTransfersCommands(SerializableDocumentData documentData, int experimentIndex, int plateIndex, string baselineFile)
    {
      var builder = GetCommandBuilder(documentData, experimentIndex, plateIndex);
      VerifyCommands(builder.GetPlateStartReadCommandsOnly(0, true), baselineFile);
    }

    void VerifyGetStartFlexReadCommands(SerializableDocumentData documentData, int experimentIndex, int plateIndex, int relativeColumn, string baselineFile)
    {
      var builder = GetCommandBuilder(documentData, experimentIndex, plateIndex);
      VerifyCommands(builder.GetFlexPlateStartReadCommands(relativeColumn), baselineFile);
    }

    Flex3CommandBuilder GetCommandBuilder(SerializableDocumentData documentData, int experimentIndex, int plateIndex)
    {
      var plate = documentData.ExperimentList[experimentIndex].SectionList.OfType<SerializablePlateSectionData>().ElementAt(plateIndex);
      _mModel.SetReaderSettings(plate.CurrentReaderSettings);
      return (Flex3CommandBuilder)_mModel.MaxlineCommandBuilder;
    }

    void VerifyCommands(System.Collections.ObjectModel.Collection<SoftMaxPro.Readers.ReaderCommand> commands, string baselineFile)
    {
      Assert.That(CommandsToString(commands), Is.EqualTo(File.ReadAllText(baselineFile)));
    }
  }
}
